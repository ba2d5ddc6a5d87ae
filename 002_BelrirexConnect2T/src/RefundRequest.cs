namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a refund request in the Connect2T API
    /// </summary>
    public class RefundRequest : Transaction
    {
        /// <summary>
        /// Set message type to RefundRequest
        /// </summary>
        public RefundRequest() { _Type = Types.RefundRequest; }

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
        /// The amount of the transaction in cents
        /// </summary>
        public int? BaseAmount
        {
            // Whole minor units, so 25.00 refunded is sent as 2500.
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
        /// Authorization option of the transaction
        /// </summary>
        public char? AuthorizationOption
        {
            // Nullable char; null leaves the option to the terminal.
            get { return _AuthorizationOption; }
            set { _AuthorizationOption = value; }
        }

        /// <summary>
        /// Array to hold the field's data (key/value)
        /// </summary>
        public System.Collections.Generic.List<StringMap> CustomData
        {
            get { return _CustomData; }
            set { _CustomData = value; }
        }

        /// <summary>
        /// The length of time in seconds the terminal will wait for the card to be inserted, or offer a fallback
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
            get { return _Bonus; }
            set { _Bonus = value; }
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
        /// Use currency handler to decide the currency variants based on the card’s issuer country.
        /// </summary>
        public bool? UseDcc
        {
            // Null leaves currency conversion to the terminal configuration.
            get { return _UseDcc; }
            set { _UseDcc = value; }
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
        /// Populates the Additional Field 60.3
        /// </summary>
        public string InvoiceReference
        {
            // Kept as a raw string; no format or length is checked here.
            get { return _InvoiceReference; }
            set { _InvoiceReference = value; }
        }

        /// <summary>
        /// Selects the sales location the refund is booked against.
        /// </summary>
        public string SalesLocationID
        {
            get { return _SalesLocationID; }
            set { _SalesLocationID = value; }
        }

        /// <summary>
        /// Reference of a mobile payment to refund; kept as a raw string.
        /// </summary>
        public string MobilePayReference
        {
            get { return _MobilePayReference; }
            set { _MobilePayReference = value; }
        }
    }
}
