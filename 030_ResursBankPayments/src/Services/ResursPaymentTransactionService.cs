using ResursBankPayments.Internal.Interfaces;
using ResursBankPayments.Interfaces;
using ResursBankPayments.Models;
using ResursBankPayments.Internal.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ResursBankPayments.Services
{
    /// <summary>
    /// Public entry point that drives one payment end to end through the dialogs and an
    /// IResursPaymentService; every call to StartPayment adds new handlers to the shared service
    /// and dialog.
    /// </summary>
    public class ResursPaymentTransactionService : IResursPaymentTransactionService
    {
        IResursPaymentService _service;

        /// <summary>
        /// Payment service used for communicating with A middle DLL server dealing with all the payment methods
        /// </summary>
        /// <param name="credentials"></param>
        public ResursPaymentTransactionService(HubCredentials credentials)
        {
            _service = ResursPaymentService.Create(credentials);
        }
        
        /// <summary>
        /// Constructor here is internal since it has to be tested
        /// Made class parameter produce ambiguity problems, therefore the IResursPaymentService interface is used
        /// </summary>
        /// <param name="service"></param>
        internal ResursPaymentTransactionService(IResursPaymentService service)
        {
            _service = service ?? throw new ArgumentNullException(nameof(service));
        }
        
        /// <summary>
        /// Returns true only when the service reports RefundState.Done; any failed refund call
        /// gives false, with no reason attached.
        /// </summary>
        public async Task<bool> StartRefund(Guid transactionId)
        {
            var refundState = await _service.StartRefund(transactionId);
            return refundState == RefundState.Done;
        }

        /// <summary>
        /// Start the transaction from the caller, here also the dialogs are sent in. The idea behind the dialogs is that
        /// they should be presented to the customer and then updated to show the progress of the transaction.
        /// There are also effort implemented to make sure the transaction will exit the connection and get messages from
        /// the middle dll server. In case the process hasn't finished we're also trying to cancel the
        /// transaction.
        /// </summary>
        /// <param name="paymentOrder"></param>
        /// <param name="showGovernmentId"></param>
        /// <param name="creator"></param>
        /// <param name="diag"></param>
        /// <param name="form"></param>
        /// <returns></returns>
        public async Task<(PaymentFormAction Action, Guid? TransactionId)> StartPayment(PaymentOrder paymentOrder, bool showGovernmentId,
            string creator, IResursPaymentTransactionDialog diag, IResursPaymentTransactionMethodDialog form)
        {
            return await StartPayment(paymentOrder, showGovernmentId, creator, diag, form, _service);
        }

        /// <summary>
        /// Internal and static so a test can hand in its own service; the result action is
        /// NotActive until the form reports a choice.
        /// </summary>
        internal static async Task<(PaymentFormAction Action, Guid? TransactionId)> StartPayment(PaymentOrder paymentOrder, bool showGovernmentId,
            string creator, IResursPaymentTransactionDialog diag, IResursPaymentTransactionMethodDialog form, IResursPaymentService service)
        {
            Guid? transactionId = null;
            var resultAction = PaymentFormAction.NotActive;
            // The source lives only for this call, so cancel requests and the expiry check both
            // act on the current payment's token.
            using (var cts = new CancellationTokenSource())
            {
                // The handler stays attached to the dialog after the source is disposed, so a
                // later cancel click on the same dialog would reach a disposed source.
                diag.CancelRequested += (o, e) => cts.Cancel();
                // Hooked up before the payment starts so the first Processing event already
                // updates the dialog.
                SetServiceProcessingStatus(service, diag, cts);
                // Customer must be set on the order here; its fields are read without a null
                // check.
                AddCustomerInfo(form, paymentOrder.Customer.GovernmentId, paymentOrder.Customer.MobilePhone, showGovernmentId, paymentOrder.Customer.Name);
                var (state, guid) = await StartPayment(service, methods =>
                {
                    var (userAction, method) = ChoosePayment(form, methods);
                    resultAction = userAction;
                    return (userAction == PaymentFormAction.ContinueWithPayment, method);
                }, paymentOrder, diag, creator, cts.Token);
                // A failed payment reports AbortPayment unless staff chose NewCustomer, which is
                // passed through so the caller can start over with other customer data.
                if (state == false && resultAction != PaymentFormAction.NewCustomer)
                {
                    resultAction = PaymentFormAction.AbortPayment;
                }

                transactionId = guid;
            }
            return (resultAction, transactionId);
        }

        private static async Task<(bool Success, Guid? TransactionId)> StartPayment(IResursPaymentService service,
            Func<List<(string MethodName, string CreditLimit, string AvailableAmount)>, (bool Success, string MethodName)> choosePaymentWithPos, 
            PaymentOrder paymentOrder, IResursPaymentTransactionDialog diag, string creator, CancellationToken cancellationToken)
        {
            // A fresh id per attempt, because the service rejects Guid.Empty as a request id.
            var id = Guid.NewGuid();
            // The continuation maps the final state onto the dialog before returning, so the
            // status is updated even when the dialog returns early.
            var task = service.StartPayment(choosePaymentWithPos, paymentOrder, id, () => ShowCancellationFailedMessage(diag), creator, cancellationToken)
                .ContinueWith(async s =>
                {
                    var (state, resultId) = await s;
                    var success = await ManagePaymentState(diag, state);
                    return (success, resultId);
                }).Unwrap();
            // ShowDiag is called after the payment task has started, so if ShowDiag blocks until
            // the dialog closes the payment keeps running behind it.
            diag.ShowDiag();
            return await task;
        }

        /// <summary>
        /// Synchronize processing to payment service and pull out pending time, and payment progress status
        /// </summary>
        /// <param name="service"></param>
        /// <param name="diag"></param>
        /// <param name="cts"></param>
        private static void SetServiceProcessingStatus(IResursPaymentService service, IResursPaymentTransactionDialog diag, CancellationTokenSource cts)
        {
            service.ProcessingStatus += (o, status) =>
            {
                // Handlers from earlier payments stay attached to the service; they ignore events
                // once their own source has been disposed.
                try
                {
                    _ = cts.Token;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                switch (status.Item1)
                {
                    case PaymentProcessingState.NotSupportedState:
                        diag.UpdateStatus(TransactionStatus.PaymentStuck);
                        break;
                    case PaymentProcessingState.Processing:
                        diag.UpdateStatus(TransactionStatus.Connecting);
                        break;
                    case PaymentProcessingState.WaitingOnCustomer:
                        // Item3 holds the end time and is only set for WaitingOnCustomer events;
                        // Value would throw for other states. Example: end at 12:05:00, now
                        // 12:04:30 gives 30 seconds left.
                        var timeLeft = status.Item3.Value - DateTime.UtcNow;
                        if (timeLeft.TotalMilliseconds <= 0)
                        {
                            // Expiry is handled as a cancel, so the service's poll loop will try
                            // to cancel the payment on the server on its next pass.
                            cts.Cancel();
                        }
                        diag.UpdateStatus(TransactionStatus.WaitingOnCustomer, timeLeft, status.Item2);
                        break;
                }
            };
        }

        /// <summary>
        /// Called when the server refused a cancel; the button is disabled because the service
        /// tries to cancel only once per payment.
        /// </summary>
        private static void ShowCancellationFailedMessage(IResursPaymentTransactionDialog diag)
        {
            diag.DisableCancelButton();
        }

        /// <summary>
        /// Wait for update of the payment state and then update the progress status and active canceldialog from the resurs payment
        /// service accordingly
        /// </summary>
        /// <param name="diag"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        private static async Task<bool> ManagePaymentState(IResursPaymentTransactionDialog diag, PaymentState state)
        {
            // Only Success yields true; any state not listed leaves the dialog status unchanged.
            var success = false;
            switch (state)
            {
                case PaymentState.Success:
                    success = true;
                    diag.UpdateStatus(TransactionStatus.PaymentDone);
                    break;
                case PaymentState.CouldNotStartPayment:
                    diag.UpdateStatus(TransactionStatus.CouldNotStartPayment);
                    break;
                case PaymentState.Rejected:
                    diag.UpdateStatus(TransactionStatus.PaymentRejected);
                    break;
                case PaymentState.Timeout:
                    diag.UpdateStatus(TransactionStatus.PaymentTimedout);
                    break;
                case PaymentState.Cancelled:
                    diag.UpdateStatus(TransactionStatus.PaymentCancelled);
                    break;
                case PaymentState.FailedToGetPaymentMethods:
                    diag.UpdateStatus(TransactionStatus.PaymentCancelledCouldNotFetchPaymentMethods);
                    break;
            }
            return success;
        }

        /// <summary>
        /// Phone is always added; government id only when asked for, name only when not empty. Any
        /// exception from the form gives null, and the caller ignores the result.
        /// </summary>
        private static IResursPaymentTransactionMethodDialog AddCustomerInfo(IResursPaymentTransactionMethodDialog f, 
            string governmentId, string phoneNumber, bool showGovernmentId, string name)
        {
            try
            {
                f.AddPhoneNumber(phoneNumber);
                if (showGovernmentId)
                {
                    f.AddGovernmentId(governmentId);
                }
                if (string.IsNullOrEmpty(name) == false)
                {
                    f.AddName(name);
                }
                return f;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A form error counts as AbortPayment with no method name, which the service treats as the
        /// customer declining.
        /// </summary>
        private static (PaymentFormAction Action, string ChosenMethodName) ChoosePayment(IResursPaymentTransactionMethodDialog f, 
            List<(string Name, string CreditLimit, string AvailableAmount)> methods)
        {
            try
            {
                f.AddPaymentOptions(methods);
                return f.ShowDialogFormAction();
            }
            catch (Exception)
            {
                return (PaymentFormAction.AbortPayment, null);
            }
        }
    }
}
