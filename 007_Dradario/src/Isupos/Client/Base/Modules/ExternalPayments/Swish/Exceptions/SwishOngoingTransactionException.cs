using System;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish.Exceptions {
    /// <summary>
    /// Exception to be used when there is an ongoing swish transaction but
    /// we are trying to restart the app or a page.
    /// </summary>
    public class SwishOngoingTransactionException : Exception {
        public SwishOngoingTransactionException()
        { }

        public SwishOngoingTransactionException(string message)
            : base(message)
        { }

        /// <summary>
        /// Keeps the underlying failure as InnerException, so whoever stops the restart can still
        /// see its cause.
        /// </summary>
        public SwishOngoingTransactionException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
