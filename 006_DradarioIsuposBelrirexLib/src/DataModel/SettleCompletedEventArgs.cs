/*
 * Settlement result data: terminal, acquirer and merchant IDs, batch reference, start and end
 * timestamps as strings, and card totals; CardTotals stays null unless set.
 */
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Belrirex.Lib.DataModel
{
    public class SettleCompletedEventArgs:EventArgs
    {
        public string TerminalId { get; set; }
        public string AcquirerId { get; set; }
        public string MerchantId { get; set; }
        public string BatchReference { get; set; }
        public string FromTimestamp { get; set; }
        public string ToTimestamp { get; set; }
        public List<string> CardTotals { get; set; }
    }
}
