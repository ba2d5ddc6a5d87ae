/*
 * Contract for a form that is filled with customer details and payment options, then shown to
 * return the chosen action and a payment method name ID.
 */
using System.Collections.Generic;

namespace ResursBankPayments.Interfaces
{
    public interface IResursPaymentTransactionMethodDialog
    {
        void AddName(string name);
        void AddGovernmentId(string governmentId);
        void AddPhoneNumber(string phoneNumber);
        (PaymentFormAction action, string paymentMethodNameId) ShowDialogFormAction();
        void AddPaymentOptions(List<(string methodName, string creditLimit, string availableAmount)> methods);
    }
}
