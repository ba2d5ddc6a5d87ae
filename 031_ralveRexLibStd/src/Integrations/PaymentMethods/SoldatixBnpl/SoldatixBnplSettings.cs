/*
 * Holds the service base URL and credentials and builds each endpoint by plain string
 * concatenation, with no validation of either value. BaseUrl should therefore have no trailing
 * slash, because a base ending in "/" yields paths such as "//api/v1/nbnpl/request".
 */
using ralveRex.Lib.Std.RestApiClient;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl
{
    public class SoldatixBnplSettings
    {
        public SoldatixBnplSettings(string baseUrl, ClientAuthentication credentials)
        {
            BaseUrl = baseUrl;
            Credentials = credentials;
        }

        public string BaseUrl { get; }
        public ClientAuthentication Credentials { get; }

        #region Payment Methods

        public string GetCreatePaymentUrl()
        {
            return BaseUrl + "/api/v1/nbnpl/request";
        }

        public string GetCancelPaymentUrl()
        {
            return BaseUrl + "/api/v1/nbnpl/cancel";
        }

        public string GetRefundPaymentUrl()
        {
            return BaseUrl + "/api/v1/nbnpl/refund";
        }

        public string GetStatusPaymentUrl(string bookedPaymentId)
        {
            // The id is appended as given, without encoding; null leaves the URL ending in
            // "/bookpayments/".
            return BaseUrl + "/api/v1/bookpayments/" + bookedPaymentId;
        }

        public string GetSmsPaymentUrl()
        {
            // Unlike the other endpoints, the SMS path is under v2.
            return BaseUrl + "/api/v2/sms";
        }
        #endregion
    }
}
