namespace Belrirex.Connect2T
{
    /// <summary>
    /// Names and codes of the Connect2T link: the fields of the network relay messages, the relay
    /// procedures and the link-layer endpoints a frame is addressed to.
    /// </summary>
    public static class DataElements
    {
        public enum Field
        {
            Result,
            Data,
            Host,
            Timeout,
            MaxLength,
            NetworkProcedure,
            Message
        }

        public enum NetworkProcedure
        {
            CONNECT,
            DISCONNECT,
            SEND,
            RECEIVE
        }

        /// <summary>
        /// A frame goes either to the terminal application or to the network relay.
        /// </summary>
        public enum TargetEndpoints : byte
        {
            EndpointTerminal = 1,
            EndpointInternet = 2
        }
    }
}
