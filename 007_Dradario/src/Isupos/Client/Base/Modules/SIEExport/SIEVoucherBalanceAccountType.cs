/*
 * Two balance account kinds: Vat is 0 and the default, and Net is 1.
 */
namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    public enum SIEVoucherBalanceAccountType
    {
        Vat = 0,
        Net = 1
    }
}
