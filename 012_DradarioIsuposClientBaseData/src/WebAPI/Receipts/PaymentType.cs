/*
 * Payment kinds numbered from zero in declaration order, so CashPayment is 1, Invoice 5 and Change
 * 7.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public enum PaymentType
    {
        NamedPayment,
        CashPayment,
        BankCardPayment,
        AppsCardPayment,
        AppsDebitCardPayment,
        Invoice,
        ExternalPayment,
        Change,
        Swish,
        ResursBank,
        SoldatixBNPL
    }
}
