namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a logon request in the Connect2T API
    /// </summary>
    public class LogonRequest : Transaction
    {
        /// <summary>
        /// Set message type to LogonRequest
        /// </summary>
        public LogonRequest() { _Type = Types.LogonRequest; }

        /// <summary>
        /// The language that will be shown to the merchant, lower case ISO-639-1(2)
        /// </summary>
        public string MerchantLanguage
        {
            // Lowercase ISO-639-1 code for the merchant side of the logon.
            get { return _MerchantLanguage; }
            set { _MerchantLanguage = value; }
        }

        /// <summary>
        /// Used to store a local reference. This is echoed to the merchant and can 
        /// be  used to search transactions and to reconcile with host data
        /// </summary>
        public string ExternalReference
        {
            // Echoed back so the logon can be reconciled with host data.
            get { return _ExternalReference; }
            set { _ExternalReference = value; }
        }

        /// <summary>
        /// The merchant can use this to identify a request - will be returned in the response
        /// </summary>
        public string EchoData
        {
            get { return _EchoData; }
            set { _EchoData = value; }
        }

        /// <summary>
        /// If set the terminal will prompt the user to accept the payment
        /// </summary>
        public char? EnableDialog
        {
            get { return _EnableDialog; }
            set { _EnableDialog = value; }
        }

        /// <summary>
        /// If set, transaction can access external networks (e.g. third party cloud APIs)
        /// </summary>
        public bool? EnableExternalNetworking
        {
            get { return _EnableExternalNetworking; }
            set { _EnableExternalNetworking = value; }
        }

        /// <summary>
        /// Selects the sales location the logon applies to.
        /// </summary>
        public string SalesLocationID
        {
            get { return _SalesLocationID; }
            set { _SalesLocationID = value; }
        }
    }
}
