using Newtonsoft.Json;

namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// Customer details in the order confirmation
    /// </summary>
    public class Customer
    {
        /// <summary>
        /// Customer given name.<br>
        /// Recommended <b>no more than 50 characters</b>.
        /// </summary>
        [JsonProperty("given_name")]
        public string GivenName { get; set; }
        /// <summary>
        /// Customer family name.<br>
        /// Recommended <b>no more than 50 characters</b>.
        /// </summary>
        [JsonProperty("family_name")]
        public string FamilyName { get; set; }
        /// <summary>
        /// Combined address, street address and house number.
        /// </summary>
        [JsonProperty("street_address")]
        public string StreetAddress { get; set; }
        /// <summary>
        /// Customer postal code
        /// </summary>
        [JsonProperty("postal_code")]
        public string PostalCode { get; set; }
        /// <summary>
        /// Customer city
        /// </summary>
        [JsonProperty("city")]
        public string City { get; set; }
        /// <summary>
        /// Customer country
        /// </summary>
        [JsonProperty("country")]
        public string Country { get; set; }
        /// <summary>
        /// Cellphone number
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; }
        /// <summary>
        /// Email
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }
        /// <summary>
        /// Customer type as person or organization
        /// </summary>
        [JsonProperty("type")]        
        public string Type { get; set; }
        /// <summary>
        /// Customer birth date 
        /// </summary>
        [JsonProperty("date_of_birth")]
        public string BirthDate { get; set; }
        /// <summary>
        /// Customer gender
        /// </summary>
        [JsonProperty("gender")]
        public string Gender { get; set; }
        /// <summary>
        /// Organization name
        /// </summary>
        [JsonProperty("organization_name")]
        public string OrganizationName { get; set; }
        /// <summary>
        /// Organization registration number 
        /// </summary>
        [JsonProperty("organization_registration_id")]
        public string OrganizationRegistrationID { get; set; }
        /// <summary>
        /// Klarna invoice number
        /// </summary>
        [JsonProperty("reference")]
        public string Reference { get; set; }
    }
}
