/*
 * Event data carrying one selected option as a string.
 */
using System;

namespace Dradario.Isupos.Belrirex.Lib.DataModel
{
    public class DisplayOptionSelectionEventArgs : EventArgs
    {
        public string SelectedOption { get; set; }
    }
}
