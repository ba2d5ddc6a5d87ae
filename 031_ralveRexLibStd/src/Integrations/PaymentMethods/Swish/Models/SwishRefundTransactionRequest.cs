namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// Refund (or malfunction reversal) of an earlier payment, found by its OriginalCashierTag.
    /// </summary>
    public class SwishRefundTransactionRequest : ISwishTransactionRequest
    {
        public decimal Amount { get; set; }
        public string CashierTag { get; set; }
        public string Currency { get; set; }
        public string Message { get; set; }
        public string PaymentReference { get; set; }
        /// <summary>
        /// The payer's number, who receives the refund.
        /// </summary>
        public string MobilePhoneNumber { get; set; }
        public string OriginalCashierTag { get; set; }
    }
}
