/*
 * Defines an exception type with no state of its own; each constructor passes its arguments
 * unchanged to the matching System.Exception constructor.
 */
using System;
using System.Runtime.Serialization;
using log4net;
using System.Xml.Serialization;



namespace Dradario.Isupos.Fortnox
{
    public class FortnoxCommunicationException : Exception
    {

        public FortnoxCommunicationException()
        {
        }

        public FortnoxCommunicationException(string message)
            : base(message)
        {
        }

        public FortnoxCommunicationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, letting the base class restore the message
        /// and inner exception.
        /// </summary>
        public FortnoxCommunicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
