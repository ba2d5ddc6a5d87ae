/*
 * One immutable entry in PaymentDetailsResponse.TransactionLogHistory, recording a
 * VippsTransactionOperations value with its amount, its own success flag, request and transaction
 * ids, a text and a time stamp. OperationSuccess is separate from the outer Success, so a failed
 * past operation can appear inside a successful lookup.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class VippsTransactionLogHistory
    {
        public VippsTransactionLogHistory(decimal amount, VippsTransactionOperations operation, bool operationSuccess, string requestId, DateTime timeStamp, string transactionId, string transactionText)
        {
            Amount = amount;
            Operation = operation;
            OperationSuccess = operationSuccess;
            RequestId = requestId;
            TimeStamp = timeStamp;
            TransactionId = transactionId;
            TransactionText = transactionText;
        }

        public decimal Amount { get; }
        public VippsTransactionOperations Operation { get; }
        public bool OperationSuccess { get; }
        public string RequestId { get; }
        public DateTime TimeStamp { get; }
        public string TransactionId { get; }
        public string TransactionText { get; }
    }
}
