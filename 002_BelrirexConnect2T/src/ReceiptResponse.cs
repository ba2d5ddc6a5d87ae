namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a receipt response in the Connect2T API
    /// </summary>
    public class ReceiptResponse : Transaction
    {
        /// <summary>
        /// Set message type to ReceiptResponse
        /// </summary>
        public ReceiptResponse() { _Type = Types.ReceiptResponse; }

        /// <summary>
        /// Outcome code of the receipt handling; null when the terminal sent none.
        /// </summary>
        public int? Result
        {
            get { return _Result; }
            set { _Result = value; }
        }
    }
}
