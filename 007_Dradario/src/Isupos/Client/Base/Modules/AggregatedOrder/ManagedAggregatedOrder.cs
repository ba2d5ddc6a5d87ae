/*
 * Wraps one order together with a change state that is set when a refetched copy is compared with
 * the held one.
 */
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using log4net;
using System;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder
{
    public class ManagedAggregatedOrder
    {
        public OrderState State { get; set; }
        public Data.WebAPI.AggregatedOrders.AggregatedOrder Order { get; set; }

        public void Reset()
        {
            State = OrderState.Deleted;
        }

        public bool Update(Data.WebAPI.AggregatedOrders.AggregatedOrder newOrder)
        {
            // Both copies must share a Guid, otherwise this throws.
            if (newOrder.Guid != Order.Guid)
                throw new Exception("We are not the same!");

            // A new update token alone marks the order Changed; different booked payments also
            // mark it Changed and flag the new copy.
            State = Order.UpdateToken != newOrder.UpdateToken ? OrderState.Changed : OrderState.Unchanged;

            if (!Order.HasSameBookedPayments(newOrder.GetBookedPayments()))
            {
                newOrder.SetBookedPaymentsChanged();
                State = OrderState.Changed;
            }

            // The new copy replaces the old one even when nothing changed.
            Order = newOrder;
            
            return State == OrderState.Changed;
        }
    }
}
