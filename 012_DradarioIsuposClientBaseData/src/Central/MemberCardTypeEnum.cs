/*
 * Member card kinds numbered implicitly from zero; reordering shifts every later value.
 */
namespace Dradario.Isupos.Client.Base.Data.Central
{
    public enum MemberCardTypeEnum : int
    {
        Debit,
        Gift,
        Value,
        Prepay,
        Member,
        AllTypes,
        CashRefundSlip
    }
}
