/*
 * Contract for the progress dialog during a payment: it takes status updates with an optional
 * countdown and link, and raises cancellation.
 */
using System;
using System.Threading.Tasks;

namespace ResursBankPayments.Interfaces
{
    public interface IResursPaymentTransactionDialog
    {
        void ShowDiag();
        Task UpdateStatus(TransactionStatus status, TimeSpan? timeLeft = null, string url = null);
        event EventHandler CancelRequested;
        void DisableCancelButton();
    }
}
