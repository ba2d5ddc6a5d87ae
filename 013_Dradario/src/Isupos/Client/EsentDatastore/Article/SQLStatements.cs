/*
 * Holds the SQL text for a local article store and the mapping from central article records to
 * local entries. Select, Upsert and Delete expose fixed statements for the full article table, a
 * list cache, a cache view, image file metadata and two alternative-barcode tables. The upserts
 * use INSERT … ON CONFLICT … DO UPDATE keyed on ArticleNumber or Guid, and they bind parameters
 * named after their columns. CentralArticleEntryExtension turns one CentralArticleEntry into
 * either a full ArticleEntry or a lighter ArticleListEntry for list rows. Both methods fill in an
 * existing object when one is passed, so the caller's instance is changed in place.
 */
namespace Dradario.Isupos.Client.EsentDatastore.Article
{
    using Dradario.Isupos.Client.Base.Data.Article;
    using Dradario.Isupos.Client.Base.Data.Central;
    using Dradario.Isupos.Client.Base.Data.WebAPI;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Read statements with no WHERE or ORDER BY, so as written each one returns every row of its
    /// source in whatever order the database gives.
    /// </summary>
    internal class Select
    {
        /// <summary>
        /// The LEFT JOIN to AppsArticleBarcodes adds no columns, but it multiplies rows. An article
        /// with three barcode rows comes back as three identical rows, and one with no barcode rows
        /// comes back once. A reader that expects one row per article must collapse duplicates by
        /// ArticleNumber.
        /// </summary>
        public static string AppsArticle => @"
SELECT
    AppsArticles.ArticleNumber,
    AppsArticles.Name,
    AppsArticles.Description,
    AppsArticles.Unit,
    AppsArticles.Vat,
    AppsArticles.PriceIncVat,
    AppsArticles.CostPrice,
    AppsArticles.Barcode,
    AppsArticles.Active,
    AppsArticles.LastModified,
    AppsArticles.InfoUpdateTime,
    AppsArticles.CreatedTime,
    AppsArticles.QuantityUpdateTime,
    AppsArticles.GroupName,
    AppsArticles.SubGroupName,
    AppsArticles.SalesAccount,
    AppsArticles.VatTakeAway,
    AppsArticles.VatServiceRepair,
    AppsArticles.SalesAccountTakeAway,
    AppsArticles.SalesAccountServiceRepair,
    AppsArticles.Quantity,
    AppsArticles.SerialNumber,
    AppsArticles.Location,
    AppsArticles.Brand,
    AppsArticles.ProtocolVersion,
    AppsArticles.Supplier,
    AppsArticles.AttributeCombo,
    AppsArticles.ProductModel,
    AppsArticles.VatRateDec,
    AppsArticles.ArticleType,
    AppsArticles.SubArticles,
    AppsArticles.IsActive,
    AppsArticles.UseScale,
    AppsArticles.AskForSerial,
    AppsArticles.Ackumulative,
    AppsArticles.IsStockItem,
    AppsArticles.ConnectedCompany,
    AppsArticles.BongPrinter,
    AppsArticles.BongText,
    AppsArticles.BongType,
    AppsArticles.BongShowDialouge,
    AppsArticles.CommissionValue,
    AppsArticles.IsOpenArticle,
    AppsArticles.CostCenter,
    AppsArticles.Project,
    AppsArticles.BongNumberOfCopies,
    AppsArticles.GroupGuid,
    AppsArticles.IsQuickButton,
    AppsArticles.Color,
    AppsArticles.TicketType,
    AppsArticles.BrandGuid,
    AppsArticles.LocationGuid,
    AppsArticles.SupplierGuid,
    AppsArticles.ProductModelGuid,
    AppsArticles.AccountCodeGuid,
    AppsArticles.HasFixedUnitSize,
    AppsArticles.UnitSize,
    AppsArticles.RequiresIDCard,
    AppsArticles.AgeLimit,
    AppsArticles.Weight,
    AppsArticles.WeightUnit,
    AppsArticles.Volume,
    AppsArticles.VolumeUnit,
    AppsArticles.ComparsionPriceUnit,
    AppsArticles.DisplayOrder,
    AppsArticles.Files
FROM 
    AppsArticles 
LEFT JOIN 
    AppsArticleBarcodes
ON
    AppsArticles.ArticleNumber = AppsArticleBarcodes.ArticleNumber
";

