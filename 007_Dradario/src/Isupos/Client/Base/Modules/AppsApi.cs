using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dradario.Isupos.CentralAPI;
using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Data.Central;
using Dradario.Isupos.Client.Base.Data.Groups;
using Dradario.Isupos.Client.Base.Data.WebAPI.Invoices;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using log4net;
using Newtonsoft.Json;
using ralveRex.Lib.Std;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// Main API to communicate with REST API to Web. Throws TimeoutException and Exception.
    /// </summary>
    public class AppsApi
    {
        /// <summary>
        /// The logger is named after the declaring type, so its entries appear under AppsApi.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// In short - isUpos app or service support access to Central Service.
        /// </summary>
        public static bool AppsEnabled
        {
            // This is read on every access, so a change to the central service setting applies to
            // the next call.
            get { return Cashier.IsCentralServiceActive; }
        }
        
        private string ControllerUri { get; set; }

        /// <summary>
        /// The base address is read from settings on every call and falls back to the built-in
        /// default when unset. For example, controllerUri "api/groups" is appended after a single
        /// '/'.
        /// </summary>
        private string Url(string controllerUri)
        {
            return Cashier.GetSetting<string>("CentralServiceUrl", "https://internal.centralservice.example") + "/" + controllerUri;
        }

        /// <summary>
        /// This runs a function on a dedicated background thread and blocks the caller until it
        /// finishes. The new thread has no synchronization context, so the blocking .Result calls
        /// inside func do not need to resume on the caller's thread.
        /// </summary>
        internal class ThreadWrapper
        {
            public static T Run<T>(Func<T> func)
            {
                // This stays default(T) unless func completes and assigns it.
                T result = default(T);
                ExceptionDispatchInfo error = null;

                var backgroundThread = new Thread(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                })
                {
                    // A background thread does not keep the process alive on shutdown.
                    IsBackground = true
                };

                backgroundThread.Start();
                // Join blocks the caller, so Run is synchronous even though the work runs
                // elsewhere.
                backgroundThread.Join();
                error?.Throw();

                return result;
            }
        }


        /// <summary>
        /// These credentials are read from settings when each instance is created. Every static
        /// entry point builds a new AppsApi, so a changed setting applies to the next call.
        /// </summary>
        private ClientAuthentication ApiAuth = new ClientAuthentication
        {
            AuthenticationType = AuthenticationType.Basic,
            Username = Cashier.GetSetting<string>("CentralServiceUsername",""),
            Password = Cashier.GetSetting<string>("CentralServicePassword","")
        };

        /// <summary>
        /// The constructor is private, so callers go through the static wrappers, which create one
        /// instance per call.
        /// </summary>
        private AppsApi()
        {

        }

        #region Cashcards

        /// <summary>
        /// The card number is sent exactly as given, with no trimming here, unlike GetCashCard.
        /// </summary>
        private async Task<CashCardResult> IncreaseAmountAsync(string cardNum, decimal amount, decimal vatRate, DateTime validTo)
        {
            var api = new RestApiClient<CashCardIncreaseRequest, CashCardResult>()
            {
                Authentication = ApiAuth,
                Url = Url("api/v2/cashcards/increaseamount")
            };

            var req = new CashCardIncreaseRequest() {Amount = amount, CardNumber = cardNum, DateValid = validTo, VatRate = vatRate};
            var res = await api.Post(req);
            return res;
        }

        /// <summary>
        /// Creates an cashcard based on the supplied CreateCashCardReqeust.
        /// </summary>
        /// <returns>An empty cash card</returns>
        /// <param name="data">Data.</param>
        private async Task<CashCardResult> CreateCashCardAsync(CashCardEntry data)
        {
            var api = new RestApiClient<CashCardEntry, CashCardResult>
            {
                Authentication = ApiAuth,
                Url = Url("api/v2/cashcards/create")
            };
            return await api.Post(data);
        }

       
        private async Task<CashCardResult> GetCashCardAsync(CashCardQuery query)
        {
            var api = new RestApiClient<CashCardQuery, CashCardResult>
            {
                Authentication = ApiAuth,
                Url = Url("api/v2/cashcards/get")
            };

            return await api.Post(query);
        }

        #endregion
        
        /// <summary>
        /// Gets information about all groups belonging to the Central Service instance
        /// </summary>
        /// <returns>All groups</returns>
        private async Task<GroupsInformation> GetGroupsInformationAsync()
        {
            var rest = new RestApiClient<GroupsInformation>
            {
                Authentication = ApiAuth,
                Url = Url("api/groups")
            };
            // A failure here is logged and turned into null. Callers of GetGroupsInformation must
            // handle null rather than an exception.
            try
            {
                return await rest.Get();
            }
            catch (Exception e)
            {
                log.Error(e);
                return null;
            }
        }

        #region File download

        private bool downloadSucceeded;

        /// <summary>
        /// No exception leaves this method. HTTP, status and IO failures are only logged.
        /// </summary>
        private async Task DownloadAsync(String uri, string filename) 
        {
            using (var client = new HttpClient())
            {
                // The Basic header is set on this client, so it is sent with this request only.
                SetAuthentication(client);
                using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
                {
                    try
                    {
                        HttpResponseMessage response = await client.SendAsync(request);
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                // FileMode.Create replaces any existing file. FileShare.None makes
                                // the write fail with IOException while another handle holds the
                                // file, and that case is logged as a warning below.
                                using (Stream contentStream = await response.Content.ReadAsStreamAsync(), stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
                                {
                                    await contentStream.CopyToAsync(stream);
                                    downloadSucceeded = true;
                                }
                            }
                            catch (IOException)
                            {
                                log.WarnFormat("File: " + filename + " can't be overwritten");
                            }
                        }
                        else
                        {
                            // The response body is logged as well because it may hold the server's
                            // reason for the failure.
                            log.ErrorFormat(string.Format("Unable to download file: {0}. Got status code: {1}", uri, response?.StatusCode));
                            try
                            {
                                string serverResponse = await response.Content.ReadAsStringAsync();
                                log.Error("Content:\n" + serverResponse);
                            }
                            catch (Exception e)
                            {
                                log.Fatal(e);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error(e);
                    }
                }
            }
        }
        #endregion //File download
        /// <summary>
        /// See Main class for explanation about how to use static methods
        /// </summary>
        public static CashCardResult IncreaseAmount(string cardNum, decimal amount, decimal vatRate, DateTime validTo)
        {
            // Exceptions from the request surface through .Result as AggregateException on the
            // worker thread.
            return ThreadWrapper.Run(() => new AppsApi().IncreaseAmountAsync(cardNum, amount, vatRate, validTo).Result);
        }

        /// <summary>
        /// See Main class for explanation about how to use static methods
        /// </summary>
        public static CashCardResult CreateCashCard(CashCardEntry data)
        {
            return ThreadWrapper.Run(() => new AppsApi().CreateCashCardAsync(data).Result);
        }

        /// <summary>
        /// See Main class for explanation about how to use static methods
        /// </summary>
        public static CashCardResult GetCashCard(string cardNumber)
        {
            // The card number is trimmed before the lookup, so a null cardNumber throws before any
            // request is sent.
            return ThreadWrapper.Run(() => new AppsApi().GetCashCardAsync(new CashCardQuery { CardNumber = cardNumber.Trim() }).Result);
        }

        /// <summary>
        /// See Main class for explanation about how to use static methods
        /// </summary>
        public static GroupsInformation GetGroupsInformation()
        {
            return ThreadWrapper.Run(() => new AppsApi().GetGroupsInformationAsync().Result);
        }

        /// <summary>
        /// Downloads a file from the supplied URL. Authenticates if authentication is available
        /// </summary>
        /// <param name="uri">The URL to the file</param>
        /// <param name="filename">The file name + path to store the download</param>
        /// <param name="OnDownloadOk">Action to run on download ok</param>
        public static void DownloadFile(string uri, string filename, Action OnDownloadOk)
        {
            // The download runs on its own background thread, and this method returns immediately.
            var worker = new Thread(() =>
            {
                var api = new AppsApi();
                api.DownloadAsync(uri, filename).Wait();
                // This runs once DownloadAsync completes, and only when the file was written.
                if (api.downloadSucceeded)
                {
                    OnDownloadOk?.Invoke();
                }
            })
            {
                IsBackground = true
            };
            worker.Start();
        }

        private void SetAuthentication(HttpClient client)
        {
            if (ApiAuth.AuthenticationType == AuthenticationType.Basic)
            {
                // Username and password are trimmed and joined as "user:pass", then encoded as
                // UTF-8 and Base64. For example, " a " and "b" give "a:b".
                var authenticationString = Convert.ToBase64String(Encoding.UTF8.GetBytes(ApiAuth.Username.Trim() + ":" + ApiAuth.Password.Trim()));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authenticationString);
            }
        }

        #region Receipts
        private async Task<Receipt> _SendReceiptAsync(Receipt data)
        {
            var api = new RestApiClient<Receipt, Receipt>
            {
                Authentication = ApiAuth,
                Url = Url("api/receipt")
            };

            return await api.Post(data);
        }

        private async Task<InvoicesResult> _SendInvoicesAsync(List<Invoice> data)
        {
            var api = new RestApiClient<List<Invoice>, InvoicesResult>
            {
                Authentication = ApiAuth,
                Url = Url("api/invoices/")
            };

            return await api.Post(data);
        }

        /// <summary>
        /// Post new receipt to Web API
        /// </summary>
        /// <param name="data">Receipt posted</param>
        /// <returns>Receipt sent to Web API</returns>
        public static Task<Receipt> SendReceiptAsync(Receipt data)
        {
            return new AppsApi()._SendReceiptAsync(data);
        }

        /// <summary>
        /// See Main class for static methods
        /// </summary>
        public static Receipt SendReceipt(Receipt data)
        {
            return ThreadWrapper.Run(() => new AppsApi()._SendReceiptAsync(data).Result);
        }

        /// <summary>
        /// Post new invoices to Web API
        /// </summary>
        /// <param name="data">Invoices posted</param>
        public static InvoicesResult SendInvoice(List<Invoice> data)
        {
            return ThreadWrapper.Run(() => new AppsApi()._SendInvoicesAsync(data).Result);
        }

        /// <summary>
        /// Post new invoices to Web API
        /// </summary>
        /// <param name="data">Invoices posted</param>
        public static Task<InvoicesResult> SendInvoicesAsync(List<Invoice> data)
        {
            return new AppsApi()._SendInvoicesAsync(data);
        }

        /// <summary>
        /// The barcode is appended to the path as given.
        /// </summary>
        private async Task<ReceiptWithRepurchaseInfoResult> GetReceiptByBarcodeInternal(string barcode)
        {
            // The quantities in the result are normalised by HandleDecimals before it is returned.
            return (await new RestApiClient<ReceiptWithRepurchaseInfoResult>
            {
                Authentication = ApiAuth,
                Url = Url("api/receipt/publicrepurchaseinfo/"+ barcode)
            }.Get()).HandleDecimals();
        }

        /// <summary>
        /// Get receipt by barcode from Web API
        /// </summary>
        /// <param name="barcode">Barcode to search with.</param>
        /// <returns>Receipt from Web API</returns>
        public static Task<ReceiptWithRepurchaseInfoResult> GetReceiptByBarcodeAsync(string barcode)
        {
            return new AppsApi().GetReceiptByBarcodeInternal(barcode);
        }

        /// <summary>
        /// See Main class for static methods
        /// </summary>
        public static ReceiptWithRepurchaseInfoResult GetReceiptByBarcode(string barcode)
        {
            return ThreadWrapper.Run(() => new AppsApi().GetReceiptByBarcodeInternal(barcode).Result);
        }

        private async Task<ReceiptListResult> GetReceiptsInternal(int page, int pageSize, DateTime createdAfterUtc, DateTime createdBeforeUtc)
        {
            // A negative page is clamped to 0 and a pageSize below 1 is raised to 1. For example,
            // page -3 with pageSize 0 requests page 0 with size 1.
            if(page < 0)
            {
                page = 0;
            }
            if(pageSize < 1)
            {
                pageSize = 1;
            }
            // The "O" format writes ISO 8601 round-trip dates, which keep fractional seconds and
            // the Kind offset.
            return await new RestApiClient<ReceiptListResult>
            {
                Authentication = ApiAuth,
                Url = Url($"api/receipt/list?page={page}&pageSize={pageSize}&createdAfterUTC={createdAfterUtc:O}&createdBeforeUTC={createdBeforeUtc:O}")
            }.Get();
        }

        /// <summary>
        /// Get receipts from Web API
        /// </summary>
        /// <param name="page">Requested page, 0 indexed</param>
        /// <param name="pageSize">Number of receipts per page</param>
        /// <param name="createdAfterUtc">Get receipts created after (and including)</param>
        /// <param name="createdBeforeUtc">Get receipts created before (but not including)</param>
        /// <returns>Page with receipts from Web API</returns>
        public static Task<ReceiptListResult> GetReceiptsAsync(int page, int pageSize, DateTime createdAfterUtc, DateTime createdBeforeUtc)
        {
            return new AppsApi().GetReceiptsInternal(page, pageSize, createdAfterUtc, createdBeforeUtc);
        }

        /// <summary>
        /// SeeMain class for static methods.
        /// </summary>
        public static ReceiptListResult GetReceipts(int page, int pageSize, DateTime createdAfterUtc, DateTime createdBeforeUtc)
        {
            // Unlike the other synchronous wrappers, this one logs a failure and returns null
            // instead of throwing.
            return ThreadWrapper.Run(() =>{
                try
                {
                    return new AppsApi().GetReceiptsInternal(page, pageSize, createdAfterUtc, createdBeforeUtc).Result;
                }
                catch (Exception e)
                {
                    log.Error(e);
                }

                return null;
            });
        }

        private async Task<Receipt> GetReceiptInternal(string receiptId)
        {
            // A blank id returns null without contacting the server.
            if (String.IsNullOrWhiteSpace(receiptId))
            {
                return null;
            }
            return (await new RestApiClient<Receipt>
            {
                Authentication = ApiAuth,
                Url = Url("api/receipt/" + receiptId)
            }.Get()).HandleDecimals();
        }

        /// <summary>
        /// Get receipt by Id from Web API
        /// </summary>
        /// <returns>Receipt from Web API</returns>
        /// <param name="receiptId">Receipt identifier.</param>
        public static Task<Receipt> GetReceiptAsync(String receiptId)
        {
            return new AppsApi().GetReceiptInternal(receiptId);
        }

        /// <summary>
        /// See Main class for static methods
        /// </summary>
        public static Receipt GetReceipt(String receiptId)
        {
            return ThreadWrapper.Run(() => new AppsApi().GetReceiptInternal(receiptId).Result);
        }

        #endregion Receipts
    }

    public static class ReceiptWithRepurchaseInfoResultExtension
    {
        public static ReceiptWithRepurchaseInfoResult HandleDecimals(this ReceiptWithRepurchaseInfoResult me)
        {
            // A null result or a missing receipt is passed through unchanged.
            if (me?.Receipt != null)
            {
                me.Receipt.HandleDecimals();
            }

            return me;
        }
    }

    public static class ReceiptExtension
    {
        public static Receipt HandleDecimals(this Receipt me)
        {
            if (me?.Articles != null)
            {
                foreach (var article in me.Articles)
                {
                    // Dividing by one with a scale of 28 makes decimal arithmetic drop trailing
                    // zeros while keeping the value. For example, 2.500 becomes 2.5, so quantities
                    // compare and print the same whatever scale the server sent.
                    article.Quantity = article.Quantity / 1.0000000000000000000000000000m;
                }
            }

            return me;
        }
    }
}
