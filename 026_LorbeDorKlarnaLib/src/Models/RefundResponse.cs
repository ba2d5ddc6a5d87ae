using Newtonsoft.Json;

namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// Server response to RefundRequest.
    /// </summary>
    public class RefundResponse
    {
        /// <summary>
        /// Refund ID.
        /// </summary>
        [JsonProperty("invoice_id")]
        public string InvoceID { get; set; }
    }
}
