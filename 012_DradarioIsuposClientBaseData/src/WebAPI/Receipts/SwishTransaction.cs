/*
 * Swish payment details attached to a receipt payment: ids, aliases, amount, currency and message.
 * TransType uses the TransactionType from the Receipt namespace.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using System;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class SwishTransaction
    {
        public string OrderId { get; set; }
        public string CashierTag { get; set; }
        public string PaymentReference { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Nullable, so it stays null until a paid time is set.
        /// </summary>
        public DateTime? DatePaid { get; set; }
        public string SwishPayeeAlias { get; set; }
        public string SwishPayerAlias { get; set; }
        public string SwishPaymentId { get; set; }
        public string SwishPaymentReference { get; set; }
        public TransactionType TransType { get; set; }
    }
}
