/*
 * Defines the reconciled forms of a cash exchange item, one class per entry type: cash-to-float,
 * cash-out and cash-in. The abstract base passes accounted true to CashExchangeItem, so
 * MapToCashExchangeEntry writes Accounted as true for all of them. Each concrete class has two
 * constructors: one without an entry id, which passes 0, and one taking an existing id. The
 * AccountingDone overrides on the unaccounted classes build these classes.
 */
using Dradario.Isupos.Client.Base.Data.CashExchange;
using System;

namespace Dradario.Isupos.Client.Base.Modules.CashExchange
{
    public abstract class AccountedCashExchangeItem : CashExchangeItem
    {
        /// <summary>
        /// Fixes the accounted flag to true; subclasses choose only the entry type.
        /// </summary>
        protected AccountedCashExchangeItem(DateTime dateOfTransactionUtc, decimal amount, int entryId, Data.CashExchange.CashExchangeEntry.CashExchangeEntryType type)
            : base (dateOfTransactionUtc, amount, entryId, true, type)
        {
        }
    }

    public class AccountedCashExchangeCashToFloatItem : AccountedCashExchangeItem
    {
        /// <summary>
        /// Passes entry id 0. The legal is taken from Cashier.CurrentLegal unless WithLegal
        /// replaces it afterwards.
        /// </summary>
        public AccountedCashExchangeCashToFloatItem(DateTime dateOfTransactionUtc, decimal amount)
            : base(dateOfTransactionUtc, amount, 0, CashExchangeEntry.CashExchangeEntryType.CashToFloat)
        {
        }

        public AccountedCashExchangeCashToFloatItem(DateTime dateOfTransactionUtc, decimal amount, int entryId)
            : base(dateOfTransactionUtc, amount, entryId, CashExchangeEntry.CashExchangeEntryType.CashToFloat)
        {
        }
    }

    public class AccountedCashExchangeOutItem : AccountedCashExchangeItem
    {
        public AccountedCashExchangeOutItem(DateTime dateOfTransactionUtc, decimal amount)
            : base(dateOfTransactionUtc, amount, 0, CashExchangeEntry.CashExchangeEntryType.CashOut)
        {
        }

        public AccountedCashExchangeOutItem(DateTime dateOfTransactionUtc, decimal amount, int entryId)
            : base(dateOfTransactionUtc, amount, entryId, CashExchangeEntry.CashExchangeEntryType.CashOut)
        {
        }
    }

    public class AccountedCashExchangeInItem : AccountedCashExchangeItem
    {
        public AccountedCashExchangeInItem(DateTime dateOfTransactionUtc, decimal amount)
            : base(dateOfTransactionUtc, amount, 0, CashExchangeEntry.CashExchangeEntryType.CashIn)
        {
        }

        public AccountedCashExchangeInItem(DateTime dateOfTransactionUtc, decimal amount, int entryId)
            : base(dateOfTransactionUtc, amount, entryId, CashExchangeEntry.CashExchangeEntryType.CashIn)
        {
        }
    }
}
