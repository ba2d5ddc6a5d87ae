/*
 * One VAT line of an invoice report part; unlike the other row types, its Title has no length
 * limit.
 */
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport
{
    public class InvoiceVatRow
    {
        public string Title { get; set; }
        public decimal TotalIncVat { get; set; }
        public decimal TotalExlVat { get; set; }
        public decimal TotalVat { get; set; }
    }
}
