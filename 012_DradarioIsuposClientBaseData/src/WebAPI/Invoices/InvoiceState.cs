/*
 * Invoice states; Cancelled is pinned to 3, so Paid follows as 4 and no member has 2.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Invoices
{
    public enum InvoiceState
    {
        Created,
        Saved,
        Cancelled=3,
        Paid
    }
}
