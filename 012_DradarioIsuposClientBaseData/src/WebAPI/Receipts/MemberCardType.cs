/*
 * Card kinds in a different order than MemberCardTypeEnum, so Value is 1 here but 2 there.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
public enum MemberCardType {
    Debit,
    Value,
    Gift,
    PrePay,
    Member,
    NotSet,
    CashRefundSlip
}
}
