/*
 * Adds no data beyond Exception, so the type itself is the only signal it carries to a catch
 * block.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Exceptions
{
    public class SwishPayerAliasMissingException : Exception
    {
        public SwishPayerAliasMissingException() : base() { }

        public SwishPayerAliasMissingException(string message) : base(message) { }

        /// <summary>
        /// Keeps the underlying failure reachable through InnerException.
        /// </summary>
        public SwishPayerAliasMissingException(string message, Exception inner) : base(message, inner) { }
    }
}
