/*
 * Internal reply of the QR-code start call, with the same fields as StartPaymentResponse.
 * VippsConnector.StartPayment copies each field across one to one, since this internal type cannot
 * be returned from its public method.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    internal class StartQrCodePaymentResponse : BaseResponse
    {
        public StartQrCodePaymentResponse(bool success, int errorCode, List<string> extraInformation, string cashierTag, string url, string qrCode, string errorMessage, string orderId) : base(success, errorCode,
            extraInformation)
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
