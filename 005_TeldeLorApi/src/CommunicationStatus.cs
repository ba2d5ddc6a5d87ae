using System;
using System.Runtime.InteropServices;

namespace TeldeLor.Api
{
    /// <summary>
    /// Each member is cast from UnitStatus, so COM callers see the same numbers as internal code.
    /// The values are not contiguous: CommunicationError is 99, not 7. A member added to UnitStatus
    /// does not appear here until it is also added to this enum.
    /// </summary>
    [ComVisible(true)]
    [Guid("9C6BBF5D-D3D4-4848-84AE-642892855FAF")]
    public enum CommunicationStatus
    {
        /// <summary>
        /// All ok,
        /// </summary> 
        STATUS_OK = (int)UnitStatus.Ok,

        /// <summary>
        /// Warning, the unit needs attention but still works well
        /// </summary>
        STATUS_WARNING = (int)UnitStatus.Warning,

        /// <summary>
        /// We found protocol errors between the POS and unit
        /// </summary>
        STATUS_PROTOCOL_ERROR = (int)UnitStatus.ProtocolError,

        /// <summary>
        /// Error, the unit has serious problems
        /// </summary>
        STATUS_ERROR = (int)UnitStatus.Error,

        /// <summary>
        /// Fatal error, we could not do our stuff, network/installation
        /// error
        /// </summary>
        STATUS_FATAL_ERROR = (int)UnitStatus.FatalError,

        /// <summary>
        /// We are normally sending/reading information from/to the usb
        /// connector
        /// </summary>
        STATUS_BUSY = (int)UnitStatus.Busy,

        /// <summary>
        /// We don't know which unit we are trying to configure
        /// </summary>
        STATUS_UNKNOWN = (int)UnitStatus.Unknown,

        /// <summary>
        /// Communication Error
        /// </summary>
        STATUS_COMMUNICATION_ERROR = (int)UnitStatus.CommunicationError
    }
}
