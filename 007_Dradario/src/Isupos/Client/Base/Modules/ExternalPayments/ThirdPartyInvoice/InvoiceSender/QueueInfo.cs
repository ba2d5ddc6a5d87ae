/*
 * Pairs a queued sync file name with the time its next send attempt is due.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice.InvoiceSender
{
    public class QueueInfo
    {
        public string Filename { get; set; }
        public DateTime? NextRetry { get; set; }
    }
}
