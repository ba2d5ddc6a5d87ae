using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Dradario.Bribera.Scale;
using Dradario.Bribera.Translation;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.ReceiptPrinting;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The sale on the current receipt: ringing up articles (with weight and connected articles),
    /// what is left to pay, the checks before the receipt is closed, and starting the next one.
    /// </summary>
    public partial class Cashier
    {
        /// <summary>The last article rung up, for the screen's repeat and correction keys.</summary>
        public static LastArticleInfo LastAddedArticle;

        /// <summary>
        /// Starts a new, empty receipt for the current legal entity.
        /// </summary>
        public static void NewReceipt()
        {
            DS.NewReceipt(CurrentLegal, Legal.CompanyOrgNr);
            LastAddedArticle = null;
        }

        /// <summary>
        /// What is left to pay on the current receipt: the total less every payment, never past
        /// zero (an overpayment is change). For a return the amount left is negative.
        /// </summary>
        public static decimal StillToPay(bool isReturn)
        {
            ReceiptEntry receipt = DS.CurrentReceipt;
            decimal left = receipt.TotalNetPrice - receipt.Payments.Sum(p => p.Amount);
            if (isReturn)
                return left < 0 ? left : 0M;
            return left > 0 ? left : 0M;
        }

        /// <summary>
        /// Whether a receipt can be closed now: a control unit the program must have has to
        /// answer.
        /// </summary>
        private static bool IsSystemReady()
        {
            if (CB == null || CB.DisableControlBox || !CB.ShallHaveControlBox)
                return true;
            if (CB.IsAlive(Legal.CompanyOrgNr))
                return true;
            MessageBox.Show(Manager.Tr("Kontrollboxen svarar inte. Kvittot kan inte slutföras."), Manager.Tr("Kontrollbox"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Asks for the buyer's id when an article on the receipt has an age limit or needs an id
        /// card; true when nothing needs checking or the age was accepted.
        /// </summary>
        private static bool VerifyAge()
        {
            List<ReceiptArticleEntry> limited = DS.CurrentReceipt.Articles.Where(a => !a.ReturnedArticle && (a.AgeLimit > 0 || a.RequiresIDCard)).ToList();
            if (limited.Count == 0)
                return true;
            using (VerifyAgeDialog dialog = new VerifyAgeDialog { RequiredAge = limited.Max(a => a.AgeLimit) })
            {
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// Reads the weight of a scale article in kilograms. A failed reading leaves the given
        /// amount and sets failed.
        /// </summary>
        private static decimal GetWeightFromScale(decimal amount, out bool failed)
        {
            failed = false;
            try
            {
                IScale scale = ScaleFactory.Get(GetSetting("ScaleType", ScaleTypes.Stathmos));
                scale.ConnectionString = GetSettingString("ScaleConnectionString");
                Weight weight = scale.GetWeight(WeightUnitEnum.Kilograms);
                if (weight.Status == WeightStatusEnum.Ok && weight.Amount > 0)
                    return weight.Amount;
                UI?.AlertThem(Manager.Tr("Vågen gav ingen vikt."), Manager.Tr("Våg"));
            }
            catch (Exception ex)
            {
                log.Error("Unable to read the scale.", ex);
                UI?.AlertThem(Manager.Tr("Det gick inte att läsa av vågen.") + Environment.NewLine + ex.Message, Manager.Tr("Våg"));
            }
            failed = true;
            return amount;
        }

        /// <summary>
        /// Rings up an article: its weight from the scale when it is sold by weight (unless the
        /// weight is given), the line under its order reference, and then its connected articles
        /// (unless noConnectedArticles). Null when the article is unknown or nothing was added.
        /// </summary>
        private static ReceiptArticleEntry _addArticleToCurrentReceipt(string articleNumber, decimal amount, bool isReturn, bool ignoreScale, string orderReference, bool noConnectedArticles)
        {
            ArticleEntry articleEntry = DS.ArticleDatastore.GetArticleEntry(articleNumber);
            if (articleEntry == null)
            {
                log.DebugFormat("Unknown article number [{0}].", articleNumber);
                return null;
            }
            var lastArticle = new LastArticleInfo { ArticleNumber = articleNumber, Quantity = amount };
            if (articleEntry.UseScale && !ignoreScale)
            {
                amount = GetWeightFromScale(amount, out bool failedScaleReading);
                if (failedScaleReading)
                    return null;
                lastArticle.Quantity = amount;
            }
            ReceiptArticleEntry result = DS.CurrentReceipt.AddArticle(articleEntry, amount, isReturn, false, orderReference);
            if (result == null)
                return null;
            log.DebugFormat("[M3] Added article [{0}] to receipt. Type: [{1}], Legal: [{2}], Amount: [{3}], ReceiptLegal [{4}]", articleEntry.ArticleNumber, articleEntry.ArticleType, articleEntry.ForLegal ?? "", amount, DS.CurrentReceipt.Legal);
            lastArticle.ArticleName = articleEntry.Name;
            lastArticle.LastEntry = result;
            lastArticle.UnitPrice = result.NetPrice;
            LastAddedArticle = lastArticle;
            if (!noConnectedArticles && articleEntry.ConnectedArticles != null)
            {
                foreach (string connected in articleEntry.ConnectedArticles.Where(c => !string.IsNullOrWhiteSpace(c) && c != articleNumber))
                    _addArticleToCurrentReceipt(connected, amount, isReturn, true, orderReference, true);
                LastAddedArticle = lastArticle;
            }
            return result;
        }

        #region Printing

        /// <summary>The template size a receipt printer type prints with.</summary>
        private static string ReceiptTemplateSuffix(PrinterType printerType)
        {
            switch (printerType)
            {
                case PrinterType.A4:
                    return "A4";
                case PrinterType.TMT_20:
                    return "58mm";
                default:
                    return "80mm";
            }
        }

        /// <summary>Prints a card terminal's slip on the receipt printer.</summary>
        public static void PrintCardReceipt(List<CardZReportEntry> rows)
        {
            if (rows == null || rows.Count == 0)
                return;
            PrinterInfo printer = ReceiptPrinter.GetReceiptPrinter();
            if (printer?.PrinterName == null)
                return;
            var fields = rows.Select(r => new ReceiptDocument.CardDataField { Name = r.Field ?? "", Value = r.Data ?? "" }).ToList();
            PrintSlip(printer, "card", Manager.Tr("Kortkvitto"), fields);
        }

        /// <summary>Prints the slip a customer signs for cash paid back.</summary>
        private static void PrintCashRefundSlip(List<ReceiptDocument.CardDataField> rows, PrinterInfo printer)
        {
            printer = printer ?? ReceiptPrinter.GetReceiptPrinter();
            if (printer?.PrinterName == null)
                return;
            PrintSlip(printer, "cashrefund", Manager.Tr("Kontant återbetalning"), rows);
        }

        private static void PrintSlip(PrinterInfo printer, string template, string documentName, List<ReceiptDocument.CardDataField> rows)
        {
            CashDrawerWatchdog?.SuspendWatchdog();
            try
            {
                WaitForPrinterQueue(printer.PrinterName);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("templates\\ReceiptTemplate_" + ReceiptTemplateSuffix(printer.PrinterType) + "_" + template + ".xml");
                ReceiptDocument document = new ReceiptDocument(printer.PrinterName, xmlDoc, documentName);
                document.CardDataFields = rows;
                document.IsLicenced = !LIC.IsDemoLicense;
                document.PrintNonReceipt();
            }
            finally
            {
                CashDrawerWatchdog?.ResumeWatchdog();
            }
        }

        #endregion
    }
}
