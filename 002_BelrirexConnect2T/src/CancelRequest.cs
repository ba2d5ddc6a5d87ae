namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a cancel request in the Connect2T API
    /// </summary>
    public class CancelRequest : Transaction
    {
        /// <summary>
        /// Set message type to CancelRequest
        /// </summary>
        public CancelRequest() { _Type = Types.CancelRequest; }
    }
}
