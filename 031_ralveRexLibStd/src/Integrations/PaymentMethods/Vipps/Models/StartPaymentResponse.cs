/*
 * Public result of starting a payment, shared by the QR-code and mobile-number paths. QRCode and
 * ErrorMessage are filled only on the QR path. The error path in VippsConnector leaves URL, QR
 * code, error message and order id null.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class StartPaymentResponse : BaseResponse
    {
        public StartPaymentResponse(
            bool success, 
            int errorCode, 
            List<string> extraInformation, 
            string cashierTag, 
            string url,
            string qrCode,
            string errorMessage,
            string orderId) : base(success, errorCode, extraInformation)
        {
            CashierTag = cashierTag;
            Url = url;
            QRCode = qrCode;
            ErrorMessage = errorMessage;
            OrderId = orderId;
        }

        public string CashierTag { get; }
        public string Url { get; }
        public string QRCode { get; }
        public string ErrorMessage { get; }
        public string OrderId { get; }
    }
}
