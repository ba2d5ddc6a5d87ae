/*
 * One article line on a receipt, carrying quantity, unit price, VAT rate and the VAT-inclusive,
 * VAT-exclusive and VAT totals as plain values. Nothing here derives one total from another.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class Article
    {
        public string Guid { get; set; }

        public int? OrderIndex { get; set; }

        public string ArticleNumber { get; set; }

        public string Name { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal VatRate { get; set; }

        public decimal TotalPriceIncVat { get; set; }

        public decimal TotalPriceExVat { get; set; }

        public decimal TotalVat { get; set; }

        public int? BookkeepingAccount { get; set; }

        public string ArticleType { get; set; }

        public string RepurchaseArticleGuid { get; set; }

        public int? SalesId { get; set; }

        /// <summary>
        /// Discounts, Attributes and TextRows are not initialized, so they stay null until
        /// assigned.
        /// </summary>
        public List<ArticleDiscount> Discounts { get; set; }

        public List<ReceiptArticleAttribute> Attributes { get; set; }

        public List<ArticleTextRow> TextRows { get; set; }
    }
}
