/*
 * Invoice kind: Notset is 0, Creditinvoice 1 and Invoice 2.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Invoices
{
    public enum InvoiceType
    {
        Notset = 0,
        Creditinvoice,
        Invoice
    }
}
