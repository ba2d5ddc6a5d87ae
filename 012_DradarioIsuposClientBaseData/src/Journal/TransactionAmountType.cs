/*
 * Marks a transaction amount as debit, zero, or credit, one.
 */
namespace Dradario.Isupos.Client.Base.Data.Journal
{
    public enum TransactionAmountType
    {
        Debit,
        Credit
    }
}
