namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// Cancelled is 3 and Error is 4. Their order in the source does not match their numbers.
    /// </summary>
    public enum SwishPaymentStatus
    {
        // CREATED -> Is returned when the payment request has been sent from the merchant to the wallet and the consumer has not yet accept the payment.
        // DECLINED -> If the payment request have been declined by the consumer in swish this status will be returned
        // ERROR -> If there is some kind of unhandled problem with the payment request
        // PAID -> If the consumer has accepted the payment

        Created = 0,
        Paid = 1,
        Declined = 2,
        Error = 4,
        /// <summary>
        /// Cancelled is also returned when asked about a payment that does not exist.
        /// </summary>
        Cancelled = 3
    }
}
