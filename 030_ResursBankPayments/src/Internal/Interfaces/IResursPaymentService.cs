using ResursBankPayments.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ResursBankPayments.Internal.Interfaces
{
    public interface IResursPaymentService
    {
        /// <summary>
        /// Raised during processing with a state, an optional url for the customer and an optional
        /// auto-cancel time.
        /// </summary>
        event EventHandler<(PaymentProcessingState state, string url, DateTime? autoCancelDate)> ProcessingStatus;

        /// <summary>
        /// The chooser gets the available methods and returns whether one was picked and its name;
        /// cancellationFailed is invoked when cancelling does not succeed.
        /// </summary>
        Task<(PaymentState State, Guid? Id)> StartPayment(
            Func<List<(string MethodName, string CreditLimit, string AvailableAmount)>, (bool Success, string MethodName)> choosePaymentMethod,
            PaymentOrder order,
            Guid newRequestId,
            Action cancellationFailed,
            string creator,
            CancellationToken? cancellationToken = null);

        Task<RefundState> StartRefund(Guid paymentId);
    }
}
