/*
 * Carries the same members as LocalInvoiceInfo: summary fields, an integer DatastoreId and the
 * ReceiptEntry, behind IReceiptInfo. Only the type tells the two apart.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt.ReceiptInfo
{
    public class LocalReceiptInfo : IReceiptInfo
    {
        public string ReceiptNumber { get; set; }

        public DateTime ReceiptTime { get; set; }

        public string OrgNo { get; set; }

        public decimal TotalPrice { get; set; }

        public string CustomerName { get; set; }

        public string CustomerNumber { get; set; }

        public string OriginName { get; set; }

        public int DatastoreId { get; set; }

        public ReceiptEntry Receipt { get; set; }
    }
}
