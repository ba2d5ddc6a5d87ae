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
        /// The chooser gets the available methods and returns whether one was picked and its id;
        /// cancellationFailed is invoked when cancelling does not succeed.
        /// </summary>
        Task<(PaymentState paymentState, Guid? paymentId)> StartPayment(
            Func<List<(string methodId, string methodName, string minAmount)>, (bool success, string selectedMethodId)> choosePaymentMethod,
            PaymentOrder order,
            Guid newRequestId,
            Action cancellationFailed,
            string creator,
            CancellationToken? cancellationToken = null);

        Task<RefundState> StartRefund(Guid paymentId);
    }
}
