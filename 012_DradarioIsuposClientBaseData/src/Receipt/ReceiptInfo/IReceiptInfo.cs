/*
 * Common read/write shape for receipt summaries, plus ReceiptInfoType naming the source: local
 * invoice, local receipt or hub receipt.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt.ReceiptInfo
{
    public interface IReceiptInfo
    {
        /// <summary>
        /// ReceiptNumber is a string here, whereas the datastore methods take receipt numbers as
        /// int.
        /// </summary>
        string ReceiptNumber { get; set; }
        DateTime ReceiptTime { get; set; }
        string OrgNo { get; set; }
        decimal TotalPrice { get; set; }
        string CustomerName { get; set; }
        string CustomerNumber { get; set; }
        string OriginName { get; set; }
    }

    public enum ReceiptInfoType
    {
        LocalInvoice,
        LocalReceipt,
        HubReceipt
    }
}
