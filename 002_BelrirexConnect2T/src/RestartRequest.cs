namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a restart request in the Connect2T API
    /// </summary>
    public class RestartRequest : Transaction
    {
        /// <summary>
        /// Set message type to RestartRequest
        /// </summary>
        public RestartRequest() { _Type = Types.RestartRequest; }
    }
}
