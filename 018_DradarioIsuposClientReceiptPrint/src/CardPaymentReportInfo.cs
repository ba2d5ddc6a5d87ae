/*
 * Holds an account string and a name string as a plain settable pair.
 */
using System;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class CardPaymentReportInfo
    {
        public String Account { get; set; }
        public String Name { get; set; }
    }
}
