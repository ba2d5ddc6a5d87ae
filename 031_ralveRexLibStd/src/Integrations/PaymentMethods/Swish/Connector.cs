/*
 * Runs Swish payments, refunds, malfunction reversals and cancellations through a MessageSender.
 * Each Start method checks its input, builds a request with a fresh GUID cashier tag and passes it
 * to RunTransactionAsync. RunTransactionAsync gives WorkFlowTaskAsync two steps: one sends the
 * request, the other polls payment status until the status leaves its pending values. The Start
 * methods return nothing, so callers get results only through the callbacks on Settings and
 * through TransactionInitialized. Settings must be assigned before any Start call, because the
 * sender is built from it on first use.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using ralveRex.Lib.Std.Helper.WorkFlow;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Exceptions;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Extensions;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models;
using ralveRex.Lib.Std.RestApiClient;
using System.Reflection;
using System.Threading;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish
{
    public class Connector
    {
        private static readonly ILog log =
            LogManager.GetLogger(MethodInfo.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// While a status wait is running, invoking this stops the error-retry countdown and ends
        /// the wait with an error; it is null again once the wait finishes.
        /// </summary>
        public static Action RequestCancelRetry { get; set; }

        public SwishSettings Settings { get; set; }


        /// <summary>
        /// Volatile so the polling loop sees a change made through RequestCancelRetry from another
        /// thread.
        /// </summary>
        private volatile bool cancelRetry;
        private MessageSender _sender;

        /// <summary>
        /// The sender is built from Settings on first use and then cached, so assigning a new
        /// Settings object later doesn't replace it.
        /// </summary>
        private MessageSender Sender
        {
            get
            {
                if (_sender == null)
                {
                    _sender = new MessageSender(Settings);
                }

                return _sender;
            }
        }

        public Action TransactionInitialized { get; set; }

        /// <summary>
        /// A mobile number is required only when QR payment is disabled. A QR request is built only
        /// when both Settings.UseQRPayment and useQr are true; otherwise a mobile-number request is
        /// built. The debug message is sent only when debugging is enabled.
        /// </summary>
        public void StartPayment(decimal amount, string mobileNo = null, bool useQr = true)
        {
            if (!Settings.UseQRPayment && string.IsNullOrWhiteSpace(mobileNo))
            {
                throw new SwishPayerAliasMissingException("Payer mobileNo is missing");
            }

            ISwishTransactionRequest transactionRequest;
            if (Settings.UseQRPayment && useQr)
            {
                transactionRequest = new SwishQRCodeTransactionRequest();
            }
            else
            {
                transactionRequest = new SwishMobileNoTransactionRequest()
                {
                    MobilePhoneNumber = mobileNo
                };
            }

            transactionRequest.Amount = amount;
            transactionRequest.CashierTag = Guid.NewGuid().ToString();
            transactionRequest.Currency = Settings.Currency.ToString();
            transactionRequest.Message = Settings.DebugEnabled ? Settings.DebugMessage : "";

            RunTransactionAsync(transactionRequest);
        }

        /// <summary>
        /// A null result gives an empty cashier tag. Failures are logged and never reach the
        /// caller.
        /// </summary>
        public async void StartCancel(ISwishTransactionResult transResult)
        {
            try
            {
                await Sender.CancelPaymentAsync(new SwishCancelTransactionRequest()
                {
                    CashierTag = transResult?.CashierTag ?? ""
                });
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        public void StartRefund(string orgCashierTag, decimal amount, string mobileNo)
        {
            if (!Settings.UseQRPayment && string.IsNullOrWhiteSpace(mobileNo))
            {
                throw new SwishPayerAliasMissingException("Payer mobileNo is missing");
            }


            // The amount is made positive, so a refund of -50 is sent as 50. OriginalCashierTag
            // links this refund to the payment being refunded.
            var t = new SwishRefundTransactionRequest()
            {
                MobilePhoneNumber = mobileNo,
                Amount = Math.Abs(amount),
                CashierTag = Guid.NewGuid().ToString(),
                Currency = Settings.Currency.ToString(),
                Message = Settings.DebugEnabled ? Settings.DebugMessage : "",
                OriginalCashierTag = orgCashierTag
            };
            
            RunTransactionAsync(t);
        }

        public void StartMalfunctionReversal(ISwishStatusResult orgPayment)
        {
            if (orgPayment == null)
            {
                throw new NullReferenceException("orgPayment must not be null");
            }

            // Copies amount, currency, payer, reference and message from the original payment, and
            // points OriginalCashierTag back to it.
            var t = new SwishRefundTransactionRequest()
            {
                Amount = orgPayment.Amount,
                CashierTag = Guid.NewGuid().ToString(),
                Currency = orgPayment.Currency,
                Message = orgPayment.Message ?? "",
                MobilePhoneNumber = orgPayment.SwishPayerAlias,
                OriginalCashierTag = orgPayment.CashierTag,
                PaymentReference = orgPayment.PaymentReference
            };

            RunTransactionAsync(t);
        }

        private async void RunTransactionAsync(ISwishTransactionRequest request)
        {
            // The first step sends the request, and the second step waits for the final status.
            await new WorkFlowTaskAsync()
            .Do(async()=>
            {
                return await InitializeTransactionAsync(request);
            },
            async()=>
            {
                return await WaitForTransactionAsync(request);
            });
        }

        private async Task<bool> InitializeTransactionAsync(ISwishTransactionRequest request)
        {
            // Starts from a failed result, so an unexpected exception reports Success = false.
            ISwishTransactionResult r = new SwishTransactionResult()
            {
                Success = false
            };
            try
            {
                r =  await Sender.SwishPaymentAsync(request);
            }
            catch (RestApiClientException e)
            {
                // The REST error is turned into a transaction result, and any extra information it
                // carries is logged line by line.
                r = e.ExtractTransactionResult(request);
                if (r?.ExtraInformation.Count > 0)
                {
                    r.ExtraInformation.ForEach((s)=>log.Error(s));
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            // TransactionStarted fires for failed and successful starts alike;
            // TransactionInitialized fires only on success.
            Settings.TransactionStarted?.Invoke(r);
            if (r.Success) TransactionInitialized?.Invoke();
            return r.Success;
        }
        private async Task<bool> WaitForTransactionAsync(ISwishTransactionRequest request)
        {
            var result = ResultStatus.Created;
            // Static, so the most recent WaitForTransactionAsync on any Connector replaces this
            // action. The cancelRetry flag it sets is cleared when each wait starts.
            cancelRetry = false;
            RequestCancelRetry = () =>
            {
                cancelRetry = true;
            };
            const int maxErrorRetries = 10;
            // Created, Validated and Debited count as pending; any other status ends polling, and
            // only Paid makes the method return true.
            while (result == ResultStatus.Created ||
                   result == ResultStatus.Validated ||
                   result == ResultStatus.Debited)
            {
                try
                {
                    var r = await Sender.PaymentStatusAsync(request);
                    if (r != null)
                    {
                        // A null status keeps the previous value, but the callback still receives
                        // the null.
                        result = r.ResultStatus;
                    }
                    Settings.PaymentStatusUpdated?.Invoke(r);
                }
                catch (Exception e)
                {
                    log.Error(e);
                    // Counts from 10 down to 1, reporting each count and sleeping a second, so
                    // about ten seconds pass unless a cancel request stops the countdown early.
                    for (var i = maxErrorRetries; i > 0 && !cancelRetry; i--)
                    {
                        Settings.PaymentStatusUpdated?.Invoke(new SwishCommunicationErrorResult(new List<string>()
                        {
                            $"Föröker igen om {i} sekunder."
                        }));
                        Thread.Sleep(1000);
                    }
                    if (cancelRetry)
                    {
                        result = ResultStatus.Error;
                        Settings.PaymentStatusUpdated?.Invoke(new SwishErrorResult(new List<string>()
                        {
                            e.Message
                        }));
                        break;
                    }
                    // Without a cancel request, the loop polls again and keeps the last known
                    // status.
                    Settings.PaymentStatusUpdated?.Invoke(new SwishCommunicationErrorResult(new List<string>()
                    {
                        "Kontaktar servern"
                    }));
                }
                // Only Created waits a second between polls; Validated and Debited are polled
                // again at once.
                if (result == ResultStatus.Created)
                {
                    Thread.Sleep(1000);
                }
            }
            // Clears the cancel hook so a later call can't cancel a finished wait.
            RequestCancelRetry = null;
            return result == ResultStatus.Paid;
        }
    }
}
