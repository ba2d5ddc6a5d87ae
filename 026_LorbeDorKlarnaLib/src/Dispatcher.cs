/*
 * Runs each Klarna API call on a background task and reports the outcome through events instead of
 * return values. Order creation POSTs to "orders" and raises OrderRequested with the server's
 * OrderResponse. GetOrderStatus then GETs that response's status URI with no client timeout and
 * raises OrderCreated, OrderStatusRequestTimeout on a 504, or OrderFailed. Cancelling first raises
 * CancelGetRequest so that any Get still subscribed aborts its poll, then sends the cancel POST;
 * refunds POST to the invoice's refund path. Events are raised from the task thread, and each HTTP
 * helper is disposed within the task that created it.
 */
using log4net;
using LorbeDor.Klarna.Lib.Models;
using LorbeDor.Klarna.Lib.Models.Event;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeDor.Klarna.Lib
{
    /// <summary>
    /// Dispatcher.
    /// </summary>
    public class Dispatcher
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the task started by the latest GetOrderStatus call; each call replaces it.
        /// </summary>
        private Task statusTask;

        /// <summary>
        /// Processing the order request.
        /// </summary>
        public event EventHandler<OrderRequestedEventArgs> OrderRequested;

        /// <summary>
        /// Order has been created.
        /// </summary>
        public event EventHandler<OrderCreatedEventArgs> OrderCreated;

        /// <summary>
        /// Order has been failed to create.
        /// </summary>
        public event EventHandler<ErrorEventArgs> OrderFailed;

        /// <summary>
        /// Order cancelation is requested.
        /// </summary>
        public event EventHandler<EventArgs> CancelRequested;

        /// <summary>
        /// Order cancelation is failed.
        /// </summary>
        public event EventHandler<ErrorEventArgs> CancelRequestFailed;

        /// <summary>
        /// Order canceled.
        /// </summary>
        public event EventHandler<EventArgs> OrderCanceled;

        /// <summary>
        /// Invoice refund is requested.
        /// </summary>
        public event EventHandler<EventArgs> RefundRequested;

        /// <summary>
        /// Invoice has been refunded.
        /// </summary>
        public event EventHandler<InvoiceRefundedEventArgs> InvoiceRefunded;

        /// <summary>
        /// Invoice refund has been failed.
        /// </summary>
        public event EventHandler<ErrorEventArgs> InvoiceRefundFailed;

        /// <summary>
        /// Get Request Timeout
        /// </summary>
        public event EventHandler<OrderStatusRequestTimeoutEventArgs> OrderStatusRequestTimeout;

        /// <summary>
        /// Cancels an ongoing GET Request in the Get object.
        /// </summary>
        public event EventHandler<EventArgs> CancelGetRequest;

        /// <summary>
        /// Klarna Settings.
        /// </summary>
        public Settings Settings { get; set; }

        /// <summary>
        /// Only stores the settings; each request reads them when it is sent, so later changes to
        /// the same Settings object affect later calls.
        /// </summary>
        public Dispatcher(Settings settings)
        {
            this.Settings = settings;




        }

        /// <summary>
        /// Sends an order create request.
        /// </summary>
        /// <param name="request"></param>
        public void SendOrderRequest(OrderRequest request)
        {
            // The task is not returned, so the caller learns the outcome only from OrderRequested
            // or OrderFailed.
            var orderTask = Task.Factory.StartNew(() =>
            {
                // These stay 0 and empty if Post.Send fails before a response arrives, and that is
                // what the failure event then carries.
                int responseCode = 0;
                string httpBody = "";
                //Merchant can choose which SMS Sender ID they want to use within our system. This is the value used with the activate function
                request.SmsSenderID = Settings.SmsSenderID;
                // Both fields on the caller's request object are overwritten from Settings, so any
                // values the caller set on them are replaced before serialization.
                request.TerminalID = Settings.TerminalID;
                using (Post<OrderRequest, OrderResponse> post = new Post<OrderRequest, OrderResponse>(this.Settings, "orders"))
                {
                    OrderResponse response = post.Send(request, out responseCode, out httpBody);
                    // Null covers a non-2xx status, an exception inside Post.Send, and a body that
                    // deserializes to null; all three lead to OrderFailed.
                    if (response != null)
                    {
                        if (this.OrderRequested != null)
                        {
                            this.OrderRequested(this, new OrderRequestedEventArgs()
                            {
                                HttpResponseCode = responseCode,
                                HttpBody = httpBody,
                                Response = response
                            });
                        }
                    }
                    else
                    {
                        if (this.OrderFailed != null)
                        {
                            this.OrderFailed(this, new ErrorEventArgs()
                            {
                                HttpBody = httpBody,
                                HttpResponseCode = responseCode,
                                ErrorMessage = "Unable to send Order Request"
                            });
                        }
                    }
                }

            });
        }



        /// <summary>
        /// Long-polls the status URI taken from an OrderResponse, used as an absolute address
        /// rather than joined to BaseURL. The Connector calls this after OrderRequested and again
        /// after each timeout.
        /// </summary>
        public void GetOrderStatus(OrderResponse response)
        {
            statusTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    int responseCode = 0;
                    string httpBody = "";
                    bool canceled = false;

                    // Passing this lets the Get subscribe to CancelGetRequest for as long as the
                    // using block lives, which is what makes the poll cancellable.
                    using (Get<StatusResponse> get = new Get<StatusResponse>(this, this.Settings, response.StatusURI))
                    {

                        StatusResponse sresponse = get.Send(out responseCode, out httpBody, out canceled);
                        // The branches are checked in order: a deserialized body wins, then code
                        // 504, then anything else that was not a cancellation.
                        if (sresponse != null)
                        {
                            if (this.OrderCreated != null)
                            {

                                this.OrderCreated(this, new OrderCreatedEventArgs()
                                {
                                    HttpResponseCode = responseCode,
                                    HttpBody = httpBody,
                                    Response = sresponse
                                });
                            }
                        }
                        else if (responseCode == 504)
                        {
                            if (this.OrderStatusRequestTimeout != null)
                            {
                                // The original OrderResponse, not the empty result, is passed on
                                // so the handler can poll the same status URI again; since that
                                // handler starts a new task rather than polling inline, repeated
                                // 504s do not deepen this stack.
                                this.OrderStatusRequestTimeout(this, new OrderStatusRequestTimeoutEventArgs()
                                {
                                    HttpResponseCode = responseCode,
                                    HttpBody = httpBody,
                                    Response = response
                                });
                            }
                        }
                        else if (!canceled)
                        {
                            // Reached for non-2xx codes other than 504 and for exceptions in
                            // Get.Send other than cancellation, where the code may still be 0; a
                            // cancelled poll raises nothing.
                            if (this.OrderFailed != null)
                            {
                                this.OrderFailed(this, new ErrorEventArgs()
                                {
                                    HttpBody = httpBody,
                                    HttpResponseCode = responseCode,
                                    ErrorMessage = "Unable to get Order Status"
                                });
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    // Catches exceptions from the Get or from event handlers, which run on this
                    // task; they are logged and end this poll with no event.
                    log.Error("Something went wrong.", e);
                }
                return;
            });
        }

        /// <summary>
        /// Sends an order Cancelation request.
        /// </summary>
        /// <param name="orderID"></param>
        public void SendOrderCancelationRequest(string orderID)
        {
            // Stop ongoing Get request for order status
            if (this.CancelGetRequest != null)
            {
                // Raised synchronously before the cancel POST starts, so every Get currently
                // subscribed has its token cancelled first; a Get whose Send has not yet created
                // its token source is not affected.
                this.CancelGetRequest(this, new EventArgs());
            }

            var cancelTask = Task.Factory.StartNew(() =>
            {
                int responseCode = 0;
                string httpBody = "";
                // Order ID "abc" gives "orders/abc/cancel", resolved against BaseURL like the
                // order POST.
                string url = string.Format("orders/{0}/cancel", orderID);

                using (Post<VoidRequest, VoidResponse> post = new Post<VoidRequest, VoidResponse>(this.Settings, url))
                {
                    // An empty VoidRequest is serialized as the body; the deserialized
                    // VoidResponse is not used, and success is judged only by the status code.
                    VoidResponse response = post.Send(new VoidRequest(), out responseCode, out httpBody);

                    // Only 204 counts as cancelled; any other code, including 200, or 0 after an
                    // exception, goes to CancelRequestFailed.
                    if (responseCode == 204)
                    {
                        if (this.OrderCanceled != null)
                        {
                            // The args are an OrderRequestedEventArgs with a null Response,
                            // delivered through an EventArgs-typed event, so handlers that need
                            // the HTTP code must cast.
                            this.OrderCanceled(this, new OrderRequestedEventArgs()
                            {
                                HttpResponseCode = responseCode,
                                HttpBody = httpBody,
                                Response = null
                            });
                        }
                    }
                    else
                    {
                        if (this.CancelRequestFailed != null)
                        {
                            this.CancelRequestFailed(this, new ErrorEventArgs()
                            {
                                HttpBody = httpBody,
                                HttpResponseCode = responseCode,
                                ErrorMessage = "Unable to cancel Order"
                            });
                        }
                    }
                }

            });
        }

        /// <summary>
        /// Sends a refund request.
        /// </summary>
        /// <param name="request"></param>
        public void SendRefundRequest(RefundRequest request)
        {
            var orderTask = Task.Factory.StartNew(() =>
            {
                int responseCode = 0;
                string httpBody = "";
                // Overwrites the caller's terminal ID from Settings, as the order POST does.
                request.TerminalID = Settings.TerminalID;
                // InvoiceID is kept out of the JSON by JsonIgnore and used only in the path;
                // "INV1" gives "invoices/INV1/refund".
                string url = string.Format("invoices/{0}/refund", request.InvoiceID);

                using (Post<RefundRequest, RefundResponse> post = new Post<RefundRequest, RefundResponse>(this.Settings, url))
                {
                    RefundResponse response = post.Send(request, out responseCode, out httpBody);

                    // Success means a 2xx status whose body deserializes to a non-null
                    // RefundResponse; otherwise InvoiceRefundFailed carries the code and body.
                    if (response != null)
                    {
                        if (this.InvoiceRefunded != null)
                        {
                            this.InvoiceRefunded(this, new InvoiceRefundedEventArgs()
                            {
                                HttpResponseCode = responseCode,
                                HttpBody = httpBody,
                                Response = response
                            });
                        }
                    }
                    else
                    {
                        if (this.InvoiceRefundFailed != null)
                        {
                            this.InvoiceRefundFailed(this, new ErrorEventArgs()
                            {
                                HttpBody = httpBody,
                                HttpResponseCode = responseCode,
                                ErrorMessage = "Unable to refund invoice"
                            });
                        }
                    }
                }

            });
        }
    }
}
