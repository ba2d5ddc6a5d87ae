/*
 * Holds one order row as settable properties behind IOrderArticle, with no logic. RowSum is stored
 * as given and is never worked out from price, quantity, discount or VAT here; OrderEntry adds up
 * RowSum across its Articles list to get its totals.
 */
using FenviFen.Order;
using System;

namespace Dradario.Isupos.Client.Base.Data.Order
{
    public class OrderArticleEntry : IOrderArticle
    {
        public int Id { get; set; }
        public DateTime ModifiedTime { get; set; }
        public string Brand { get; set; }
        public string SupplierArticleNumber { get; set; }
        public string ArticleNumber { get; set; }
        public string ArticleName { get; set; }
        public string ArticleDescription { get; set; }
        public decimal InputPrice { get; set; }
        public decimal RecommendedPrice { get; set; }
        public decimal RetailPrice { get; set; }
        public decimal InPrice { get; set; }
        public decimal Discount { get; set; }
        public decimal Vat { get; set; }
        public decimal Quantity { get; set; }
        public string Unit { get; set; }
        public string BarCode { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// OrderEntry.TotalPrice and TotalDiscount add up this value as it is, and they read no
        /// other price field of the row.
        /// </summary>
        public decimal RowSum { get; set; }
        public string SupplierName { get; set; }
        public bool IsTextRow { get; set; }

        public bool IsTakeAway { get; set; }

        public bool IsServiceRepair { get; set; }
    }
}
