namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a print request in the Connect2T API
    /// </summary>
    public class PrintRequest : Transaction
    {
        /// <summary>
        /// Set message type to PrintRequest
        /// </summary>
        public PrintRequest() { _Type = Types.PrintRequest; }

        /// <summary>
        /// The merchant can use this to identify a request - will be returned in the response
        /// </summary>
        public string EchoData
        {
            // Returned unchanged so the print reply can be matched to this request.
            get { return _EchoData; }
            set { _EchoData = value; }
        }

        /// <summary>
        /// Can contain header and / or footer (for printing or e-mail)
        /// </summary>
        public string ReceiptData
        {
            // Text to print; header and footer both go in this one string.
            get { return _ReceiptData; }
            set { _ReceiptData = value; }
        }
    }
}
