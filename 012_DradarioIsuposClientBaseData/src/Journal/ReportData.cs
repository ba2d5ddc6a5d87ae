/*
 * A serializable snapshot of a report's receipt and invoice ranges, report number and payment
 * alias names, kept with journal events. The range fields are nullable, so an absent bound stays
 * distinct from zero.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Journal
{
    [Serializable]
    public class ReportData
    {
        public int? FromReceipt { get; set; }
        public int? ToReceipt { get; set; }
        public int? FromInvoice { get; set; }
        public int? ToInvoice { get; set; }
        public int? ReportNumber { get; set; }

        public string PaymentCheckAliasName { get; set; }
        public string PaymentOwn0AliasName { get; set; }
        public string PaymentOwn1AliasName { get; set; }
        public string PaymentOwn2AliasName { get; set; }
        public string PaymentOwn3AliasName { get; set; }

        public string JsonReport { get; set; }

        /// <summary>
        /// Copies the range, number and alias fields from a ReportEntry. JsonReport is not set and
        /// stays null. A null report throws NullReferenceException at the first member read.
        /// </summary>
        public static ReportData FromReportEntry(Dradario.Isupos.Client.Base.Data.Reports.ReportEntry report) {
            return new ReportData() {
                FromInvoice = report.FromInvoice,
                ToInvoice = report.ToInvoice,
                FromReceipt = report.FromReceipt,
                ToReceipt = report.ToReceipt,
                ReportNumber = report.ReportNumber,
                PaymentCheckAliasName = report.PaymentCheckAliasName,
                PaymentOwn0AliasName = report.PaymentOwn0AliasName,
                PaymentOwn1AliasName = report.PaymentOwn1AliasName,
                PaymentOwn2AliasName = report.PaymentOwn2AliasName,
                PaymentOwn3AliasName = report.PaymentOwn3AliasName
            };
        }
    }
}
