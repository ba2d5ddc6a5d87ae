/*
 * Result of a refund call with the cashier tag, a transaction summary and a transaction status.
 * VippsConnector's error path returns it with a null summary and Status set to Refund, so Success,
 * not Status, tells whether it failed.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class RefundPaymentResponse : BaseResponse
    {
        public RefundPaymentResponse(bool success, int errorCode, List<string> extraInformation, string cashierTag, VippsTransactionSummary transactionSummary,
            VippsTransactionInfoStatuses status) : base(success, errorCode, extraInformation)
        {
            CashierTag = cashierTag;
            TransactionSummary = transactionSummary;
            Status = status;
        }

        public string CashierTag { get; }
        public VippsTransactionSummary TransactionSummary { get; }
        public VippsTransactionInfoStatuses Status { get; }
    }
}
