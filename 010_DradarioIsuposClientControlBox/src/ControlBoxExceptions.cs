using System;
namespace Dradario.Isupos.Client.ControlBox
{
    /// <summary>
    /// Base exception class for exceptions related to handling the contol boxes.
    /// </summary>
    public class ControlBoxException : System.Exception
    {
        /// <summary>
        /// Callers that have no detail to report can use the parameterless form, which leaves the
        /// message to the default from System.Exception.
        /// </summary>
        public ControlBoxException() { }
        public ControlBoxException(string message) : base(message) { }
    }
    /// <summary>
    /// To be used for general io exceptions with one exception for e.g one particualar type of
    /// control box that may be used when creating a control box of this type.
    /// </summary>
    public class ControlBoxIOException : System.Exception
    {
        /// <summary>
        /// Derives directly from System.Exception rather than ControlBoxException, so a handler
        /// catching ControlBoxException will not see it; catch this type or Exception itself.
        /// </summary>
        public ControlBoxIOException() { }
        public ControlBoxIOException(string message) : base(message) { }
    }
    /// <summary>
    /// To be used when a disconnect e.g. ejecting the memory card fails for some reason.
    /// </summary>
    public class ControlBoxDisconnectException : System.Exception
    {
        /// <summary>
        /// Derives directly from System.Exception; a handler must name this type to catch it on its
        /// own.
        /// </summary>
        public ControlBoxDisconnectException() { }
        public ControlBoxDisconnectException(string message) : base(message) { }

    }
    /// <summary>
    /// To be used when the program is unable to connect to a control box e.g. inserting it into the computer.
    /// </summary>
    public class ControlBoxConnectException : System.Exception
    {
        /// <summary>
        /// Derives directly from System.Exception, so it is not caught as a ControlBoxException.
        /// </summary>
        public ControlBoxConnectException() { }
        public ControlBoxConnectException(string message) : base(message) { }
    }
    /// <summary>
    /// To be used when the program is unable to get the status of a control box.
    /// </summary>
    public class ControlBoxStatusException : System.Exception
    {
        /// <summary>
        /// Derives directly from System.Exception; catch this type explicitly to tell status
        /// failures apart.
        /// </summary>
        public ControlBoxStatusException() { }
        public ControlBoxStatusException(string message) : base(message) { }
    }
    /// <summary>
    /// To be used when the program is unable to register the Pos when connecting a control box.
    /// </summary>
    public class ControlBoxRegisterPosException : System.Exception
    {
        /// <summary>
        /// Derives directly from System.Exception, so catching ControlBoxException does not include
        /// it.
        /// </summary>
        public ControlBoxRegisterPosException() { }
        public ControlBoxRegisterPosException(string message) : base(message) { }

    }
    /// <summary>
    /// To be used when the program is unable to register a receipt for a control box.
    /// </summary>
    public class ControlBoxReceiptException : System.Exception
    {
        /// <summary>
        /// Derives directly from System.Exception; receipt failures must be caught by this type or
        /// by Exception.
        /// </summary>
        public ControlBoxReceiptException() { }
        public ControlBoxReceiptException(string message) : base(message) { }
    }

}
