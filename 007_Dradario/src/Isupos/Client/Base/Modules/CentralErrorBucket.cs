using System;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// Handles storing and circulating text for C3-error remarks on customer receipts
    /// </summary>
    public class CentralErrorBucket
    {
        /// <summary>
        /// Fixed capacity of the rolling buffer; once 15 lines are held, each new line drops the
        /// oldest one.
        /// </summary>
        private const int LINE_COUNT = 15; 
        
        protected string[] errorLines;

        public CentralErrorBucket()
        {
            this.errorLines = new string[LINE_COUNT];
        }

        /// <summary>
        /// Rotates outputtable message strings 
        /// </summary>
        /// <param name="text">Error text to show to customer</param>
        protected void rotateErrors(string text)
        {
            // the first void is overwritten
            for (int i = 1; i < LINE_COUNT; i++) errorLines[i - 1] = errorLines[i];
            // The newest entry always lands in the last slot, stamped with local time; until the
            // buffer fills, the leading slots stay null.
            errorLines[LINE_COUNT - 1] = String.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}", DateTime.Now, text);
        }

        /// <summary>
        /// Append error line to printed receipt
        /// </summary>
        /// <param name="text">Error text to show to customer</param>
        public void AddError(string text)
        {
            rotateErrors(text);
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Walks from the newest to the oldest slot, so the most recent error prints first;
            // null slots still produce empty lines.
            for (int i = LINE_COUNT - 1; i >= 0; i--)
                sb.AppendLine(errorLines[i]);
            return sb.ToString();
        }
    }
}
