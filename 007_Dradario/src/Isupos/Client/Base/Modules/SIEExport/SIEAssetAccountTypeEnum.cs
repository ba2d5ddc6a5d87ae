/*
 * Asset account kinds numbered 0 to 16. CreditCard and Invoice have no bookkeeping counterpart.
 * Only Klarna (15) and CashRefundSlip (16) share numbers with the matching
 * BookkeepingAccountType__phukkNo members.
 */
namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    public enum SIEAssetAccountTypeEnum
    {
        Cash = 0,
        Check = 1,
        Coupon = 2,
        CreditCard = 3,
        ExternalGiftCard = 4,
        InternalGiftCard = 5,
        Exchange = 6,
        Rounding = 7,
        Prepay = 8,
        ValueCard = 9,
        Own0 = 10,
        Own1 = 11,
        Own2 = 12,
        Own3 = 13,
        Invoice = 14,
        Klarna = 15,
        CashRefundSlip = 16
    };
}
