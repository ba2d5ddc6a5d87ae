using log4net;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ralveRex.Lib.Std.RestApiClient
{
    /// <summary>
    /// Thrown when a call gets no reply or a non-success reply; the raw reply body, if any, is the
    /// inner exception's message.
    /// </summary>
    public class RestApiClientException : Exception
    {
        public RestApiClientException(string message) : base(message) { }

        public RestApiClientException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// A client for calls without a request body (GET, DELETE and body-less POST); T is the reply
    /// type. Failures are thrown the same way as in RestApiClient&lt;T1,T2,T3&gt;: no reply or a
    /// non-success reply gives a RestApiClientException carrying the status and the reply body.
    /// </summary>
    public class RestApiClient<T> : RestApiClient
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public bool LogParseException { get; set; } = true;
        public bool LogExceptions { get; set; } = true;
        /// <summary>
        /// Logs the reply body at debug level.
        /// </summary>
        public bool LogJsonResul { get; set; }

        /// <summary>
        /// Retries a call that got no reply or a 5xx reply, up to three attempts in all.
        /// </summary>
        protected bool ShouldRetry { get; set; }

        public RestApiClient(string url = "", ClientAuthentication authentication = null)
        {
            Url = url;
            Authentication = authentication;
        }

        public Task<T> Get(bool ignoreCertificateValidation = false)
        {
            return Send(HttpMethod.Get, null, ignoreCertificateValidation);
        }

        public Task<T> Post(bool ignoreCertificateValidation = false)
        {
            return Send(HttpMethod.Post, "", ignoreCertificateValidation);
        }

        public Task<T> Delete(bool ignoreCertificateValidation = false)
        {
            return Send(HttpMethod.Delete, null, ignoreCertificateValidation);
        }

        /// <summary>
        /// Sends one request (body as JSON when not null) and reads the reply as T. As in the
        /// three-type client, ignoreCertificateValidation only switches client certificates to
        /// manual.
        /// </summary>
        protected async Task<T> Send(HttpMethod method, string json, bool ignoreCertificateValidation)
        {
            using (var messageHandler = new HttpClientHandler())
            {
                if (ignoreCertificateValidation)
                    messageHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
                // The process-wide certificate policy (e.g. trust in a paired terminal's own
                // certificate) applies as it does to every HttpClient on .NET Framework; Mono's
                // handler does not read it by itself.
                var certificatePolicy = ServicePointManager.ServerCertificateValidationCallback;
                if (certificatePolicy != null)
                    messageHandler.ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) => certificatePolicy(request, certificate, chain, errors);
                using (var client = new HttpClient(messageHandler))
                {
                    SetAuthentication(client);
                    SetHeaders(client);
                    SetTimeout(client);

                    HttpResponseMessage response = null;
                    for (int attempt = 1; ; attempt++)
                    {
                        var request = new HttpRequestMessage(method, Url);
                        if (json != null)
                            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                        try
                        {
                            response = await client.SendAsync(request).ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            response = null;
                            if (LogExceptions) log.Error(ex);
                        }
                        bool failed = response == null || (int)response.StatusCode >= 500;
                        if (!failed || !ShouldRetry || attempt >= 3)
                            break;
                        Thread.Sleep(1000);
                    }

                    StatusCode = response?.StatusCode ?? HttpStatusCode.GatewayTimeout;
                    if (response == null)
                    {
                        if (LogExceptions) log.ErrorFormat("Unable to {0} {1}. Status code: n/a Reason: NULL response", method, Url);
                        throw new RestApiClientException("Unable to " + method + " " + Url + ". Status code: n/a Reason: No Connection");
                    }

                    var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        if (LogExceptions) log.ErrorFormat("Unable to {0} {1}. Status code: {2} Reason: {3}\nContent: {4}", method, Url, response.StatusCode, response.ReasonPhrase, body);
                        throw new RestApiClientException(string.Format("Unable to {0} {1}. Status code: {2} Reason: {3}", method, Url, response.StatusCode, response.ReasonPhrase), new Exception(body));
                    }

                    if (LogJsonResul) log.Debug("ResultJson:\n" + body);
                    try
                    {
                        return JsonConvert.DeserializeObject<T>(body);
                    }
                    catch (Exception ex)
                    {
                        if (LogParseException) log.ErrorFormat("Unable to parse data.\nData: {0}\nException: {1}", body, ex);
                        return default(T);
                    }
                }
            }
        }
    }

    /// <summary>
    /// T1 is the request body type and T2 the reply type. Failures are thrown as
    /// RestApiClientException.
    /// </summary>
    public class RestApiClient<T1, T2> : RestApiClient<T2>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly bool logPostData;

        /// <summary>
        /// isTLS12 makes sure TLS 1.2 is allowed for the call. isPem and isCA name the certificate
        /// form the central server expects; the certificates themselves stay on the server, so the
        /// client sends none.
        /// </summary>
        public RestApiClient(string url = "", ClientAuthentication authentication = null,
            bool isTLS12 = false, bool isPem = false, bool isCA = false, bool shouldRetry = false,
            bool logClientSettings = false, bool logMessageOnSuccessfulResponse = false, bool logPostData = false)
            : base(url, authentication)
        {
            if (isTLS12)
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            ShouldRetry = shouldRetry;
            LogJsonResul = logMessageOnSuccessfulResponse;
            this.logPostData = logPostData;
            if (logClientSettings)
                log.InfoFormat("Client for {0}: authentication {1}, TLS 1.2 {2}, retry {3}", url, authentication?.AuthenticationType, isTLS12, shouldRetry);
        }

        public Task<T2> Post(T1 data, bool ignoreCertificateValidation = false)
        {
            return Send(HttpMethod.Post, Serialize(data), ignoreCertificateValidation);
        }

        public Task<T2> Put(T1 data, bool ignoreCertificateValidation = false)
        {
            return Send(HttpMethod.Put, Serialize(data), ignoreCertificateValidation);
        }

        private string Serialize(T1 data)
        {
            var json = JsonConvert.SerializeObject(data, Formatting.Indented);
            if (logPostData) log.InfoFormat("Sending JSON to {0}. Data: {1}", Url, json);
            return json;
        }
    }
}