        /// <summary>
        /// Same join pattern as AppsArticle: each ListCache row repeats once per matching
        /// ListCacheBarcodes row, or appears once when it has none.
        /// </summary>
        public static string ListCache => @"
SELECT
    ListCache.ArticleNumber,
    ListCache.Name,
    ListCache.DatastoreId,
    ListCache.InfoUpdateTime,
    ListCache.NetPrice,
    ListCache.VatText,
    ListCache.Barcode,
    ListCache.AttributeCombo,
    ListCache.ProductModel,
    ListCache.ArticleType,
    ListCache.IsActive,
    ListCache.IsQuickButton,
    ListCache.GroupGuid,
    ListCache.DisplayOrder,
    ListCache.ConnectedCompany,
    ListCache.IsOpenArticle,
    ListCache.TicketType,
    ListCache.SalesAccount,
    ListCache.GroupName,
    ListCache.Files,
    ListCache.Color
FROM 
    ListCache
LEFT JOIN 
    ListCacheBarcodes
ON
    ListCache.ArticleNumber = ListCacheBarcodes.ArticleNumber
";

        /// <summary>
        /// Returns the same column set as ListCache, but with Color before Files and without a
        /// barcode join. A reader that maps columns by position rather than by name must allow for
        /// that order.
        /// </summary>
        public static string CacheView => @"
SELECT
    ArticleNumber,
    Name,
    DatastoreId,
    InfoUpdateTime,
    NetPrice,
    VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    DisplayOrder,
    ConnectedCompany,
    IsOpenArticle,
    TicketType,
    SalesAccount,
    GroupName,
    Color,
    Files
FROM 
    CacheView
";

        /// <summary>
        /// Image metadata rows keyed by Guid, the conflict key used by Upsert.ImageFiles;
        /// IsDownloaded and LocalFileName describe the local copy of each file.
        /// </summary>
        public static string ImageFiles => @"
SELECT 
    Guid,
    Name,
    Description,
    CreatedTime,
    ContentType,
    LastDisplayedTime,
    IsMainFile,
    IsDownloaded,
    URL,
    LocalFileName
FROM
    ImageFiles
";

        /// <summary>
        /// Raw barcode pairs, one row per alternative barcode, with no filtering by article.
        /// </summary>
        public static string AppsArticleBarcodes => @"
SELECT 
    ArticleNumber,
    Barcode
FROM
    AppsArticleBarcodes
";

        public static string ListCacheBarcodes => @"
SELECT 
    ArticleNumber,
    Barcode
FROM
    ListCacheBarcodes
";
    }

