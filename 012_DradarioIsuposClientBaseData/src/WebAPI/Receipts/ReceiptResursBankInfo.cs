/*
 * Payment id, as a Guid, and amount held under the receipt's ResursBankInfo.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class ReceiptResursBankInfo
    {
        public Guid PaymentId { get; set; }
        public decimal Amount { get; set; }
    }
}
