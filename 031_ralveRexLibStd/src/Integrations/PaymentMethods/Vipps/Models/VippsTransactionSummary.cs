/*
 * Immutable running totals for one payment: amounts captured and refunded so far, how much can
 * still be captured or refunded, and a bank identification number stored as an int. Capture,
 * refund and details responses carry it, and every error response built by VippsConnector sets it
 * to null.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class VippsTransactionSummary
    {
        public VippsTransactionSummary(
            decimal capturedAmount,
            decimal refundedAmount,
            decimal remainingAmountToCapture,
            decimal remainingAmountToRefund,
            int bankIdentificationNumber)
        {
            CapturedAmount = capturedAmount;
            RefundedAmount = refundedAmount;
            RemainingAmountToCapture = remainingAmountToCapture;
            RemainingAmountToRefund = remainingAmountToRefund;
            BankIdentificationNumber = bankIdentificationNumber;
        }

        public decimal CapturedAmount { get; }
        public decimal RefundedAmount { get; }
        public decimal RemainingAmountToCapture { get; }
        public decimal RemainingAmountToRefund { get; }
        public int BankIdentificationNumber { get; }
    }
}
