/*
 * Declares a serializable exception with the usual Exception constructors: none, a message, a
 * message with an inner exception, or serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace FenviFen.WebAPI
{
    [Serializable]
    public class InvalidApiDateTimeFormatException : Exception
    {

        public InvalidApiDateTimeFormatException()
        {
        }

        public InvalidApiDateTimeFormatException(string message)
            : base(message)
        {
        }

        public InvalidApiDateTimeFormatException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used during deserialization; the base constructor restores the message and inner
        /// exception from info.
        /// </summary>
        public InvalidApiDateTimeFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
