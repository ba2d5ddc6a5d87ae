/*
 * Carries one article as the central store describes it: identity, pricing and VAT, barcodes,
 * grouping, accounting, receipt-printer settings and physical properties. Only PriceExVat is
 * computed. Everything else is set by the caller or by JSON deserialization, where three enum
 * properties travel as names.
 */
using Dradario.Isupos.Client.Base.Data.WebAPI;
using FenviFen.Article;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class CentralArticleEntry
    {
        /// <summary>
        /// New entries default to showing as a quick button; other flags start false.
        /// </summary>
        public CentralArticleEntry()
        {
            IsQuickButton = true;
        }

        public string ArticleNumber { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public int Vat { get; set; }
        public decimal PriceIncVat { get; set; }
        public decimal CostPrice { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// Extra barcodes beyond Barcode, each wrapped in an ArticleBarcode. Like Files, this list
        /// is not created by the constructor and stays null until set.
        /// </summary>
        public List<ArticleBarcode> BarcodeAlternatives { get; set; }
        public bool Active { get; set; }
        public DateTime LastModified { get; set; }
        public DateTime InfoUpdateTime { get; set; }
        public DateTime CreatedTime { get; set; }
        public DateTime QuantityUpdateTime { get; set; }
        public string GroupName { get; set; }
        public string SubGroupName { get; set; }
        public int SalesAccount { get; set; }
        /// <summary>
        /// Null means no separate take-away or service-repair VAT or sales account is given for
        /// this article.
        /// </summary>
        public int? VatTakeAway { get; set; }
        public int? VatServiceRepair { get; set; }
        public int? SalesAccountTakeAway { get; set; }

        public int? SalesAccountServiceRepair { get; set; }

        /// <summary>
        /// Kan vara null om det inte går att hitta i centrallagret (felaktigt nr?)
        /// </summary>
        public decimal? Quantity { get; set; }
        public string SerialNumber { get; set; }
        public string Location { get; set; }
        public string Brand { get; set; }
        public int ProtocolVersion { get; set; }
        /// <summary>
        /// Vat is a whole percent, so 125 with Vat 25 gives 125 / 1.25 = 100, and Vat 0 returns the
        /// price unchanged. VatRateDec plays no part here.
        /// </summary>
        public decimal PriceExVat => PriceIncVat / (1m + ((decimal)Vat / 100m));
        public string Supplier { get; set; }
        public string AttributeCombo { get; set; }
        public string ProductModel { get; set; }
        public decimal VatRateDec { get; set; }
        public int ArticleType { get; set; }
        public string SubArticles { get; set; }
        public bool IsActive { get; set; }
        public bool UseScale { get; set; }
        public bool AskForSerial { get; set; }
        public bool Ackumulative { get; set; }
        public bool IsStockItem { get; set; }
        public string ConnectedCompany { get; set; }
        public int BongPrinter { get; set; }
        public string BongText { get; set; }
        public int BongType { get; set; }
        public bool BongShowDialouge { get; set; }
        public decimal CommissionValue { get; set; }
        public bool IsOpenArticle { get; set; }
        public string CostCenter { get; set; }
        public string Project { get; set; }
        public int? BongNumberOfCopies { get; set; }
        public string GroupGuid { get; set; }
        public bool IsQuickButton { get; set; }
        public string Color { get; set; }
        public List<ProductFile> Files { get; set; }
        public int TicketType { get; set; }
        public string BrandGuid { get; set; }
        public string LocationGuid { get; set; }
        public string SupplierGuid { get; set; }
        public string ProductModelGuid { get; set; }
        public string AccountCodeGuid { get; set; }
        public bool? HasFixedUnitSize { get; set; }
        public decimal? UnitSize { get; set; }
        /// <summary>
        /// These nullable settings use null to mean the value was not given, as opposed to false or
        /// zero.
        /// </summary>
        public bool? RequiresIDCard { get; set; }
        public int? AgeLimit { get; set; }
        public decimal? Weight { get; set; }
        /// <summary>
        /// StringEnumConverter writes and reads this enum by member name instead of by number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public WeightUnit? WeightUnit { get; set; }
        public decimal? Volume { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public VolumeUnit? VolumeUnit { get; set; }
        /// <summary>
        /// Has no converter, so Json.NET writes it as its numeric value.
        /// </summary>
        public ComparsionPriceUnit? ComparsionPriceUnit { get; set; }
        public int? DisplayOrder { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public Article.ArticleGoodsType? ArticleGoodsType { get; set; }
    }

    /// <summary>
    /// Wraps a single alternative barcode string.
    /// </summary>
    public class ArticleBarcode
    {
        public string Barcode { get; set; }
    }

}
