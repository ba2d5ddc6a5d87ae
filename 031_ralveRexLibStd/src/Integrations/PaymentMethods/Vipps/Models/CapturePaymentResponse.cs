/*
 * Result of a capture call, carrying the cashier tag, a payment reference and a transaction
 * summary of captured and remaining amounts. On error, VippsConnector returns it with the tag kept
 * and both other fields null.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class CapturePaymentResponse : BaseResponse
    {
        public CapturePaymentResponse(bool success, int errorCode, List<string> extraInformation, string cashierTag, string paymentReference, VippsTransactionSummary transactionSummary) : base(
            success, errorCode, extraInformation)
        {
            CashierTag = cashierTag;
            PaymentReference = paymentReference;
            TransactionSummary = transactionSummary;
        }

        public string CashierTag { get; }
        public string PaymentReference { get; }
        public VippsTransactionSummary TransactionSummary { get; }
    }
}
