/*
 * Bundles the payment rows of the receipts section under one title, together with their total row
 * and a print order value.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport
{
    public class PaymentsReportPart
    {
        [StringLength(64)]
        public string Title { get; set; }
        public List<PaymentRow> PaymentRows { get; set; }
        public PaymentTotalRow PaymentTotalRow { get; set; }
        public int PrintOrder { get; set; }
    }
}
