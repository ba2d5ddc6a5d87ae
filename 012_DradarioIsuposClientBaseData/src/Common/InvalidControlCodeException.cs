/*
 * Exception for an invalid control code, created with or without a message.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Common
{
    public class InvalidControlCodeException : Exception
    {
        public InvalidControlCodeException() : base() { }
        public InvalidControlCodeException(string message) : base(message) { }
    }
}
