namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing an initialize request in the Connect2T API
    /// </summary>
    public class InitializeRequest : Transaction
    {
        /// <summary>
        /// Set message type to InitializeRequest
        /// </summary>
        public InitializeRequest() { _Type = Types.InitializeRequest; }

        /// <summary>
        /// The merchant can use this to identify a request - will be returned in the response
        /// </summary>
        public string EchoData
        {
            // Returned unchanged so the initialize reply can be matched to this request.
            get { return _EchoData; }
            set { _EchoData = value; }
        }

        /// <summary>
        /// If set the terminal will prompt the user to accept the payment
        /// </summary>
        public char? EnableDialog
        {
            // Nullable char; null leaves dialog behaviour to the terminal.
            get { return _EnableDialog; }
            set { _EnableDialog = value; }
        }

        /// <summary>
        /// If set, transaction can access external networks (e.g. third party cloud APIs)
        /// </summary>
        public bool? EnableExternalNetworking
        {
            // Null leaves the terminal's own networking setting in place.
            get { return _EnableExternalNetworking; }
            set { _EnableExternalNetworking = value; }
        }
    }
}
