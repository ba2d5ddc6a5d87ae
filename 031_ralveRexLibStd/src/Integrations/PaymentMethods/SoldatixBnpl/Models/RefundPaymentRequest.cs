/*
 * Refund request body naming the aggregated order and the original receipt. Each must be
 * non-blank, checked in that order, or the constructor throws ArgumentException naming that
 * parameter. The refund amount is not range-checked.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models
{
    public class RefundPaymentRequest
    {
        public RefundPaymentRequest(string aggregatedOrderId, string originalReceiptId, decimal refundAmount)
        {
            if (string.IsNullOrWhiteSpace(aggregatedOrderId)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(aggregatedOrderId));
            if (string.IsNullOrWhiteSpace(originalReceiptId)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(originalReceiptId));

            AggregatedOrderId = aggregatedOrderId;
            OriginalReceiptId = originalReceiptId;
            RefundAmount = refundAmount;
        }

        public string AggregatedOrderId { get; }
        public string OriginalReceiptId { get; }
        public decimal RefundAmount { get; }
    }
}
