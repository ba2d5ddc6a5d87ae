/*
 * Sends a batch of log events as indented JSON to Url by POST or PUT and turns the response body
 * into a LogResult. The public overloads decide whether to create an HttpClientHandler with the
 * client-certificate option set to Manual, then hand off to _Post or _Put. Those create one
 * HttpClient per call, apply the base class's authentication, record StatusCode and read the
 * reply. A success with an unparseable body is logged, depending on the flags, and yields null. A
 * non-success status throws RestApiClientException carrying the response body.
 */
using Dradario.Isupos.Client.Base.Modules.AppsLogging.Models;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Net.Http;
using Dradario.Isupos.Client.Base.Modules.AppsLogging;
using ralveRex.Lib.Std.RestApiClient;

using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net;
using System.Net.Http.Headers;

namespace Dradario.Isupos.Client.Base.Modules.AppsLogging
{
    public class LogApiClient : RestApiClient
    {
        /// <summary>
        /// Logger for this class, used for debug output, transport errors and HTTP errors.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Parse errors from JsonReaderException go through a logger named after ResultParser, so
        /// they can be configured apart from this class's other output.
        /// </summary>
        private static readonly ILog log2 = LogManager.GetLogger(typeof(ResultParser));

        /// <summary>
        /// The three flags only gate logging; exceptions are thrown whether or not they are set.
        /// </summary>
        public bool LogParseException { get; set; } = true;
        public bool LogExceptions { get; set; } = true;
        public bool LogDebug { get; set; } = true;


        /// <summary>
        /// Both arguments can be omitted, leaving Url empty and authentication null until they are
        /// set on the object.
        /// </summary>
        public LogApiClient(string url = "", ClientAuthentication authentication = null)
        {
            Url = url;
            Authentication = authentication;
        }

        public async Task<LogResult> Post(List<LorbeDorLogClientEvent> data, bool ignoreCertificateValidation)
        {
            if (ignoreCertificateValidation)
            {
                // The handler lives until the awaited call completes and is disposed afterwards.
                using (HttpClientHandler messageHandler = new HttpClientHandler())
                {
                    messageHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
                    return await _Post(data, messageHandler);
                }
            }
            return await _Post(data, null);
        }

        public async Task<LogResult> Post(List<LorbeDorLogClientEvent> data)
        {
            return await _Post(data, null);
        }

        private async Task<LogResult> _Post(List<LorbeDorLogClientEvent> data, HttpMessageHandler messageHandler)
        {
            LogResult result = null;
            // A fresh client is created for each request and disposed when the request finishes.
            using (HttpClient client = messageHandler == null ? new HttpClient() : new HttpClient(messageHandler))
            {
                // Only this POST path also calls SetHeaders; the PUT path applies authentication
                // alone.
                SetAuthentication(client);
                SetHeaders(client);

                var json = JsonConvert.SerializeObject(data, Formatting.Indented);

                if (LogDebug)
                {
                    log.DebugFormat("Posting JSON to {0}. Data: {1}", Url, json);
                }

                HttpResponseMessage response = null;

                // A transport failure, such as no connection or a timeout, is logged here and
                // leaves response null instead of propagating.
                try
                {
                    response = await client.PostAsync(Url, new StringContent(json, Encoding.UTF8, "application/json"));
                }
                catch (Exception e)
                {
                    if (LogExceptions)
                    {
                        log.Fatal(e);
                    }
                }


                // A null response is recorded as GatewayTimeout, so callers reading StatusCode
                // still see a failure code.
                StatusCode = response != null ? response.StatusCode : HttpStatusCode.GatewayTimeout;

                // The null-conditional operator makes a missing response take the failure branch.
                if (response?.IsSuccessStatusCode ?? false)
                {
                    var resultJson = "";
                    try
                    {
                        resultJson = await response.Content.ReadAsStringAsync();
                        result = JsonConvert.DeserializeObject<LogResult>(resultJson);
                    }
                    catch (JsonReaderException e)
                    {
                        if (LogParseException)
                        {
                            log2.ErrorFormat("Unable to parse data.\nData: {0}\nException: {1}", resultJson, e.ToString());
                        }
                    }
                    catch (Exception e)
                    {
                        if (LogExceptions)
                        {
                            log.ErrorFormat("Unable to parse data.\nData: {0}\nException: {1}", resultJson, e.ToString());
                        }
                    }
                }
                else
                {
                    // Here the server answered with a failure status; its body is read so it can
                    // be logged and wrapped as the inner exception's message.
                    if (response != null)
                    {
                        var errorContent = await response.Content.ReadAsStringAsync();

                        if (LogExceptions)
                        {
                            log.ErrorFormat("Unable to post data to {0}. Status code: {1} Reason: {2}\nContent: {3}", Url, response.StatusCode, response.ReasonPhrase, errorContent);
                        }

                        throw new RestApiClientException($"Unable to post data to {Url}. Status code: {response.StatusCode} Reason: {response.ReasonPhrase}", new Exception(errorContent));
                    }
                    else
                    {
                        if (LogExceptions)
                        {
                            log.ErrorFormat("Unable to post data to {0}. Status code: n/a Reason: NULL response \nContent: n/a", Url);
                        }
                        // No response means the request never completed, so the message reports no
                        // connection instead of a status code.
                        throw new RestApiClientException($"Unable to post data to {Url}. Status code: n/a Reason: No Connection");
                    }

                }


            }
            // Null when the success body failed to parse.
            return result;
        }

