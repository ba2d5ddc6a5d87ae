using Newtonsoft.Json;
using System.Collections.Generic;

namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// The OrderRequest message holds the order details displayed in the payment widget.<br>
    /// Sending an OrderRequest corresponds to a checkout by the consumer.<br>
    /// Response Codes:<br>
    /// <b>201</b> - order created.<br>
    /// <b>400</b> - data or URI format errors which indicates an error in either in the request data fields or the order lines.<br>
    /// <b>500</b> - internal server error.<br>
    /// </summary>
    public class OrderRequest
    {
        /// <summary>
        /// Refers to the unique identifier used in Terminals.
        /// </summary>
        [JsonProperty("terminal_id")]
        public string TerminalID { get; set; }
        /// <summary>
        /// Cellphone number, can be the full international number or prefilled with the country code.<br>
        /// E.g.: +(country code) (phone number) or 0 (phone number).
        /// </summary>
        [JsonProperty("mobile_no")]
        public string Cellphone { get; set; }
        /// <summary>
        /// One flexible field merchant can use depending on each case which will be sent to the merchant in Pending.
        /// </summary>
        [JsonProperty("merchant_reference1")]
        public string Reference1 { get; set; }
        /// <summary>
        /// One flexible field that merchant can use depending on each case which will be sent to the merchant in Pending and Accepted.
        /// </summary>
        [JsonProperty("merchant_reference2")]
        public string Reference2 { get; set; }
        /// <summary>
        /// Default: The currency associated with the country (ISO 4217).
        /// </summary>
        [JsonProperty("purchase_currency")]
        public string Currency { get; set; }
        /// <summary>
        /// 2 letter code for purchase country of the order (ISO 3166). 
        /// </summary>
        [JsonProperty("purchase_country")]
        public string PurchaseCountry { get; set; }
        /// <summary>
        /// 5 character string with the <b>language and country</b> for the payment page that represents the target market for this purchase, formatted according to {ISO 639-1}_{ISO 3166} (e.g., sv_SE for Swedish in Sweden).
        /// </summary>
        [JsonProperty("locale")]
        public string Locale { get; set; }
        /// <summary>
        /// A list of order lines.
        /// </summary>
        [JsonProperty("order_lines")]
        public List<OrderLine> OrderLines { get; set; }
        /// <summary>
        /// Alphanumeric string [up to 11 character] that is displayed as sender on the consumer's phone when triggering activate.
        /// </summary>
        [JsonProperty("sms_sender_id")]
        public string SmsSenderID { get; set; }
        /// <summary>
        /// Field used by merchant also to select the message that Klarna should send. 
        /// </summary>
        [JsonProperty("sms_text")]
        public string SmsText { get; set; }
        /// <summary>
        /// Enables/Disables automatic activation of the invoice.<br>
        /// Automatic activation is enabled by default on new accounts and can be disabled from the Klarna Merchant Portal if you want to activate the invoice manually.<br>
        /// <b>Remember</b> there is <b>No SMS</b> notification as with merchant triggered activation. The consumer will only get a printed invoice.
        /// </summary>
        [JsonProperty("auto_activate")]
        public bool AutoActivate { get; set; }
    }

    /// <summary>
    /// Single order line.
    /// </summary>
    public class OrderLine
    {
        /// <summary>
        /// The order name, or subscription name for recurring orders.<br>
        /// Name should be max 200 characters and won't be truncated.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Merchant provided article number or similar, millions of unique values, maximum 64 characters.
        /// </summary>
        [JsonProperty("reference")]
        public string Reference { get; set; }

        /// <summary>
        /// Unit price to the customer including tax, but <b>excluding discount</b>.<br>
        /// Unit price format into payment application is <b>[in MINOR units] And [no decimals] like US dollar - $189.99 is "18999"</b>.
        /// </summary>
        [JsonProperty("unit_price")]
        public int UnitPrice { get; set; }
        /// <summary>
        /// Quantity (count) of article. 47 bit zero or positive integer.
        /// </summary>
        [JsonProperty("quantity")]
        public int Quantity { get; set; }
        /// <summary>
        /// Value-added tax expressed in % of the unit price.
        /// Note: Just including the correct tax in the total_amount of the order doesn't make sure that the tax reporting in invoice_created and the shipment_created messages is correct. 
        /// </summary>
        [JsonProperty("tax_rate")]
        public int TaxRate { get; set; }
    }
}
