/*
 * Base for terminal buy-now-pay-later transactions: Create picks a refund when a receipt id is
 * given, otherwise a payment, and each subclass implements ExecuteAsync to produce a
 * BnplTransactionResult, using BuildSoldatixBnplSettings to reach the central service.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using log4net;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl
{
    using AggregatedOrder = Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders.AggregatedOrder;

    public abstract class TerminalTransaction : IDisposable
    {
        protected static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        protected TerminalTransaction()
        {
        }

        /// <summary>
        /// Starts as an already completed task, so awaiting it before a subclass assigns one
        /// returns at once.
        /// </summary>
        protected Task TransactionExecutionTask = Task.CompletedTask;

        protected BnplTransactionResult TransactionResult = new BnplTransactionResult();

        public abstract Task<BnplTransactionResult> ExecuteAsync();

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            // Subclasses override Dispose(bool) to release their resources; suppressing
            // finalization then skips any finalizer run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static TerminalTransaction Create(decimal amount, AggregatedOrder order, string receiptToRefundId)
        {
            // A null, empty or whitespace id such as " " falls through to a plain payment.
            if (!string.IsNullOrWhiteSpace(receiptToRefundId))
            {
                return new TerminalRefundPaymentTransaction(order, amount, receiptToRefundId);
            }

            return new TerminalPaymentTransaction(order, amount);
        }

        protected static ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.SoldatixBnplSettings BuildSoldatixBnplSettings()
        {
            // Missing settings default to empty strings, and the username and password are sent
            // with Basic authentication.
            return new ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.SoldatixBnplSettings(
                Cashier.GetSetting("CentralServiceUrl", ""),
                new ClientAuthentication
                {
                    AuthenticationType = AuthenticationType.Basic,
                    Username = Cashier.GetSetting("CentralServiceUsername", ""),
                    Password = Cashier.GetSetting("CentralServicePassword", "")
                });
        }
    }
}
