/*
 * Exception subclass that adds no state; each constructor passes its arguments unchanged to the
 * matching System.Exception constructor.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.ResursBank.Exceptions
{
    public class ResursBankPaymentException : Exception
    {
        public ResursBankPaymentException() : base() { }

        public ResursBankPaymentException(string message) : base(message) { }

        /// <summary>
        /// The cause is kept in InnerException.
        /// </summary>
        public ResursBankPaymentException(string message, Exception inner) : base(message, inner) { }
    }
}
