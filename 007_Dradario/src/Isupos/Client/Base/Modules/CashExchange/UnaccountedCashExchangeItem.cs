/*
 * Defines the unreconciled forms of a cash exchange item, one class per entry type, each passing
 * accounted false to the base. MapFromCashExchangeEntry creates these from stored entries. A
 * caller moves an item to its reconciled form by using the object that AccountingDone returns,
 * because an instance's accounted flag never changes after construction. Each override builds the
 * accounted class of the same entry type from this item's date, amount and entry id. It then
 * copies this item's legal across with WithLegal.
 */
using Dradario.Isupos.Client.Base.Data.CashExchange;
using System;

namespace Dradario.Isupos.Client.Base.Modules.CashExchange
{
    /// <summary>
    /// Unreconciled state; AccountingDone returns the reconciled counterpart with the same date,
    /// amount, entry id and legal, and leaves this instance unchanged.
    /// </summary>
    public abstract class UnaccountedCashExchangeItem : CashExchangeItem
    {
        /// <summary>
        /// The pairs are CashToFloat to AccountedCashExchangeCashToFloatItem, CashOut to
        /// AccountedCashExchangeOutItem, and CashIn to AccountedCashExchangeInItem.
        /// </summary>
        public abstract AccountedCashExchangeItem AccountingDone();

        protected UnaccountedCashExchangeItem(DateTime dateOfTransactionUtc, decimal amount, int entryId, Data.CashExchange.CashExchangeEntry.CashExchangeEntryType type)
            : base(dateOfTransactionUtc, amount, entryId, false, type)
        {
        }
    }

    public class UnaccountedCashExchangeCashToFloatItem : UnaccountedCashExchangeItem
    {
        /// <summary>
        /// Passes entry id 0; MapFromCashExchangeEntry uses the three-argument overload to keep a
        /// stored id.
        /// </summary>
        public UnaccountedCashExchangeCashToFloatItem(DateTime dateOfTransactionUtc, decimal amount)
            : base(dateOfTransactionUtc, amount, 0, CashExchangeEntry.CashExchangeEntryType.CashToFloat)
        {
        }

        public UnaccountedCashExchangeCashToFloatItem(DateTime dateOfTransactionUtc, decimal amount, int entryId)
            : base(dateOfTransactionUtc, amount, entryId, CashExchangeEntry.CashExchangeEntryType.CashToFloat)
        {
        }

        public override AccountedCashExchangeItem AccountingDone()
        {
            // The new item's constructor first takes Cashier.CurrentLegal. WithLegal then replaces
            // it with this item's legal, so the legal is unchanged even if the current legal has
            // changed since this item was built.
            return WithLegal(new AccountedCashExchangeCashToFloatItem(DateOfTransactionUtc, Amount, _entryId), _legal);
        }
    }

    public class UnaccountedCashExchangeOutItem : UnaccountedCashExchangeItem
    {
        public UnaccountedCashExchangeOutItem(DateTime dateOfTransactionUtc, decimal amount)
            : base(dateOfTransactionUtc, amount, 0, CashExchangeEntry.CashExchangeEntryType.CashOut)
        {
        }

        public UnaccountedCashExchangeOutItem(DateTime dateOfTransactionUtc, decimal amount, int entryId)
            : base(dateOfTransactionUtc, amount, entryId, CashExchangeEntry.CashExchangeEntryType.CashOut)
        {
        }

        public override AccountedCashExchangeItem AccountingDone()
        {
            return WithLegal(new AccountedCashExchangeOutItem(DateOfTransactionUtc, Amount, _entryId), _legal);
        }
    }

    public class UnaccountedCashExchangeInItem : UnaccountedCashExchangeItem
    {
        public UnaccountedCashExchangeInItem(DateTime dateOfTransactionUtc, decimal amount)
            : base(dateOfTransactionUtc, amount, 0, CashExchangeEntry.CashExchangeEntryType.CashIn)
        {
        }

        public UnaccountedCashExchangeInItem(DateTime dateOfTransactionUtc, decimal amount, int entryId)
            : base(dateOfTransactionUtc, amount, entryId, CashExchangeEntry.CashExchangeEntryType.CashIn)
        {
        }

        public override AccountedCashExchangeItem AccountingDone()
        {
            return WithLegal(new AccountedCashExchangeInItem(DateOfTransactionUtc, Amount, _entryId), _legal);
        }
    }
}