        public async Task<LogResult> Put(List<LorbeDorLogClientEvent> data, bool ignoreCertificateValidation)
        {
            if (ignoreCertificateValidation)
            {
                using (HttpClientHandler messageHandler = new HttpClientHandler())
                {
                    messageHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
                    return await _Put(data, messageHandler);
                }
            }
            return await _Put(data, null);
        }

        public async Task<LogResult> Put(List<LorbeDorLogClientEvent> data)
        {
            return await _Put(data, null);
        }

        private async Task<LogResult> _Put(List<LorbeDorLogClientEvent> data, HttpMessageHandler messageHandler)
        {
            LogResult result = null;

            using (HttpClient client = messageHandler == null ? new HttpClient() : new HttpClient(messageHandler))
            {
                SetAuthentication(client);

                var json = JsonConvert.SerializeObject(data, Formatting.Indented);

                if (LogDebug)
                {
                    log.DebugFormat("Putting JSON to {0}. Data: {1}", Url, json);
                }

                // Unlike _Post, a transport exception here is not caught, so it reaches the caller
                // unlogged and StatusCode keeps its previous value.
                HttpResponseMessage response = await client.PutAsync(Url, new StringContent(json, Encoding.UTF8, "application/json"));
                StatusCode = response.StatusCode;

                if (response.IsSuccessStatusCode)
                {
                    var resultJson = "";
                    try
                    {
                        resultJson = await response.Content.ReadAsStringAsync();
                        result = JsonConvert.DeserializeObject<LogResult>(resultJson);
                    }
                    catch (JsonReaderException e)
                    {
                        if (LogParseException)
                        {
                            log2.ErrorFormat("Unable to parse data.\nData: {0}\nException: {1}", resultJson, e.ToString());
                        }
                    }
                    catch (Exception e)
                    {
                        if (LogExceptions)
                        {
                            log.ErrorFormat("Unable to parse data.\nData: {0}\nException: {1}", resultJson, e.ToString());
                        }
                    }
                }
                else
                {
                    var errorContent = await response.Content.ReadAsStringAsync();

                    if (LogExceptions)
                    {
                        log.ErrorFormat("Unable to put data from {0}. Status code: {1} Reason: {2}\nContent: {3}", Url, response.StatusCode, response.ReasonPhrase, errorContent);
                    }

                    throw new RestApiClientException($"Unable to put data from {Url}. Status code: {response.StatusCode} Reason: {response.ReasonPhrase}", new Exception(errorContent));

                }
            }
            return result;
        }
    }
}
