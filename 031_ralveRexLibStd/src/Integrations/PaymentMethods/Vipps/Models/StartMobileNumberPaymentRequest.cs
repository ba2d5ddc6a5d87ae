/*
 * Internal body posted to the mobile-number payment URL, filled by
 * StartPaymentRequest.ToMobileNumberPaymentRequest, which copies every field including the phone
 * number.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    internal class StartMobileNumberPaymentRequest
    {
        public string MobilePhoneNumber { get; set; }
        public string CashierTag { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string PaymentReference { get; set; }
        public string Message { get; set; }
    }
}
