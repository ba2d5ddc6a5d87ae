/*
 * Wraps the payment hub's REST endpoints for listing payment methods and for creating, polling,
 * cancelling and refunding payments. Every public method fetches an HttpClient from GetClient with
 * the stored credentials and serializes any request body to JSON with Newtonsoft. It sends the
 * call under /api/v1/resurs-payments and, on a 200 reply, deserializes the body into the typed
 * response. Cancel is the exception: it never reads the body and builds its result from the status
 * alone.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ResursBankPayments.Internal.Clients.Requests;
using ResursBankPayments.Internal.Clients.Responses;
using ResursBankPayments.Models;

namespace ResursBankPayments.Internal.Clients
{
    /// <summary>
    /// Calls share one HttpClient built from the stored credentials; any non-OK status gives an
    /// empty or unsuccessful response instead of an exception.
    /// </summary>
    class HubClient : IHubClient
    {
        private readonly HubCredentials _credentials;
        /// <summary>
        /// Null until the first GetClient call with the stored credentials; after that, every
        /// public method reuses it.
        /// </summary>
        private HttpClient _sharedClient;

        internal HubClient(HubCredentials credentials)
        {
            _credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
        }

        /// <summary>
        /// Returns the cached client only when the argument is the very same object as the stored
        /// credentials. An equal-valued but different instance gets a new client that is returned
        /// without being cached, so each such call builds a fresh HttpClient.
        /// </summary>
        protected HttpClient GetClient(HubCredentials credentials)
        {
            if (_sharedClient != null && ReferenceEquals(credentials, _credentials))
                return _sharedClient;
            // This client is used to communicate with A port service.
            var client = new HttpClient
            {
                BaseAddress = new Uri(credentials.BaseUrl),
                DefaultRequestHeaders =
                {
                    Accept = { new MediaTypeWithQualityHeaderValue("application/json") },
                    Authorization = new AuthenticationHeaderValue("Basic",
                        Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_credentials.Username}:{credentials.Password}")))
                }
            };
            if (ReferenceEquals(credentials, _credentials))
                _sharedClient = client;
            return client;
        }
        public async Task<GetPaymentMethodsResponse> GetPaymentMethods()
        {
            var m = GetClient(_credentials);
            // Because the path starts with a slash, it replaces any path segment in BaseUrl rather
            // than being appended to it.
            var resp = await m.GetAsync("/api/v1/resurs-payments/payment-methods");
            // Only exactly 200 counts as success; a 201 or 204 reply falls through to the empty
            // response.
            if (resp.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // A body consisting of the JSON literal null deserializes to null, so callers can
                // get null instead of an empty response.
                return await resp.Content.ReadAsStringAsync()
                    .ContinueWith(res => JsonConvert.DeserializeObject<GetPaymentMethodsResponse>(res.Result));
            }
            return new GetPaymentMethodsResponse();
        }

        /// <summary>
        /// Same endpoint as the parameterless overload, but POSTed with the government id request
        /// as a JSON body.
        /// </summary>
        public async Task<GetPaymentMethodsResponse> GetPaymentMethods(
            GetPaymentMethodsForGovernmentIdRequest request)
        {
            var m = GetClient(_credentials);
            var postData = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            var resp = await m.PostAsync("/api/v1/resurs-payments/payment-methods", postData);
            if (resp.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return await resp.Content.ReadAsStringAsync()
                    .ContinueWith(res => JsonConvert.DeserializeObject<GetPaymentMethodsResponse>(res.Result));
            }
            return new GetPaymentMethodsResponse();
        }

        public async Task<CreatePaymentResponse> CreatePayment(CreatePaymentRequest request)
        {
            var m = GetClient(_credentials);
            var postData = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            var resp = await m.PostAsync("/api/v1/resurs-payments/payments", postData);
            if (resp.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return await resp.Content.ReadAsStringAsync()
                    .ContinueWith(res => JsonConvert.DeserializeObject<CreatePaymentResponse>(res.Result));
            }
            return new CreatePaymentResponse();
        }

        public async Task<GetPaymentResponse> GetPayment(GetPaymentRequest request)
        {
            var m = GetClient(_credentials);
            // The request's RequestId becomes the path segment that identifies the payment to
            // fetch.
            var resp = await m.GetAsync($"/api/v1/resurs-payments/payments/{request.RequestId}");
            if (resp.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return await resp.Content.ReadAsStringAsync()
                    .ContinueWith(res => JsonConvert.DeserializeObject<GetPaymentResponse>(res.Result));
            }
            return new GetPaymentResponse();
        }

        public async Task<CancelPaymentResponse> CancelPayment(CancelPaymentRequest request)
        {
            var m = GetClient(_credentials);
            var postData = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            var resp = await m.PutAsync($"/api/v1/resurs-payments/payments/{request.RequestId}/cancel", postData);
            // The reply body is never read: Cancelled reflects only whether the status was 200,
            // and RequestId is echoed from the request.
            if (resp.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return new CancelPaymentResponse() {RequestId = request.RequestId, Cancelled = true};
            }
            return new CancelPaymentResponse() { RequestId = request.RequestId, Cancelled = false};
        }
        
        public async Task<RefundPaymentResponse> RefundPayment(RefundPaymentRequest request)
        {
            var m = GetClient(_credentials);
            var postData = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            // Unlike cancel, the refund path is keyed by PaymentId.
            var resp = await m.PutAsync($"/api/v1/resurs-payments/payments/{request.PaymentId}/refund", postData);
            if (resp.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<RefundPaymentResponse>(await resp.Content.ReadAsStringAsync());
            }
            // Only Success is set on failure; every other field keeps its default.
            return new RefundPaymentResponse()
            {
                Success = false
            };
        }
         
    }
}
