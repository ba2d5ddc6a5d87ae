using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.EOD;
using Dradario.Isupos.Client.ReceiptPrinting;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The day reports: the X report (a look at the day so far, nothing stored) and the Z report
    /// (end of day: stored with the next report number, the receipt range and the period counters
    /// closed, journalled, sent to Central's voucher accounting when that is on), per company; invoice copies.
    /// </summary>
    public partial class Cashier
    {
        /// <summary>
        /// Counters of the period that a Z report closes. Grand totals and the float are kept.
        /// </summary>
        private static readonly string[] ZReportResetCounters =
        {
            "__floatChange", "__floatChangeCount", "__receiptCancel", "__drawerOpened",
            "__proforma_count", "__proforma_sum", "__canceled_receipt_sum",
            "__pay_in_count", "__pay_in_sum", "__pay_out_count", "__pay_out_sum",
        };

        /// <summary>
        /// Central's voucher accounting (the end-of-day voucher booked in an accounting system),
        /// a cashier feature like the other integrations; off until it is set.
        /// </summary>
        public static FenviFen.Cashier.CashierFeature CentralVoucherAccounting
        {
            get { return GetSetting("Integration.CentralVoucherAccounting.CashierFeature", new FenviFen.Cashier.CashierFeature { IsEnabled = false, ProductName = "", ShortName = "" }); }
            set { SetSetting("Integration.CentralVoucherAccounting.CashierFeature", value); }
        }

        /// <summary>
        /// Builds the X report of the current user's company from the receipts after the last Z
        /// report and prints it. Nothing is stored or reset.
        /// </summary>
        public static ReportEntry GenerateNewXReport(bool receiptPrinter)
        {
            ReportEntry report = DS.ReportDatastore.NewXReport(CurrentUserLegal);
            ReportGenerator generator = new ReportGenerator { Report = report };
            generator.LoadData(false);

            WriteJournal("X-DAGRAPPORT", generator.GetJournalString());
            EventManager.Log.XReport(report, "X-Report");

            GetReportDocument(report, receiptPrinter).Print();
            return report;
        }

        /// <summary>
        /// Closes the day for the current user's company. Returns null, and changes nothing, when no
        /// receipt or invoice was made since the last Z report.
        /// </summary>
        public static ReportEntry GenerateNewZReport(bool print, bool receiptPrinter)
        {
            ReportEntry report = DS.ReportDatastore.NewZReport(CurrentUserLegal);
            ReportGenerator generator = new ReportGenerator { Report = report };
            generator.LoadData(true);

            if (report.ReceiptCount == 0 && !report.HasInvoices)
            {
                return null;
            }

            // Stored first: the datastore hands out the report number.
            DS.ReportDatastore.Store(report);

            SetSetting("__ZReportLastReceipt", report.ToReceipt.Value);
            if (report.HasInvoices)
            {
                SetSetting("__ZReportLastInvoice", report.ToInvoice.Value);
            }
            foreach (string counter in ZReportResetCounters)
            {
                SetSetting(counter, 0M);
            }

            WriteJournal("Z-DAGRAPPORT", string.Format("Löpnummer={0} ", report.ReportNumber) + generator.GetJournalString());
            EventManager.Log.ZReport(report, "Z-Report");

            ReportDocument document = GetReportDocument(report, receiptPrinter);
            SendEndOfDayToCentral(report, document);
            if (GetSetting<bool>("SIEExportAutomatic", false))
            {
                ExportSIE(report, Path.Combine(GetSettingString("SIEExportPath"),
                    string.Format(GetSettingString("SIEExportFilename"), report.ReportNumber, report.ReportTime.Value.ToString("yyyyMMdd")) + ".se"));
            }

            if (print)
            {
                document.Print();
            }
            return report;
        }

        /// <summary>
        /// The Z report of one company: an empty org number is the register's main company, any
        /// other the sub-legal with that org number. Used by the automatic end of day.
        /// </summary>
        public static ReportEntry GenerateNewZReportForLegal(string legal, bool print)
        {
            // The report, its receipt range and its counters follow the user's legal entity
            // (CurrentUserLegal), so another company is closed as a user of that company.
            Data.User.UserEntry user = DS.CurrentUser;
            bool overrideBefore = OverrideCurrentLegal;
            string legalBefore = OverrideLegalWith;
            try
            {
                if ((user?.Legal ?? "") != (legal ?? ""))
                {
                    DS.CurrentUser = new Data.User.UserEntry(user?.Username ?? "AUTOMATIC") { Legal = legal ?? "" };
                }
                OverrideLegalWith = legal ?? "";
                OverrideCurrentLegal = true;
                return GenerateNewZReport(print, GetSetting<bool>("ZReportPreferedPrinter", true));
            }
            finally
            {
                DS.CurrentUser = user;
                OverrideLegalWith = legalBefore;
                OverrideCurrentLegal = overrideBefore;
            }
        }

        /// <summary>
        /// The report as a printable document: its fields, the VAT rates and card accounts they are
        /// split on, and the article groups of its receipts.
        /// </summary>
        public static ReportDocument GetReportDocument(ReportEntry report, bool receiptPrinter)
        {
            string printer = receiptPrinter ? ReceiptPrinter.Name1 : ReceiptPrinter.ReportPrinterName;
            ReportDocument doc = new ReportDocument(printer, report.IsXReport ? "X-Dagrapport" : "Z-Dagrapport")
            {
                IsXReport = report.IsXReport,
                IsLicenced = LIC != null && !LIC.IsDemoLicense,
                CompanyName = report.CompanyName,
                OrganizationNumber = report.OrganizationNumber,
                RegisterId = report.RegisterId,
                CashierId = report.CashierId,
                ReportNumber = report.ReportNumber,
                ReportTime = report.ReportTime,
                FromReceipt = report.FromReceipt,
                ToReceipt = report.ToReceipt,
                FromInvoice = report.FromInvoice,
                ToInvoice = report.ToInvoice,
                HasInvoices = report.HasInvoices,
                Fields = report.Items,
                PaymentCheckAliasName = report.PaymentCheckAliasName,
                PaymentOwn0AliasName = report.PaymentOwn0AliasName,
                PaymentOwn1AliasName = report.PaymentOwn1AliasName,
                PaymentOwn2AliasName = report.PaymentOwn2AliasName,
                PaymentOwn3AliasName = report.PaymentOwn3AliasName,
            };

            doc.VatList.Add("0", "Momsfri");
            foreach (string setting in new[] { "Vat1", "Vat2", "Vat3" })
            {
                string vat = GetSettingString(setting);
                if (!string.IsNullOrEmpty(vat) && !doc.VatList.ContainsKey(vat))
                {
                    doc.VatList.Add(vat, vat + "%");
                }
            }

            if (report.CardPaymentInfo != null)
            {
                doc.CardPaymentInfos.AddRange(report.CardPaymentInfo.Select(c => new CardPaymentReportInfo { Account = c.Account, Name = c.Name }));
            }

            if (report.FromReceipt.HasValue && report.ToReceipt.HasValue)
            {
                for (int i = report.FromReceipt.Value; i <= report.ToReceipt.Value; i++)
                {
                    ReceiptEntry receipt = DS.ReceiptDatastore.GetReceiptEntry(i, CurrentUserLegal);
                    if (receipt == null)
                    {
                        continue;
                    }
                    foreach (ReceiptArticleEntry a in receipt.Articles)
                    {
                        doc.SalesReport.AddSalesArticleEntry(new SalesArticleEntry
                        {
                            Group = a.GroupName,
                            ArticleNumber = a.ArticleNumber,
                            ArticleName = a.Name,
                            ArticleSummary = new Summary { Count = a.Quantity, Gross = a.PriceSumExVat, Vat = a.totVat, Net = a.PriceSumIncVat },
                        }, receipt.CreatedBy);
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// Writes the Z report's receipts (and invoices) as one SIE 4 voucher, booked on the
        /// register's own accounts, and marks the report exported.
        /// </summary>
        public static void ExportSIE(ReportEntry report, string filename)
        {
            Modules.SIEExport.SIEConfig config = new Modules.SIEExport.SIEConfig { UseRegisterAccounts = true, VerificationFormat = "{0}", Serial = "A" };
            Modules.SIEExport.SIEAccountDispenser dispenser = new Modules.SIEExport.SIEAccountDispenser(config);
            for (int i = report.FromReceipt.Value; i <= report.ToReceipt.Value; i++)
            {
                ReceiptEntry receipt = DS.ReceiptDatastore.GetReceiptEntry(i, CurrentUserLegal);
                if (receipt != null)
                {
                    dispenser.AddReceipt(receipt);
                }
            }
            if (report.HasInvoices)
            {
                for (int i = report.FromInvoice.Value; i <= report.ToInvoice.Value; i++)
                {
                    ReceiptEntry invoice = DS.ReceiptDatastore.GetInvoiceEntry(i, CurrentUserLegal);
                    if (invoice != null)
                    {
                        dispenser.AddInvoice(invoice);
                    }
                }
            }
            dispenser.TransList.TransDate = report.ReportTime ?? DateTime.Now;
            dispenser.TransList.TransText = string.Format("Z-Dagrapport {0}", report.ReportNumber);
            dispenser.TransList.VerificationNumber = report.ReportNumber ?? 0;

            new Modules.SIEExport.SIEExport(dispenser.TransList, config.ObjectConfig, config.Serial).ExportFile(filename);
            report.ExportedToSIE = true;
            DS.ReportDatastore.Store(report);
        }

        /// <summary>
        /// A copy of an invoice for the customer, laid out on A4 and printed on the document
        /// printer.
        /// </summary>
        public static void PrintInvoice(int invoiceNumber)
        {
            PrintInvoice(invoiceNumber, Modules.PrintGenerating.ReceiptTemplate.Invoice);
        }

        /// <summary>The store's copy of an invoice (A4, document printer).</summary>
        public static void PrintInvoiceStoreCopy(int invoiceNumber)
        {
            PrintInvoice(invoiceNumber, Modules.PrintGenerating.ReceiptTemplate.InvoiceStore);
        }

        private static void PrintInvoice(int invoiceNumber, Modules.PrintGenerating.ReceiptTemplate template)
        {
            ReceiptEntry invoice = DS.ReceiptDatastore.GetInvoiceEntry(invoiceNumber, CurrentLegal);
            new Modules.PrintGenerating.A4ReceiptPrinter(invoice, ReceiptPrinter.GetReportPrinter().PrinterName).Build(template).Print();
        }

        /// <summary>
        /// With Central's voucher accounting on, the end-of-day report (receipts section and the
        /// report's voucher) is sent to Central through the EOD file cache.
        /// </summary>
        private static void SendEndOfDayToCentral(ReportEntry report, ReportDocument document)
        {
            if (Central == null || CentralVoucherAccounting == null || !CentralVoucherAccounting.IsEnabled)
            {
                return;
            }
            try
            {
                var eod = new EodReportGenerator(document)
                    .AddVoucher(Modules.VoucherExport.Voucher.GetVoucher(report))
                    .AddReceipts()
                    .EndOfDayReport;
                if (eod != null)
                {
                    Modules.VoucherExport.Export.ToApps(eod);
                }
            }
            catch (Exception e)
            {
                // The Z report is closed and stored already; a failed export is only logged.
                log.Error("Unable to send the end-of-day report to Central.", e);
            }
        }
    }
}
