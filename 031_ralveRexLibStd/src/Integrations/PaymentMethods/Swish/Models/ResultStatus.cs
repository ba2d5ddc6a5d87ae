namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// Combines payment and refund states. Paid means captured for a payment but debited for a
    /// payout.
    /// </summary>
    public enum ResultStatus
    {
        // CREATED -> Is returned when the payment request has been sent from the merchant to the wallet and the consumer has not yet accept the payment.
        // DECLINED -> If the payment request have been declined by the consumer in swish this status will be returned
        // ERROR -> If there is some kind of unhandled problem with the payment request
        // PAID -> If the consumer has accepted the payment.In this ecommerce it means that the merchant should capture the money
        // CANCELLED -> If a payment request has been active longer than the maximum allowed time it will be cancelled automatically, and this status will be returned.
        // This ecom client will also return this status if it gets a request to check the status of a payment that does not exist.
        // VALIDATED -> Is returned when the payout request has been sent from the merchant to the wallet and the consumer has not yet received the payout.
        // DEBITED -> If the consumer has received the payout in the wallet, use capture method to accomplish.
        // PAID -> Since refund and payout have the same status codes, only the state paid will be logged as debited if it is a payout
        // ERROR -> If there is some kind of unhandled problem with the payment request

        Created = 0,
        /// <summary>
        /// Values 0 to 4 match SwishPaymentStatus, so casting between them keeps the meaning.
        /// </summary>
        Paid = 1,
        Declined = 2,
        Cancelled = 3,
        Error = 4,
        Validated = 5,
        /// <summary>
        /// Debited is 6 here but 1 in SwishRefundStatus, so map refund states by name, not by
        /// number.
        /// </summary>
        Debited = 6,

        /// <summary>
        /// Kept far above the other values so it cannot clash with a Swish status.
        /// </summary>
        CommunicationError = 1000,

        /// <summary>
        /// The names the client's Swish terminal uses for the same states: None while a payment
        /// waits for the payer, CancelRequested and CancelReversalRefundRequested while a refund
        /// is validated and debited, Aborted when cancelled and Approved when paid.
        /// </summary>
        None = Created,
        CancelRequested = Validated,
        CancelReversalRefundRequested = Debited,
        Aborted = Cancelled,
        Approved = Paid
    }
}
