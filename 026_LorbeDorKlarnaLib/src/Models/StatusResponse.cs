using Newtonsoft.Json;

namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// Gets the status of a pending order resource.<br>
    /// Uses <b>ACCEPTED</b>(202) path for polling.<br>
    ///Response Codes:<br>
    ///<b>200</b> - order acquired.<br>
    ///<b>202</b> - order pending. The statusURI path could still be polled for the final reponse.<br>
    ///<b>204</b> - order canceled (Cancel). Current status of the consumer checkout indicates a call has been made to VoidRequest and the order request assoicated with the statusURI is canceled.<br>
    ///<b>504</b> - timeout. No final status has been returned and polling can be continued.<br>
    ///<b>500</b> - internal server error.<br>
    /// </summary>
    public class StatusResponse
    {
        /// <summary>
        /// Order ID.
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; }
        /// <summary>
        /// Message code.
        /// </summary>
        [JsonProperty("message_code")]
        public string MessageCode { get; set; }
        /// <summary>
        /// Response message.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
        /// <summary>
        /// Invoice ID.
        /// </summary>
        [JsonProperty("invoice_id")]
        public string InvoiceID { get; set; }
        /// <summary>
        /// Invoice PDF.
        /// </summary>
        [JsonProperty("invoice_pdf")]
        public string InvoicePDF { get; set; }
        /// <summary>
        /// Customer details.
        /// </summary>
        [JsonProperty("customer")]
        public Customer Customer { get; set; }
    }
}
