/*
 * Wraps a Dispatcher and re-raises its results as public events with the Connector as sender, so
 * callers only call NewOrder, CancelOrder or RefundInvoice and then wait for events. NewOrder
 * leads to OrderRequested, after which the connector itself starts polling the order's status URI.
 * A 504 from that poll makes it poll again, and a final answer surfaces as OrderCreated or
 * OrderFailed. CancelOrder first stops any running poll and then reports OrderCanceled or Error;
 * RefundInvoice reports InvoiceRefunded or InvoiceRefundFailed. The Dispatcher does its HTTP work
 * on background tasks, so these events are raised on a task's thread, not the caller's.
 */
using log4net;
using LorbeDor.Klarna.Lib.Models;
using LorbeDor.Klarna.Lib.Models.Event;
using System;
using System.Linq;
using System.Reflection;

namespace LorbeDor.Klarna.Lib
{
    /// <summary>
    /// Klarna HTTP API Connector.
    /// </summary>
    public class Connector : IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created once in the constructor and kept for the life of this Connector; the handlers
        /// below call back into it to continue polling.
        /// </summary>
        private Dispatcher Dispatcher { get; set; }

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
        /// Any sort of error occurred. Usually due to 500 errors that Klarna is returning.
        /// </summary>
        public event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="settings">Klarna settings</param>
        public Connector(Settings settings)
        {
            this.Dispatcher = new Dispatcher(settings);

            // Nine subscriptions, each paired with a removal in Dispose; a handler added here
            // without a matching removal there would keep being called after Dispose.
            this.Dispatcher.CancelRequested += OnCancelRequested;
            this.Dispatcher.OrderCanceled += OnOrderCanceled;
            this.Dispatcher.OrderCreated += OnOrderCreated;
            this.Dispatcher.OrderFailed += OnOrderFailed;
            this.Dispatcher.InvoiceRefunded += OnInvoiceRefunded;
            this.Dispatcher.OrderRequested += OnOrderRequested;
            // This subscription keeps the status poll going: without it a 504 from the status URI
            // would end the order flow with no event at all.
            this.Dispatcher.OrderStatusRequestTimeout += OnOrderStatusRequestTimeout;
            this.Dispatcher.CancelRequestFailed += OnCancelRequestFailed;
            this.Dispatcher.InvoiceRefundFailed += OnInvoiceRefundFailed;
        }

        #region Dispatcher Event Handlers
        private void OnInvoiceRefundFailed(object sender, ErrorEventArgs e)
        {
            log.Debug("Invoice refund request failed.");

            if (this.InvoiceRefundFailed != null)
            {
                this.InvoiceRefundFailed(this, e);
            }
        }

        /// <summary>
        /// A failed cancel has no dedicated public event; it is reported through the general Error
        /// event with the Dispatcher's HTTP code, body and message.
        /// </summary>
        private void OnCancelRequestFailed(object sender, ErrorEventArgs e)
        {
            log.DebugFormat("Order cancelation failed");

            if (this.Error != null)
            {
                this.Error(this, e);
            }
        }

        /// <summary>
        /// Handles a 504 from the status poll by starting a new poll on the same OrderResponse,
        /// raising no public event; while the server keeps answering 504 this repeats, one
        /// background request at a time.
        /// </summary>
        private void OnOrderStatusRequestTimeout(object sender, OrderStatusRequestTimeoutEventArgs e)
        {
            log.DebugFormat("Order status request timeout.");

            if (e.Response != null)
            {
                log.DebugFormat("Requesting order status from URL: {0}", e.Response.StatusURI);
                this.Dispatcher.GetOrderStatus(e.Response);
            }
        }

        private void OnOrderRequested(object sender, OrderRequestedEventArgs e)
        {
            log.DebugFormat("Order requested: {0}", e.Response.ID);

            // Subscribers to OrderRequested run to completion before the status poll starts, so
            // they see the order ID and status URI before any OrderCreated or OrderFailed from
            // that poll can be raised.
            if (this.OrderRequested != null)
            {
                this.OrderRequested(this, e);
            }

            // Starts the long poll of the status URI; its outcome comes back through
            // OnOrderCreated, OnOrderFailed or OnOrderStatusRequestTimeout.
            if (e.Response != null)
            {
                log.DebugFormat("Requesting order status from URL: {0}", e.Response.StatusURI);
                this.Dispatcher.GetOrderStatus(e.Response);
            }
        }

