/*
 * Builds an end-of-day report from a ReportDocument for the Swedish or Norwegian legal, then fills
 * its sections through chained calls. The constructor takes the base report from the document.
 * AddVoucher copies a voucher into it and AddReceipts hands the same report instance to
 * ReceiptSectionGenerator, which changes it in place. Each Add method throws when no report was
 * built, which happens with the parameterless constructor or a null document.
 * ReceiptSectionGenerator works out the receipt range from the last Z report receipt plus one up
 * to the next receipt number minus one. It loads each receipt in that range, logs any that fail
 * and carries on, then writes the range into the report.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Linq;

using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports;
using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.EodVouchers;
using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport;
using ralveRex.Lib.Std.Data.Common.Country;

using log4net;
using System.Reflection;

using Dradario.Isupos.Client.Base.Modules.VoucherExport;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.ReceiptPrinting;

namespace Dradario.Isupos.Client.Base.Modules.EOD
{
    public class EodReportGenerator
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public List<ReceiptEntry> Receipts { get; private set; }
        public List<ReceiptEntry> Invoices { get; private set; }

        public string LegalCompany { get; private set; }

        /// <summary>
        /// Stays null unless a non-null ReportDocument was passed, and every Add method checks it
        /// first.
        /// </summary>
        private readonly EndOfDayReport eod;

        /// <summary>
        /// A null or empty value, or one SubLegal.Manager does not know, selects the main settings
        /// keys. Any other value selects keys suffixed with it.
        /// </summary>
        private string userLegal;

        public EodReportGenerator()
        {

        }

        public EodReportGenerator(ReportDocument repDoc)
        {
            if (repDoc == null)
            {
                log.Warn("EndOfDay ReportDocument is null");
                return;
            }

            // LegalCountry throws for any legal other than SE or NO, so the constructor fails for
            // those rather than building a report.
            eod = repDoc.GetEndOfDayReport(LegalCountry);
        }

        public EodReportGenerator AddVoucher(Voucher voucher)
        {
            if (eod == null) throw new EODGenerationException("You have to setup the generator first.");

            // A null voucher or one without rows leaves any existing EodVoucher in place, and this
            // is still returned so the chain continues.
            if (voucher != null && voucher.Rows.Count > 0)
            {
                List<EodVoucherRow> rows = new List<EodVoucherRow>();

                // OrderBy is a stable sort, so rows sharing an account number keep their order
                // from the voucher.
                foreach (var row in voucher.Rows.OrderBy(e => e.AccountNumber))
                {
                    rows.Add(new EodVoucherRow()
                    {
                        AccountNumber = row.AccountNumber,
                        CreditAmount = row.CreditAmount,
                        DebitAmount = row.DebitAmount,
                        CostCenter = row.CostCenter,
                        Project = row.Project,
                        TransactionText = row.TransactionText,
                    });
                }

                eod.EodVoucher = new EodVoucher()
                {
                    PrintOrder = 15,
                    PrintTitle = Translation.Manager.Tr("Kontotransaktioner"),
                    VoucherDate = voucher.Date,
                    VoucherText = voucher.VoucherText,
                    VoucherTextShort = voucher.VoucherTextShort,
                    Rows = rows,
                };
            }

            return this;
        }

        public EodReportGenerator Setup(string legal)
        {
            throw new NotImplementedException("Not yet my friend... but one of those days!");
        }


        public EodReportGenerator AddReceipts()
        {
            if (eod == null) throw new EODGenerationException("You have to setup the generator first.");
            // The section generator writes straight into eod, so the result shows up through
            // EndOfDayReport with nothing copied back.
            new ReceiptSectionGenerator(eod, userLegal).Generate();
            return this;
        }

        public EodReportGenerator AddInvoices()
        {
            if (eod == null) throw new EODGenerationException("You have to setup the generator first.");

            return this;
        }

        /// <summary>
        /// Null when the generator was built without a report document.
        /// </summary>
        public EndOfDayReport EndOfDayReport { get { return eod; } }

        private ralveRex.Lib.Std.Data.Common.Country.LegalCountry LegalCountry
        {
            get
            {
                switch (LocaleManager.Legal)
                {
                    case "SE":
                        return LegalCountry.SE;
                    case "NO":
                        return LegalCountry.NO;
                    default:
                        throw new EODGenerationException("EndOfDay report not possible for Counry Legal " + LocaleManager.Legal);
                }
            }
        }

        private string CompanyName
        {
            get
            {
                // Falls back to the global CompanyName setting when no sub-legal applies.
                if (string.IsNullOrEmpty(userLegal) || SubLegal.Manager[userLegal] == null)
                {
                    return Cashier.GetSettingString("CompanyName");
                }
                else
                {
                    return SubLegal.Manager[Cashier.CurrentLegal].CompanyName;
                }
            }
        }

        private string CompanyOrgNr
        {
            get
            {
                if (string.IsNullOrEmpty(userLegal) || SubLegal.Manager[userLegal] == null)
                {
                    // The organisation number passes through LocaleManager formatting in both
                    // branches.
                    return LocaleManager.FormatOrganisationNumber(Cashier.GetSettingString("CompanyOrgNr"));
                }
                else
                {
                    return LocaleManager.FormatOrganisationNumber(SubLegal.Manager[userLegal].CompanyOrgNr);
                }
            }
        }

        private int FromInvoiceNumber
        {
            get
            {
                if (string.IsNullOrEmpty(userLegal) || SubLegal.Manager[userLegal] == null)
                {
                    // Stored 40 gives 41 as the first invoice of the next report. With a
                    // sub-legal, the key has the legal appended, so each legal counts on its own.
                    return Cashier.GetSetting<int>("__ZReportLastInvoice", 0) + 1;
                }
                else
                {
                    return Cashier.GetSetting<int>("__ZReportLastInvoice" + userLegal, 0) + 1;
                }
            }
        }

        private int ToInvoiceNumber
        {
            get
            {
                // The next invoice number minus one is the last one issued. If the datastore would
                // hand out 57 next, the report ends at 56.
                return Cashier.DS.ReceiptDatastore.PeekNextInvoiceNumber(userLegal) - 1;
            }
        }
    }

    /// <summary>
    /// Fills the receipt-number part of an EndOfDayReport that the caller owns.
    /// </summary>
    internal class ReceiptSectionGenerator
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private EndOfDayReport eod;
        private string userLegal;

        public ReceiptSectionGenerator(EndOfDayReport eod, string userLegal)
        {
            this.eod = eod;
            this.userLegal = userLegal;
        }

        public void Generate()
        {
            var receiptsSection = new ReceiptsSection();
            List<ReceiptEntry> rcts = new List<ReceiptEntry>();

            // The range includes both ends. With last Z receipt 120 and next receipt 126 it runs
            // 121 to 125. When no receipt was issued since, From exceeds To and nothing is loaded.
            for (int r = FromReceiptNumber; r <= ToReceiptNumber; r++)
            {
                try
                {
                    var rct = Cashier.DS.ReceiptDatastore.GetReceiptEntry(r, userLegal);
                    rct.Refresh();
                    rcts.Add(rct);
                }
                catch (Exception ex)
                {
                    // One failing receipt is only logged, so the rest of the range is still read.
                    log.Error(ex);
                }
            }

            // With no new receipts, the report keeps whatever range the report document gave it.
            if (FromReceiptNumber <= ToReceiptNumber)
            {
                eod.FromReceiptNumber = FromReceiptNumber.ToString();
                eod.ToReceiptNumber = ToReceiptNumber.ToString();
            }

            // Needs at least two receipts, so a single receipt gives a range but no receipts
            // section of its own; the one the report document filled is kept.
            if (FromReceiptNumber < ToReceiptNumber)
            {
                eod.ReceiptsSection = eod.ReceiptsSection ?? receiptsSection;
            }
        }


        /// <summary>
        /// The number is cached on first read, so every use within Generate sees the same value.
        /// </summary>
        private int? _fromReceiptNum = null;
        private int FromReceiptNumber
        {
            get
            {
                if (!_fromReceiptNum.HasValue)
                {
                    if (string.IsNullOrEmpty(userLegal) || SubLegal.Manager[userLegal] == null)
                    {
                        _fromReceiptNum = Cashier.GetSetting<int>("__ZReportLastReceipt", 0) + 1;
                    }
                    else
                    {
                        _fromReceiptNum = Cashier.GetSetting<int>("__ZReportLastReceipt" + userLegal, 0) + 1;
                    }
                }

                return _fromReceiptNum.Value;
            }
        }

        private int? _toReceiptNum = null;
        private int ToReceiptNumber
        {
            get
            {
                if (!_toReceiptNum.HasValue)
                {
                    // An empty or whitespace legal is sent as null, which asks the datastore for
                    // the main receipt sequence.
                    if (string.IsNullOrWhiteSpace(userLegal))
                        _toReceiptNum = Cashier.DS.ReceiptDatastore.PeekNextReceiptNumber(null) - 1;
                    else
                        _toReceiptNum = Cashier.DS.ReceiptDatastore.PeekNextReceiptNumber(userLegal) - 1;
                }

                // Cached like the start number, so receipts added while Generate runs do not move
                // the end of the range.
                return _toReceiptNum.Value;
            }
        }

    }
}
