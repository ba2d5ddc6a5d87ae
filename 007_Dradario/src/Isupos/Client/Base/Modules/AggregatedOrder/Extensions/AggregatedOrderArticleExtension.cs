/*
 * Copies the article-level entries from a set of receipt discounts onto an order article as custom
 * discounts; discounts of other entry types are ignored.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using System.Collections.Generic;
using System.Linq;
using FenviFen.Discount;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder.Extensions
{
    public static class AggregatedOrderArticleExtension
    {
        public static AggregatedOrderArticle AddDiscount(this AggregatedOrderArticle me, IEnumerable<DiscountEntry> discounts)
        {
            // A null list is created first, so a fresh article works; existing discounts are kept
            // and new ones are appended.
            if (me.AggregatedOrderArticleDiscounts == null)
                me.AggregatedOrderArticleDiscounts = new List<AggregatedOrderArticleDiscount>();
            // Amount maps to Amount, and any other receipt discount type becomes Percent.
            foreach (var discount in discounts.Where(e => e.EntryType == DiscountEntryType.Article))
            {
                me.AggregatedOrderArticleDiscounts.Add(new AggregatedOrderArticleDiscount()
                {
                    Description = discount.Name,
                    DiscountCategory = DiscountCategory.Custom,
                    DiscountType = discount.DiscountType == Data.Receipt.DiscountType.Amount ? FenviFen.Discount.DiscountType.Amount : FenviFen.Discount.DiscountType.Percent,
                    Value = discount.Value
                });
            }
            // Returns the same article, changed in place, so calls can be chained.
            return me;
        }
    }
}
