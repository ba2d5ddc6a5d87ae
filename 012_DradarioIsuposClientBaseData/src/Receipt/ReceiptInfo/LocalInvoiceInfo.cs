/*
 * Carries receipt summary fields, an integer DatastoreId and the ReceiptEntry behind IReceiptInfo.
 * Its members match LocalReceiptInfo exactly, so only the type tells them apart.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt.ReceiptInfo
{
    public class LocalInvoiceInfo : IReceiptInfo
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
