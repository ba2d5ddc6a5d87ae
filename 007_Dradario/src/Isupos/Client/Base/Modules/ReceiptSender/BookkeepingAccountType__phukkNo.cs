/*
 * Explicit values 0 to 16 fix each account's number. The names echo SIEAssetAccountTypeEnum, but
 * the numbers differ: for example, PaymentCash is 2 where Cash is 0. So a cast between the two
 * enums does not match members by name.
 */
namespace Dradario.Isupos.Client.Base.Modules.ReceiptSender
{
    public enum BookkeepingAccountType__phukkNo
    {
        Rounding = 0,
        SalesAccount = 1,
        PaymentCash = 2,
        PaymentCheck = 3,
        PaymentCoupon = 4,
        PaymentExternalGiftCard = 5,
        PaymentInternalGiftCard = 6,
        PaymentExchange = 7,
        PaymentRounding = 8,
        PaymentPrepay = 9,
        PaymentValueCard = 10,
        PaymentOwn0 = 11,
        PaymentOwn1 = 12,
        PaymentOwn2 = 13,
        PaymentOwn3 = 14,
        PaymentKlarna = 15,
        PaymentCashRefundSlip = 16
    }
}
