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

        /// <summary>A receipt is only completed by a signed-in user.</summary>
        private static void VerifyUserAndStoreType()
        {
            if (DS.CurrentUser == null)
                throw new Exception(Manager.Tr("Ingen användare är inloggad."));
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


        /// <summary>
        /// Masks a card number or alias for printing: the first four and last two characters stay
        /// visible when it is long enough; shorter values are starred.
        /// </summary>
        private static string MaskOut(string data)
        {
            if (String.IsNullOrWhiteSpace(data))
                return "";
            if (data.Length < 4)
                return new string('*', data.Length);
            if (data.Length < 8)
                return new string('*', data.Length) + data.Substring(data.Length - 2, 2);
            return data.Substring(0, 4) + new string('*', data.Length - 6) + data.Substring(data.Length - 2, 2);
        }

        /// <summary>Prints the customer's receipt, with the store's signature copy when the payment needs one.</summary>
        public static PrinterInfo PrintReceipt(int receiptNumber, bool printSignCopy)
        {
            return PrintReceipt(receiptNumber, 0M, printSignCopy, false);
        }

        /// <summary>
        /// Prints a stored receipt on the receipt printer (A4 printers through A4ReceiptPrinter),
        /// then the store's signature copy when asked. Each print counts in the receipt's
        /// PrintedCopies; a receipt printed before prints as a copy, with the control unit's copy
        /// code, and is journalled. Returns the printer used, null when there is none.
        /// </summary>
        public static PrinterInfo PrintReceipt(int receiptNumber, decimal creditLeft, bool printSignCopy, bool forcePrint)
        {
            PrinterInfo printerInfo = ReceiptPrinter.GetReceiptPrinter();
            if (printerInfo?.PrinterName == null)
                return null;
            ReceiptEntry receiptEntry = DS.ReceiptDatastore.GetReceiptEntry(receiptNumber, CurrentLegal);
            int printedCopies = receiptEntry.PrintedCopies;
            string copyControlId = null;
            if (printedCopies > 0)
            {
                copyControlId = CB.ReceiptCopy(Legal.CompanyOrgNr, receiptNumber, receiptEntry.TotalVAT, receiptEntry.TotalNetPrice) ?? "";
                WriteJournal("KVITTOKOPIA", string.Format("Kvitto={0} Kassa={1} Kontrollkod={2}", receiptNumber, GetSetting("CashierNumber"), copyControlId));
                EventManager.Log.CopyReceipt(receiptNumber, "");
            }
            if (printerInfo.PrinterType == PrinterType.A4)
            {
                new Modules.PrintGenerating.A4ReceiptPrinter(receiptEntry, printerInfo.PrinterName).Build(Modules.PrintGenerating.ReceiptTemplate.Normal).Print();
            }
            else
            {
                CashDrawerWatchdog?.SuspendWatchdog();
                try
                {
                    WaitForPrinterQueue(printerInfo.PrinterName);
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load("templates\\ReceiptTemplate_" + ReceiptTemplateSuffix(printerInfo.PrinterType) + ".xml");
                    ReceiptDocument receiptDocument = new ReceiptDocument(printerInfo.PrinterName, xmlDoc, string.Format(Manager.Tr("Kvitto {0}"), receiptNumber));
                    receiptDocument.LogoFile = ReceiptPrinter.LogoFilename;
                    receiptDocument.LogoMaxHeight = ReceiptPrinter.LogoMaxHeight;
                    receiptDocument.LogoMaxWidth = ReceiptPrinter.LogoMaxWidth;
                    AddPrintFields(receiptDocument, receiptEntry, ReceiptPrinter.PrintCustomerName);
                    AddReceiptFields(receiptDocument, receiptEntry);
                    AddPaymentFields(receiptDocument, receiptEntry);
                    AddVatSummaryFields(receiptDocument, receiptEntry);
                    receiptDocument.Fields.Add("CreditLeft", creditLeft);
                    if (copyControlId != null)
                        receiptDocument.Fields["ControlID"] = CB.PrintableControlId(copyControlId);
                    receiptDocument.IsLicenced = !LIC.IsDemoLicense;
                    receiptDocument.Print(printedCopies);
                }
                finally
                {
                    CashDrawerWatchdog?.ResumeWatchdog();
                }
            }
            DS.ReceiptDatastore.AddPrintCopy(receiptNumber, CurrentLegal);
            if (printSignCopy)
                PrintReceiptStoreSign(receiptNumber, forcePrint, printerInfo);
            return printerInfo;
        }

        /// <summary>The receipt's rows, with their discounts, for the template's article table.</summary>
        private static void AddReceiptFields(ReceiptDocument r, ReceiptEntry receipt)
        {
            foreach (ReceiptArticleEntry article in receipt.Articles)
            {
                r.Articles.Add(new ReceiptDocument.Article
                {
                    ArticleGuid = article.ParentGuid,
                    Name = article.Name,
                    Description = article.Description,
                    ArticleNumber = article.ArticleNumber,
                    Quantity = article.Quantity,
                    Price = article.NetPrice,
                    Discount = article.DiscountSum,
                    TotalPrice = article.NetPriceSum,
                    ArticleExtraText = article.Text
                });
            }
            foreach (DiscountEntry discount in receipt.Discount)
                r.Discounts.Add(new ReceiptDocument.Discount { Name = discount.Name, Amount = discount.TotalDiscount });
        }

        /// <summary>Each payment under its own name, else the till's name for its kind (ReceiptMapper.GetPaymentName), and the change.</summary>
        private static void AddPaymentFields(ReceiptDocument r, ReceiptEntry receipt)
        {
            foreach (ReceiptPayment payment in receipt.Payments.Where(p => p.Amount != 0))
                r.Payments.Add(new ReceiptDocument.Payment { Name = string.IsNullOrEmpty(payment.Name) ? Modules.ReceiptSender.ReceiptMapper.GetPaymentName(payment.PaymentType) : payment.Name, Amount = payment.Amount });
            r.Fields.Add("Exchange", receipt.Exchange);
        }

        /// <summary>
        /// VAT per rate: the VAT, and the sums with and without it. The VAT comes from the receipt's
        /// rate table, which is stored with it (the rows' own VAT is not, so a stored receipt's
        /// TotalVatForVat reads 0).
        /// </summary>
        private static void AddVatSummaryFields(ReceiptDocument r, ReceiptEntry receipt)
        {
            r.VatSummary = receipt.TotalVAT.Keys.Select(vat => new ReceiptDocument.VatSummaryField
            {
                Vat = vat,
                VatSum = receipt.TotalVAT[vat],
                SumIncVat = receipt.TotalAmountIncVatForVat(vat),
                SumExVat = receipt.TotalAmountIncVatForVat(vat) - receipt.TotalVAT[vat]
            }).ToList();
        }

        /// <summary>The card terminal's merchant slip rows, for the store's copies.</summary>
        private static void AddMerchantCardDataFields(ReceiptDocument r, ReceiptEntry receipt)
        {
            r.CardDataFields = (receipt.MerchantCardReceiptData ?? new List<CardReceiptDataEntry>())
                .Select(d => new ReceiptDocument.CardDataField { Name = d.Name, Value = d.Data }).ToList();
        }

        /// <summary>Prints one booked ticket of a ticket order on the receipt printer.</summary>
        private static void PrintTicket(Data.WebAPI.TicketEntry ticket, string customerName, int? orderNumber, string externalReference, string articleName, Data.Settings.TicketEventType eventType)
        {
            PrinterInfo printer = ReceiptPrinter.GetReceiptPrinter();
            if (printer?.PrinterName == null)
                return;
            var rows = new List<ReceiptDocument.CardDataField>
            {
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Evenemang"), Value = ticket.EventName ?? "", Bold = true },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Biljett"), Value = ticket.TicketName ?? articleName ?? "" },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Typ"), Value = eventType.ToString() },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Sektion"), Value = ticket.Section ?? "" },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Rad"), Value = ticket.Row ?? "" },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Plats"), Value = ticket.Seat ?? "" },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Insläpp"), Value = ticket.EntranceTime.ToString("g") },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Pris"), Value = ticket.Price.ToString("C") },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Kund"), Value = customerName ?? "" },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Order"), Value = orderNumber?.ToString() ?? "" },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Referens"), Value = externalReference ?? "" },
                new ReceiptDocument.CardDataField { Name = Manager.Tr("Streckkod"), Value = ticket.Barcode ?? "" },
                new ReceiptDocument.CardDataField { Name = "", Value = ticket.Information ?? "" }
            };
            PrintSlip(printer, "ticket", Manager.Tr("Biljett") + " " + (ticket.SerialNumber ?? ""), rows);
        }

        /// <summary>Prints the open receipt as a pro-forma slip (not a receipt) and journals it.</summary>
        public static void PrintOngoingReceipt(ReceiptEntry receipt)
        {
            PrinterInfo printer = ReceiptPrinter.GetReceiptPrinter();
            if (printer?.PrinterName == null)
                return;
            WritePrintingOngoingReceipt(receipt);
            CashDrawerWatchdog?.SuspendWatchdog();
            try
            {
                WaitForPrinterQueue(printer.PrinterName);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load("templates\\ReceiptTemplate_" + ReceiptTemplateSuffix(printer.PrinterType) + "_ongoing.xml");
                ReceiptDocument document = new ReceiptDocument(printer.PrinterName, xmlDoc, Manager.Tr("Ej kvitto"));
                AddPrintFields(document, receipt, ReceiptPrinter.PrintCustomerName);
                AddReceiptFields(document, receipt);
                AddVatSummaryFields(document, receipt);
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
