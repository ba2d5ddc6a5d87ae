/*
 * States reported while a payment is processing, including waiting on the customer.
 */
namespace ResursBankPayments.Models
{
    public enum PaymentProcessingState
    {
        NotSupportedState,
        Processing,
        WaitingOnCustomer,
    }
}
