/*
 * One transaction log record: type, result and status, plus a creation time and an ID.
 */
using System;

namespace Dradario.Isupos.Belrirex.Lib.DataModel
{
    public class TransactionLogEntry
    {
        public enum TransactionLogStatus
        {
            Initialized,
            Completed,
            Aborted
        }
        public DateTime TransactionTime { get; private set; }
        public TransactionLogStatus Status { get; set; }
        public string TransactionType { get; set; }
        public string TransactionResult { get; set; }
        public string TransactionId { get; private set; }
        public string EchoData { get; private set; }
        /// <summary>
        /// Stamps the creation time in UTC and assigns a new GUID string as the ID; neither can be
        /// changed from outside.
        /// </summary>
        public TransactionLogEntry()
        {
            TransactionTime = DateTime.UtcNow;
            TransactionId = Guid.NewGuid().ToString();
        }

    }
}
