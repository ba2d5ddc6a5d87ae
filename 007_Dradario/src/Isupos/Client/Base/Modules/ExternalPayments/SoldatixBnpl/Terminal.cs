/*
 * Runs one Soldatix Bnpl terminal transaction at a time: it checks the amount, calls
 * Cashier.Lock(0), then creates and awaits a TerminalTransaction, and finally disposes it and
 * calls Cashier.Unlock(0). The _paymentTransaction field is both the running transaction and the
 * busy marker, so a second call made while one is awaited throws instead of starting another.
 */
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using log4net;
using System;
using System.Threading.Tasks;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl
{
    using AggregatedOrder = Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders.AggregatedOrder;

    public class Terminal : IDisposable
    {
        private TerminalTransaction _paymentTransaction = null;
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// A zero amount is rejected, and any other amount, negative ones included, is passed to
        /// TerminalTransaction.Create with the optional refund receipt id.
        /// </summary>
        public async Task<BnplTransactionResult> Transaction(AggregatedOrder order, decimal amount, string receiptToRefundId = null)
        {
            if (amount == 0)
                throw new Exception("Amount cannot be 0!");

            if (_paymentTransaction != null)
            {
                throw new Exception("There is already an ongoing transaction.");
            }
            // The lock is taken before the try, so the finally block calls Unlock(0) even when
            // Create or ExecuteAsync throws.
            Cashier.Lock(0);

            try
            {
                _paymentTransaction = TerminalTransaction.Create(amount, order, receiptToRefundId);
                var TransactionResult = await _paymentTransaction.ExecuteAsync();
                return TransactionResult;
            }
            finally
            {
                // Errors raised while disposing are logged and not rethrown, so Unlock(0) still
                // runs.
                try
                {
                    _paymentTransaction?.Dispose();
                    _paymentTransaction = null;
                }
                catch (Exception ex)
                {
                    Log.Error("An issue during disposing of Vipps terminal transaction object", ex);
                }
                Cashier.Unlock(0);
            }
        }

        /// <summary>
        /// Disposes any running transaction, but neither clears the field nor calls Cashier.Unlock.
        /// </summary>
        public void Dispose()
        {
            _paymentTransaction?.Dispose();
        }
    }
}
