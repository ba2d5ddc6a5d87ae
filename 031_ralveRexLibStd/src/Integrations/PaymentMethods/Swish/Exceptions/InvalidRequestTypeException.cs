/*
 * Distinct Exception subtype with no extra members, so a catch clause can select it by type alone.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Exceptions
{
    public class InvalidRequestTypeException : Exception
    {
        /// <summary>
        /// Leaves Message as the base Exception default.
        /// </summary>
        public InvalidRequestTypeException() : base() { }

        public InvalidRequestTypeException(string message) : base(message) { }

        public InvalidRequestTypeException(string message, Exception inner) : base(message, inner) { }
    }
}
