/*
 * Immutable outcome of a Vipps terminal transaction: why it ended, the payment status and, where
 * one exists, the payment entry. Terminal reads CancellationReason and Payment from it.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;


namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
    public class PaymentTransactionResult
    {
        public PaymentTransactionResult(CancelationReason cancellationReason, VippsPaymentStatus paymentStatus, VippsPaymentEntry payment)
        {
            CancellationReason = cancellationReason;
            PaymentStatus = paymentStatus;
            Payment = payment;
        }
        /// <summary>
        /// Use this constructor when there is no payment entry; Payment is then null, so readers
        /// must null-check it.
        /// </summary>
        public PaymentTransactionResult(CancelationReason cancellationReason, VippsPaymentStatus paymentStatus)
        {
            CancellationReason = cancellationReason;
            PaymentStatus = paymentStatus;
            Payment = null;
        }

        public CancelationReason CancellationReason { get; }
        public VippsPaymentStatus PaymentStatus { get; }
        public VippsPaymentEntry Payment { get; }
    }
}
