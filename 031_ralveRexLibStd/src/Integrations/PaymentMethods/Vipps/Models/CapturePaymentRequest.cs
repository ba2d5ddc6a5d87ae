/*
 * Immutable body for a capture call: amount, currency code and message, posted by
 * VippsConnector.CapturePayment to the capture URL for one cashier tag.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class CapturePaymentRequest
    {
        public CapturePaymentRequest(decimal amount, string currency, string message)
        {
            Amount = amount;
            Currency = currency;
            Message = message;
        }

        public decimal Amount { get; }
        public string Currency { get; }
        public string Message { get; }
    }
}
