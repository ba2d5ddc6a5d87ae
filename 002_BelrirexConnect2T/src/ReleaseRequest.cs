using System.Collections.Generic;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a Release request in the Connect2T API
    /// </summary>
    public class ReleaseRequest : Transaction
    {
        /// <summary>
        /// Set message type to ReleaseRequest
        /// </summary>
        public ReleaseRequest() { _Type = Types.ReleaseRequest; }

        /// <summary>
        /// Parameter indicating the need for a receipt
        /// </summary>
        public bool? PrintReceipt
        {
            get { return _PrintReceipt; }
            set { _PrintReceipt = value; }
        }

        /// <summary>
        /// The language that will be shown to the cardholder, lowercase ISO-639-1(2) multiple possible e.g. 'en- us,us'
        /// </summary>
        public string CardholderLanguage
        {
            get { return _CardholderLanguage; }
            set { _CardholderLanguage = value; }
        }

        /// <summary>
        /// The language that will be shown to the merchant, lower case ISO-639-1(2)
        /// </summary>
        public string MerchantLanguage
        {
            get { return _MerchantLanguage; }
            set { _MerchantLanguage = value; }
        }

        /// <summary>
        /// Used to store a local reference. This is echoed to the merchant and can 
        /// be  used to search transactions and to reconcile with host data
        /// </summary>
        public string ExternalReference
        {
            get { return _ExternalReference; }
            set { _ExternalReference = value; }
        }

        /// <summary>
        /// Token
        /// </summary>
        public string Token
        {
            // Token of the authorization being released.
            get { return _Token; }
            set { _Token = value; }
        }

        /// <summary>
        /// Array to hold the field's data (key/value)
        /// </summary>
        public List<StringMap> CustomData
        {
            // Key/value pairs held by reference.
            get { return _CustomData; }
            set { _CustomData = value; }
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
        /// ID identifying the merchant
        /// </summary>
        public string MerchantId
        {
            get { return _MerchantId; }
            set { _MerchantId = value; }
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
        /// Can contain header and / or footer (for printing or e-mail)
        /// </summary>
        public string ReceiptData
        {
            get { return _ReceiptData; }
            set { _ReceiptData = value; }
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
        /// Nullable; null leaves the receipt delivery choice to the terminal.
        /// </summary>
        public bool? SendReceipt
        {
            get { return _SendReceipt; }
            set { _SendReceipt = value; }
        }

        /// <summary>
        /// Selects the sales location the release applies to.
        /// </summary>
        public string SalesLocationID
        {
            get { return _SalesLocationID; }
            set { _SalesLocationID = value; }
        }
    }
}
