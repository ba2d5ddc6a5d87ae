/*
 * Payment states of a Vipps order, with implicit values from 0 for CREATED to 6 for ERROR.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public enum AlvodorTransactionVippsOrderInfoPaymentStatus
    {
        CREATED,
        INITIATE,
        RESERVE,
        CAPTURE,
        REFUND,
        CANCEL,
        ERROR
    }
}
