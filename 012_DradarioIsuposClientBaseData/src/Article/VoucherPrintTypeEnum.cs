/*
 * Voucher print modes: collected, single or unique; Collected is zero, the default.
 */
namespace Dradario.Isupos.Client.Base.Data.Article
{
    public enum VoucherPrintTypeEnum
    {
        Collected = 0,
        Single = 1,
        Unique = 2
    }
}
