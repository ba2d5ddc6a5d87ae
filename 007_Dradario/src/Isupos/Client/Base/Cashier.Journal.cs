/*
 * Builds journal text for printed receipts, prepaid-order acknowledgements and invoice bases, and
 * stores it through the report datastore under either the current legal or the current user legal.
 * The three receipt writers build the article log the same way: an optional customer prefix, then
 * bracketed article entries joined by commas. The two print writers also append per-rate VAT
 * totals. Printing an ongoing receipt also updates a persisted proforma count and sum. A separate
 * printer helper remembers when each printer was last used and may show an auto-closing wait
 * dialog before the next print.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// Static wrapper class for all kassa methods
    /// </summary>
    public partial class Cashier
    {
        #region journal

        /// <summary>
        /// Logs a prepaid order being handed out. orderInfo fills the text after "Utlämning av
        /// förbetald", and the entry's TotalNetPrice is logged as the amount previously paid.
        /// </summary>
        public static void WritePrintingV3OrderAcknowledgement(ReceiptEntry entry, string orderInfo)
        {
            string articleLog = "";
            if (entry.CustomerNumber != "")
            {
                articleLog += string.Format("Kund:={0} ", entry.CustomerNumber);
            }

            foreach (var article in entry.Articles)
            {
                // The separator is added whenever the log is non-empty, so a customer prefix is
                // also followed by a comma. With customer 42 and two articles the log reads
                // "Kund:=42 , [..], [..]"; without a customer, the first article has no leading
                // comma.
                if (articleLog != "")
                {
                    articleLog += ", ";
                }
                articleLog += string.Format("[ArtNr={0} ArtNamn={1} Antal={2} Á-pris (exkl moms)={3:0.00} Moms={4} Summa (exkl moms)={5:0.00} Summa moms={6:0.00} Rabatt (ink moms)={7:0.00}]", article.ArticleNumber, article.Name, article.Quantity, article.GrossPrice, article.Vat, article.PriceSumExVat, article.totVat, article.DiscountSum);
            }
            articleLog += " ";
            // TotalVAT is keyed by VAT rate, and each rate adds one segment, so rate 25 with
            // amount 12.5 gives "Total moms 25%=12.50 ".
            foreach (decimal vat in entry.TotalVAT.Keys)
            {
                articleLog += string.Format("Total moms {1}%={0:0.00} ", entry.TotalVAT[vat], vat);
            }

            Cashier.WriteJournal("KVITTENSUTSKRIFT", string.Format("Användare=[{7}, {9} {8}] [Utlämning av förbetald {11}] Notering=[{0}] Kassa={1} Summa (exkl moms)={2:0.00} Moms={3:0.00} Tidigare betalt={10:0.00} Artiklar: {6}", Cashier.GetFirstLine(entry.PauseNote), Cashier.GetSetting("CashierNumber"), entry.TotalGrossPriceEx2, entry.TotalVATSum, entry.ControlBoxIdentity, entry.ControlID, articleLog, DS.CurrentUser.Username, DS.CurrentUser.Firstname, DS.CurrentUser.Lastname, entry.TotalNetPrice, orderInfo));

        }

        /// <summary>
        /// Internal. Write event to journal file.
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="information"></param>
        public static void WriteJournal(string eventName, string information)
        {
            // Entries are tagged with CurrentLegal, while WriteUserLegalJournal tags them with
            // CurrentUserLegal.
            DS.ReportDatastore.NewJournalEntry(eventName, information, CurrentLegal);
        }

        /// <summary>
        /// Internal. Write event to journal file of current user legal. Used for payment logging.
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="information"></param>
        public static void WriteUserLegalJournal(string eventName, string information)
        {
            DS.ReportDatastore.NewJournalEntry(eventName, information, CurrentUserLegal);
        }

        public static void WritePrintingOngoingReceipt(ReceiptEntry entry)
        {
            string articleLog = "";
            if (entry.CustomerNumber != "")
            {
                articleLog += string.Format("Kund:={0} ", entry.CustomerNumber);
            }

            foreach (var article in entry.Articles)
            {
                if (articleLog != "")
                {
                    articleLog += ", ";
                }
                articleLog += string.Format("[ArtNr={0} ArtNamn={1} Antal={2} Á-pris (exkl moms)={3:0.00} Moms={4} Summa (exkl moms)={5:0.00} Summa moms={6:0.00} Rabatt (ink moms)={7:0.00}]", article.ArticleNumber, article.Name, article.Quantity, article.GrossPrice, article.Vat, article.PriceSumExVat, article.totVat, article.DiscountSum);
            }
            articleLog += " ";
            foreach (decimal vat in entry.TotalVAT.Keys)
            {
                articleLog += string.Format("Total moms {1}%={0:0.00} ", entry.TotalVAT[vat], vat);
            }
            Cashier.WriteJournal("UTSKRIFT NOTA", string.Format("Användare=[{7}, {9} {8}] Nota={10} Notering=[{0}] Kassa={1} Summa (exkl moms)={2:0.00} Moms={3:0.00} Artiklar: {6}", Cashier.GetFirstLine(entry.PauseNote), Cashier.GetSetting("CashierNumber"), entry.TotalGrossPriceEx2, entry.TotalVATSum, entry.ControlBoxIdentity, entry.ControlID, articleLog, DS.CurrentUser.Username, DS.CurrentUser.Firstname, DS.CurrentUser.Lastname, entry.ProformaNumber));

            // Both counters default to zero, so the first call stores count 1 and a sum equal to
            // this receipt's TotalNetPrice; later calls add one and this receipt's net price.
            decimal proformaCount = Cashier.GetSetting<decimal>("__proforma_count", decimal.Zero);
            decimal proformaSum = Cashier.GetSetting<decimal>("__proforma_sum", decimal.Zero);
            proformaCount++;
            proformaSum = proformaSum + entry.TotalNetPrice;
            Cashier.SetSetting("__proforma_count", proformaCount);
            Cashier.SetSetting("__proforma_sum", proformaSum);
        }

        private static void WriteInvoiceToJournal()
        {
            string articleLog = "";
            if (DS.CurrentReceipt.CustomerNumber != "")
            {
                articleLog += string.Format("Kund:={0} ", DS.CurrentReceipt.CustomerNumber);
            }

            foreach (var article in DS.CurrentReceipt.Articles)
            {
                if (articleLog != "")
                {
                    articleLog += ", ";
                }
                // Unlike the print writers, invoice lines use GrossPriceSum for the sum, carry no
                // discount, and the log gets no VAT-rate totals.
                articleLog += string.Format("[ArtNr={0} ArtNamn={1} Antal={2} Á-pris (exkl moms)={3:0.00} Moms={4} Summa (exkl moms)={5:0.00} Summa moms={6:0.00}]", article.ArticleNumber, article.Name, article.Quantity, article.GrossPrice, article.Vat, article.GrossPriceSum, article.totVat);
            }

            // Each reference is added only when its central number is non-zero and carries its own
            // leading space, so it directly follows the Följesedel value.
            string orderReference = DS.CurrentReceipt.CentralOrderNumber != 0 ? " Ordernr=" + DS.CurrentReceipt.CentralOrderNumber.ToString() : "";
            string svcOrderReference = DS.CurrentReceipt.CentralServiceOrderNumber != 0 ? " Serviceorder=" + DS.CurrentReceipt.CentralServiceOrderNumber.ToString() : "";

            // Placeholder 4 is ReceiptFooter, which is logged as the invoice reference.
            Cashier.WriteJournal("FAKTURAUNDERLAG", string.Format("Användare=[{7}, {9} {8}] Följesedel={0}{11}{12} Kassa={1} Summa (exkl moms)={2:0.00} Moms={3:0.00} Artiklar: {6}, Fakturareferens=[{4}]", DS.CurrentReceipt.ReceiptNumber, Cashier.GetSetting("CashierNumber"), DS.CurrentReceipt.TotalGrossPriceEx2, DS.CurrentReceipt.TotalVATSum, DS.CurrentReceipt.ReceiptFooter, "", articleLog, DS.CurrentUser.Username, DS.CurrentUser.Firstname, DS.CurrentUser.Lastname, DS.CurrentUser.Username, orderReference, svcOrderReference));
        }
        #endregion

        /// <summary>
        /// Delay code execution if same printer has been used recently. Bug in printerdriver needs that we wait a few seconds?
        /// </summary>
        /// <param name="printerName"></param>
        private static void WaitForPrinterQueue(string printerName)
        {
            // Each setting is read as object and then unboxed, so a stored value of a different
            // type throws InvalidCastException at the cast.
            int min = (int)GetSetting<object>("WaitForPrintMinTime", 10);
            int max = (int)GetSetting<object>("WaitForPrintMaxTime", 30);
            bool wait = (bool)GetSetting<object>("WaitForPrint", false);

            if (PrinterQuarantine != null)
            {
                if (PrinterQuarantine.ContainsKey(printerName))
                {
                    if (wait)
                    {
                        // Release is measured from the printer's last use. With min 10, max 30 and
                        // a last use 5 seconds ago, holdTimeMax is about 25 and holdTimeMin about
                        // 5. Both become negative once enough time has passed, and both are
                        // truncated to int for the dialog.
                        DateTime releaseTime = PrinterQuarantine[printerName].AddSeconds(max);
                        var holdTimeMax = (releaseTime - DateTime.Now).TotalSeconds;
                        var holdTimeMin = (releaseTime.AddSeconds(0 - (max - min)) - DateTime.Now).TotalSeconds;

                        var w = new Modules.AutoCloseDialog();
                        w.ShowDialogWithAutoClose(Manager.Tr("Väntar på skrivaren"), (int)holdTimeMax, (int)holdTimeMin, Manager.Tr("Fortsätt skriva ut"));
                    }

                    // The old timestamp is removed so that the Add below can store a fresh one;
                    // Dictionary.Add throws on a duplicate key.
                    PrinterQuarantine.Remove(printerName);
                }
            }
            else
            {
                // The map is created lazily on first use, so the first print to any printer never
                // waits.
                PrinterQuarantine = new Dictionary<string, DateTime>();
            }
            // Every call records the current time, which starts a new quarantine window for the
            // next print to this printer.
            PrinterQuarantine.Add(printerName, DateTime.Now);
        }
    }
}
