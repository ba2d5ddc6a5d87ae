/*
 * Signals a failed exchange by carrying a CommunicationResult and an extended error code alongside
 * the usual message and inner exception. Constructors that take no extended code set it to ENone,
 * so callers can read ExtendedResultCode without a special case. The serialization constructor is
 * the only one that assigns neither code, so both keep their enum defaults.
 */
using System;
using System.Runtime.Serialization;

namespace TeldeLor.Api
{
    public class CommunicationException : ApplicationException
    {
        public CommunicationResult ResultCode { get; private set; }
        public CommunicationExtendedError ExtendedResultCode { get; private set; }


        public CommunicationException(CommunicationResult rc)
        {
            ResultCode = rc;
            ExtendedResultCode = CommunicationExtendedError.ENone;
        }

        public CommunicationException(CommunicationResult rc, string message)
            : base(message)
        {
            ResultCode = rc;
            ExtendedResultCode = CommunicationExtendedError.ENone;
        }

        /// <summary>
        /// Deserialization restores only the base exception state. ResultCode and
        /// ExtendedResultCode are not read from info, so they keep their default values.
        /// </summary>
        public CommunicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public CommunicationException(CommunicationResult rc, string message, Exception innerException)
            : base(message, innerException)
        {
            ResultCode = rc;
            ExtendedResultCode = CommunicationExtendedError.ENone;
        }

        public CommunicationException(CommunicationResult rc, CommunicationExtendedError erc)
        {
            ResultCode = rc;
            ExtendedResultCode = erc;
        }

        public CommunicationException(CommunicationResult rc, CommunicationExtendedError erc, string message)
            : base(message)
        {
            ResultCode = rc;
            ExtendedResultCode = erc;
        }

        public CommunicationException(CommunicationResult rc, CommunicationExtendedError erc, string message, Exception innerException)
            : base(message, innerException)
        {
            ResultCode = rc;
            ExtendedResultCode = erc;
        }
    }
}
