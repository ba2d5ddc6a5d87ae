/*
 * Discount on a receipt: its type, an Amount, a description, and a Percentage that may be null.
 */
using Dradario.Isupos.Client.Base.Data;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class ReceiptDiscount
    {
        public DiscountType DiscountType { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public decimal? Percentage { get; set; }
    }
}
