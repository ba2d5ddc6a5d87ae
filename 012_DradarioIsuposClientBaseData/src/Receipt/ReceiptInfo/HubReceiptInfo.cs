/*
 * Carries receipt summary fields behind IReceiptInfo together with the full WebAPI receipt. Unlike
 * the local variants, it is identified by a string HubId and also holds CompanyName.
 */
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt.ReceiptInfo
{
    public class HubReceiptInfo : IReceiptInfo
    {
        public string ReceiptNumber { get; set; }

        public DateTime ReceiptTime { get; set; }

        public string OrgNo { get; set; }

        public decimal TotalPrice { get; set; }

        public string CompanyName { get; set; }

        public string CustomerName { get; set; }

        public string CustomerNumber { get; set; }

        public string OriginName { get; set; }

        public string HubId { get; set; }

        public WebAPI.Receipts.Receipt Receipt { get; set; }
    }
}