    internal class Upsert
    {
        /// <summary>
        /// ON CONFLICT(ArticleNumber) needs a unique constraint or key on ArticleNumber. On
        /// conflict, every column except the key is overwritten, CreatedTime included, so a
        /// repeated upsert replaces the stored creation time with whatever value is bound. The
        /// trailing WHERE repeats the conflicting key, so it matches the existing row and filters
        /// nothing further.
        /// </summary>
        public static string AppsArticle => @"
INSERT INTO AppsArticles 
(
    ArticleNumber, 
    Name, 
    Description, 
    Unit, 
    Vat, 
    PriceIncVat, 
    CostPrice, 
    Barcode, 
    Active, 
    LastModified, 
    InfoUpdateTime, 
    CreatedTime, 
    QuantityUpdateTime, 
    GroupName, 
    SubGroupName, 
    SalesAccount, 
    VatTakeAway, 
    VatServiceRepair, 
    SalesAccountTakeAway, 
    SalesAccountServiceRepair, 
    Quantity, 
    SerialNumber, 
    Location, 
    Brand, 
    ProtocolVersion, 
    Supplier, 
    AttributeCombo, 
    ProductModel, 
    VatRateDec, 
    ArticleType, 
    SubArticles, 
    IsActive, 
    UseScale, 
    AskForSerial, 
    Ackumulative, 
    IsStockItem, 
    ConnectedCompany, 
    BongPrinter, 
    BongText, 
    BongType, 
    BongShowDialouge, 
    CommissionValue, 
    IsOpenArticle, 
    CostCenter, 
    Project, 
    BongNumberOfCopies, 
    GroupGuid, 
    IsQuickButton, 
    Color, 
    TicketType, 
    BrandGuid, 
    LocationGuid, 
    SupplierGuid, 
    ProductModelGuid, 
    AccountCodeGuid, 
    HasFixedUnitSize, 
    UnitSize,
    RequiresIDCard,
    AgeLimit,
    Weight,
    WeightUnit,
    Volume,
    VolumeUnit,
    ComparsionPriceUnit,
    DisplayOrder,
    Files
)
VALUES
(
    @ArticleNumber, 
    @Name, 
    @Description, 
    @Unit, 
    @Vat, 
    @PriceIncVat, 
    @CostPrice, 
    @Barcode, 
    @Active, 
    @LastModified, 
    @InfoUpdateTime, 
    @CreatedTime, 
    @QuantityUpdateTime, 
    @GroupName, 
    @SubGroupName, 
    @SalesAccount, 
    @VatTakeAway, 
    @VatServiceRepair, 
    @SalesAccountTakeAway, 
    @SalesAccountServiceRepair, 
    @Quantity, 
    @SerialNumber, 
    @Location, 
    @Brand, 
    @ProtocolVersion, 
    @Supplier, 
    @AttributeCombo, 
    @ProductModel, 
    @VatRateDec, 
    @ArticleType, 
    @SubArticles, 
    @IsActive, 
    @UseScale, 
    @AskForSerial, 
    @Ackumulative, 
    @IsStockItem, 
    @ConnectedCompany, 
    @BongPrinter, 
    @BongText, 
    @BongType, 
    @BongShowDialouge, 
    @CommissionValue, 
    @IsOpenArticle, 
    @CostCenter, 
    @Project, 
    @BongNumberOfCopies, 
    @GroupGuid, 
    @IsQuickButton, 
    @Color, 
    @TicketType, 
    @BrandGuid, 
    @LocationGuid, 
    @SupplierGuid, 
    @ProductModelGuid, 
    @AccountCodeGuid, 
    @HasFixedUnitSize, 
    @UnitSize,
    @RequiresIDCard,
    @AgeLimit,
    @Weight,
    @WeightUnit,
    @Volume,
    @VolumeUnit,
    @ComparsionPriceUnit,
    @DisplayOrder,
    @Files
)
ON CONFLICT(ArticleNumber)
DO UPDATE SET
    Name = @Name,
    Description = @Description,
    Unit = @Unit,
    Vat = @Vat,
    PriceIncVat = @PriceIncVat,
    CostPrice = @CostPrice,
    Barcode = @Barcode,
    Active = @Active,
    LastModified = @LastModified,
    InfoUpdateTime = @InfoUpdateTime,
    CreatedTime = @CreatedTime,
    QuantityUpdateTime = @QuantityUpdateTime,
    GroupName = @GroupName,
    SubGroupName = @SubGroupName,
    SalesAccount = @SalesAccount,
    VatTakeAway = @VatTakeAway,
    VatServiceRepair = @VatServiceRepair,
    SalesAccountTakeAway = @SalesAccountTakeAway,
    SalesAccountServiceRepair = @SalesAccountServiceRepair,
    Quantity = @Quantity,
    SerialNumber = @SerialNumber,
    Location = @Location,
    Brand = @Brand,
    ProtocolVersion = @ProtocolVersion,
    Supplier = @Supplier,
    AttributeCombo = @AttributeCombo,
    ProductModel = @ProductModel,
    VatRateDec = @VatRateDec,
    ArticleType = @ArticleType,
    SubArticles = @SubArticles,
    IsActive = @IsActive,
    UseScale = @UseScale,
    AskForSerial = @AskForSerial,
    Ackumulative = @Ackumulative,
    IsStockItem = @IsStockItem,
    ConnectedCompany = @ConnectedCompany,
    BongPrinter = @BongPrinter,
    BongText = @BongText,
    BongType = @BongType,
    BongShowDialouge = @BongShowDialouge,
    CommissionValue = @CommissionValue,
    IsOpenArticle = @IsOpenArticle,
    CostCenter = @CostCenter,
    Project = @Project,
    BongNumberOfCopies = @BongNumberOfCopies,
    GroupGuid = @GroupGuid,
    IsQuickButton = @IsQuickButton,
    Color = @Color,
    TicketType = @TicketType,
    BrandGuid = @BrandGuid,
    LocationGuid = @LocationGuid,
    SupplierGuid = @SupplierGuid,
    ProductModelGuid = @ProductModelGuid,
    AccountCodeGuid = @AccountCodeGuid,
    HasFixedUnitSize = @HasFixedUnitSize,
    UnitSize = @UnitSize,
    RequiresIDCard = @RequiresIDCard,
    AgeLimit = @AgeLimit,
    Weight = @Weight,
    WeightUnit = @WeightUnit,
    Volume = @Volume,
    VolumeUnit = @VolumeUnit,
    ComparsionPriceUnit = @ComparsionPriceUnit,
    DisplayOrder = @DisplayOrder,
    Files = @Files
WHERE ArticleNumber = @ArticleNumber
";

