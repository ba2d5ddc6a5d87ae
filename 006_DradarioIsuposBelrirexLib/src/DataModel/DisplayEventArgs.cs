/*
 * Event data for a terminal display update: lines of text, a success flag, and a dialog type with
 * selectable options.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Belrirex.Connect2T;
using log4net;

namespace Dradario.Isupos.Belrirex.Lib.DataModel
{
    public class DisplayEventArgs : EventArgs
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public List<String> Lines { get; set; }
        public bool TransactionSuccessful { get; set; }
        public List<StringMap> Options { get; set; }
        public DialogTypeEnum DialogType { get; set; }

        /// <summary>
        /// Lines starts empty and the flag starts true, so a handler can append lines without a
        /// null check; Options stays null.
        /// </summary>
        public DisplayEventArgs()
        {
            Lines = new List<string>();
            TransactionSuccessful = true;
        }

        public string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Transaction successful: " + TransactionSuccessful.ToString());
            Lines.ForEach(r => sb.AppendLine(r));
            return sb.ToString();
        }

        /// <summary>
        /// A null Options list is skipped; otherwise each option's key and value is logged at debug
        /// level.
        /// </summary>
        public void DumpOptions()
        {
            if (Options != null)
            {
                Options.ForEach(e => log.DebugFormat("Key: [{0}], Value: [{1}]", e.key, e.value));
            }
        }
    }
}
