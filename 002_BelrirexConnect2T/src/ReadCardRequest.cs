using System.Collections.Generic;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// A class representing a read card request in the Connect2T API
    /// </summary>
    public class ReadCardRequest : Transaction
    {
        /// <summary>
        /// Set message type to ReadCardRequest
        /// </summary>
        public ReadCardRequest() { _Type = Transaction.Types.ReadCardRequest; }

        /// <summary>
        /// Names the card data items to return; held by reference.
        /// </summary>
        public List<string> CardDataRequest
        {
            get { return _CardDataRequest; }
            set { _CardDataRequest = value; }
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
        /// Seconds to wait for the card; null leaves the terminal default.
        /// </summary>
        public int? CardInsertionTimeout
        {
            get { return _CardInsertionTimeout; }
            set { _CardInsertionTimeout = value; }
        }
    }
}
