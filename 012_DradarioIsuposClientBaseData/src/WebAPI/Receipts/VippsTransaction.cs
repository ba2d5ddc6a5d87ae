/*
 * Vipps payment details for a receipt payment. It has the same fields as SwishTransaction minus
 * the payee, payer and Swish-specific ids, and DatePaid is nullable.
 */
using System;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class VippsTransaction
    {
        public string OrderId { get; set; }
        public string CashierTag { get; set; }
        public string PaymentReference { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Message { get; set; }
        public DateTime? DatePaid { get; set; }
        public TransactionType TransType { get; set; }
    }
}
