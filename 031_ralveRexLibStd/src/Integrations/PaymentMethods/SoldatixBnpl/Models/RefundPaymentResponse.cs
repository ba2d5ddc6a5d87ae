/*
 * Refund result holding the booked payment id and refunded amount; the connector's failure paths
 * set these to null and 0.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models
{
    public class RefundPaymentResponse : BaseResponse
    {
        public RefundPaymentResponse(bool success, int errorCode, List<string> extraInformation, string bookedPaymentId, decimal refundAmount) : base(success, errorCode, extraInformation)
        {
            BookedPaymentId = bookedPaymentId;
            RefundAmount = refundAmount;
        }

        public string BookedPaymentId { get; }
        public decimal RefundAmount { get; }
    }
}
