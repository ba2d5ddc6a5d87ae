/*
 * Base for a cash movement holding date, amount, entry id, accounted flag, legal entity and entry
 * type, and converting to and from the CashExchangeEntry data record. MapFromCashExchangeEntry
 * selects the unaccounted subclass that matches the entry type, then replaces the
 * constructor-captured legal with the entry's own. MapToCashExchangeEntry copies every field back
 * into a new entry. Whether an item counts as accounted is fixed by which subclass constructed it.
 */
using Dradario.Isupos.Client.Base.Data.CashExchange;
using System;

namespace Dradario.Isupos.Client.Base.Modules.CashExchange
{
    public abstract class CashExchangeItem
    {
        protected Data.CashExchange.CashExchangeEntry.CashExchangeEntryType _type;
        protected readonly int _entryId;
        protected string _legal;

        protected CashExchangeItem(DateTime dateOfTransactionUtc, decimal amount, int entryId, bool accounted, Data.CashExchange.CashExchangeEntry.CashExchangeEntryType type)
        {
            DateOfTransactionUtc = dateOfTransactionUtc;
            Amount = amount;
            _accounted = accounted;
            _entryId = entryId;
            // The legal entity is taken from the current cashier state when the item is built;
            // items loaded from a stored entry then take the entry's legal.
            _legal = Cashier.CurrentLegal;
            _type = type;
        }

        public DateTime DateOfTransactionUtc { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Set only by the constructor from the subclass chain; it becomes Accounted on the mapped
        /// entry.
        /// </summary>
        protected bool _accounted { get;  set; }

        public static CashExchangeItem MapFromCashExchangeEntry(CashExchangeEntry entry)
        {
            // Only unaccounted entries are mapped; an accounted entry of any type reaches the
            // exception. Example: a CashOut entry with Accounted false becomes an
            // UnaccountedCashExchangeOutItem with the entry's DatastoreId as entry id.
            if (entry.Type == CashExchangeEntry.CashExchangeEntryType.CashIn && !entry.Accounted)
                
                return WithLegal(new UnaccountedCashExchangeInItem(entry.DateOfTransactionUtc, entry.Amount, entry.DatastoreId), entry.Legal);
            if (entry.Type == CashExchangeEntry.CashExchangeEntryType.CashOut && !entry.Accounted)
                return WithLegal(new UnaccountedCashExchangeOutItem(entry.DateOfTransactionUtc, entry.Amount, entry.DatastoreId), entry.Legal);
            if (entry.Type == CashExchangeEntry.CashExchangeEntryType.CashToFloat && !entry.Accounted)
                return WithLegal(new UnaccountedCashExchangeCashToFloatItem(entry.DateOfTransactionUtc, entry.Amount, entry.DatastoreId), entry.Legal);
            throw new NotImplementedException(string.Format("Missing implementation for type {0} with accounted set to {1}", entry.Type, entry.Accounted));
        }

        /// <summary>
        /// Replaces the legal captured from Cashier.CurrentLegal in the constructor and returns the
        /// same instance, so it can wrap a constructor call in one expression.
        /// </summary>
        protected static T WithLegal<T>(T item, string legal) where T : CashExchangeItem
        {
            item._legal = legal;
            return item;
        }

        /// <summary>
        /// For an unaccounted entry, mapping in and back out keeps type, amount, date, id, legal
        /// and the accounted flag.
        /// </summary>
        public CashExchangeEntry MapToCashExchangeEntry()
        {
            return new CashExchangeEntry
            {
                Accounted = _accounted,
                Amount = Amount,
                DateOfTransactionUtc = DateOfTransactionUtc,
                DatastoreId = _entryId,
                Legal = _legal,
                Type = _type
            };
        }
    }
}
