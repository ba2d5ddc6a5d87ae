/*
 * Event data for an error display: text lines plus an error detail string, rendered as text by
 * ToString.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Dradario.Isupos.Belrirex.Lib.DataModel
{
    public class ErrorDisplayEventArgs : EventArgs
    {
        public List<String> Lines { get; set; }
        public string ErrorDetails { get; set; }
        /// <summary>
        /// Both properties start non-null, so ToString works on a fresh instance.
        /// </summary>
        public ErrorDisplayEventArgs()
        {
            Lines = new List<string>();
            ErrorDetails = "";
        }

        public string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("State: " + ErrorDetails);
            Lines.ForEach(r => sb.AppendLine(r));
            return sb.ToString();
        }
    }
}