        /// <summary>
        /// Column order here differs from Select.ListCache, which is harmless because values are
        /// bound by name. DatastoreId is overwritten on conflict like every other non-key column.
        /// </summary>
        public static string ListCache => @"
INSERT INTO ListCache 
(
    ArticleNumber,
    Name,
    DatastoreId,
    InfoUpdateTime,
    NetPrice,
    VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    ConnectedCompany,
    DisplayOrder,
    IsOpenArticle,
    GroupName,
    SalesAccount,
    TicketType,
    Files,
    Color
)
VALUES
(
    @ArticleNumber,
    @Name,
    @DatastoreId,
    @InfoUpdateTime,
    @NetPrice,
    @VatText,
    @Barcode,
    @AttributeCombo,
    @ProductModel,
    @ArticleType,
    @IsActive,
    @IsQuickButton,
    @GroupGuid,
    @ConnectedCompany,
    @DisplayOrder,
    @IsOpenArticle,
    @GroupName,
    @SalesAccount,
    @TicketType,
    @Files,
    @Color
)
ON CONFLICT(ArticleNumber)
DO UPDATE SET
	Name = @Name,
	DatastoreId = @DatastoreId,
	InfoUpdateTime = @InfoUpdateTime,
	NetPrice = @NetPrice,
	VatText = @VatText,
	Barcode = @Barcode,
	AttributeCombo = @AttributeCombo,
	ProductModel = @ProductModel,
	ArticleType = @ArticleType,
	IsActive = @IsActive,
    IsQuickButton = @IsQuickButton,
    GroupGuid = @GroupGuid,
    ConnectedCompany = @ConnectedCompany,
    DisplayOrder = @DisplayOrder,
    IsOpenArticle = @IsOpenArticle,
    GroupName = @GroupName,
    SalesAccount = @SalesAccount,
    TicketType = @TicketType,
    Files = @Files,
    Color = @Color
WHERE ArticleNumber = @ArticleNumber
";

        /// <summary>
        /// On conflict, IsDownloaded and LocalFileName are overwritten with the bound values. A
        /// caller refreshing metadata must therefore bind the existing local state, or the record
        /// of a downloaded file is lost.
        /// </summary>
        public static string ImageFiles => @"
INSERT INTO ImageFiles
(
    Guid,
    Name,
    Description,
    CreatedTime,
    ContentType,
    LastDisplayedTime,
    IsMainFile,
    IsDownloaded,
    URL,
    LocalFileName
)
VALUES
(
    @Guid,
    @Name,
    @Description,
    @CreatedTime,
    @ContentType,
    @LastDisplayedTime,
    @IsMainFile,
    @IsDownloaded,
    @URL,
    @LocalFileName
)
ON CONFLICT(Guid)
DO UPDATE SET
	Name = @Name,
	Description = @Description,
	CreatedTime = @CreatedTime,
	ContentType = @ContentType,
	LastDisplayedTime = @LastDisplayedTime,
	IsMainFile = @IsMainFile,
	IsDownloaded = @IsDownloaded,
	URL = @URL,
	LocalFileName = @LocalFileName
WHERE Guid = @Guid
";

        /// <summary>
        /// Plain insert with no conflict clause. Inserting the same pair twice either stores a
        /// second row or fails, depending on the table's constraints, so stale rows for an article
        /// have to be removed before its barcodes are written again.
        /// </summary>
        public static string AppsArticleBarcodes => @"
INSERT INTO AppsArticleBarcodes 
(
    ArticleNumber, 
    Barcode
)
VALUES
(
    @ArticleNumber, 
    @Barcode
)
";

        public static string ListCacheBarcodes => @"
INSERT INTO ListCacheBarcodes 
(
    ArticleNumber, 
    Barcode
)
VALUES
(
    @ArticleNumber, 
    @Barcode
)
";
    }

    /// <summary>
    /// Each string ends in a space so that text appended right after it stays separated. Used
    /// alone, each statement deletes every row of its table.
    /// </summary>
    internal class Delete
    {
        public static string ImageFiles => "DELETE FROM ImageFiles ";
        public static string ListCache => "DELETE FROM ListCache ";
        public static string AppsArticleBarcodes => "DELETE FROM AppsArticleBarcodes ";
        public static string ListCacheBarcodes => "DELETE FROM ListCacheBarcodes ";
    }

