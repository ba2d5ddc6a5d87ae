using System.Collections.Generic;
using System.Linq;
using Dradario.Isupos.Belrirex.Lib.DataModel;

namespace Dradario.Isupos.Belrirex.Lib
{
    /// <summary>
    /// Keeps one entry per request sent to the terminal. The entry id goes out as the request's
    /// EchoData, which the terminal returns, so the answer is matched to its request.
    /// </summary>
    public class TransactionLog
    {
        private static readonly TransactionLog instance = new TransactionLog();
        public static TransactionLog Instance { get { return instance; } }

        private readonly List<TransactionLogEntry> entries = new List<TransactionLogEntry>();

        /// <summary>
        /// Starts an entry for a request of the given type and returns its id.
        /// </summary>
        public string AddLog(string transactionType)
        {
            var entry = new TransactionLogEntry { TransactionType = transactionType, Status = TransactionLogEntry.TransactionLogStatus.Initialized };
            lock (entries) { entries.Add(entry); }
            return entry.TransactionId;
        }

        /// <summary>
        /// Records the outcome on the entry whose id the answer echoed; unknown ids are ignored.
        /// </summary>
        public void SetResult(string echoData, TransactionLogEntry.TransactionLogStatus status, string result)
        {
            lock (entries)
            {
                var entry = entries.FirstOrDefault(e => e.TransactionId == echoData);
                if (entry == null) return;
                entry.Status = status;
                entry.TransactionResult = result;
            }
        }
    }
}
