/*
 * Mutable body posted by VippsConnector.DetachPayment, naming an aggregated order id, a currency
 * and an amount.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class DetachPaymentRequest
    {
        public string AggregatedOrderId { get; set; }
        public string Currency { get; set; }
        public decimal Amount { get; set; }
    }
}
