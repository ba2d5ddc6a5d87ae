/*
 * A single discount on an article: its type, amount, description and an optional percentage.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class ArticleDiscount
    {
        public DiscountType DiscountType { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public decimal? Percentage { get; set; }
    }
}
