/*
 * Request carrying a government ID and an amount for the payment-method lookup; neither value is
 * checked on construction.
 */
namespace ResursBankPayments.Internal.Clients.Requests
{
    internal class GetPaymentMethodsForGovernmentIdRequest
    {
        internal GetPaymentMethodsForGovernmentIdRequest(string governmentId, decimal amount)
        {
            GovernmentId = governmentId;
            Amount = amount;
        }

        public string GovernmentId { get; }
        public decimal Amount { get; }
    }
}
