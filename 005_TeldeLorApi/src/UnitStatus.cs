namespace TeldeLor.Api
{
    /// <summary>
    /// Represents the control unit status.
    /// </summary>
    public enum UnitStatus
    {
        Ok = 0, // All ok,
        Warning = 1, // Warning, the unit needs attention but still works well
        ProtocolError = 2, // We found protocol errors between the POS and unit
        Error = 3, // Error, the unit has serious problems
        FatalError = 4, // Fatal error, we could not do our stuff, network/installation error
        Busy = 5, // We are normally sending/reading information from/to the usb connector
        Unknown = 6, // We don't know which unit we are trying to configure
        /// <summary>
        /// Jumps from 6 to 99, so range checks must not assume the values stop at Unknown.
        /// </summary>
        CommunicationError = 99 // Communication Error
    }
}
