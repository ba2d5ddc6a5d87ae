/*
 * One titled receipt line with totals including and excluding VAT, the VAT amount, and a count
 * stored as a decimal.
 */
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport
{
    public class ReceiptReportRow
    {
        [StringLength(64)]
        public string Title { get; set; }
        public decimal TotalIncVat { get; set; }
        public decimal TotalExlVat { get; set; }
        public decimal TotalVat { get; set; }
        public decimal Count { get; set; }
    }
}
