namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a get transaction request in the Connect2T API
    /// </summary>
    public class GetTransactionRequest : Transaction
    {
        /// <summary>
        /// Set message type to GetTransactionRequest
        /// </summary>
        public GetTransactionRequest() { _Type = Types.GetTransactionRequest; }

        /// <summary>
        /// Parameter indicating the need for a receipt
        /// </summary>
        public bool? PrintReceipt
        {
            get { return _PrintReceipt; }
            set { _PrintReceipt = value; }
        }

        /// <summary>
        /// Terminal-side reference of the transaction to look up; can be used in place of the
        /// external one.
        /// </summary>
        public string OriginalInternalReference
        {
            get { return _OriginalInternalReference; }
            set { _OriginalInternalReference = value; }
        }

        /// <summary>
        /// Caller's own reference of the transaction to look up.
        /// </summary>
        public string OriginalExternalReference
        {
            get { return _OriginalExternalReference; }
            set { _OriginalExternalReference = value; }
        }

        /// <summary>
        /// Nullable char; null leaves dialog behaviour to the terminal.
        /// </summary>
        public char? EnableDialog
        {
            get { return _EnableDialog; }
            set { _EnableDialog = value; }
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
    }
}
