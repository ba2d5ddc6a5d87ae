/*
 * Builds an accounting voucher from an end-of-day report: a long and a short description, plus one
 * debit or credit row per non-zero verification row. IsOk rejects vouchers with no rows or
 * all-zero sums, and GetVoucherFromFile reads an end-of-day report back from a JSON file.
 * VoucherResult holds an id, a success flag, extra text lines and a VismaVoucher carrying a
 * number-and-series string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Modules.EOD;
using Dradario.Bribera.Translation;
using log4net;
using Newtonsoft.Json;
using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports;

namespace Dradario.Isupos.Client.Base.Modules.VoucherExport
{
    public class Voucher
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string CashierSerialNumber { get; set; }

        public string Id { get; set; }
        public DateTime Date { get; set; }
        public string VoucherText { get; set; }
        public string VoucherTextShort { get; set; }
        public List<VoucherRow> Rows { get; set; }

        /// <summary>
        /// Rows must not be null. Unequal debit and credit totals still pass, since only a voucher
        /// whose two sums are both zero fails; debit 100 with no credit returns true.
        /// </summary>
        public bool IsOk()
        {
            if (Rows.Count == 0)
                return false;

            decimal sumDebit = 0;
            decimal sumCredit = 0;

            foreach (VoucherRow row in Rows)
            {
                if (row.CreditAmount != null)
                    sumCredit += (decimal) row.CreditAmount;

                if (row.DebitAmount != null)
                    sumDebit += (decimal) row.DebitAmount;
            }

            if (sumCredit == 0 && sumDebit == 0)
                return false;

            return true;
        }

        public static Voucher GetVoucher(ReportEntry eodReport)
        {
            log.Debug("Compiling EOD Voucher from eodReport");
            var voucher = new Voucher();

            voucher.Id = eodReport.ReportNumber.ToString();
            // ReportTime must have a value, because Value throws otherwise.
            voucher.Date = eodReport.ReportTime.Value;

            var sb = new StringBuilder();

            var includeDebitPurchase = DbSettings.IncludeDebitPurchase;
            // The invoice wording is used only when the setting is on and the report has invoices.
            // The receipt part is added only when FromReceipt is not above ToReceipt: 5 to 5 gives
            // one number, 5 to 9 gives a range.
            if (includeDebitPurchase && eodReport.HasInvoices)
            {
                sb.Append(string.Format("Z-Dagrapport #{0} genomförd {1} på kassa nr {2}, gäller ", eodReport.ReportNumber, eodReport.ReportTime, Cashier.GetSetting("CashierNumber")));
                if (eodReport.FromReceipt == eodReport.ToReceipt)
                    sb.Append(string.Format("kvitto nr {0} och ", eodReport.FromReceipt));
                else if (eodReport.FromReceipt < eodReport.ToReceipt)
                    sb.Append(string.Format("kvitto nr {0} till {1} och ", eodReport.FromReceipt, eodReport.ToReceipt));

                // Equal invoice numbers give one number; any other pair is written as a range.
                if (eodReport.FromInvoice == eodReport.ToInvoice)
                    sb.Append(string.Format("debitkort-köp nr {0}.", eodReport.FromInvoice));
                else
                    sb.Append(string.Format("debitkort-köp nr {0} till {1}.", eodReport.FromInvoice, eodReport.ToInvoice));
            }
            else
            {
                sb.Append(string.Format("Z-Dagrapport #{0} genomförd {1} på kassa nr {2}, gäller kvitto nr ", eodReport.ReportNumber, eodReport.ReportTime, Cashier.GetSetting("CashierNumber")));
                if (eodReport.FromReceipt == eodReport.ToReceipt)
                    sb.Append(string.Format("{0}.", eodReport.FromReceipt));
                else if (eodReport.FromReceipt < eodReport.ToReceipt)
                    sb.Append(string.Format("{0} till {1}.", eodReport.FromReceipt, eodReport.ToReceipt));
            }

            voucher.VoucherText = sb.ToString();
            voucher.VoucherTextShort = string.Format(Manager.Tr("Z-Dagrapport #{0} från Kassa {1}"), eodReport.ReportNumber,
                                                Cashier.GetSetting("CashierNumber"));

            voucher.Rows = new List<VoucherRow>();

            voucher.CashierSerialNumber = Cashier.LIC.SerialNumber;

            // Zero rows are dropped. Positive sums become debit and negative sums become credit
            // with the sign removed, so Sum -250 gives CreditAmount 250 and leaves DebitAmount
            // null.
            foreach (var row in eodReport.Verification.Rows)
            {
                if (row.Sum != 0)
                {
                    var voucherRow = new VoucherRow();
                    voucherRow.AccountNumber = row.Account;
                    voucherRow.CostCenter = row.CostCenter;
                    voucherRow.Project = row.Project;

                    if (row.Sum >= 0)
                        voucherRow.DebitAmount = row.Sum;
                    else
                        voucherRow.CreditAmount = Math.Abs(row.Sum);

                    voucher.Rows.Add(voucherRow);
                }
            }

            log.DebugFormat("Voucher compiled. ''Dagsavslut genomfört {0} på kassa nr {1}, gäller kvitto nr {2} till {3}.''", eodReport.ReportTime, Cashier.GetSetting("CashierNumber"), eodReport.FromReceipt, eodReport.ToReceipt);
            return voucher;
        }

        /// <summary>
        /// Returns null when the file cannot be opened or parsed. The error is logged and not
        /// rethrown, so callers must check for null.
        /// </summary>
        public static EndOfDayReport GetVoucherFromFile(string jsonFile)
        {
            log.DebugFormat("Preparing to load EOD voucher from file: {0}", jsonFile);

            EndOfDayReport eod = null;
            try
            {
                using (StreamReader sr = File.OpenText(jsonFile))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    eod = (EndOfDayReport)serializer.Deserialize(sr, typeof(EndOfDayReport));
                }

                log.Debug("EOD voucher successfully loaded.");
            }
            catch (Exception e)
            {
                log.Error("Unable to parse Voucher cache file.", e);
            }

            return eod;
        }
    }

    public class VoucherResult
    {
        public string Id { get; set; }
        public bool Success { get; set; }

        public List<String> ExtraInformation { get; set; }

        public VoucherResult()
        {
            // Starts empty so lines can be added without a null check.
            ExtraInformation = new List<string>();
        }

        public string ToString()
        {
            return string.Join(Environment.NewLine, ExtraInformation);
        }

        public VismaVoucher Voucher { get; set; }
    }

    public class VismaVoucher
    {
        public VismaVoucher()
        {
        }

        public string NumberAndNumberSeries { get; set; }
    }
}
