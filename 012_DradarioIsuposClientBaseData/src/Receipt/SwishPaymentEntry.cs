using FenviFen;
using Newtonsoft.Json;
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    /// <summary>
    /// Payment record for one Swish transaction, attached to a receipt payment through
    /// ReceiptPayment.SwishPayment.
    /// </summary>
    [Serializable]
    public class SwishPaymentEntry
    {
        public string OrderId { get; set; }
        public string CashierTag { get; set; }
        public string PaymentReference { get; set; }
        public decimal Amount { get; set; } //The amount that has been reserved/used.
        public string Currency { get; set; }
        public string Message { get; set; }//The message to the payer.
        public DateTime? DatePaid { get; set; } //Payment timestamp.
        public string SwishPayeeAlias { get; set; } //The swish number that has been used as Payee
        public string SwishPayerAlias { get; set; } //The swish number that has been used as Payer
        public string SwishPaymentId { get; set; } //The unique Swish id
        public string SwishPaymentReference { get; set; } //Swish originalPaymentReference

        /// <summary>
        /// Carried along with the amount so a reserved payment and a used one can be told apart.
        /// </summary>
        public TransactionType TransType { get; set; }
    }

    /// <summary>
    /// Discount entry that lets an order-level discount take part wherever a DiscountEntry is
    /// expected.
    /// </summary>
    [Serializable]
    public class V3OrderDiscountEntry : DiscountEntry
    {
        public override DiscountEntryType EntryType { get { return DiscountEntryType.V3Order; } }
        /// <summary>
        /// The total is taken from TotalOrderDiscount as stored and is not recomputed from any
        /// rows.
        /// </summary>
        public override decimal TotalDiscount { get { return TotalOrderDiscount; } }

        public decimal TotalOrderDiscount { get; set; }
    }

    /// <summary>
    /// Thrown when an operation is attempted on a receipt that is already completed.
    /// </summary>
    public class ReceiptCompletedException : Exception
    {

        public ReceiptCompletedException() { }

        public ReceiptCompletedException(string message) : base(message) { }
    }
}
