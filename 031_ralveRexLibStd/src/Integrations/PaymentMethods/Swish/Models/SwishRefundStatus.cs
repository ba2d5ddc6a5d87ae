namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// These numbers differ from ResultStatus. Validated is 0 here and 5 there, so convert by name.
    /// </summary>
    public enum SwishRefundStatus
    {
        // VALIDATED -> Is returned when the payout request have been sent from the merchant to the wallet and the consumer has not yet received the payout.
        // DEBITED -> If the consumer has received the payout in the wallet, use capture method to accomplish.
        // PAYED -> Since refund and payout have the same status codes, only the state payed will be logged as debited if it is a payout
        // ERROR -> If there is some kind of unhandled problem with the payment request

        Validated = 0,
        /// <summary>
        /// The consumer has the payout, and capture completes it.
        /// </summary>
        Debited = 1,
        /// <summary>
        /// A payout that reaches Paid is logged as debited.
        /// </summary>
        Paid = 2,
        Error = 3
    }
}
