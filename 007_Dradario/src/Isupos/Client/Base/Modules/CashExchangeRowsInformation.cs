/*
 * Holds the accounted cash exchange items for a set of rows, keeping the list reference passed to
 * the constructor without copying it.
 */
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Modules.CashExchange;

namespace Dradario.Isupos.Client.Base.Modules
{
  class CashExchangeRowsInformation
  {
    public List<AccountedCashExchangeItem> AccountedCashExchangeItems;

    public CashExchangeRowsInformation(List<AccountedCashExchangeItem> accountedCashExchangeItems)
    {
      AccountedCashExchangeItems = accountedCashExchangeItems;
    }
  }
}
