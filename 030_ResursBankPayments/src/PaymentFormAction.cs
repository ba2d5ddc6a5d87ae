/*
 * Actions a payment form can report back, such as aborting or continuing.
 */
namespace ResursBankPayments
{
    public enum PaymentFormAction
    {
        NotActive,
        AbortPayment,
        NewCustomer,
        ContinueWithPayment,
    }
}
