using System;
using ralveRex.Lib.Std.RestApiClient;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// What Connector and MessageSender need for one Swish session: the central server's base URL
    /// and credentials (the server holds the Swish certificate and talks to Swish), the payment
    /// options, and the callbacks that report the start and each status poll.
    /// </summary>
    public class SwishSettings
    {
        public enum SwishCurrency
        {
            SEK
        }

        public string BaseUrl { get; set; }
        public ClientAuthentication Credentials { get; set; }
        public bool UseQRPayment { get; set; }
        public SwishCurrency Currency { get; set; } = SwishCurrency.SEK;
        public bool DebugEnabled { get; set; }
        public string DebugMessage { get; set; }

        public Action<ISwishTransactionResult> TransactionStarted { get; set; }
        public Action<ISwishStatusResult> PaymentStatusUpdated { get; set; }

        public string QRCodePaymentURL => BaseUrl + "/api/v2/swish/qrcodepayment";
        public string MobileNoPaymnetURL => BaseUrl + "/api/v2/swish/mobilenopayment";
        public string RefundURL => BaseUrl + "/api/v2/swish/refund";
        public string CancelURL => BaseUrl + "/api/v2/swish/cancel";

        /// <summary>
        /// The status of a payment is looked up by the CashierTag it was started with.
        /// </summary>
        public string PaymentStatusURL(ISwishTransactionRequest request)
        {
            return BaseUrl + "/api/v2/swish/" + request.CashierTag;
        }

        public string RefundStatusURL(ISwishTransactionRequest request)
        {
            return BaseUrl + "/api/v2/swish/refund/" + request.CashierTag;
        }
    }
}
