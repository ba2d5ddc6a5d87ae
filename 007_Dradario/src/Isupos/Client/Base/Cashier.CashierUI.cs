using System;
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using log4net;
using static Dradario.Bribera.Translation.Manager;
using CentralArticle = Dradario.Lagerkoll.CentralServiceLibrary.ArticleEntry;
using CentralResultStatus = Dradario.Lagerkoll.CentralServiceLibrary.ResultStatusEnum;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// Cashier members only the cashier's screens (part 009) call: sending an edited article to
    /// the central service and printing order vouchers (the article list, Visma update and bill
    /// printing are in Cashier.Misc/Sale, invoices in Cashier.Reports).
    /// </summary>
    public partial class Cashier
    {
        private static readonly ILog uiLog = LogManager.GetLogger("Cashier.CashierUI");

        /// <summary>
        /// Sends an article edited at the till to the central service (when it is active): as an
        /// update when the service knows it, else as a new article.
        /// </summary>
        public static void UpdateArticleInCentral(ArticleEntry article)
        {
            if (!GetSetting<bool>("CentralServiceActive", false) || CentralWcf == null)
                return;
            CentralArticle entry = new CentralArticle()
            {
                ArticleNumber = article.ArticleNumber,
                Name = article.Name,
                Description = article.Description,
                Unit = article.Unit,
                PriceIncVat = article.NetPrice,
                CostPrice = article.CostPrice,
                Barcode = article.Barcode,
                GroupName = article.GroupName,
                ProductModel = article.ProductModel,
                VatRateDec = article.Vat,
                ArticleType = (int)article.ArticleType,
                CommissionValue = article.CommissionValue,
                Active = article.Active,
                IsActive = article.Active,
                LastModified = DateTime.Now
            };
            string cashierName = DS.CurrentUser?.Fullname ?? "";
            Dradario.Lagerkoll.CentralServiceLibrary.Result result = CentralWcf.UpdateArticle(entry, cashierName);
            if (result == null || result.Status != CentralResultStatus.Ok)
                result = CentralWcf.AddArticle(entry, cashierName);
            if (result == null || result.Status != CentralResultStatus.Ok)
                uiLog.Warn("Article " + article.ArticleNumber + " not stored in central: " + result?.Message);
        }

        #region Printing
        /// <summary>
        /// Prints the order vouchers of a receipt: every row whose article has a voucher printer
        /// goes to that printer (setting VoucherPrinterName1..5), with the note on top, as many
        /// copies as the article asks for. With <paramref name="onlyNew"/> rows already sent are
        /// skipped.
        /// </summary>
        public static void PrintVouchers(ReceiptEntry receipt, string note, bool onlyNew)
        {
            var byPrinter = new Dictionary<string, List<string>>();
            foreach (ReceiptArticleEntry row in receipt.Articles)
            {
                if (onlyNew && row.VoucherPrinted)
                    continue;
                ArticleEntry article = DS.ArticleDatastore.GetArticleEntry(row.ArticleNumber);
                if (article == null || article.VoucherPrinter == VoucherPrinterEnum.None)
                    continue;
                string printer = GetSettingString("VoucherPrinterName" + (int)article.VoucherPrinter);
                if (string.IsNullOrWhiteSpace(printer))
                    continue;
                if (!byPrinter.ContainsKey(printer))
                    byPrinter[printer] = new List<string>();
                for (int i = 0; i < Math.Max(1, article.VoucherCopies); i++)
                    byPrinter[printer].Add(string.Format("{0} x {1}", row.Quantity.ToString("0.###"), row.Name));
                row.VoucherPrinted = true;
            }
            foreach (var printer in byPrinter)
            {
                var lines = new List<string>();
                if (!string.IsNullOrWhiteSpace(receipt.TableMarker))
                    lines.Add(Tr("Bord") + " #" + receipt.TableMarker);
                if (!string.IsNullOrWhiteSpace(note))
                    lines.Add(note);
                lines.AddRange(printer.Value);
                PrintLines(printer.Key, Tr("Bong"), lines);
            }
        }
        #endregion
    }
}
