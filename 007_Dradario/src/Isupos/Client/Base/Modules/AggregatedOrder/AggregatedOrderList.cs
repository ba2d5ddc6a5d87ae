/*
 * Keeps a list of wrapped aggregated orders matched by Guid and reports through HasChanges whether
 * the last sync altered anything. SyncRange first resets every entry, then upserts each incoming
 * order and finally drops entries in the Deleted state. An upsert updates a matching entry or adds
 * a new one in the New state. The list's own methods take a shared lock, but SyncRange's steps
 * each lock separately rather than as one unit.
 */
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder
{
    public class AggregatedOrderList : List<ManagedAggregatedOrder>
    {
        /// <summary>
        /// Lock object shared by Upsert, ResetAll, RemoveDeleted and ToList.
        /// </summary>
        object DavyJonesLocker = new object();

        public bool HasChanges { get; private set; }

        public void Upsert(Data.WebAPI.AggregatedOrders.AggregatedOrder order)
        {
            lock (DavyJonesLocker)
            {
                // Only the first entry with the same Guid is considered.
                var orginalOrder = this.FirstOrDefault(e => e.Order.Guid == order.Guid);
                if (orginalOrder != null)
                {
                    // The flag is raised only when the wrapped order's Update reports a change.
                    if (orginalOrder.Update(order))
                    {
                        HasChanges = true;
                    }
                }
                else
                {
                    this.Add(new ManagedAggregatedOrder
                    {
                        Order = order,
                        State = OrderState.New
                    });
                    HasChanges = true;
                }
            }
        }

        public void ResetAll()
        {
            lock (DavyJonesLocker)
            {
                foreach (var ord in this)
                {
                    ord.Reset();
                }
                // Clearing the flag here means a following SyncRange reports only the changes made
                // during that pass.
                HasChanges = false;
            }
        }

        public void RemoveDeleted()
        {
            lock (DavyJonesLocker)
            {
                // RemoveAll returns the number removed, so the flag is set only when at least one
                // entry went away.
                if (this.RemoveAll(e => e.State == OrderState.Deleted) > 0)
                {
                    HasChanges = true;
                }
            }
        }


        /// <summary>
        /// Syncrhonizes the order list with the given list
        /// </summary>
        /// <param name="range"></param>
        public void SyncRange(ICollection<Data.WebAPI.AggregatedOrders.AggregatedOrder> range)
        {
            // The order matters: resetting first lets RemoveDeleted act on the states left after
            // the incoming orders have been applied.
            ResetAll();

            foreach (var ord in range)
            {
                Upsert(ord);
            }

            RemoveDeleted();
        }

        /// <summary>
        /// As an instance method, this takes precedence over LINQ's ToList extension, so calls on
        /// this type return the unwrapped orders, not the managed entries.
        /// </summary>
        public List<Data.WebAPI.AggregatedOrders.AggregatedOrder> ToList()
        {
            List<Data.WebAPI.AggregatedOrders.AggregatedOrder> lOrders = new List<Data.WebAPI.AggregatedOrders.AggregatedOrder>();

            lock (DavyJonesLocker)
            {
                foreach (ManagedAggregatedOrder o in this)
                {
                    lOrders.Add(o.Order);
                }
                return lOrders;
            }
        }

    }
}
