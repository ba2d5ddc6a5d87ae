/*
 * Sends one refund request for a receipt of the parked order, then reads back the booked payment
 * it created once, with no polling. A null or unsuccessful answer at either step becomes a failed
 * result through the payment transaction's Failed.
 */
using System.Threading.Tasks;
using Dradario.Isupos.Client.Base.Data.Receipt;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl
{
    using AggregatedOrder = Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders.AggregatedOrder;

    /// <summary>
    /// A pay-later refund of an earlier receipt for a parked order: sends the refund (a positive
    /// amount) and returns the booked refund as the service holds it afterwards.
    /// </summary>
    public class TerminalRefundPaymentTransaction : TerminalTransaction
    {
        private readonly AggregatedOrder _order;
        private readonly decimal _amount;
        private readonly string _receiptToRefundId;

        public TerminalRefundPaymentTransaction(AggregatedOrder order, decimal amount, string receiptToRefundId)
        {
            _order = order;
            _amount = amount;
            _receiptToRefundId = receiptToRefundId;
        }

        public override Task<BnplTransactionResult> ExecuteAsync()
        {
            TransactionExecutionTask = Run();
            return (Task<BnplTransactionResult>)TransactionExecutionTask;
        }

        private async Task<BnplTransactionResult> Run()
        {
            var connector = new SoldatixBnplConnector(BuildSoldatixBnplSettings());
            // The refund is tied to the earlier receipt by its id, and the same id is later stored
            // on the resulting entry.
            var refund = await connector.RefundPayment(new RefundPaymentRequest(_order.Guid, _receiptToRefundId, _amount));
            if (refund == null || !refund.Success)
                return TerminalPaymentTransaction.Failed(refund);

            // The read-back uses the BookedPaymentId from the refund answer, so the result shows
            // the refund as the service booked it rather than the requested amount.
            var details = await connector.GetPayment(refund.BookedPaymentId);
            if (details == null || !details.Success || details.BookedPayment == null)
                return TerminalPaymentTransaction.Failed(details);
            // Marked as a Refund and carrying the refunded receipt's id, where the payment path
            // passes null.
            return TerminalPaymentTransaction.Result(details.BookedPayment, TransactionType.Refund, _receiptToRefundId);
        }
    }
}
