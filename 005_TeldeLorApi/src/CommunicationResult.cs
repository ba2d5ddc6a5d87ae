using System.Runtime.InteropServices;

namespace TeldeLor.Api
{
    /// <summary>
    /// Result of every Communication call; LastError holds the last one. Crosses the COM
    /// boundary as a plain integer, like the other Communication* enums.
    /// </summary>
    [ComVisible(true)]
    [Guid("916800A9-017C-41C6-8AAB-C5AA97D472E4")]
    public enum CommunicationResult
    {
        /// <summary>
        /// The call succeeded
        /// </summary>
        RC_SUCCESS = 0,

        /// <summary>
        /// The unit or the link failed; LastExtendedError tells why
        /// </summary>
        RC_E_FAILURE = 1,

        /// <summary>
        /// The call is not allowed in the current state (e.g. not open)
        /// </summary>
        RC_E_ILLEGAL = 2,

        /// <summary>
        /// A parameter has a wrong value; LastExtendedError is its 1-based position
        /// </summary>
        RC_E_INVALID_PARAMETER = 3,

        /// <summary>
        /// A parameter is missing (null); LastExtendedError is its 1-based position
        /// </summary>
        RC_E_MISSING_PARAMETER = 4,

        /// <summary>
        /// No connection could be made with the unit or the server
        /// </summary>
        RC_E_CONNECTION_ERROR = 5,

        /// <summary>
        /// The API itself failed to build or handle a request
        /// </summary>
        RC_E_INTERNAL_API_ERROR = 6,

        /// <summary>
        /// The unit has no licence left for this POS
        /// </summary>
        RC_E_LICENSE_EXCEEDED = 7,

        /// <summary>
        /// The server is busy
        /// </summary>
        RC_E_SERVER_BUSY = 8,

        /// <summary>
        /// The server reported an internal error
        /// </summary>
        RC_E_SERVER_INTERNAL_ERROR = 9,

        /// <summary>
        /// The connected device is not a control unit of this make
        /// </summary>
        RC_E_NOT_CLEANCASH = 10,

        /// <summary>
        /// The serial port is in use by another program
        /// </summary>
        RC_E_PORT_BUSY = 11,

        /// <summary>
        /// The serial port does not exist or cannot be opened
        /// </summary>
        RC_E_INVALID_PORT = 12
    }
}
