/*
 * Event data carrying a single error message string.
 */
using System;

namespace Dradario.Isupos.Belrirex.Lib.DataModel
{
    public class ErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
