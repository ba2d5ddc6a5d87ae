using System.Collections.Generic;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// А class representing an Authorize request in the Connect2T API
    /// </summary>
    public class AuthorizeRequest : Transaction
    {
        /// <summary>
        /// Set message type to AuthorizeRequest
        /// </summary>
        public AuthorizeRequest() { _Type = Types.AuthorizeRequest; }

        /// <summary>
        /// Token
        /// </summary>
        public string Token
        {
            // Stored in the shared Transaction field, so every request type exposing Token reads
            // and writes the same backing value.
            get { return _Token; }
            set { _Token = value; }
        }

        /// <summary>
        /// Parameter indicating the need for a receipt
        /// </summary>
        public bool? PrintReceipt
        {
            get { return _PrintReceipt; }
            set { _PrintReceipt = value; }
        }

        /// <summary>
        /// Currency code used for purchase e.g. DKK
        /// </summary>
        public string CurrencyCode
        {
            get { return _CurrencyCode; }
            set { _CurrencyCode = value; }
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
        /// ID identifying the merchant
        /// </summary>
        public string MerchantId
        {
            get { return _MerchantId; }
            set { _MerchantId = value; }
        }

        /// <summary>
        /// The amount of the transaction in cents
        /// </summary>
        public int? BaseAmount
        {
            // Whole minor units, so 12.50 is sent as 1250; null means the amount is not supplied.
            get { return _BaseAmount; }
            set { _BaseAmount = value; }
        }

        /// <summary>
        /// ID identifying the cashier or sales-person who performs the transaction.
        /// </summary>
        public string CashierId
        {
            get { return _CashierId; }
            set { _CashierId = value; }
        }

        /// <summary>
        /// ID identifying the register where the transaction was created.
        /// </summary>
        public string RegisterId
        {
            get { return _RegisterId; }
            set { _RegisterId = value; }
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
        /// Verification is the first step in a manually authorized transaction.
        /// Valid values are M = do Verification, V = do Verification, 
        /// but do not send to acquirer. Default is V.
        /// </summary>
        public char? VerificationOption
        {
            // Nullable so that leaving it unset lets the documented default V apply.
            get { return _VerificationOption; }
            set { _VerificationOption = value; }
        }

        /// <summary>
        /// Authorization is the second half of a manually authorized transaction.
        /// A = online, S = Stand-In (if applicable), L = Low Value (for EMV only). Default is A.
        /// </summary>
        public char? AuthorizationOption
        {
            // Nullable so that leaving it unset lets the documented default A apply.
            get { return _AuthorizationOption; }
            set { _AuthorizationOption = value; }
        }

        /// <summary>
        /// The terminal will prompt for the entire receipt information only if set. 
        /// The authorization amount and the surcharge.
        /// </summary>
        public bool? Onboard
        {
            get { return _Onboard; }
            set { _Onboard = value; }
        }

        /// <summary>
        /// Array to hold the field's data (key/value)
        /// </summary>
        public List<StringMap> CustomData
        {
            // Assigns the list by reference, so later changes by the caller to the same list
            // object are seen here.
            get { return _CustomData; }
            set { _CustomData = value; }
        }

        /// <summary>
        /// The length of time in seconds the terminal will wait for the card to be inserted, or offer a fallback
        /// </summary>
        public int? CardInsertionTimeout
        {
            // Value is in seconds; null leaves the terminal's own timeout in place.
            get { return _CardInsertionTimeout; }
            set { _CardInsertionTimeout = value; }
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
        /// Can contain header and / or footer (for printing or e-mail)
        /// </summary>
        public string ReceiptData
        {
            get { return _ReceiptData; }
            set { _ReceiptData = value; }
        }

        /// <summary>
        /// CardEntry Option
        /// </summary>
        public char? EntryOption
        {
            get { return _EntryOption; }
            set { _EntryOption = value; }
        }

        /// <summary>
        /// If set prompts the user for authorization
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
        /// Nullable like the other request flags, so null leaves the choice to the terminal rather
        /// than forcing false.
        /// </summary>
        public bool? SendReceipt
        {
            get { return _SendReceipt; }
            set { _SendReceipt = value; }
        }

        /// <summary>
        /// Selects which configured sales location the authorization is booked against.
        /// </summary>
        public string SalesLocationID
        {
            get { return _SalesLocationID; }
            set { _SalesLocationID = value; }
        }
    }
}