    /// <summary>
    /// Converts central article data into the two local entry shapes; neither method checks `my`
    /// for null before reading its members.
    /// </summary>
    public static class CentralArticleEntryExtension
    {
        /// <summary>
        /// Returns null only when an existing entry is passed and the central type is
        /// DeprecatedButSaved. Otherwise it returns `existing` updated in place, or a new entry
        /// with DatastoreId 0 and VoucherCopies 1. Files already on the existing entry are
        /// consulted so their download state survives the refresh.
        /// </summary>
        public static ArticleEntry GetArticleEntry(this CentralArticleEntry my, ArticleEntry existing)
        {
            var currentFiles = new List<ProductFile>();
            ArticleEntry ae = existing;
            if (ae == null)
            {
                ae = new ArticleEntry();
                ae.DatastoreId = 0;
                // A new entry never takes the DeprecatedButSaved type; it is stored as Disabled
                // instead.
                ae.ArticleType = (ArticleTypeEnum)(my.ArticleType == (int)ArticleTypeEnum.DeprecatedButSaved ? (int)ArticleTypeEnum.Disabled : my.ArticleType);
                // This default is the fallback at the copies step below when the central record
                // gives no copy count.
                ae.VoucherCopies = 1;
            }
            else
            {
                if (my.ArticleType == (int)ArticleTypeEnum.DeprecatedButSaved)
                {
                    // Found but removed in datastore - do NOT save because it will return
                    // And this will prevent us from checking if there are new product numbers in use to prevent problems in other tables
                    return null;
                }
                // A snapshot of the old files, taken before ProductFiles is replaced, so the loop
                // below can still look them up by Guid.
                if (existing.ProductFiles != null)
                    currentFiles = existing.ProductFiles.ToList();
            }

            // Reached only for new entries or non-deprecated types, so for existing entries the
            // ternary always takes the plain cast.
            ae.ArticleType = (ArticleTypeEnum)(my.ArticleType == (int)ArticleTypeEnum.DeprecatedButSaved ? (int)ArticleTypeEnum.Disabled : my.ArticleType);
            ae.AccountNumber = my.SalesAccount;
            ae.Active = my.Active;
            ae.ArticleNumber = my.ArticleNumber;
            ae.Barcode = my.Barcode ?? "";
            ae.CostPrice = my.CostPrice;
            // Removes VAT from the VAT-inclusive price: PriceIncVat 125 with VatRateDec 25 gives
            // 125 / 1.25 = 100. NetPrice on the next line keeps the VAT-inclusive 125, so
            // GrossPrice and NetPrice here hold the excluding and including amounts respectively.
            ae.GrossPrice = my.PriceIncVat / (1 + my.VatRateDec / 100);
            ae.NetPrice = my.PriceIncVat;
            ae.GroupName = my.GroupName;
            ae.Name = my.Name;
            ae.Stocked = my.IsStockItem;
            ae.Text = my.Description;
            ae.Unit = my.Unit ?? "";
            ae.Vat = my.VatRateDec;
            ae.ProductModel = my.ProductModel ?? "";
            ae.Attributes = my.AttributeCombo ?? "";
            ae.ConnectedArticlesCentral = my.SubArticles ?? "";
            ae.UseScale = my.UseScale;
            ae.AskForSerialNumber = my.AskForSerial;
            // The central flag and the local flag have opposite meaning, so true on the central
            // side becomes false here.
            ae.NonAccumulative = !my.Ackumulative;
            ae.ForLegal = my.ConnectedCompany ?? "";
            // Direct casts from integers; a value with no matching enum member is still stored, as
            // an unnamed enum value.
            ae.VoucherPrintType = (VoucherPrintTypeEnum)my.BongType;
            ae.VoucherPrinter = (VoucherPrinterEnum)my.BongPrinter;
            ae.VoucherDialogTexts = my.BongText ?? "";
            ae.ShowVoucherEditDialog = my.BongShowDialouge;
            ae.CommissionValue = my.CommissionValue;
            ae.OpenArticle = my.IsOpenArticle;
            ae.CentralStatus = ArticleCentralStatusEnum.Exists;
            ae.CostCenter = my.CostCenter;
            ae.Project = my.Project;
            // Keeps null as null instead of turning a missing rate into 0, so callers can tell "no
            // special rate" from a zero rate.
            ae.VatRateServiceRepair = my.VatServiceRepair == null ? (decimal?)null : (decimal)my.VatServiceRepair;
            ae.VatRateTakeAway = my.VatTakeAway == null ? (decimal?)null : (decimal)my.VatTakeAway;
            ae.AccountServiceRepair = my.SalesAccountServiceRepair;
            ae.AccountTakeAway = my.SalesAccountTakeAway;
            ae.BrandGuid = my.BrandGuid;
            ae.LocationGuid = my.LocationGuid;
            ae.SupplierGuid = my.SupplierGuid;
            ae.ProductModelGuid = my.ProductModelGuid;
            ae.AccountCodeGuid = my.AccountCodeGuid;

            ae.GroupGuid = my.GroupGuid;
            ae.IsQuickButton = my.IsQuickButton;
            // A null, empty or whitespace colour becomes white, so a button always has a colour
            // string.
            ae.ButtonColor = (string.IsNullOrWhiteSpace(my.Color) ? "#FFFFFF" : my.Color);

            // The incoming file objects are changed in place. A file whose Guid matches an old one
            // inherits IsDownloaded and LocalFileName, so a refresh does not lose track of a local
            // copy. New files keep their incoming values. Old files absent from the central list
            // are dropped when ProductFiles is replaced below.
            if (my?.Files != null)
            {
                foreach (var f in my.Files)
                {
                    var existingFile = currentFiles.FirstOrDefault(e => e.Guid == f.Guid);
                    if (existingFile != null)
                    {
                        f.IsDownloaded = existingFile.IsDownloaded;
                        f.LocalFileName = existingFile.LocalFileName;
                    }
                }
            }
            ae.ProductFiles = my.Files;
            ae.TicketType = (TicketTypeEnum)my.TicketType;
            // A missing central count falls back to the entry's current value, which is 1 for new
            // entries. Anything below 1 is raised to 1. Examples: null with an existing 3 gives 3,
            // and 0 or -2 give 1.
            int copies = my.BongNumberOfCopies ?? ae.VoucherCopies;
            if (copies < 1)
                copies = 1;
            ae.VoucherCopies = copies;
            ae.SetFixedUnitSize(my.HasFixedUnitSize);
            ae.SetUnitSize(my.UnitSize);
            // No display order in the central record sorts as 0.
            ae.DisplayOrder = my.DisplayOrder ?? 0;
            ae.RequiresIDCard = my.RequiresIDCard;
            ae.AgeLimit = my.AgeLimit;
            // A null alternatives list becomes an empty list, so later code can enumerate it
            // without a null check; only the barcode strings are kept.
            ae.BarcodeAlternatives = my.BarcodeAlternatives?.Select(e => e.Barcode).ToList() ?? new List<string>();
            return ae;
        }

