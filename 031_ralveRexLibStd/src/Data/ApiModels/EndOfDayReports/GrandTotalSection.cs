/*
 * Holds the report's grand totals of sales with refunds, sales without refunds and refunds alone,
 * plus a title and a print order value.
 */
using System.ComponentModel.DataAnnotations;
using ralveRex.Lib.Std.Data.ApiModels.Vouchers;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports
{
    public class GrandTotalSection
    {
        [StringLength(64)]
        public string Title { get; set; }
        public int PrintOrder { get; set; }
        public decimal GrandTotalSaleIncludingRefunds { get; set; }
        public decimal GrandTotalSaleExcludingRefunds { get; set; }
        public decimal GrandTotalRefunds { get; set; }
    }
}
