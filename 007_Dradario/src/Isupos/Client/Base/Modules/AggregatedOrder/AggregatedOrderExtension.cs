/*
 * Extension helpers for server aggregated orders: one builds a lock record from an order's Guid
 * and update token, the other rewrites each article's quantity and VAT rate in place and returns
 * the same order instance.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder
{
    public static class AggregatedOrderExtension
    {
        public static Data.WebAPI.AggregatedOrders.AggregatedOrderLock ToOrderLock(this Data.WebAPI.AggregatedOrders.AggregatedOrder me)        
        {
            return new Data.WebAPI.AggregatedOrders.AggregatedOrderLock{Id = me.Guid, UpdateToken = me.UpdateToken};
        }

        public static Data.WebAPI.AggregatedOrders.AggregatedOrder HandleDecimals(this Data.WebAPI.AggregatedOrders.AggregatedOrder me)
        {
            // A null order or null article list is returned as is, with nothing changed.
            if (me != null && me.AggregatedOrderArticles != null)
            {
                foreach (Data.WebAPI.AggregatedOrders.AggregatedOrderArticle e in me.AggregatedOrderArticles)
                {
                    // Dividing by one leaves the value equal but strips trailing zeros from the
                    // decimal's scale; for example, 2.500 becomes 2.5.
                    e.Quantity = e.Quantity / 1.0000000000000000000000000000m;
                    e.VatRate = e.VatRate / 1.0000000000000000000000000000m;
                }
            }
            return me;
        }
    }
}
