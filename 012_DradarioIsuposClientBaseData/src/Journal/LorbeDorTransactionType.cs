/*
 * LorbeDor journal transaction kinds: cash sale is zero, credit sale one.
 */
namespace Dradario.Isupos.Client.Base.Data.Journal
{
    public enum LorbeDorTransactionType
    {
        CashSale,
        CreditSale
    }
}