        /// <summary>
        /// Unlike GetArticleEntry, this never returns null and does not remap DeprecatedButSaved,
        /// so a deprecated article keeps that type in the list cache. When `existing` is passed,
        /// that object is updated and returned.
        /// </summary>
        public static ArticleListEntry GetCacheEntry(this CentralArticleEntry my, ArticleListEntry existing)
        {
            ArticleListEntry ale = existing;
            if (ale == null)
            {
                ale = new ArticleListEntry { DatastoreId = 0 };
            }

            ale.ArticleNumber = my.ArticleNumber;
            ale.ArticleType = (ArticleTypeEnum)my.ArticleType;
            ale.Barcode = my.Barcode;
            ale.Name = my.Name;
            ale.NetPrice = my.PriceIncVat;
            // "0.##" drops trailing zeros and keeps at most two decimals, so 25.00 becomes "25"
            // and 12.5 becomes "12.5". The decimal separator follows the current culture, because
            // no culture is passed.
            ale.VatText = my.VatRateDec.ToString("0.##");
            ale.IsActive = my.IsActive;
            // Reset to 0 on every call, so an existing entry's DatastoreId is not kept either.
            ale.DatastoreId = 0;
            ale.InfoUpdateTime = my.InfoUpdateTime;
            ale.GroupGuid = my.GroupGuid;
            ale.IsQuickButton = my.IsQuickButton;
            ale.TicketType = (TicketTypeEnum)my.TicketType;
            ale.DisplayOrder = my.DisplayOrder ?? 0;
            ale.ConnectedCompany = my.ConnectedCompany;
            ale.IsOpenArticle = my.IsOpenArticle;
            ale.GroupName = my.GroupName;
            // Null alternatives become an empty list, as in GetArticleEntry.
            ale.BarcodeAlternatives = my.BarcodeAlternatives?.Select(e => e.Barcode).ToList() ?? new List<string>();
            ale.GoodsType = my.ArticleGoodsType;
            return ale;
        }
    }
}
