/*
 * Result wrapping one invoice together with a separate Id.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Invoices
{
    public class InvoiceResult : Result
    {
        public Invoice Invoice { get; set; }
        public string Id { get; set; }
    }
}
