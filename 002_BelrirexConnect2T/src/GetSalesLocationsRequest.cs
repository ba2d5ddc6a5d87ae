namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a GetSalesLocationsRequest request in the Connect2T API
    /// </summary>
    public class GetSalesLocationsRequest : Transaction
    {
        /// <summary>
        /// Set message type to GetSalesLocationsRequest
        /// </summary>
        public GetSalesLocationsRequest() { _Type = Transaction.Types.GetSalesLocationsRequest; }

        /// <summary>
        /// The merchant can use this to identify a request - will be returned in the response
        /// </summary>
        public string EchoData
        {
            // Whatever is set here is returned unchanged in the response, so it can match the
            // reply to this request.
            get { return _EchoData; }
            set { _EchoData = value; }
        }
    }
}
