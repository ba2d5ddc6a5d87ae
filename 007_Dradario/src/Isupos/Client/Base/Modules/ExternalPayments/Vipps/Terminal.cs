using System;
using System.Reflection;
using System.Threading.Tasks;
using Dradario.Isupos.Client.Base.Data.Receipt;
using log4net;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps;
using ralveRex.Lib.Std.RestApiClient;


namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
    
    /// <summary>
    /// Runs at most one mobile-wallet transaction at a time; the till stays locked while a sale or
    /// cancel is running.
    /// </summary>
    public class Terminal : IDisposable
    {
        /// <summary>
        /// Non-null only while Transaction or CancelTransaction is running. It is the guard that
        /// rejects a second concurrent call, so it must be reset in every exit path.
        /// </summary>
        private TerminalTransaction _paymentTransaction = null;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Work state of terminal
        /// </summary>
        public enum WorkingStateEnum
        {
            Idle = 0,
            /// <summary>
            /// The terminal is doing a qr payment transaction
            /// </summary>
            OngoingQrTransaction = 1,
            /// <summary>
            /// The terminal is doing a phone number payment transaction
            /// </summary>
            OngoingPhoneNumberTransaction = 2,
            /// <summary>
            /// The terminal is doing a refund payment transaction
            /// </summary>
            OngoingRefund = 3
        }

        /// <summary>
        /// Disposes any transaction that is still running, for example when the terminal is torn
        /// down in the middle of a payment.
        /// </summary>
        public void Dispose()
        {
            _paymentTransaction?.Dispose();
        }

        /// <summary>
        /// Starts Vipps transaction GUI and returns payment details
        /// </summary>
        /// <param name="amount">Amount to capture</param>
        /// <param name="transactionMessage">Transaction message</param>
        /// <param name="cashierTag">Cashier tag</param>
        /// <param name="paymentReference">Payment reference (recript number)</param>
        /// <param name="useQr">Determines if QR or Phone number will be used</param>
        /// <param name="mobileNumber">Mobile number to use when Phone transaction is started</param>
        /// <returns><see cref="PaymentTransactionResult"/> containing payment details.</returns>
        public async Task<PaymentTransactionResult> Transaction(decimal amount, string transactionMessage, string cashierTag, string paymentReference = null, bool useQr = true, string mobileNumber = null)
        {
            // Only zero is rejected here; a negative amount passes this check.
            if (amount == 0)
            {
                throw new VippsOngoingTransactionException("Amount cannot be 0!");
            }

            // A second call while one is running throws before the till is locked, so the running
            // transaction's lock is left alone.
            if (_paymentTransaction != null)
            {
                throw new VippsOngoingTransactionException("There is already an ongoing transaction.");
            }

            // The lock is taken before the try block, so the finally block only unlocks a lock
            // this call actually took.
            Cashier.Lock(0);
            try
            {
                _paymentTransaction = TerminalTransaction.Create(amount, transactionMessage, cashierTag, paymentReference, useQr, mobileNumber);
                return await _paymentTransaction.ExecuteAsync();
            }
            finally
            {
                // Disposal errors are logged and swallowed so that Unlock below still runs and the
                // till is never left locked.
                try
                {
                    _paymentTransaction?.Dispose();
                    // Cleared even when ExecuteAsync throws, otherwise every later call would fail
                    // as "already ongoing".
                    _paymentTransaction = null;
                }
                catch (Exception e)
                {
                    _paymentTransaction = null;
                    Log.Error("An issue during disposing of Vipps terminal transaction object", e);
                }

                Cashier.Unlock(0);
            }
        }

        /// <summary>
        /// Cancels Vipps payment transaction by opening a cancel window. 
        /// Heavy wordking vaersion that includes GUI
        /// </summary>
        /// <param name="payment">Payment object</param>
        /// <returns>If cancel was successful - return true, otherwise - false</returns>
        public async Task<bool> CancelTransaction(PaymentTransactionResult payment)
        {
            if (_paymentTransaction != null)
            {
                throw new VippsOngoingTransactionException("There is already an ongoing transaction.");
            }

            Cashier.Lock(0);
            try
            {
                // Creating with just a cashier tag gives a cancel transaction. A null payment or
                // entry passes a null tag through rather than throwing here.
                _paymentTransaction = TerminalTransaction.Create(payment?.Payment?.CashierTag);
                var result = await _paymentTransaction.ExecuteAsync();
                // Only a Canceled reason counts as success. A failed cancel or a dialog closed by
                // the user returns false.
                return result.CancellationReason == CancelationReason.Canceled;
            }
            finally
            {
                try
                {
                    _paymentTransaction?.Dispose();
                    _paymentTransaction = null;
                }
                catch (Exception e)
                {
                    _paymentTransaction = null;
                    Log.Error("An issue during disposing of Vipps terminal transaction object", e);
                }

                Cashier.Unlock(0);
            }
        }

        /// <summary>
        /// Does API call to detach current order from payment
        /// </summary>
        /// <param name="cashierTag">Cashier tag</param>
        /// <param name="aggregatedOrderId">Current order aggregated id</param>
        /// <param name="amount">Amount to capture</param>
        /// <returns>Begin detach payment response</returns>
        public async Task<ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models.DetachPaymentResponse> Detach(string cashierTag, string aggregatedOrderId, decimal amount)
        {
            // Settings and connector are built fresh on each call, so changed central service
            // settings apply without a restart. Missing settings become empty strings rather than
            // errors.
            var vippsSettings = new VippsSettings(
                Cashier.GetSetting<string>("CentralServiceUrl", ""),
                new ClientAuthentication
                {
                    AuthenticationType = AuthenticationType.Basic,
                    Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
                    Password = Cashier.GetSetting<string>("CentralServicePassword", "")
                },
                default(VippsSettings.VippsCurrency));
            var connector = new VippsConnector(vippsSettings);
            // Unlike Transaction, this does not lock the till or check _paymentTransaction, so it
            // can run alongside a transaction in progress.
            var response = await connector.DetachPayment(cashierTag, new ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models.DetachPaymentRequest
            {
                AggregatedOrderId = aggregatedOrderId,
                Amount = amount,
                Currency = vippsSettings.Currency.ToString()
            });

            return response;
        }

        /// <summary>
        /// Captures detached payment
        /// </summary>
        /// <param name="cashierTag">Cashier tag</param>
        /// <returns>Detached capture response</returns>
        public async Task<ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models.CaptureDetachedPaymentResponse> CaptureDetached(string cashierTag)
        {
            // Captures whatever payment was detached for this cashier tag. No amount is sent here,
            // so the capture relies on the amount given earlier to Detach.
            var vippsSettings = new VippsSettings(
                Cashier.GetSetting<string>("CentralServiceUrl", ""),
                new ClientAuthentication
                {
                    AuthenticationType = AuthenticationType.Basic,
                    Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
                    Password = Cashier.GetSetting<string>("CentralServicePassword", "")
                },
                default(VippsSettings.VippsCurrency));
            var connector = new VippsConnector(vippsSettings);
            var response = await connector.CaptureDetachedPayment(cashierTag);

            return response;
        }
    }
}
