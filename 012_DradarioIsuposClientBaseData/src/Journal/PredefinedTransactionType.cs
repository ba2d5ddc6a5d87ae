/*
 * Journal transaction codes in the 11000 range: 11001 through 11014 in order, so CashSale is 11001
 * and Inventory 11014, then Other at 11999.
 */
namespace Dradario.Isupos.Client.Base.Data.Journal
{
    public enum PredefinedTransactionType
    {
        CashSale = 11001,
        CreditSale = 11002,
        Purchase = 11003,
        Payment = 11004,
        ReceivingPayment = 11005,
        ReturnPayment = 11006,
        CashDeclaration = 11007,
        CashDifference = 11008,
        Correction = 11009,
        OutPayment = 11010,
        InPayment = 11011,
        Exchange = 11012,
        ReturnProducts = 11013,
        Inventory = 11014,
        Other = 11999
    }
}
