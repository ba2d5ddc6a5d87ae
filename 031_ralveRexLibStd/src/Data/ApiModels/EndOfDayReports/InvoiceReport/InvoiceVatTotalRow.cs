/*
 * Total line for the VAT rows of an invoice report part, with its Title capped at 64 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport
{
    public class InvoiceVatTotalRow
    {
        [StringLength(64)]
        public string Title { get; set; }
        public decimal TotalIncVat { get; set; }
        public decimal TotalExlVat { get; set; }
        public decimal TotalVat { get; set; }
    }
}
