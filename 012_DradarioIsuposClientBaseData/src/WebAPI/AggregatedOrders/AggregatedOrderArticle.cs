using FenviFen.AggregatedOrders;
using FenviFen.Article;
using FenviFen.Discount;
using FenviFen.Receipts;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders
{
    /// <summary>
    /// One article row of an aggregated order as the web API carries it.
    /// </summary>
    public class AggregatedOrderArticle
    {
        /// <summary>
        /// The order the row belongs to; set by the order when its rows are read. Not sent.
        /// </summary>
        [JsonIgnore]
        public AggregatedOrder Order { get; set; }

        public string ArticleNumber { get; set; }
        public string ArticleName { get; set; }
        public string ArticleDescription { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ArticleTypeEnum ArticleType { get; set; }

        public decimal Quantity { get; set; }
        public decimal VatRate { get; set; }
        public decimal UnitAmountInclVatExclDiscount { get; set; }

        /// <summary>
        /// The number of the order the row came from, with Origin telling which kind of order.
        /// </summary>
        public string OrderNumber { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public OrderOrigin? Origin { get; set; }

        public bool? IsArticleSetArticle { get; set; }
        public bool? IsArticleSetPartArticle { get; set; }
        public bool? IgnoreSetsAndCampaigns { get; set; }
        public bool? IsTakeAway { get; set; }
        public bool? InheritDiscount { get; set; }
        public bool? IsServiceRepair { get; set; }
        public bool? VoucherPrinted { get; set; }

        public List<AggregatedOrderArticleTextRow> TextRows { get; set; }
        public List<AggregatedOrderArticleBongTextRow> BongTextRows { get; set; }
        public List<AggregatedOrderArticleAttribute> AggregatedOrderArticleAttributes { get; set; }
        public List<AggregatedOrderArticleDiscount> AggregatedOrderArticleDiscounts { get; set; }

        /// <summary>
        /// Unit price times quantity less the row's discounts (a percentage of the row, or a fixed
        /// amount), rounded to two decimals.
        /// </summary>
        [JsonIgnore]
        public decimal TotalInclVat
        {
            get
            {
                decimal total = UnitAmountInclVatExclDiscount * Quantity;
                decimal discount = 0;
                if (AggregatedOrderArticleDiscounts != null)
                {
                    foreach (var d in AggregatedOrderArticleDiscounts)
                    {
                        discount += d.DiscountType == DiscountType.Percent ? total * (d.Value / 100) : d.Value;
                    }
                }
                return Math.Round(total - discount, 2);
            }
        }

        /// <summary>
        /// The VAT contained in TotalInclVat, rounded to two decimals.
        /// </summary>
        [JsonIgnore]
        public decimal VatAmount
        {
            get
            {
                decimal total = TotalInclVat;
                return Math.Round(total - (total / (1 + (VatRate / 100))), 2);
            }
        }
    }

    /// <summary>
    /// A discount on one article row.
    /// </summary>
    public class AggregatedOrderArticleDiscount
    {
        public string Description { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DiscountCategory DiscountCategory { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DiscountType DiscountType { get; set; }

        public decimal Value { get; set; }
    }

    /// <summary>
    /// Where an article discount comes from; the cashier's own discounts are Custom.
    /// </summary>
    public enum DiscountCategory
    {
        Custom
    }

    /// <summary>
    /// A text row of an article (the receipt text), in RowNum order.
    /// </summary>
    public class AggregatedOrderArticleTextRow
    {
        public int RowNum { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// A row of the article's kitchen voucher (bong) note, in RowNum order.
    /// </summary>
    public class AggregatedOrderArticleBongTextRow
    {
        public int RowNum { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// An extra value carried on an article row, typed by AttrbuteType (the JSON name).
    /// </summary>
    public class AggregatedOrderArticleAttribute
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public ReceiptArticleAttributeType AttrbuteType { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// A text row of the whole order (the receipt footer), in RowNum order.
    /// </summary>
    public class AggregatedOrderTextRow
    {
        public int RowNum { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public TextRowType RowType { get; set; }

        public string Text { get; set; }
    }
}
