using System;

namespace LorbeDor.Klarna.Lib.Models.Event
{
    /// <summary>
    /// Klarna Event Args.
    /// </summary>
    public class KlarnaEventArgs : EventArgs
    {
        /// <summary>
        /// HTTP Response Status Code.
        /// </summary>
        public int HttpResponseCode { get; set; }

        /// <summary>
        /// HTTP Body.
        /// </summary>
        public string HttpBody { get; set; }
    }

    /// <summary>
    /// Error Event Args.
    /// </summary>
    public class ErrorEventArgs : KlarnaEventArgs
    {
        /// <summary>
        /// Error Message.
        /// </summary>
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// OrderCreated Event Args
    /// </summary>
    public class OrderCreatedEventArgs : KlarnaEventArgs
    {
        /// <summary>
        /// Order Response.
        /// </summary>
        public StatusResponse Response { get; set; }
    }

    /// <summary>
    /// InvoiceRefund Event Args
    /// </summary>
    public class InvoiceRefundedEventArgs : KlarnaEventArgs
    {
        /// <summary>
        /// Invoice Response.
        /// </summary>
        public RefundResponse Response { get; set; }
    }

    /// <summary>
    /// OrderRequest Event Args
    /// </summary>
    public class OrderRequestedEventArgs : KlarnaEventArgs
    {
        /// <summary>
        /// Order Request Response.
        /// </summary>
        public OrderResponse Response { get; set; }
    }

    /// <summary>
    /// OrderRequest Timeout Event Args.
    /// </summary>
    public class OrderStatusRequestTimeoutEventArgs : KlarnaEventArgs
    {
        /// <summary>
        /// Order Response.
        /// </summary>
        public OrderResponse Response { get; set; }
    }
}
