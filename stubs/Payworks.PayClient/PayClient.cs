// Stand-in for the Payworks PayClient .NET SDK's client: it reaches the PayServer (the local
// service driving the card reader) over HTTP with JSON, starts a transaction and follows it
// until it ends, reporting each status change.
using System;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Payworks.PayClient.Errors;
using Payworks.PayClient.Transactions;

namespace Payworks.PayClient
{
    public class PayClient
    {
        private readonly string baseUrl;

        public Environment Environment { get; private set; }

        /// <summary>How often a running transaction is asked for its state.</summary>
        public int PollMilliseconds { get; set; } = 100;

        public PayClient(string host, int port, Environment environment)
        {
            baseUrl = string.Format("http://{0}:{1}/", host, port);
            Environment = environment;
        }

        /// <summary>Asks the PayServer whether it and the reader answer; null when they do.</summary>
        public Error Connect(string cardReaderId)
        {
            try
            {
                Send("GET", "readers/" + Uri.EscapeDataString(cardReaderId ?? ""), null);
                return null;
            }
            catch (Exception ex)
            {
                return ToError(ex);
            }
        }

        /// <summary>
        /// Starts a transaction on a worker thread. statusUpdated gets every state change with the
        /// reader's display lines; completed gets the final transaction, or null and an error.
        /// </summary>
        public void StartTransaction(TransactionParameters parameters,
            Action<Transaction, string[], TransactionState> statusUpdated,
            Action<Transaction, Error> completed)
        {
            parameters.MerchantKey = parameters.MerchantKey ?? "";
            new Thread(() =>
            {
                try
                {
                    var transaction = JsonConvert.DeserializeObject<Transaction>(
                        Send("POST", "transactions?environment=" + Environment, JsonConvert.SerializeObject(parameters)));
                    var lastState = (TransactionState)(-1);
                    while (true)
                    {
                        if (transaction.State != lastState)
                        {
                            lastState = transaction.State;
                            statusUpdated?.Invoke(transaction, transaction.StatusInformation ?? new string[0], transaction.State);
                        }
                        if (transaction.IsFinal)
                        {
                            break;
                        }
                        Thread.Sleep(PollMilliseconds);
                        transaction = JsonConvert.DeserializeObject<Transaction>(Send("GET", "transactions/" + transaction.Identifier, null));
                    }
                    completed?.Invoke(transaction, transaction.Error);
                }
                catch (Exception ex)
                {
                    completed?.Invoke(null, ToError(ex));
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Asks the reader to abort the running transaction.</summary>
        public Error AbortTransaction(string identifier)
        {
            try
            {
                Send("DELETE", "transactions/" + identifier, null);
                return null;
            }
            catch (Exception ex)
            {
                return ToError(ex);
            }
        }

        private string Send(string method, string path, string body)
        {
            using (var web = new WebClient())
            {
                web.Proxy = null;   // the PayServer is local
                web.Encoding = Encoding.UTF8;
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                string url = baseUrl + path;
                return method == "GET" ? web.DownloadString(url) : web.UploadString(url, method, body ?? "");
            }
        }

        private static Error ToError(Exception ex)
        {
            var web = ex as WebException;
            string detail = null;
            if (web?.Response != null)
            {
                using (var reader = new System.IO.StreamReader(web.Response.GetResponseStream()))
                {
                    detail = reader.ReadToEnd();
                }
            }
            return new Error
            {
                Type = web != null ? "ServerUnavailable" : ex.GetType().Name,
                Message = web?.Response != null ? "PayServer refused the request" : "PayServer not reachable",
                DeveloperMessage = detail ?? ex.Message
            };
        }
    }
}
