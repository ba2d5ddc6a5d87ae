/*
 * One titled payment amount in the payments part of the receipts section.
 */
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport
{
    public class PaymentRow
    {
        public string Title { get; set; }
        public decimal Total { get; set; }
    }
}
