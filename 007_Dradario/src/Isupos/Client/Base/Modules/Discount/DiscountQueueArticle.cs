/*
 * Plain data holder pairing an article number, price and reference string with a booked
 * VirtualArticleEntry; it has no behaviour.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using System;

namespace Dradario.Isupos.Client.Base.Modules.Discount
{
    public class DiscountQueueArticle
    {
        public string ArticleNumber { get; set; }
        public Decimal Price { get; set; }
        public string Reference { get; set; }
      

        public VirtualArticleEntry BookedArticle { get; set; }
    }
}
