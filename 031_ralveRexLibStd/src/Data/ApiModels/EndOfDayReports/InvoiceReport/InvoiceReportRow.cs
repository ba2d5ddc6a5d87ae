/*
 * One titled line of an invoice report part, with totals including and excluding VAT, the VAT
 * itself, and a count held as a decimal.
 */
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport
{
    public class InvoiceReportRow
    {
        [StringLength(64)]
        public string Title { get; set; }
        public decimal TotalIncVat { get; set; }
        public decimal TotalExlVat { get; set; }
        public decimal TotalVat { get; set; }
        public decimal Count { get; set; }
    }
}
