/*
 * Same fields as InvoiceReportRow, but a separate type for the total line of an invoice report
 * part; Count is a decimal here too.
 */
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport
{
    public class InvoiceReportTotalRow
    {
        [StringLength(64)]
        public string Title { get; set; }
        public decimal TotalIncVat { get; set; }
        public decimal TotalExlVat { get; set; }
        public decimal TotalVat { get; set; }
        public decimal Count { get; set; }
    }
}
