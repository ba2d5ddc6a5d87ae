/*
 * Immutable body for a refund call: a separate cashier tag for the refund itself, plus amount,
 * currency and message. The tag passed to VippsConnector.RefundPayment goes into the URL instead.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class RefundPaymentRequest
    {
        public RefundPaymentRequest(string refundCashierTag, decimal amount, string currency, string message)
        {
            RefundCashierTag = refundCashierTag;
            Amount = amount;
            Currency = currency;
            Message = message;
        }

        public string RefundCashierTag { get; }

        public decimal Amount { get; }
        public string Currency { get; }
        public string Message { get; }
    }
}
