/*
 * Holds the base address, credentials and currency for the payment API, and builds each endpoint
 * by appending a fixed path to BaseUrl. Paths that act on one payment insert the cashier tag as a
 * raw segment with no escaping. A tag containing "/" or "?" therefore changes the path, and a null
 * tag leaves an empty segment.
 */
using ralveRex.Lib.Std.RestApiClient;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps
{
    public class VippsSettings
    {
        public VippsSettings(string baseUrl, ClientAuthentication credentials, VippsCurrency currency)
        {
            BaseUrl = baseUrl;
            Credentials = credentials;
            Currency = currency;
        }

        public string BaseUrl { get; }
        public ClientAuthentication Credentials { get; }
        public VippsCurrency Currency { get; }

        /// <summary>
        /// NOK is the only member; VippsConnector turns it into the text "NOK" with ToString("G")
        /// in details error responses.
        /// </summary>
        public enum VippsCurrency
        {
            NOK
        }

        /// <summary>
        /// Example: cashierTag "T1" appends "/api/v2/vipps/T1/cancel". BaseUrl needs no trailing
        /// slash, or the result contains a doubled one.
        /// </summary>
        public string GetCancelPaymentUrl(string cashierTag)
        {
            return BaseUrl + $"/api/v2/vipps/{cashierTag}/cancel";
        }

        public string GetRefundPaymentUrl(string cashierTag)
        {
            return BaseUrl + $"/api/v2/vipps/{cashierTag}/refund";
        }

        public string GetStartQrCodePaymentUrl()
        {
            return BaseUrl + "/api/v2/vipps/qrcodepayment";
        }

        public string GetStartMobileNumberPaymentUrl()
        {
            return BaseUrl + "/api/v2/vipps/mobilenopayment";
        }

        public string GetPaymentDetailsUrl(string cashierTag)
        {
            return BaseUrl + $"/api/v2/vipps/{cashierTag}";
        }

        public string GetCapturePaymentUrl(string cashierTag)
        {
            return BaseUrl + $"/api/v2/vipps/{cashierTag}/capture";
        }
        
        public string GetDetachPaymentUrl(string cashierTag)
        {
            return BaseUrl + $"/api/v2/vipps/{cashierTag}/detach";
        }
        
        public string GetCaptureDetachedPaymentUrl(string cashierTag)
        {
            return BaseUrl + $"/api/v2/vipps/{cashierTag}/capturedetached";
        }
    }
}
