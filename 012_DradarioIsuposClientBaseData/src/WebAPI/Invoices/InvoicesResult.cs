/*
 * Paged invoice result whose constructor starts list as an empty list.
 */
using System.Collections.Generic;
using ralveRex.Lib.Std.Data.ApiModels;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Invoices
{
    public class InvoicesResult : PagedResult<InvoiceResult>
    {
        public InvoicesResult()
        {
            list = new List<InvoiceResult>();
        }
    }
}
