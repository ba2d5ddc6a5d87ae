using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Exceptions;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models;
using ralveRex.Lib.Std.RestApiClient;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish
{

    /// <summary>
    /// The entry point to the Swish API.
    /// <para>
    /// Sends payment and refund requests to the Swish API.
    /// </para>
    /// </summary>
    public class MessageSender
    {
        /// <summary>
        /// One logger shared by every instance, named after this class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        #region Constructors

        /// <summary>
        /// The constructor.
        /// <para>
        /// Creates a new Swish message sender.
        /// </para>
        /// </summary>
        /// <param name="settings">
        /// The Swish settings.
        /// </param>
        #region Examples

        /// <example>
        /// The following example instantiates the message sender.
        /// <code>
        /// Swish.MessageSender sender = new Swish.MessageSender(settings);
        /// </code>
        /// </example>        

        #endregion // Examples

        public MessageSender(SwishSettings settings)
        {
            // The settings are stored as given, with no null check, so a null here fails only
            // later when a URL or the credentials are first read.
            Settings = settings;
        }
        #endregion // Constructors


        #region Properties

        /// <summary>
        /// The swish settings.
        /// </summary>
        public SwishSettings Settings
        {
            get; private set;
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Handles all request types.
        /// <para>
        /// Handles the following payment types;
        /// <list type="bullet">
        /// <item><description>QRCode</description></item>
        /// <item><description>MobileNo</description></item>
        /// <item><description>Refund</description></item>
        /// </list>         
        /// All communication with the Swish API goes through this method.
        /// </para>
        /// </summary>
        /// <param name="request">
        /// Any of the available request types that implementes ISwishTransactionRequest.
        /// </param>
        /// <returns></returns>
        public async Task<ISwishTransactionResult> SwishPaymentAsync(ISwishTransactionRequest request)
        {

            // Dispatch is by runtime type, checked in this order; a request type matching none of
            // the three branches throws InvalidRequestTypeException, and a null request also falls
            // through to that throw.
            if (request is SwishRefundTransactionRequest)
            {
                return await SendRefundRequestAsync(request);
            }
            else if (request is SwishQRCodeTransactionRequest)
            {
                return await SendQRCodeRequestAsync(request);
            }
            else if (request is SwishMobileNoTransactionRequest)
            {
                return await SendMobileNoRequestAsync(request);
            }
            else
            {
                throw new InvalidRequestTypeException("Unknown request type");
            }
        }

        /// <summary>
        /// Gets the payment/refund status.
        /// <para>
        /// All communication with the Swish API goes through this method.
        /// </para>
        /// </summary>
        /// <param name="request">
        /// Any of the available request types that implementes ISwishTransactionRequest.
        /// </param>
        /// <returns></returns>
        #region Examples

        /// <example>
        /// The following example gets the payment status.
        /// <code>
        ///                 SwishRefundStatusRequest refundStatusRequest = new SwishRefundStatusRequest()
        ///                 {
        ///                     PaymentReference = refundResult.PaymentReference
        ///                 };
        ///
        ///                 var statusResult = await this.PaymentStatusAsync(refundStatusRequest);
        /// </code>
        /// </example>        

        #endregion // Examples

        public async Task<ISwishStatusResult> PaymentStatusAsync(ISwishTransactionRequest request)
        {
            // QR code and mobile number payments share one status endpoint and only refunds have
            // their own; the same null and unknown-type rule as SwishPaymentAsync applies.
            if (request is SwishRefundTransactionRequest)
            {
                return await SendRefundStatusRequestAsync(request);
            }
            else if (request is SwishQRCodeTransactionRequest)
            {
                return await SendPaymentStatusRequestAsync(request);
            }
            else if (request is SwishMobileNoTransactionRequest)
            {
                return await SendPaymentStatusRequestAsync(request);
            }
            else
            {
                throw new InvalidRequestTypeException("Unknown request type");
            }
        }


        /// <summary>
        /// Public, so a caller can reach it directly without the type dispatch in
        /// PaymentStatusAsync; the URL comes from Settings.PaymentStatusURL and depends on the
        /// request.
        /// </summary>
        public async Task<ISwishStatusResult> SendPaymentStatusRequestAsync(ISwishTransactionRequest request)
        {
            // Only the first entry of the list is returned. A null response, a null list or an
            // empty list all give null rather than an exception, so callers must check the result
            // for null.
            var result = await new RestApiClient<PagedResult<SwishPaymentResult>>(this.Settings.PaymentStatusURL(request), this.Settings.Credentials).Get();
            return result?.list?.FirstOrDefault();
        }

        /// <summary>
        /// Like SendPaymentStatusRequestAsync, but against the refund status URL and deserialized
        /// as SwishRefundResult.
        /// </summary>
        public async Task<ISwishStatusResult> SendRefundStatusRequestAsync(ISwishTransactionRequest request)
        {
            // Status lookups are built without the isTLS12, isPem and isCA flags that every POST
            // in this class passes.
            var result = await new RestApiClient<PagedResult<SwishRefundResult>>(this.Settings.RefundStatusURL(request), this.Settings.Credentials).Get();
            return result?.list?.FirstOrDefault();
        }

        public async Task CancelPaymentAsync(SwishCancelTransactionRequest request)
        {
            // The response is awaited but thrown away, so a caller learns of failure only through
            // an exception raised inside RestApiClient.
            await new RestApiClient<SwishCancelTransactionRequest,PagedResult<SwishTransactionResult>>(this.Settings.CancelURL, this.Settings.Credentials,isTLS12:true, isPem:true, isCA: true).Post(request);
        }
        #endregion // Methods

        #region Privates


        private async Task<ISwishTransactionResult> SendRefundRequestAsync(ISwishTransactionRequest request)
        {
            // The request is serialized through its interface type here, so any members that exist
            // only on the concrete class depend on how RestApiClient serializes.
            var result = await new RestApiClient<ISwishTransactionRequest, PagedResult<SwishTransactionResult>>(this.Settings.RefundURL,this.Settings.Credentials, isTLS12: true, isPem: true, isCA: true).Post(request);
            return result?.list?.FirstOrDefault();
        }

        private async Task<ISwishTransactionResult> SendQRCodeRequestAsync(ISwishTransactionRequest request)
        {
            
            // This is the only send that deserializes into SwishQRCodeTransactionResult; the
            // refund and mobile number sends use SwishTransactionResult.
            var result = await new RestApiClient<ISwishTransactionRequest, PagedResult<SwishQRCodeTransactionResult>>(this.Settings.QRCodePaymentURL, this.Settings.Credentials, isTLS12: true, isPem: true, isCA: true).Post(request);
            return result?.list?.FirstOrDefault();
        }

        private async Task<ISwishTransactionResult> SendMobileNoRequestAsync(ISwishTransactionRequest request)
        {
            // MobileNoPaymnetURL is the Settings member name as spelled there, and it has to match
            // that spelling.
            var result = await new RestApiClient<ISwishTransactionRequest, PagedResult<SwishTransactionResult>>(this.Settings.MobileNoPaymnetURL, this.Settings.Credentials, isTLS12: true, isPem: true, isCA: true).Post(request);
            return result?.list?.FirstOrDefault();
        }
        #endregion // Privates

    }
}
