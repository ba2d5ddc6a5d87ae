using Newtonsoft.Json;


namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// Server response to OrderRequest.
    /// </summary>
    public class OrderResponse
    {
        /// <summary>
        /// Assigned order UUID (PascalCase format).
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; }

        /// <summary>
        /// Refers to the unique status URI assigned to a session and should be used when poling for session state.
        /// </summary>
        [JsonProperty("status_uri")]
        public string StatusURI { get; set; }
    }
}
