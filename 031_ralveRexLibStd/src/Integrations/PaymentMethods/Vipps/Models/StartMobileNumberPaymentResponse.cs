/*
 * Internal reply of the mobile-number start call. VippsConnector.StartPayment copies its tag, URL
 * and order id into a public StartPaymentResponse and leaves the QR code and error message null.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    internal class StartMobileNumberPaymentResponse : BaseResponse
    {
        public StartMobileNumberPaymentResponse(bool success, int errorCode, List<string> extraInformation, string cashierTag, string url, string orderId) : base(success, errorCode,
            extraInformation)
        {
            CashierTag = cashierTag;
            Url = url;
            OrderId = orderId;
        }

        public string CashierTag { get; }
        public string Url { get; }
        public string OrderId { get; }
    }
}
