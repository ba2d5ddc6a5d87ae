/*
 * Sum line for the payment rows, with its Title capped at 64 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport
{
    public class PaymentTotalRow
    {
        [StringLength(64)]
        public string Title { get; set; }
        public decimal Total { get; set; }
    }
}
