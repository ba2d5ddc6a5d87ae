/*
 * Serializable third-party invoice that holds article rows, a customer id, a maximum amount and
 * the SendToHubAs type. TotalInvoiceAmount is the sum of the rows' rounded TotalPrice values and
 * is worked out on each read.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices
{
    [Serializable]
    public class ThirdPartyInvoiceEntry
    {
        /// <summary>
        /// Starts as an empty list, so a new invoice totals 0.00. If it is set to null,
        /// TotalInvoiceAmount also falls back to 0.00.
        /// </summary>
        public List<ThirdPartyInvoiceArticleEntry> Articles { get; set; } = new List<ThirdPartyInvoiceArticleEntry>();

        public ThirdPartyInvoiceEntry() { }

        public ThirdPartyInvoiceEntry(ThirdPartyInvoiceType sendToHubAs)
        {
            SendToHubAs = sendToHubAs;
        }

        public string CustomerId { get; set; }
        /// <summary>
        /// Stored only; this class never compares it with TotalInvoiceAmount.
        /// </summary>
        public decimal MaxInvoiceAmount { get; set; }

        public decimal TotalInvoiceAmount => Articles?.Sum(e => e.TotalPrice) ?? 0.00M;
        public ThirdPartyInvoiceType SendToHubAs { get; set; }
    }
}
