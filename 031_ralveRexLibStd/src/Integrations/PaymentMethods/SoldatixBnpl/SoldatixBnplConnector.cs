/*
 * Calls the BNPL service over REST to create, cancel and refund payments, send payment SMS and
 * look up a booked payment. Endpoint URLs and credentials come from the settings. Each public
 * method builds a fresh RestApiClient per call and awaits one POST or GET. Any exception,
 * including one raised while building the client, is caught and passed to the matching
 * Build…ExceptionResponse helper. A RestApiClientException becomes code 400 with its message and a
 * warning log; anything else becomes 500 with an error log. Callers therefore check Success and
 * ErrorCode instead of catching exceptions.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using log4net;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models;
using ralveRex.Lib.Std.RestApiClient;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl
{
    public class SoldatixBnplConnector
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);


        private readonly SoldatixBnplSettings _settings;

        /// <summary>
        /// Null settings fail here, so every later call can use _settings without a null check.
        /// </summary>
        public SoldatixBnplConnector(SoldatixBnplSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        #region Payment Methods

        public async Task<CreatePaymentResponse> CreatePayment(CreatePaymentRequest request)
        {
            try
            {
                // A new client per call means no client state is shared between requests or
                // threads using this connector.
                var client = new RestApiClient<CreatePaymentRequest, CreatePaymentResponse>(_settings.GetCreatePaymentUrl(), _settings.Credentials, true, true, true);

                return await client.Post(request);
            }
            catch (Exception e) { return BuildCreatePaymentExceptionResponse(e); };
        }

        public async Task<CancelPaymentResponse> CancelPayment(CancelPaymentRequest request)
        {
            try
            {
                var client = new RestApiClient<CancelPaymentRequest, CancelPaymentResponse>(_settings.GetCancelPaymentUrl(), _settings.Credentials, true, true, true);

                return await client.Post(request);
            }
            catch (Exception e) { return BuildCancelPaymentExceptionResponse(e); };
        }

        public async Task<RefundPaymentResponse> RefundPayment(RefundPaymentRequest request)
        {
            try
            {
                var client = new RestApiClient<RefundPaymentRequest, RefundPaymentResponse>(_settings.GetRefundPaymentUrl(), _settings.Credentials, true, true, true);

                return await client.Post(request);
            }
            catch (Exception e) { return BuildRefundPaymentExceptionResponse(e); };
        }

        public async Task<SendSmsPaymentResponse> SendSmsPayment(SendSmsPaymentRequest request)
        {
            try
            {
                // The response type is object and the result is discarded, so any POST that
                // completes without throwing is reported as SuccessResponse.
                var client = new RestApiClient<SendSmsPaymentRequest, object>(_settings.GetSmsPaymentUrl(), _settings.Credentials, true, true, true);

                await client.Post(request);

                return SendSmsPaymentResponse.SuccessResponse();
            }
            catch (Exception e)
            {
                return BuildSendSmsPaymentExceptionResponse(e);
            }
        }

        private SendSmsPaymentResponse BuildSendSmsPaymentExceptionResponse(Exception e)
        {
            // The as cast gives null for any other exception type, so the { } pattern matches only
            // RestApiClientException and everything else reaches default.
            switch (e as RestApiClientException)
            {
                case { } exception:
                    Log.Warn("An api exception in SendSmsPayment", exception);
                    return SendSmsPaymentResponse.ErrorResponse((int)HttpStatusCode.BadRequest, exception.Message);
                default:
                    Log.Error("An Unexpected exception in SendSmsPayment", e);
                    // Unlike the other helpers, an unexpected error here carries a null message
                    // instead of the generic text.
                    return SendSmsPaymentResponse.ErrorResponse((int)HttpStatusCode.InternalServerError, null);
            }
        }

        /// <summary>
        /// The id goes straight into the status URL through the settings, so a null id requests the
        /// bare "/api/v1/bookpayments/" path.
        /// </summary>
        public async Task<PaymentDetailsResponse> GetPayment(string bookedPaymentId)
        {
            try
            {
                // Uses the GET client, which takes only the URL and credentials.
                var client = new RestApiClient<PaymentDetailsResponse>(_settings.GetStatusPaymentUrl(bookedPaymentId), _settings.Credentials);

                return await client.Get();
            }
            catch (Exception e) { return BuildPaymentDetailsExceptionResponse(e); };
        }

        private PaymentDetailsResponse BuildPaymentDetailsExceptionResponse(Exception e)
        {
            switch (e as RestApiClientException)
            {
                case { } exception:
                    Log.Warn("An api exception in GetPayment", exception);
                    // BookedPayment is null on both failure paths, so callers must check Success
                    // before reading it.
                    return new PaymentDetailsResponse(false, (int)HttpStatusCode.BadRequest, new List<string> { exception.Message }, null);
                default:
                    Log.Error("An Unexpected exception in GetPayment", e);
                    return new PaymentDetailsResponse(false, (int)HttpStatusCode.InternalServerError, new List<string> { "Unexpected exception!" }, null);
            }
        }

        private static RefundPaymentResponse BuildRefundPaymentExceptionResponse(Exception e)
        {
            switch (e as RestApiClientException)
            {
                case { } exception:
                    Log.Warn("An api exception in RefundPayment", exception);
                    return new RefundPaymentResponse(false, (int)HttpStatusCode.BadRequest, new List<string> { exception.Message }, null, 0);
                default:
                    Log.Error("An Unexpected exception in RefundPayment", e);
                    return new RefundPaymentResponse(false, (int)HttpStatusCode.InternalServerError, new List<string> { "Unexpected exception!" }, null, 0);
            }
        }

        private static CancelPaymentResponse BuildCancelPaymentExceptionResponse(Exception e)
        {
            switch (e as RestApiClientException)
            {
                case { } exception:
                    Log.Warn("An api exception in CancelPayment", exception);
                    return new CancelPaymentResponse(false, (int)HttpStatusCode.BadRequest, new List<string> { exception.Message }, null, null);
                default:
                    Log.Error("An Unexpected exception in CancelPayment", e);
                    return new CancelPaymentResponse(false, (int)HttpStatusCode.InternalServerError, new List<string> { "Unexpected exception!" }, null, null);
            }
        }

        /// <summary>
        /// Here the parameter is named exception and the pattern variable e holds the cast API
        /// exception, the reverse of the other helpers.
        /// </summary>
        private static CreatePaymentResponse BuildCreatePaymentExceptionResponse(Exception exception)
        {
            switch (exception as RestApiClientException)
            {
                case { } e:
                    Log.Warn("An api exception in CreatePayment", e);
                    return new CreatePaymentResponse(false, (int)HttpStatusCode.BadRequest, new List<string> { e.Message }, 0, null, null, null, null);
                default:
                    Log.Error("An Unexpected exception in CreatePayment", exception);
                    return new CreatePaymentResponse(false, (int)HttpStatusCode.InternalServerError, new List<string> { "Unexpected exception!" }, 0, null, null, null, null);
            }
        }

        #endregion
    }
}
