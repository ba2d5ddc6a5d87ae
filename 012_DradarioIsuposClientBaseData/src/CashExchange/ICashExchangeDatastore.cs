/*
 * Cash exchange store adding one query on top of IDatastore: every entry not yet accounted for.
 */
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Common;


namespace Dradario.Isupos.Client.Base.Data.CashExchange
{
    public interface ICashExchangeDatastore : IDatastore<CashExchangeEntry>
    {
        List<CashExchangeEntry> GetAllUnaccounted();
    }
}
