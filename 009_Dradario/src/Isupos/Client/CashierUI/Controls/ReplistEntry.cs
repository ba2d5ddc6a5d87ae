/*
 * Plain data holder pairing an integer report id with a timestamp, unvalidated.
 */
using System;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    public class RepListEntry
    {
        public int ReportId { get; set; }
        public DateTime ReportTime { get; set; }
    }
}
