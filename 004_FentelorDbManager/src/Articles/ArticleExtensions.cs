/*
 * Maps a central article record onto a local ArticleEntry, either building a new entry or
 * overwriting the fields of the one passed in and returning that same instance. Most values are
 * copied straight across, numeric codes are cast to enums and null strings become empty ones. The
 * product files from the existing entry are read before the new file list replaces them, so each
 * file's local download state can be carried over by Guid. Voucher copies, display order and goods
 * type get fallback values when the central record leaves them unset.
 */
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Central;
using System.Collections.Generic;
using System.Linq;


namespace Fentelor.DbManager.Articles
{
    public static class ArticleExtensions
    {
        public static ArticleEntry GetArticleEntry(this CentralArticleEntry my, ArticleEntry existing)
        {
            var productFiles = new List<Dradario.Isupos.Client.Base.Data.WebAPI.ProductFile>();

            ArticleEntry result = existing;

            // A null existing entry means the article is new here. Otherwise the passed object
            // itself is changed and returned.
            if (result == null)
            {
                result = new ArticleEntry();

                result.DatastoreId = 0;

                result.ArticleType = my.ArticleType == 100 ? default(ArticleTypeEnum) : (ArticleTypeEnum)my.ArticleType;
                // New entries start with one voucher copy, which is the fallback used below when
                // the central record gives no copy count.
                result.VoucherCopies = 1;
            }
            else
            {
                // For an article that already exists, type 100 makes the method return null, and
                // the entry is left unchanged.
                if (my.ArticleType == 100)
                    return null;

                // The old file list is copied now because ProductFiles is replaced further down,
                // and the merge below still needs the old download flags.
                if (existing.ProductFiles != null)
                    productFiles = existing.ProductFiles.ToList();
            }

            result.ArticleType = (ArticleTypeEnum)my.ArticleType;
            result.AccountNumber = my.SalesAccount;
            result.Active = my.Active;
            result.ArticleNumber = my.ArticleNumber;
            result.Barcode = my.Barcode ?? "";
            result.CostPrice = my.CostPrice;
            // Takes VAT out of the VAT-inclusive price. For example, 125 at a rate of 25 gives 125
            // / 1.25 = 100.
            result.GrossPrice = my.PriceIncVat / (1 + my.VatRateDec / 100);
            result.NetPrice = my.PriceIncVat;
            result.GroupName = my.GroupName;
            result.Name = my.Name;
            result.Stocked = my.IsStockItem;
            result.Text = my.Description;
            result.Unit = my.Unit ?? "";
            result.Vat = my.VatRateDec;
            result.ProductModel = my.ProductModel ?? "";

            result.Attributes = my.AttributeCombo ?? "";

            result.ConnectedArticlesCentral = my.SubArticles ?? "";
            result.UseScale = my.UseScale;
            result.AskForSerialNumber = my.AskForSerial;
            // The central flag has the opposite sense to the local one, so it is negated.
            result.NonAccumulative = !my.Ackumulative;
            result.ForLegal = my.ConnectedCompany ?? "";
            result.VoucherPrintType = (VoucherPrintTypeEnum)my.BongType;
            result.VoucherPrinter = (VoucherPrinterEnum)my.BongPrinter;
            result.VoucherDialogTexts = my.BongText ?? "";
            result.ShowVoucherEditDialog = my.BongShowDialouge;
            result.CommissionValue = my.CommissionValue;
            result.OpenArticle = my.IsOpenArticle;
            result.CentralStatus = ArticleCentralStatusEnum.Exists;
            result.CostCenter = my.CostCenter;            
            result.Project = my.Project;
            result.VatRateServiceRepair = my.VatServiceRepair;
            result.VatRateTakeAway = my.VatTakeAway;            
            result.AccountServiceRepair = my.SalesAccountServiceRepair;
            result.AccountTakeAway = my.SalesAccountTakeAway;
            result.BrandGuid = my.BrandGuid;
            result.LocationGuid = my.LocationGuid;
            result.SupplierGuid = my.SupplierGuid;
            result.ProductModelGuid = my.ProductModelGuid;
            result.AccountCodeGuid = my.AccountCodeGuid;
            result.GroupGuid = my.GroupGuid;
            result.IsQuickButton = my.IsQuickButton;
            // A color that is null, empty or only whitespace falls back to white.
            result.ButtonColor = string.IsNullOrWhiteSpace(my.Color) ? "#FFFFFF" : my.Color;

            // When an incoming file has the same Guid as a file in the old list, it keeps that
            // file's IsDownloaded and LocalFileName. Without this, already downloaded files would
            // look new again. The incoming file objects themselves are changed.
            if (my?.Files != null)
            {
                foreach (var f in my.Files)
                {
                    var e = productFiles.FirstOrDefault(x => x.Guid == f.Guid);
                    if (e != null)
                    {
                        f.IsDownloaded = e.IsDownloaded;
                        f.LocalFileName = e.LocalFileName;
                    }
                }
            }

            result.ProductFiles = my.Files;
            result.TicketType = (TicketTypeEnum)my.TicketType;

            // Uses the central copy count if it has one, otherwise the current value: 1 for a new
            // entry, or the stored count for an existing one. Anything below 1, such as 0 or -3,
            // is raised to 1.
            int voucherCopies = my.BongNumberOfCopies != null ? my.BongNumberOfCopies.Value : result.VoucherCopies;
            if (voucherCopies < 1)
                voucherCopies = 1;

            result.VoucherCopies = voucherCopies;

            result.SetFixedUnitSize(my.HasFixedUnitSize);
            result.SetUnitSize(my.UnitSize);
            // A missing display order becomes 0.
            result.DisplayOrder = my.DisplayOrder != null ? my.DisplayOrder.Value : 0;
            result.RequiresIDCard = my.RequiresIDCard;
            result.AgeLimit = my.AgeLimit;
            // A missing BarcodeAlternatives list gives an empty list.
            result.BarcodeAlternatives = my.BarcodeAlternatives?.Select(e => e.Barcode).ToList() ?? new List<string>();
            // A missing goods type becomes the type's default value.
            result.GoodsType = my.ArticleGoodsType.GetValueOrDefault();

            return result;
        }
    }
}
