/*
 * Total line for the report rows of a receipt part, with the same four amounts and a 64-character
 * Title limit.
 */
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport
{
    public class ReceiptReportTotalRow
    {
        [StringLength(64)]
        public string Title { get; set; }
        public decimal TotalIncVat { get; set; }
        public decimal TotalExlVat { get; set; }
        public decimal TotalVat { get; set; }
        public decimal Count { get; set; }
    }
}
