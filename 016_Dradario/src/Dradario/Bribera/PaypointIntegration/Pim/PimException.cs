/*
 * Internal exception carrying a PimErrorCodes value; PimDotNet throws it for each checked paypoint
 * call that returns a nonzero code. Constructors without an error code leave ErrorCode at the
 * enum's zero value.
 */
using System;
using PAYPOINTAPILib;

namespace Dradario.Bribera.PaypointIntegration.Pim
{
    [Serializable]
    internal class PimException : Exception
    {
        public PimErrorCodes ErrorCode { get; protected set; }

        public PimException() { }

        public PimException(PimErrorCodes errorCode)
        {
            ErrorCode = errorCode;
        }

        public PimException(string message, PimErrorCodes errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public PimException(string message, PimErrorCodes errorCode, Exception inner) : base(message, inner)
        {
            ErrorCode = errorCode;
        }
        protected PimException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
