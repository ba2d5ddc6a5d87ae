/*
 * Carries a protocol error category alongside the exception message, so callers can branch on
 * ErrorCode instead of parsing text.
 */
using System;

namespace TeldeLor.Api.Exceptions
{
    class CcspMessageException : ApplicationException
    {
        public CcspMessageException() { }
        /// <summary>
        /// The enum name becomes the message, so ErrorType.InvalidLrc yields the message
        /// "InvalidLrc".
        /// </summary>
        public CcspMessageException(ErrorType error) : this(error.ToString()) { ErrorCode = error; }
        public CcspMessageException(ErrorType error, string message) : base(message) { ErrorCode = error; }
        /// <summary>
        /// Constructors without an ErrorType leave ErrorCode at its default, UnknownError.
        /// </summary>
        public CcspMessageException(string message) : base(message) { }
        public CcspMessageException(string message, Exception inner) : base(message, inner) { }

        public enum ErrorType
        {
            UnknownError = 0,
            InvalidLrc = 1,
            UnknownMessageType = 2,
            InvalidDataOrParameter = 3,
            InvalidMessage = 4,
            InvalidLength = 5
        };
        public ErrorType ErrorCode { get; private set; }


    }
}
