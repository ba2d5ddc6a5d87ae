/*
 * Statuses pushed to the transaction dialog, from connecting and waiting on the customer to
 * success, rejection, timeout and cancellation outcomes.
 */
namespace ResursBankPayments.Interfaces
{
    public enum TransactionStatus
    {
        Connecting,
        PaymentStuck,
        WaitingOnCustomer,
        PaymentDone,
        CouldNotStartPayment,
        PaymentRejected,
        PaymentTimedout,
        PaymentCancelled,
        PaymentCancelledCouldNotFetchPaymentMethods
    }
}
