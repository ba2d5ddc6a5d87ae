/*
 * Level a discount entry belongs to; Article is zero, the default.
 */
namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    public enum DiscountEntryType
    {
        Article,
        Receipt,
        Campaign,
        ArticleSet,
        V3Order
    }
}
