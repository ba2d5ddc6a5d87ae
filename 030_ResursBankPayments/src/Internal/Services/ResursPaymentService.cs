using ResursBankPayments.Internal.Clients;
using ResursBankPayments.Internal.Clients.Requests;
using ResursBankPayments.Internal.Clients.Responses;
using ResursBankPayments.Internal.Interfaces;
using ResursBankPayments.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ResursBankPayments.Internal.Services
{
    /// <summary>
    /// Talks to the middle server through IHubClient and reports progress through ProcessingStatus;
    /// one instance may run several payments, each sharing the same event.
    /// </summary>
    internal class ResursPaymentService : IResursPaymentService
    {
        private IHubClient _hubClient { get; }

        internal ResursPaymentService(IHubClient hubClient)
        {
            _hubClient = hubClient ?? throw new ArgumentNullException(nameof(hubClient));
        }

        /// <summary>
        /// Start a new payment from the incoming payment order. Request for payment methods and depending on the order
        /// If there is a government id within the paymentOrder the choosePaymentMethod event comes with a list of payment
        /// methods connected to that order.
        /// If no government Id is sent with the payment, the standard payment methods will get sent instead
        ///
        /// The payment is forwarded after an alternative has been chosen. If the payment is successfully sent to the
        /// server, we will manually wait for response from the server and expect the timelimit to go out. In case we end up
        /// in that statement we expect the payment to be cancelled.
        /// </summary>
        /// <param name="choosePaymentMethod"></param>
        /// <param name="order"></param>
        /// <param name="creator"></param>
        /// <param name="cancellationFailed"></param>
        /// <param name="newRequestId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<(PaymentState State, Guid? Id)> StartPayment(Func<List<(string MethodName, string CreditLimit, string AvailableAmount)>, (bool Success, string MethodName)> choosePaymentMethod, PaymentOrder order, Guid newRequestId, Action cancellationFailed, string creator, CancellationToken? cancellationToken = null)
        {
            // Raised before argument checks, so listeners see Processing even for a call that then
            // throws.
            ProcessingStatus?.Invoke(this,
                (PaymentProcessingState.Processing, null, null));

            if (choosePaymentMethod == null)
            {
                throw new ArgumentNullException(nameof(choosePaymentMethod));
            }
            if (newRequestId == Guid.Empty)
            {
                throw new ArgumentException($"{Guid.Empty} is not a valid Id", nameof(newRequestId));
            }

            GetPaymentMethodsResponse getPaymentMethodsResponse;
            if (order.Customer.GovernmentIdRequired)
            {
                // Only the first line's amount is sent, which sets the limit used for the offered
                // methods.
                getPaymentMethodsResponse = await _hubClient.GetPaymentMethods(new GetPaymentMethodsForGovernmentIdRequest(order.Customer.GovernmentId, order.OrderLines.First().AmountIncludingVat));
            }
            else
            {
                getPaymentMethodsResponse = await _hubClient.GetPaymentMethods();
            }

            if (!getPaymentMethodsResponse.IsSuccess)
            {
                return (PaymentState.FailedToGetPaymentMethods, null);
            }

            // Account may be absent, in which case credit limit and available amount are null.
            var methodNames = getPaymentMethodsResponse.Items.Select(x => 
                    (x.Name, x.Account?.CreditLimit, x.Account?.AvailableAmount)).ToList();
            var (success, chosenMethodName) = choosePaymentMethod(methodNames);
            if (!success)
            {
                return (PaymentState.Cancelled, null);
            }

            // First throws if the chosen name is not in the list, so the chooser must return one
            // of the offered names.
            var paymentMethod = getPaymentMethodsResponse.Items.First(x => x.Name == chosenMethodName);
            // Checked before creating so a cancel during method choice never creates a payment on
            // the server.
            if (cancellationToken != null && cancellationToken.Value.IsCancellationRequested)
            {
                return (PaymentState.Cancelled, null);
            }
            
            var createPaymentRequest = new CreatePaymentRequest(newRequestId, paymentMethod.Id, order);
            var createPaymentResponse = await _hubClient.CreatePayment(createPaymentRequest);
            if (!createPaymentResponse.IsSuccess)
            {
                return (PaymentState.CouldNotStartPayment, null);
            };
            
            // The deadline is taken from local UTC when the create call returns and is reported to
            // listeners, who cancel on expiry. Example: a time to live of 5 at 10:00 UTC gives
            // 10:05.
            var endTime = DateTime.UtcNow.AddMinutes(createPaymentResponse.Payment.TimeToLiveInMinutes);
            var paymentId = createPaymentResponse.Payment.Id;
            // A cancel that arrived during the create call is acted on before polling starts.
            if (await TryCancelOnRequested(cancellationToken, paymentId, creator))
            {
                return (PaymentState.Cancelled, null);
            }
            // Limits the server cancel to one attempt; after a refused cancel the loop keeps
            // polling until the payment is accepted or rejected.
            var triedToCancel = false;
            while (true)
            {
                var getPayment = new GetPaymentRequest(paymentId);
                // A non-OK reply yields an empty response; it reports no status, but a cancel
                // request is still acted on and the payment is polled again.
                var response = await _hubClient.GetPayment(getPayment);
                if (response?.Payment?.Status == GetPaymentResponseStatus.ACCEPTED)
                {
                    return (PaymentState.Success, paymentId);
                }

                if (response?.Payment?.Status == GetPaymentResponseStatus.REJECTED)
                {
                    return (PaymentState.Rejected, null);
                }

                var wasCancelled = cancellationToken != null && cancellationToken.Value.IsCancellationRequested;
                if (wasCancelled)
                {
                    if (!triedToCancel)
                    {
                        triedToCancel = true;
                        if (await TryCancelOnRequested(cancellationToken, paymentId, creator))
                        {
                            return (PaymentState.Cancelled, null);
                        }
                        cancellationFailed?.Invoke();
                    }
                }
                else if (response?.Payment?.Status == GetPaymentResponseStatus.IN_PROGRESS)
                {
                    ProcessingStatus?.Invoke(this,
                        (PaymentProcessingState.WaitingOnCustomer, response.Payment.TaskStatus?.Merchant?.MerchantUrl, endTime));
                }
                else if (response?.Payment != null)
                {
                    ProcessingStatus?.Invoke(this,
                        (PaymentProcessingState.NotSupportedState, null, null));
                }

                // Polls about five times a second; there is no local timeout, so the loop ends
                // only on an accepted, rejected or cancelled payment.
                await Task.Delay(200);
            }
        }
        public async Task<RefundState> StartRefund(Guid paymentId)
        {
            var refRequest = new RefundPaymentRequest(paymentId);
            var refundPaymentResponse = await _hubClient.RefundPayment(refRequest);
            if (refundPaymentResponse.IsSuccess == false)
            {
                return RefundState.Failed;
            }

            return RefundState.Done;
        }
        
        /// <summary>
        /// Try cancel the payment if the payment has been requested to been cancelled
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="id"></param>
        /// <param name="creator"></param>
        /// <returns></returns>
        private async Task<bool> TryCancelOnRequested(CancellationToken? cancellationToken, Guid id, string creator)
        {
            // No token or no request means no server call and false.
            if (cancellationToken == null || !cancellationToken.Value.IsCancellationRequested)
            {
                return false;
            }
            var cancelPaymentRequest = new CancelPaymentRequest(id, creator);
            // A missing response counts as not cancelled.
            return (await _hubClient.CancelPayment(cancelPaymentRequest))?.Cancelled ?? false;
        }

        /// <summary>
        /// Create a payment service based on credentials by using A IHubClient also considered the default payment service 
        /// used when working with the DLL. To have accessible Static members it's better if we pass into the constructor of
        /// the main service
        /// </summary>
        /// <param name="credentials"></param>
        /// <returns></returns>
        public static ResursPaymentService Create(HubCredentials credentials)
        {
            return new ResursPaymentService(new HubClient(credentials));
        }

        public event EventHandler<(PaymentProcessingState, string, DateTime?)> ProcessingStatus;

    }
}
