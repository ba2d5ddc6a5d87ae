/*
 * Internal contract for running a payment through the progress dialog and method form, returning
 * the chosen action and an optional transaction ID, and for refunding by transaction ID.
 */
using ResursBankPayments.Models;
using System;
using System.Threading.Tasks;

namespace ResursBankPayments.Interfaces
{
    internal interface IResursPaymentTransactionService
    {
        Task<(PaymentFormAction Action, Guid? TransactionId)> StartPayment(
            PaymentOrder paymentOrder,            
            bool showGovernmentId,
            string creator,
            IResursPaymentTransactionDialog diag,
            IResursPaymentTransactionMethodDialog form);
        Task<bool> StartRefund(Guid transactionId);
    }
}
