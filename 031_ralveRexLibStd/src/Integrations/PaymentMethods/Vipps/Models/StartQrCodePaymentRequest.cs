/*
 * Internal body posted to the QR-code payment URL, filled by
 * StartPaymentRequest.ToQrCodePaymentRequest.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    internal class StartQrCodePaymentRequest
    {
        public string CashierTag { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string PaymentReference { get; set; }
        public string Message { get; set; }
    }
}
