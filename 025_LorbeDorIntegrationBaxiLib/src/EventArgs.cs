using System;

namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// A text from the terminal: display text, print text, a rejection or an event name for the log.
    /// </summary>
    public class DisplayEventArgs : EventArgs
    {
        public string Text { get; set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
