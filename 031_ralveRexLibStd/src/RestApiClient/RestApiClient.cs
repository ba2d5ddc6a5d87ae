/*
 * Sends a JSON-serialized request body by POST or PUT and turns the reply into a typed result, a
 * typed error exception or a plain exception. RestApiClient holds the shared settings (Url,
 * Authentication, Timeout) and the last StatusCode, and its three Set helpers configure each new
 * HttpClient before a request is sent. RestApiClient<T1, T2, T3> serializes a T1, deserializes a
 * success body as T2 and an error body as T3, and throws the T3 inside
 * RestApiClientErrorResultException<T3>. Flags on the instance decide what gets logged and at
 * which level.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace ralveRex.Lib.Std.RestApiClient
{
    /// <summary>
    /// Base with the settings every request reads; derived classes call the three protected Set
    /// methods on a new HttpClient before each send.
    /// </summary>
    public abstract class RestApiClient
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Holds the status of the most recent request on this instance, so concurrent calls
        /// overwrite each other's value.
        /// </summary>
        public HttpStatusCode StatusCode { get; protected set; }
        public string Url { get; set; }
        public ClientAuthentication Authentication { get; set; }
        /// <summary>
        /// Seconds; null leaves the HttpClient default in place.
        /// </summary>
        public int? Timeout { get; set; }

        protected void SetAuthentication(HttpClient client)
        {
            // A null Authentication, or a type with no matching case, leaves the Authorization
            // header unset.
            switch (Authentication?.AuthenticationType)
            {
                case AuthenticationType.Basic:
                    // Username and Password are trimmed and must be non-null here; for example
                    // user "a" and password "b" become "a:b", sent as "Basic YTpi".
                    var enc = Convert.ToBase64String(Encoding.UTF8.GetBytes(Authentication.Username.Trim() + ":" + Authentication.Password.Trim()));
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                        "Basic", enc);
                    break;
                case AuthenticationType.Token:
                    // The token is sent untrimmed after the Bearer scheme.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                        "Bearer", Authentication.Token);
                    break;
            }
        }

        protected void SetHeaders(HttpClient client)
        {
            // Each request builds a new HttpClient, so this product token is added once per
            // request rather than piling up.
            client.DefaultRequestHeaders.UserAgent.Add(
                new ProductInfoHeaderValue("SoldatixFentelor", "3"));
        }

        protected void SetTimeout(HttpClient client)
        {
            // HttpClient rejects a zero or negative timeout and any change after its first
            // request, so this must run before sending; Timeout = 30 gives a 30-second limit.
            if (Timeout != null)
            {
                client.Timeout = TimeSpan.FromSeconds(Timeout.Value);
            }
        }
    }

    /// <summary>
    /// Carries the deserialized error body of a failed request so callers can inspect it next to
    /// the message.
    /// </summary>
    public class RestApiClientErrorResultException<T> : Exception
    {
        public T ErrorResult { get; private set; }

        public RestApiClientErrorResultException(T error)
        {
            ErrorResult = error;
        }
        public RestApiClientErrorResultException(T error, string message)
            : base(message)
        {
            ErrorResult = error;
        }

        public RestApiClientErrorResultException(T error, string message, Exception inner)
            : base(message, inner)
        {
            ErrorResult = error;
        }

    }

    /// <summary>
    /// T1 is the request body, T2 the body of a success reply and T3 the body of an error reply.
    /// </summary>
    public class RestApiClient<T1, T2, T3> : RestApiClient
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// These three are fixed at construction; LogResult and LogAsInfo below can be changed
        /// later.
        /// </summary>
        public bool LogParseException { get; }
        public bool LogExceptions { get; }
        public bool LogDebug { get; }
        public bool LogResult { get; set; }
        /// <summary>
        /// Picks Info instead of Debug as the level for the logged result body.
        /// </summary>
        public bool LogAsInfo { get; set; }

        /// <summary>
        /// Rewrites the raw success body before it is logged and deserialized by Post; it runs
        /// inside the parse try, so its exceptions are only logged and the result stays default.
        /// </summary>
        public Func<String, String> PreParseModifier { get; set; }

        public RestApiClient
        (
            string url = "",
            ClientAuthentication authentication = null,
            bool logExceptions = true,
            bool logDebug = true,
            bool logParseException = true
        )
        {
            Url = url;
            Authentication = authentication;
            LogExceptions = logExceptions;
            LogDebug = logDebug;
            LogParseException = logParseException;
        }

        /// <summary>
        /// With ignoreCertificateValidation set, the request goes through a handler whose
        /// ClientCertificateOptions is Manual, disposed when the call finishes.
        /// </summary>
        public async Task<T2> Post(T1 data, bool ignoreCertificateValidation = false)
        {
            if (ignoreCertificateValidation == false)
            {
                return await _Post(data, null);
            }
            else
            {
                using (var messageHandler = new HttpClientHandler
                {
                    ClientCertificateOptions = ClientCertificateOption.Manual
                })
                {
                    return await _Post(data, messageHandler);
                }
            }
        }
        private async Task<T2> _Post(T1 data, HttpMessageHandler messageHandler)
        {
            // A new client per call keeps headers and timeout from leaking between requests.
            using (var client = messageHandler == null ? new HttpClient() : new HttpClient(messageHandler))
            {
                T2 result = default(T2);
                SetAuthentication(client);
                SetHeaders(client);
                SetTimeout(client);

                //send data
                var json = JsonConvert.SerializeObject(data, Formatting.Indented);
                if (LogDebug) log.DebugFormat("Posting JSON to {0}. Data: {1}", Url, json);
                HttpResponseMessage response = null;
                // Transport failures, including timeouts, are caught and logged as fatal, leaving
                // response null so the no-response branch below throws.
                try
                {
                    response = await client.PostAsync(Url, new StringContent(json, Encoding.UTF8, "application/json"));
                }
                catch (Exception ex)
                {
                    if (LogExceptions) log.Fatal(ex);
                }
                // A missing response is reported as GatewayTimeout (504) whatever the cause was.
                StatusCode = response?.StatusCode ?? HttpStatusCode.GatewayTimeout;
                if (response?.IsSuccessStatusCode ?? false)
                {
                    var json2 = "";
                    // A body that cannot be read or parsed is logged, not thrown, so the caller
                    // receives default(T2), for example null for a class type.
                    try
                    {
                        json2 = await response.Content.ReadAsStringAsync();

                        if (PreParseModifier != null)
                        {
                            json2 = PreParseModifier?.Invoke(json2);
                        }

                        if (LogResult && !LogAsInfo) log.Debug("ResultJson:\n" + json2);
                        if (LogResult && LogAsInfo) log.Info("ResultJson:\n" + json2);
                        result = JsonConvert.DeserializeObject<T2>(json2);
                    }
                    catch (JsonReaderException ex)
                    {
                        if (LogParseException) log.ErrorFormat("Unable to parse data.\nData: {0}\nException: {1}", json2, ex.ToString());
                    }
                    catch (Exception ex)
                    {
                        if (LogExceptions) log.ErrorFormat("Unable to parse data.\nData: {0}\nException: {1}", json2, ex.ToString());
                    }

                    json2 = null;
                }
                else if (response != null)
                {
                    // The error body is tried as T3; any read or parse failure is swallowed and
                    // leaves errorResult at its default.
                    var errorResult = default(T3);
                    string json2 = null;

                    try
                    {
                        json2 = await response.Content.ReadAsStringAsync();
                        errorResult = JsonConvert.DeserializeObject<T3>(json2);
                    }
                    catch { }

                    // When T3 is a value type errorResult is never null, so the typed exception is
                    // always thrown and this log never runs.
                    if (LogExceptions && errorResult == null)
                        log.ErrorFormat("Unable to post data to {0}. Status code: {1} Reason: {2}\nContent: {3}", Url, response.StatusCode, response.ReasonPhrase, json2 ?? "");

                    // In both throws the raw body travels as the inner exception's message, so it
                    // is kept even when it did not parse.
                    if (errorResult != null)
                        throw new RestApiClientErrorResultException<T3>(errorResult, string.Format("Unable to post data to {0}. Status code: {1} Reason: {2}", Url, response.StatusCode, response.ReasonPhrase), new Exception(json2 ?? ""));

                    throw new RestApiClientException(string.Format("Unable to post data to {0}. Status code: {1} Reason: {2}", Url, response.StatusCode, response.ReasonPhrase), new Exception(json2 ?? ""));
                }
                else
                {
                    if (LogExceptions) log.ErrorFormat("Unable to post data to {0}. Status code: n/a Reason: NULL response \nContent: n/a", Url);
                    // Reached when the send threw; the caller sees this exception with StatusCode
                    // already set to 504.
                    throw new RestApiClientException("Unable to post data to " + Url + ". Status code: n/a Reason: No Connection");
                }
                response = null;

                return result;
            }
        }

        public async Task<T2> Put(T1 data, bool ignoreCertificateValidation)
        {
            // Same handler choice as Post, made with a conditional expression.
            return ignoreCertificateValidation
                ? await _Put(data, new HttpClientHandler
                {
                    ClientCertificateOptions = ClientCertificateOption.Manual
                })
                : await _Put(data, null);
        }

        /// <summary>
        /// Shorthand that sends without a custom handler.
        /// </summary>
        public async Task<T2> Put(T1 data)
        {
            return await _Put(data, null);
        }

        private async Task<T2> _Put(T1 data, HttpMessageHandler messageHandler)
        {
            using (var client = messageHandler == null ? new HttpClient() : new HttpClient(messageHandler))
            {
                T2 result = default(T2);
                SetAuthentication(client);
                SetHeaders(client);
                SetTimeout(client);

                //send data
                var json = JsonConvert.SerializeObject(data, Formatting.Indented);
                if (LogDebug) log.DebugFormat("Putting JSON to {0}. Data: {1}", Url, json);
                // Unlike _Post, no catch surrounds this call, so a transport failure or timeout
                // propagates to the caller and StatusCode keeps its previous value.
                var response = await client.PutAsync(Url, new StringContent(json, Encoding.UTF8, "application/json"));

                StatusCode = response?.StatusCode ?? HttpStatusCode.GatewayTimeout;
                if (response?.IsSuccessStatusCode ?? false)
                {
                    var json2 = "";
                    try
                    {
                        json2 = await response.Content.ReadAsStringAsync();
                        if (LogResult && !LogAsInfo) log.Debug("ResultJson:\n" + json2);
                        if (LogResult && LogAsInfo) log.Info("ResultJson:\n" + json2);
                        // No PreParseModifier is applied on this path; the raw body is
                        // deserialized as received.
                        result = JsonConvert.DeserializeObject<T2>(json2);
                    }
                    catch (JsonReaderException ex)
                    {
                        if (LogParseException) log.ErrorFormat("Unable to parse data.\nData: {0}\nException: {1}", json2, ex.ToString());
                    }
                    catch (Exception ex)
                    {
                        if (LogExceptions) log.ErrorFormat("Unable to parse data.\nData: {0}\nException: {1}", json2, ex.ToString());
                    }

                    json2 = null;
                }
                else if (response != null)
                {
                    // Same error handling as _Post: a non-null T3 becomes the typed exception,
                    // otherwise a plain one carrying the body.
                    var errorResult = default(T3);
                    string json2 = null;

                    try
                    {
                        json2 = await response.Content.ReadAsStringAsync();
                        errorResult = JsonConvert.DeserializeObject<T3>(json2);
                    }
                    catch { }

                    if (LogExceptions && errorResult == null)
                        log.ErrorFormat("Unable to put data to {0}. Status code: {1} Reason: {2}\nContent: {3}", Url, response.StatusCode, response.ReasonPhrase, json2 ?? "");

                    if(errorResult != null)
                        throw new RestApiClientErrorResultException<T3>(errorResult, string.Format("Unable to put data to {0}. Status code: {1} Reason: {2}", Url, response.StatusCode, response.ReasonPhrase), new Exception(json2 ?? ""));

                    throw new RestApiClientException(string.Format("Unable to put data to {0}. Status code: {1} Reason: {2}", Url, response.StatusCode, response.ReasonPhrase), new Exception(json2 ?? ""));
                }
                else
                {
                    if (LogExceptions)
                        log.ErrorFormat("Unable to put data to {0}. Status code: n/a Reason: NULL response \nContent: n/a", Url);

                    throw new RestApiClientException("Unable to post data to " + Url + ". Status code: n/a Reason: No Connection");
                }
                response = null;

                return result;
            }
        }
    }
}
