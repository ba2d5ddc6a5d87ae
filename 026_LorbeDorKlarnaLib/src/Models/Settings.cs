using System;
using System.Text;

namespace LorbeDor.Klarna.Lib.Models
{
    /// <summary>
    /// Klarna API Configuration.
    /// </summary>
    public class Settings
    {
        private const string LIVE_BASE_URL = "https://buy.klarna.com";
        private const string TEST_BASE_URL = "https://buy.playground.klarna.com";

        /// <summary>
        /// Toggles the test environment.
        /// </summary>
        public bool TestEnvironment { get; set; }

        /// <summary>
        /// Merchant ID
        /// </summary>
        public string MerchantID { get; set; }

        /// <summary>
        /// Shared Secret
        /// </summary>
        public string SharedSecret { get; set; }

        /// <summary>
        /// Terminal ID
        /// </summary>
        public string TerminalID { get; set; }

        /// <summary>
        /// Customer Locale. (in HTTP Body)
        /// </summary>
        public string CustomerLocale { get; set; }

        /// <summary>
        /// Leave empty.
        /// </summary>
        public string SmsSenderID { get; set; }

        /// <summary>
        /// Protocol Version
        /// </summary>
        public string ProtocolVersion { get; set; } 

        /// <summary>
        /// Klarna server address used in place of the live or test host when set.
        /// </summary>
        public string ServerAddress { get; set; }

        /// <summary>
        /// Creates the authentification header.
        /// </summary>
        /// <returns></returns>
        public string GetAuthenticationHeader()
        {
            // Basic credentials are "MerchantID:SharedSecret" as ASCII, then Base64. For example
            // "m1:s" gives "bTE6cw==". Non-ASCII characters become '?'.
            return Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes($"{MerchantID}:{SharedSecret}"));
        }

        /// <summary>
        /// Base URL that should be used in the REST client.
        /// </summary>
        /// <returns></returns>
        public string BaseURL()
        {
            string version = "";

            if(!String.IsNullOrWhiteSpace(ProtocolVersion))
            {
                version = "/" + ProtocolVersion;
            }

            // The trailing '/' is required for Post to append its relative paths after the
            // merchant segment.
            return $"{Server}{version}/{MerchantID}/";
        }

        /// <summary>
        /// Klarna server address to ping.
        /// </summary>
        public string Server
        {
            get
            {
                // Selects the host for every request built afterwards, since BaseURL reads this on
                // each call.
                if (!String.IsNullOrWhiteSpace(this.ServerAddress))
                {
                    return this.ServerAddress.TrimEnd('/');
                }
                else if (this.TestEnvironment)
                {
                    return TEST_BASE_URL;
                }
                else
                {
                    return LIVE_BASE_URL;
                }
            }
        }   
    }


}
