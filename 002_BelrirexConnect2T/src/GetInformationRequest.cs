using System.Collections.Generic;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a get information request in the Connect2T API
    /// </summary>
    public class GetInformationRequest : Transaction
    {
        /// <summary>
        /// Set message type to GetInformationRequest
        /// </summary>
        public GetInformationRequest() 
        {
            // The type must be set before any fields, as it decides which message the request
            // becomes.
            _Type = Types.GetInformationRequest;

            //preload with default terminalInfo
            _TerminalInfoRequest.Add("terminalId");
            // These defaults are added on every construction, so a caller that only wants other
            // fields has to remove them first.
            _TerminalInfoRequest.Add("orgNumber");
            _TerminalInfoRequest.Add("merchantId");
        }

        public string EchoData
        {
            get { return _EchoData; }
            set { _EchoData = value; }
        }

        public string SalesLocationID
        {
            get { return _SalesLocationID; }
            set { _SalesLocationID = value; }
        }

        /// <summary>
        /// Held by reference; changes the caller makes to the list are seen here.
        /// </summary>
        public List<StringMap> MerchantInformation
        {
            get { return _MerchantInformation; }
            set { _MerchantInformation = value; }
        }

        /// <summary>
        /// Kept as a raw string; no format is checked here.
        /// </summary>
        public string Timestamp
        {
            get { return _Timestamp; }
            set { _Timestamp = value; }
        }
    }
}
