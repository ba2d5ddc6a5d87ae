/*
 * One page of receipts, with page number, page size and a count.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class ReceiptListResult
    {
        public List<Receipt> Receipts { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public int Count { get; set; }
    }
}
