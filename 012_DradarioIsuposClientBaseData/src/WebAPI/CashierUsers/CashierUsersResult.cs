/*
 * Paged result of cashier users; the constructor sets list and ExtraInformation to empty lists so
 * neither starts as null.
 */
using System.Collections.Generic;
using ralveRex.Lib.Std.Data.ApiModels;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers
{
    public class CashierUsersResult : PagedResult<CashierUserResult>
    {
        public CashierUsersResult()
        {
            list = new List<CashierUserResult>();
            ExtraInformation = new List<string>();
        }
    }
}
