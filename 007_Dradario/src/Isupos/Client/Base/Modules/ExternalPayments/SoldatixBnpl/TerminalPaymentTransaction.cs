/*
 * Creates a pay-later payment through the connector, then asks for its state every PollInterval,
 * up to MaxPolls times, and turns the booked payment into a result. ExecuteAsync keeps the running
 * task in TransactionExecutionTask before returning it as the typed task. Failed and Result are
 * also used by the refund transaction, so payments and refunds share one result shape.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dradario.Isupos.Client.Base.Data.Receipt;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl
{
    using AggregatedOrder = Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders.AggregatedOrder;

    /// <summary>
    /// A pay-later purchase for a parked order: asks the service for the payment (the customer
    /// applies through its QR code or link) and follows the booked payment until it is done or
    /// cancelled, or until the wait runs out (the payment then stays pending on the parked order).
    /// </summary>
    public class TerminalPaymentTransaction : TerminalTransaction
    {
        /// <summary>Time between status questions, and how many are asked at most.</summary>
        public static TimeSpan PollInterval { get; set; } = TimeSpan.FromSeconds(2);
        /// <summary>
        /// With the defaults, 150 polls at 2 seconds give about five minutes of waiting before the
        /// last check, plus the time each request takes.
        /// </summary>
        public static int MaxPolls { get; set; } = 150;

        private readonly AggregatedOrder _order;
        private readonly decimal _amount;

        public TerminalPaymentTransaction(AggregatedOrder order, decimal amount)
        {
            _order = order;
            _amount = amount;
        }

        public override Task<BnplTransactionResult> ExecuteAsync()
        {
            // The cast holds because the task just stored is the Task<BnplTransactionResult> that
            // Run returned.
            TransactionExecutionTask = Run();
            return (Task<BnplTransactionResult>)TransactionExecutionTask;
        }

        private async Task<BnplTransactionResult> Run()
        {
            var connector = new SoldatixBnplConnector(BuildSoldatixBnplSettings());
            var created = await connector.CreatePayment(new CreatePaymentRequest(_order.Guid, _amount));
            // A null answer is still passed to Failed, which then reports "Error 0".
            if (created == null || !created.Success)
                return Failed(created);

            for (int i = 0; i < MaxPolls; i++)
            {
                var details = await connector.GetPayment(created.BookedPaymentId);
                // Only Done or Cancelled end the loop early; an unsuccessful answer, a missing
                // booked payment or any other state counts as not yet settled and is asked again.
                // A cancelled payment still returns with Success true, so callers tell it apart by
                // PaymentResult.State.
                if (details != null && details.Success && details.BookedPayment != null
                    && (details.BookedPayment.State == BookedPayment.States.Done || details.BookedPayment.State == BookedPayment.States.Cancelled))
                    return Result(details.BookedPayment, TransactionType.Payment, null);
                await Task.Delay(PollInterval);
            }

            // After the last poll one more query decides: a booked payment in any state, a pending
            // one included, is returned as a successful result, and only a missing booked payment
            // becomes Failed.
            var last = await connector.GetPayment(created.BookedPaymentId);
            return last?.BookedPayment != null ? Result(last.BookedPayment, TransactionType.Payment, null) : Failed(last);
        }

        /// <summary>
        /// Joins the ExtraInformation texts with spaces when there are any, so ["Declined",
        /// "Limit"] gives "Declined Limit"; otherwise it gives "Error " plus ErrorCode, or 0 when
        /// there is no response.
        /// </summary>
        internal static BnplTransactionResult Failed(BaseResponse response)
        {
            return new BnplTransactionResult
            {
                Success = false,
                Error = response?.ExtraInformation != null && response.ExtraInformation.Any()
                    ? string.Join(" ", response.ExtraInformation)
                    : "Error " + (response?.ErrorCode ?? 0)
            };
        }

        /// <summary>
        /// Copies the booked payment into a payment entry, with PaidTime taken from ModifiedTime;
        /// receiptId is null for payments and is the refunded receipt's id for refunds.
        /// </summary>
        internal static BnplTransactionResult Result(BookedPayment booked, TransactionType type, string receiptId)
        {
            return new BnplTransactionResult
            {
                Success = true,
                PaymentResult = new BnplPaymentResult
                {
                    State = booked.State,
                    Payment = new SoldatixBnplPaymentEntry
                    {
                        BookedPaymentId = booked.Id,
                        Amount = booked.Amount,
                        AggregatedOrderId = booked.AggregatedOrderId,
                        OrderReference = booked.OrderReference,
                        CurrencyCode = booked.CurrencyCode,
                        PaidTime = booked.ModifiedTime,
                        TransType = type,
                        ReceiptId = receiptId
                    }
                }
            };
        }
    }
}
