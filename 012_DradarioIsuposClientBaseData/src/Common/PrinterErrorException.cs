/*
 * Exception for a printer error, created with or without a message.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Common
{
    public class PrinterErrorException : Exception
    {
        public PrinterErrorException() : base() { }
        public PrinterErrorException(string message) : base(message) { }
    }
}
