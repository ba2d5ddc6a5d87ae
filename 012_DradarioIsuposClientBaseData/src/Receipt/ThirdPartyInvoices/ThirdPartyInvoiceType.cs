/*
 * Third-party invoice kinds; Invoice is zero, the default.
 */
namespace Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices
{
    public enum ThirdPartyInvoiceType
    {
        Invoice,
        Order,
        VismaEekonomi,
        PayexAktivera
    }
}
