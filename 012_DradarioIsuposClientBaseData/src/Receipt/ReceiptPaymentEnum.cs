/*
 * Payment methods numbered implicitly from zero; Own0 to Own3 are four generic slots, and
 * reordering shifts every later value.
 */
namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    public enum ReceiptPaymentEnum
    {
        Cash,
        Check,
        Coupon,
        CreditCard,
        ExternalGiftCard,
        InternalGiftCard,
        Exchange,
        Rounding,
        Prepay,
        ValueCard,
        Own0,
        Own1,
        Own2,
        Own3,
        Klarna,
        CashRefundSlip
    }
}
