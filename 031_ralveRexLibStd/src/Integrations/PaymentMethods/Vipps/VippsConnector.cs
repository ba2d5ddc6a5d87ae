/*
 * Exposes the payment API as one async method per operation: start, details, cancel, capture,
 * refund, detach, and capture of a detached payment. Each call builds its URL from VippsSettings,
 * creates a new RestApiClient with the shared credentials, and awaits one GET or POST. Each public
 * method catches exceptions from its call and returns a response with Success false. The error
 * code is 400 for a RestApiClientException, whose message goes into ExtraInformation, and 500 for
 * any other exception, with the text "Unexpected exception!". The only mutable state is the
 * detach-requested flag, guarded by a lock.
 */
using System;
using System.Threading.Tasks;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models;
using ralveRex.Lib.Std.RestApiClient;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps
{
    public class VippsConnector
    {
        /// <summary>
        /// Set once in the constructor and never null; it supplies every URL and the credentials
        /// for each client.
        /// </summary>
        private readonly VippsSettings _settings;
        /// <summary>
        /// Lock object used only by IsDetachPaymentRequested, so that reads and writes of the flag
        /// from different threads are serialized.
        /// </summary>
        private readonly object DavyJonesLocker = new object();
        private bool _detachRequested;
        /// <summary>
        /// Flag that callers set and read across threads. Each access takes DavyJonesLocker, so a
        /// write by one thread is visible to a later read by another.
        /// </summary>
        public bool IsDetachPaymentRequested
        {
            get
            {
                lock (DavyJonesLocker)
                {
                    return _detachRequested;
                }
            }
            set
            {
                lock (DavyJonesLocker)
                {
                    _detachRequested = value;
                }
            }
        }

        /// <summary>
        /// Logger named after the declaring type, which is found by reflection; the ?. passes null
        /// instead of throwing if DeclaringType is null.
        /// </summary>
        private static readonly log4net.ILog Log =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
        
        /// <summary>
        /// Throws ArgumentNullException at once for null settings, so no later method needs to
        /// check _settings.
        /// </summary>
        public VippsConnector(VippsSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        /// <summary>
        /// Chooses the path from request.QrCode: true posts the QR-code request, false posts the
        /// mobile-number request. Both internal replies are copied into one public
        /// StartPaymentResponse. Example: QrCode false with a phone number set yields a response
        /// whose QRCode and ErrorMessage are null.
        /// </summary>
        public async Task<StartPaymentResponse> StartPayment(StartPaymentRequest request)
        {
            try
            {
                if (request.QrCode)
                {
                    // ToQrCodePaymentRequest drops MobilePhoneNumber, so any number passed is
                    // ignored on this path.
                    var response = await StartQrCodePayment(request.ToQrCodePaymentRequest());
                    return new StartPaymentResponse(response.Success, response.ErrorCode, response.ExtraInformation, response.CashierTag,
                        response.Url, response.QRCode, response.ErrorMessage, response.OrderId);
                }

                // Reached only when QrCode is false. The mobile-number reply has no QR code or
                // error message, so both are passed as null.
                var response2 = await StartMobileNumberPayment(request.ToMobileNumberPaymentRequest());
                return new StartPaymentResponse(response2.Success, response2.ErrorCode, response2.ExtraInformation, response2.CashierTag,
                    response2.Url, null, null, response2.OrderId);
            }
            catch (Exception e)
            {
                // Exceptions from either private start method land here, since neither catches its
                // own; the request's cashier tag is echoed back.
                return BuildStartPaymentExceptionResponse(request.CashierTag, e);
            }
        }

        /// <summary>
        /// Unlike the other operations, handles errors inline rather than through a Build helper,
        /// but with the same 400/500 split. The RestApiClientException catch must stay before the
        /// general one, as C# requires for the narrower type. Example: an API error with message
        /// "not found" gives Success false, ErrorCode 400, ExtraInformation ["not found"], Status
        /// ERROR and Currency "NOK".
        /// </summary>
        public async Task<PaymentDetailsResponse> GetPaymentDetails(string cashierTag)
        {
            try
            {
                var url = _settings.GetPaymentDetailsUrl(cashierTag);
                // No shouldRetry argument is passed here, unlike the capture, refund, detach and
                // start calls.
                var client = new RestApiClient<PaymentDetailsResponse>(url, _settings.Credentials);
                return await client.Get();
            }
            catch (RestApiClientException e)
            {
                Log.Warn($"An api exception in GetPaymentDetails", e);
                return new PaymentDetailsResponse(
                    success: false,
                    errorCode: 400,
                    extraInformation: new System.Collections.Generic.List<string> { e.Message },
                    cashierTag: cashierTag,
                    paymentReference: null,
                    status: VippsPaymentStatus.ERROR, currency: VippsSettings.VippsCurrency.NOK.ToString("G"),
                    vippsOrderId: null, shippingDetails: null, transactionLogHistory: null, transactionSummary: null,
                    userDetails: null, vippsSub: null);
            }
            catch (Exception e)
            {
                Log.Error($"An Unexpected exception in GetPaymentDetails", e);
                return new PaymentDetailsResponse(
                    success: false,
                    errorCode: 500,
                    extraInformation: new System.Collections.Generic.List<string> { "Unexpected exception!" },
                    cashierTag: cashierTag,
                    paymentReference: null,
                    status: VippsPaymentStatus.ERROR, currency: VippsSettings.VippsCurrency.NOK.ToString("G"),
                    vippsOrderId: null, shippingDetails: null, transactionLogHistory: null, transactionSummary: null,
                    userDetails: null, vippsSub: null);
            }
        }

        /// <summary>
        /// POSTs with no body to the cancel URL for the tag. Any exception becomes a
        /// CancelPaymentResponse with status ERROR.
        /// </summary>
        public async Task<CancelPaymentResponse> CancelPayment(string cashierTag)
        {
            try
            {
                var url = _settings.GetCancelPaymentUrl(cashierTag);
                var client = new RestApiClient<CancelPaymentResponse>(url, _settings.Credentials);
                return await client.Post();
            }
            catch (Exception e)
            {
                return BuildCancelPaymentExceptionResponse(cashierTag, e);
            }
        }

        /// <summary>
        /// POSTs amount, currency and message to the capture URL of the given tag, using a client
        /// created with shouldRetry true. The tag in the URL, not any field of the request, picks
        /// the payment.
        /// </summary>
        public async Task<CapturePaymentResponse> CapturePayment(string cashierTag, CapturePaymentRequest request)
        {
            try
            {
                var url = _settings.GetCapturePaymentUrl(cashierTag);
                var client = new RestApiClient<CapturePaymentRequest, CapturePaymentResponse>(url, _settings.Credentials, shouldRetry: true);
                return await client.Post(request);
            }
            catch (Exception e)
            {
                return BuildCapturePaymentExceptionResponse(cashierTag, e);
            }
        }
        
        /// <summary>
        /// Same pattern as capture: the tag picks the payment through the URL, while
        /// request.RefundCashierTag travels in the body.
        /// </summary>
        public async Task<RefundPaymentResponse> RefundPayment(string cashierTag, RefundPaymentRequest request)
        {
            try
            {
                var url = _settings.GetRefundPaymentUrl(cashierTag);
                var client = new RestApiClient<RefundPaymentRequest, RefundPaymentResponse>(url, _settings.Credentials, shouldRetry: true);
                return await client.Post(request);
            }
            catch (Exception e)
            {
                return BuildRefundPaymentExceptionResponse(cashierTag, e);
            }
        }
        
        /// <summary>
        /// Posts the aggregated order id, currency and amount to the detach URL for the tag, with
        /// shouldRetry true.
        /// </summary>
        public async Task<DetachPaymentResponse> DetachPayment(string cashierTag, DetachPaymentRequest request)
        {
            try
            {
                var url = _settings.GetDetachPaymentUrl(cashierTag);
                var client = new RestApiClient<DetachPaymentRequest, DetachPaymentResponse>(url, _settings.Credentials, shouldRetry: true);
                return await client.Post(request);
            }
            catch (Exception e)
            {
                return BuildDetachPaymentExceptionResponse(cashierTag, e);
            }
        }
        
        /// <summary>
        /// POSTs with no body, so the tag in the URL is all that is sent.
        /// </summary>
        public async Task<CaptureDetachedPaymentResponse> CaptureDetachedPayment(string cashierTag)
        {
            try
            {
                var url = _settings.GetCaptureDetachedPaymentUrl(cashierTag);
                var client = new RestApiClient<CaptureDetachedPaymentResponse>(url, _settings.Credentials);
                return await client.Post();
            }
            catch (Exception e)
            {
                return BuildCaptureDetachedPaymentExceptionResponse(cashierTag, e);
            }
        }

        /// <summary>
        /// Shape shared by all the Build…ExceptionResponse helpers. A RestApiClientException is
        /// logged as a warning and its message is returned with code 400. Anything else is logged
        /// as an error with code 500 and a fixed text, so the caller never sees the original
        /// message while the log keeps the full exception.
        /// </summary>
        private CancelPaymentResponse BuildCancelPaymentExceptionResponse(string cashierTag, Exception exception)
        {
            if (exception is RestApiClientException e)
            {
                Log.Warn("An api exception in CancelPayment", e);
                return new CancelPaymentResponse(
                    success: false,
                    errorCode: 400,
                    extraInformation: new System.Collections.Generic.List<string> {e.Message},
                    cashierTag: cashierTag,
                    status: AlvodorTransactionVippsOrderInfoPaymentStatus.ERROR);
            }

            Log.Error("An Unexpected exception in CancelPayment", exception);
            return new CancelPaymentResponse(
                success: false,
                errorCode: 500,
                extraInformation: new System.Collections.Generic.List<string> {"Unexpected exception!"},
                cashierTag: cashierTag,
                status: AlvodorTransactionVippsOrderInfoPaymentStatus.ERROR);
        }

        /// <summary>
        /// Leaves URL, QR code, error message and order id null in both branches.
        /// </summary>
        private StartPaymentResponse BuildStartPaymentExceptionResponse(string cashierTag, Exception exception)
        {
            if (exception is RestApiClientException e)
            {
                Log.Warn("An api exception in StartPayment", e);
                return new StartPaymentResponse(false, 400, new System.Collections.Generic.List<string> {e.Message}, cashierTag, null, null, null, null);
            }

            Log.Error("An Unexpected exception in StartPayment", exception);
            return new StartPaymentResponse(false, 500, new System.Collections.Generic.List<string> {"Unexpected exception!"}, cashierTag, null, null, null, null);
        }
        
        private CapturePaymentResponse BuildCapturePaymentExceptionResponse(string cashierTag, Exception exception)
        {
            if (exception is RestApiClientException e)
            {
                Log.Warn("An api exception in CapturePayment", e);
                return new CapturePaymentResponse(false, 400, new System.Collections.Generic.List<string> {e.Message}, cashierTag, null, null);
            }

            Log.Error("An Unexpected exception in CapturePayment", exception);
            return new CapturePaymentResponse(false, 500, new System.Collections.Generic.List<string> {"Unexpected exception!"}, cashierTag, null, null);
        }

        /// <summary>
        /// Passes an empty string as the payment reference, and null for the message and the
        /// summary.
        /// </summary>
        private CaptureDetachedPaymentResponse BuildCaptureDetachedPaymentExceptionResponse(string cashierTag, Exception exception)
        {
            if (exception is RestApiClientException e)
            {
                Log.Warn("An api exception in CapturePayment", e);
                return new CaptureDetachedPaymentResponse(false, 400, new System.Collections.Generic.List<string> {e.Message}, cashierTag, "", null, null);
            }

            Log.Error("An Unexpected exception in CapturePayment", exception);
            return new CaptureDetachedPaymentResponse(false, 500, new System.Collections.Generic.List<string> {"Unexpected exception!"}, cashierTag, "", null, null);
        }

        /// <summary>
        /// Status is Refund in both branches, so callers must read Success to detect a failure.
        /// </summary>
        private RefundPaymentResponse BuildRefundPaymentExceptionResponse(string cashierTag, Exception exception)
        {
            if (exception is RestApiClientException e)
            {
                Log.Warn("An api exception in RefundPayment", e);
                return new RefundPaymentResponse(false, 400, new System.Collections.Generic.List<string> {e.Message}, cashierTag, null, VippsTransactionInfoStatuses.Refund);
            }

            Log.Error("An Unexpected exception in RefundPayment", exception);
            return new RefundPaymentResponse(false, 500, new System.Collections.Generic.List<string> {"Unexpected exception!"}, cashierTag, null, VippsTransactionInfoStatuses.Refund);
        }

        /// <summary>
        /// Only the shared fields exist on this response, so the tag is not echoed back.
        /// </summary>
        private DetachPaymentResponse BuildDetachPaymentExceptionResponse(string cashierTag, Exception exception)
        {
            if (exception is RestApiClientException e)
            {
                Log.Warn("An api exception in DetachPayment", e);
                return new DetachPaymentResponse(false, 400, new System.Collections.Generic.List<string> {e.Message});
            }

            Log.Error("An Unexpected exception in DetachPayment", exception);
            return new DetachPaymentResponse(false, 500, new System.Collections.Generic.List<string> {"Unexpected exception!"});
        }

        /// <summary>
        /// Posts to the fixed QR-code URL, which has no tag segment; the cashier tag travels in the
        /// body instead.
        /// </summary>
        private async Task<StartQrCodePaymentResponse> StartQrCodePayment(StartQrCodePaymentRequest request)
        {
            var url = _settings.GetStartQrCodePaymentUrl();
            var client = new RestApiClient<StartQrCodePaymentRequest, StartQrCodePaymentResponse>(url, _settings.Credentials, shouldRetry: true);
            return await client.Post(request);
        }

        /// <summary>
        /// Same as the QR-code call, but posts to the mobile-number URL with the phone number in
        /// the body.
        /// </summary>
        private async Task<StartMobileNumberPaymentResponse> StartMobileNumberPayment(StartMobileNumberPaymentRequest request)
        {
            var url = _settings.GetStartMobileNumberPaymentUrl();
            var client = new RestApiClient<StartMobileNumberPaymentRequest, StartMobileNumberPaymentResponse>(url, _settings.Credentials, shouldRetry: true);
            return await client.Post(request);
        }
    }
}
