/*
 * Plain data row for one article on a service order, satisfying IOrderArticle with identifiers,
 * prices, quantity, unit and flags; nothing is computed here.
 */
using System;
using FenviFen.Order;

namespace Dradario.Isupos.Client.Base.Data.ServiceOrder
{
    public class ServiceOrderArticleEntry : FenviFen.Order.IOrderArticle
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
        /// Stored as given, not derived from price, quantity or discount; ServiceOrderEntry sums
        /// this value across its Articles to get TotalPrice and TotalDiscount.
        /// </summary>
        public decimal RowSum { get; set; }
        public string SupplierName { get; set; }
        public bool IsTakeAway { get; set;}
        public bool IsServiceRepair { get; set; }
    }
}
