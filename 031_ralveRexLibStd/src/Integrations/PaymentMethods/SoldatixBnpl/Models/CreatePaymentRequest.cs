/*
 * Request body for starting a payment. A null, empty or whitespace order id throws
 * ArgumentException, but the credit amount is stored unchecked, so zero or negative values pass
 * through.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models
{
    public class CreatePaymentRequest
    {
        public CreatePaymentRequest(string aggregatedOrderId, decimal creditAmountRequested)
        {
            if (string.IsNullOrWhiteSpace(aggregatedOrderId)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(aggregatedOrderId));
            
            AggregatedOrderId = aggregatedOrderId;
            CreditAmountRequested = creditAmountRequested;
        }

        public string AggregatedOrderId { get; }
        public decimal CreditAmountRequested { get; }
    }
}
