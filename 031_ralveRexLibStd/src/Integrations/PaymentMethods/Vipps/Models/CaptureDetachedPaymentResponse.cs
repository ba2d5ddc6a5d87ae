/*
 * Capture result for a detached payment: everything a capture response carries, plus a message
 * string. VippsConnector's error path leaves the message null and passes an empty payment
 * reference.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class CaptureDetachedPaymentResponse : CapturePaymentResponse
    {
        public string Message { get; private set; }

        public CaptureDetachedPaymentResponse(bool success, int errorCode, List<string> extraInformation, string cashierTag, string paymentReference, string message, VippsTransactionSummary transactionSummary) : base(success, errorCode, extraInformation, cashierTag, paymentReference, transactionSummary)
        {
            Message = message;
        }
    }
}
