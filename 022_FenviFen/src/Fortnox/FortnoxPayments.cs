/*
 * Enumerates payment kinds; Default has value zero, so an unassigned field of this type reads as
 * Default.
 */
namespace FenviFen.Fortnox {
    public enum FortnoxPayments {
        Default,
        Cash,
        Card,
        Valuecard,
        InternalGiftcard,
        ExternalGiftcard,
        Coupon,
        Prepay,
        Own,
        CashRefundSlip,
        Own2,
        Own3,
        Own4,
        Own5,
        Klarna
    }
}
