/*
 * Provides the two HTTP helpers the Dispatcher uses: Get polls an absolute status URI and Post
 * sends JSON to a path under Settings.BaseURL(). Both build a new HttpClient per call with Basic
 * authentication from Settings and a JSON Accept header, and both block on the async calls. They
 * return the deserialized body only for 2xx codes and hand back the status code and raw body
 * through out parameters. Send catches exceptions from the request and leaves the default result.
 * Get also subscribes to the Dispatcher's CancelGetRequest so a cancel can abort a running
 * request, and must be disposed to drop that subscription.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LorbeDor.Klarna.Lib.Models;

namespace LorbeDor.Klarna.Lib
{
    /// <summary>
    /// HTTP GET Handler.
    /// </summary>
    /// <typeparam name="OUT">Expected type.</typeparam>
    public class Get<OUT> : IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Dispatcher Dispatcher { get; set; }

        private Settings Settings { get; set; }

        private string RequestURI { get; set; }

        /// <summary>
        /// Created anew at the start of each Send and null before that; the cancel handler reads it
        /// on whichever thread raises CancelGetRequest.
        /// </summary>
        CancellationTokenSource CTS { get; set; }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="dispatcher">Dispatcher that can cancel the request.</param>
        /// <param name="settings">Klarna API Settings</param>
        /// <param name="requestUri">Request URI. Absolute</param>
        public Get(Dispatcher dispatcher, Settings settings, string requestUri)
        {
            this.Settings = settings;
            this.RequestURI = requestUri;
            this.Dispatcher = dispatcher;
            // Subscribing in the constructor, not in Send, means this instance responds to cancels
            // until Dispose removes it.
            this.Dispatcher.CancelGetRequest += OnCancelGetRequest;

        }

        private void OnCancelGetRequest(object sender, EventArgs e)
        {
            // A cancel that arrives before Send has created CTS does nothing, and the
            // IsCancellationRequested check turns repeated cancels into a no-op.
            if (CTS != null)
            {
                if (!CTS.IsCancellationRequested)
                    CTS.Cancel();
            }



        }

        /// <summary>
        /// Send.
        /// </summary>
        /// <param name="httpBody">HTTP Body.</param>
        /// <param name="responseCode">HTTP Response Code.</param>
        /// <returns></returns>
        public OUT Send(out int responseCode, out string httpBody, out bool canceled)
        {
            OUT resp = default(OUT);
            CTS = new CancellationTokenSource();
            canceled = false;
            responseCode = 0;
            httpBody = "";
            using (HttpClient cl = new HttpClient())
            {
                try
                {
                    log.DebugFormat("Sending HTTP GET to {0}", RequestURI);
                    // HttpClient treats -1 ms as an infinite timeout, so the GET waits until the
                    // server answers or the token is cancelled instead of failing after the
                    // default 100 seconds.
                    cl.Timeout = TimeSpan.FromMilliseconds(-1);
                    // The full URI becomes the base address and the request path below is empty,
                    // so the GET goes to exactly this URI.
                    cl.BaseAddress = new Uri(RequestURI);
                    cl.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The Basic credentials are the Base64 of "MerchantID:SharedSecret" in ASCII,
                    // built by Settings.GetAuthenticationHeader.
                    cl.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Settings.GetAuthenticationHeader());

                    // Blocking on Result wraps failures in AggregateException, which is why the
                    // catch below checks InnerException for the cancellation.
                    HttpResponseMessage message = cl.GetAsync("", CTS.Token).Result; ;
                    responseCode = (int)message.StatusCode;
                    // The body is read for every status, so failure events still carry the
                    // server's text.
                    httpBody = message.Content.ReadAsStringAsync().Result;

                    if (message.IsSuccessStatusCode)
                    {
                        resp = JsonConvert.DeserializeObject<OUT>(httpBody);
                        
                    }
                }
                catch (Exception e)
                {
                    // Only a cancellation sets canceled; any other exception is dropped without
                    // logging, leaving the default result and whatever code was set before it.
                    if (e.InnerException is TaskCanceledException)
                    {
                        log.Debug("The GET request was successfully canceled.");
                        canceled = true;
                    }
                    
                }
            }

            return resp;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // This runs when the Dispatcher's using block ends; without it the Dispatcher would
            // keep calling this handler on later cancels.
            this.Dispatcher.CancelGetRequest -= OnCancelGetRequest;
            this.Dispatcher = null;

        }
    }

    /// <summary>
    /// POST HTTP Handler
    /// </summary>
    /// <typeparam name="IN">Request type</typeparam>
    /// <typeparam name="OUT">Response type</typeparam>
    public class Post<IN, OUT> : IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private Settings Settings { get; set; }

        private string RequestURI { get; set; }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="settings">Klarna API Settings</param>
        /// <param name="requestUri">Request URI. Relative</param>
        public Post(Settings settings, string requestUri)
        {
            this.Settings = settings;
            this.RequestURI = requestUri;
        }

        /// <summary>
        /// Send
        /// </summary>
        /// <param name="data">Data to be sent</param>
        /// <param name="httpBody">HTTP Body</param>
        /// <param name="responseCode">HTTP Response Status Code</param>
        /// <returns></returns>
        public OUT Send(IN data, out int responseCode, out string httpBody)
        {
            OUT resp = default(OUT);
            responseCode = 0;
            httpBody = "";
            using (HttpClient cl = new HttpClient())
            {
                try
                {
                    log.DebugFormat("Sending HTTP POST to {0}", Settings.BaseURL());
                    // BaseURL() ends in "/", so the relative RequestURI is appended after the
                    // merchant segment rather than replacing it.
                    cl.BaseAddress = new Uri(Settings.BaseURL());
                    cl.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    cl.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Settings.GetAuthenticationHeader());

                    // Property names come from the models' JsonProperty attributes, and a
                    // JsonIgnore field such as the refund InvoiceID is left out.
                    var jsonIn = JsonConvert.SerializeObject(data, Formatting.Indented);

                    StringContent cont = new StringContent(jsonIn, Encoding.UTF8, "application/json");

                    // No timeout is set here, so the HttpClient default applies.
                    HttpResponseMessage message = cl.PostAsync(RequestURI, cont).Result; ;
                    responseCode = (int)message.StatusCode;
                    httpBody = message.Content.ReadAsStringAsync().Result;

                    if (message.IsSuccessStatusCode)
                    {
                        resp = JsonConvert.DeserializeObject<OUT>(httpBody);
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are logged and swallowed; the caller gets a default result, with
                    // code 0 if no response arrived.
                    log.Error("Error occuers while communicating with Klarna.", e);
                }
            }

            return resp;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {

        }
    }
}
