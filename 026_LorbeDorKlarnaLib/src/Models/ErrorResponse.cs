using Newtonsoft.Json;
using System.Collections.Generic;

namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// Generic Error Response.
    /// </summary>
    public class ErrorResponse
    {
        /// <summary>
        /// Single word identifying the error.<br>
        /// <b>The word always has the form of a PascalCase.</b>
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }
        /// <summary>
        /// Slightly longer message, sometimes containing instructions. 
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
        /// <summary>
        /// Data for clarifying the error message. Usually not set. 
        /// </summary>
        [JsonProperty("data")]
        public List<ErrorData> Data { get; set; }
    }

    /// <summary>
    /// Additional information about the error.
    /// </summary>
    public class ErrorData
    {
        /// <summary>
        /// Error message.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
