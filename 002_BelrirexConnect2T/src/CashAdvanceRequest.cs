using System.Collections.Generic;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a cash advance request in the Connect2T API
    /// </summary>
    public class CashAdvanceRequest : Transaction
    {
        /// <summary>
        /// Set message type to CashAdvanceRequest
        /// </summary>
        public CashAdvanceRequest() { _Type = Types.CashAdvanceRequest; }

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
        /// Currency code used for purchase e.g. DKK
        /// </summary>
        public string CurrencyCode
        {
            get { return _CurrencyCode; }
            set { _CurrencyCode = value; }
        }

        /// <summary>
        /// The amount of the transaction in cents
        /// </summary>
        public int? BaseAmount
        {
            // Whole minor units, so 100.00 is sent as 10000.
            get { return _BaseAmount; }
            set { _BaseAmount = value; }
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
            get { return _VerificationOption; }
            set { _VerificationOption = value; }
        }

        /// <summary>
        /// Key/value pairs passed through with the cash advance; the list is held by reference.
        /// </summary>
        public List<StringMap> CustomData
        {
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
        /// Seconds the terminal waits for card insertion; null leaves its own default.
        /// </summary>
        public int? CardInsertionTimeout
        {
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
        /// CardEntry Option
        /// </summary>
        public char? EntryOption
        {
            get { return _EntryOption; }
            set { _EntryOption = value; }
        }

        /// <summary>
        /// Only for private Belrirex terminals
        /// </summary>
        public int? Bonus
        {
            // Nullable, so it is only set when a value is given.
            get { return _Bonus; }
            set { _Bonus = value; }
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
        /// Selects the sales location the cash advance is booked against.
        /// </summary>
        public string SalesLocationID
        {
            get { return _SalesLocationID; }
            set { _SalesLocationID = value; }
        }
    }
}
