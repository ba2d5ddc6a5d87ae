/*
 * Keeps an ordered log of arbitrary objects for one transaction, each tagged with its runtime type
 * name, together with a creation time and a settable confirmation flag.
 */
using System;
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments
{
    public class TransactionHistoryEntry
    {
        public string TransactionId { get; private set; }
        public DateTime CreatedTime { get; private set; }
        public List<KeyValuePair<string, object>> History { get; } = new List<KeyValuePair<string, object>>();
        public bool ConfirmationSent { get; set; } = false;

        public TransactionHistoryEntry(string transactionId)
        {
            TransactionId = transactionId;
            // Local time from DateTime.Now, not UTC.
            CreatedTime = DateTime.Now;
        }

        /// <summary>
        /// Null is ignored. Other objects are appended in call order under their short type name,
        /// so two objects of one type add two entries with the same key.
        /// </summary>
        public void Add(object data)
        {
            if (data != null)
            {
                History.Add(new KeyValuePair<string, object>(data.GetType().Name, data));
            }
        }
    }
}
