using Newtonsoft.Json;

namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// The RefundRequest message contains the needed information for a full or partial refund of an invoice.<br>
    /// Response Codes:<br>
    /// <b>201</b> - refund created.<br>
    /// <b>400</b> - data error in the request message.<br>
    /// <b>401</b> - invalid credentials, which indicates wrong merchantID or sharedSecret.<br>
    /// <b>404</b> - invoice not found, which indicates an unknown inovice in the transaction.<br>
    /// <b>500</b> - internal server error.
    /// </summary>
    public class RefundRequest
    {
        /// <summary>
        /// Invoice ID.
        /// </summary>
        [JsonIgnore()]
        public string InvoiceID { get; set; }

        /// <summary>
        /// Refers to the unique identifier used in Terminals.
        /// </summary>
        [JsonProperty("terminal_id")]
        public string TerminalID { get; set; }

        /// <summary>
        /// Amount refunded <b>including tax</b>.<br>
        /// Format is in <b>[in MINOR units] and [No decimals] like US dollar, value $189.99 is "18999"</b>.
        /// </summary>
        [JsonProperty("refunded_amount")]
        public int RefundedAmount { get; set; }

        /// <summary>
        /// Calculate the tax rate in % (max 2 decimals).<br>
        /// Format 1.5% = 150 and 25% = 2500.
        /// </summary>
        [JsonProperty("tax_rate")]
        public int TaxRate { get; set; }

        /// <summary>
        /// Any free text.<br>
        /// Note: Klarna have the right to obfuscate fields that holds privacy related information.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
