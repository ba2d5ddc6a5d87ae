using System;
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// A receipt parked on the central service (warehouse entry of type ParkedReceipt). The rows
    /// travel beside the receipt and are put back on it when it is resumed.
    /// </summary>
    [Serializable]
    public class ParkedReceiptWarehouseEntry
    {
        public ReceiptEntry Receipt { get; set; }
        public List<ReceiptArticleEntry> Articles { get; set; }
    }
}
