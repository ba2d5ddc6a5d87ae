/*
 * Payment outcomes, including failures named for input problems and for a failed payment-method
 * lookup.
 */
namespace ResursBankPayments.Models
{
    public enum PaymentState
    {
        CouldNotStartPayment,
        Success,
        Rejected,
        Timeout,
        Cancelled,
        FailedBecauseMissingChoosePaymentMethodFunc,
        FailedBecauseGuidIdCantBeEmptyGuid,
        FailedToGetPaymentMethods
    }
}
