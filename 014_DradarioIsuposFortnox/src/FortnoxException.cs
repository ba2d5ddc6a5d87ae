/*
 * Defines an exception type built like the communication exception, but deriving directly from
 * Exception, so a handler catching one type does not catch the other.
 */
using System;
using System.Runtime.Serialization;
using log4net;
using System.Xml.Serialization;



namespace Dradario.Isupos.Fortnox
{
    public class FortnoxException : Exception
    {
        public FortnoxException()
        {
        }

        public FortnoxException(string message)
            : base(message)
        {
        }

        public FortnoxException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Lets the base class restore state from serialized data.
        /// </summary>
        public FortnoxException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