        private void OnInvoiceRefunded(object sender, InvoiceRefundedEventArgs e)
        {
            log.DebugFormat("Invoice refunded: {0}", e.Response.InvoceID);

            if (this.InvoiceRefunded != null)
            {
                this.InvoiceRefunded(this, e);
            }
        }

        /// <summary>
        /// Receives failures from both the order POST and the status poll; the ErrorMessage text
        /// tells the two apart.
        /// </summary>
        private void OnOrderFailed(object sender, ErrorEventArgs e)
        {
            log.DebugFormat("Order failed. Reason: {0}", e.ErrorMessage);

            if (this.OrderFailed != null)
            {
                this.OrderFailed(this, e);
            }
        }

        private void OnOrderCreated(object sender, OrderCreatedEventArgs e)
        {
            log.DebugFormat("Order created: {0}", e.Response.ID);

            if (this.OrderCreated != null)
            {
                this.OrderCreated(this, e);
            }
        }

        /// <summary>
        /// The args arriving here are an OrderRequestedEventArgs with a null Response and HTTP code
        /// 204, passed on as plain EventArgs.
        /// </summary>
        private void OnOrderCanceled(object sender, EventArgs e)
        {
            log.Debug("Order canceled.");

            if (this.OrderCanceled != null)
            {
                this.OrderCanceled(this, e);

            }
        }

        private void OnCancelRequested(object sender, EventArgs e)
        {
            log.Debug("Order cancelation requested.");
            if (this.CancelRequested != null)
            {
                this.CancelRequested(this, e);
            }

        }
        #endregion

        /// <summary>
        /// Creates a new order in Klarna.
        /// </summary>
        /// <param name="newOrder">The request object that describes the order to be made.</param>
        public void NewOrder(OrderRequest newOrder)
        {
            log.Debug("Requesting new order");
            // Returns at once; the POST runs on a background task and its result arrives only
            // through OrderRequested or OrderFailed.
            this.Dispatcher.SendOrderRequest(newOrder);
        }

        /// <summary>
        /// Cancels the previously requested order.
        /// </summary>
        /// <param name="orderID">The ID of the order to be canceled.</param>
        public void CancelOrder(string orderID)
        {
            log.Debug("Requesting order cancelation.");
            // The Dispatcher cancels any in-flight status poll before posting the cancel, so a
            // poll cut short this way raises no OrderFailed.
            this.Dispatcher.SendOrderCancelationRequest(orderID);
        }

        /// <summary>
        /// Executes a refund on an existing partial or full invoice.
        /// </summary>
        /// <param name="request">Refund request</param>
        public void RefundInvoice(RefundRequest request)
        {

            log.Debug("Requesting invoice refund.");
            // The invoice ID on the request selects the URL and is not part of the JSON body; the
            // terminal ID is filled in from Settings by the Dispatcher.
            this.Dispatcher.SendRefundRequest(request);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Only detaches the handlers: after this, Dispatcher results no longer reach this
            // Connector's events and a 504 no longer starts another poll, though tasks already
            // running still complete.
            this.Dispatcher.CancelRequested -= OnCancelRequested;
            this.Dispatcher.OrderCanceled -= OnOrderCanceled;
            this.Dispatcher.OrderCreated -= OnOrderCreated;
            this.Dispatcher.OrderFailed -= OnOrderFailed;
            this.Dispatcher.InvoiceRefunded -= OnInvoiceRefunded;
            this.Dispatcher.OrderRequested -= OnOrderRequested;
            this.Dispatcher.OrderStatusRequestTimeout -= OnOrderStatusRequestTimeout;
            this.Dispatcher.CancelRequestFailed -= OnCancelRequestFailed;
            this.Dispatcher.InvoiceRefundFailed -= OnInvoiceRefundFailed;
        }
    }
}
