/*
 * Text row on a receipt, with its type, row number and text.
 */
using Dradario.Isupos.Client.Base.Data;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class ReceiptTextRow
    {
        public TextRowType RowType { get; set; }
        public int RowNum { get; set; }
        public string Text { get; set; }
    }
}
