/*
 * Direction of an amount: SetAmount picks Credit for negatives, Debit otherwise.
 */
namespace Dradario.Isupos.Fortnox.EndOfDay
{
    public enum AccountType
    {
        Debit,
        Credit
    }
}
