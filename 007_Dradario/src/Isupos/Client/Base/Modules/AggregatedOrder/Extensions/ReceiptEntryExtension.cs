/*
 * Finds the distinct pairs of order number and origin among an aggregated order's articles,
 * skipping articles with a null origin. For each ServeIt pair, it records the number on the
 * receipt entry and loads that order into a new ExtOrderData. The method returns that cache so
 * that each article line can be filled in afterwards.
 */
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using FenviFen.AggregatedOrders;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder.Extensions
{
    public static class ReceiptEntryExtension
    {
        public static ExtOrderData AddExtOrderRefs(this ReceiptEntry me, Data.WebAPI.AggregatedOrders.AggregatedOrder order)
        {
            var retVal = new ExtOrderData();
            // Distinct on the anonymous type compares both fields, so one number with two origins
            // gives two pairs.
            var orderItems = order.AggregatedOrderArticles.Where(e => e.Origin != null)
                .Select(o => new
                {
                    Id = o.OrderNumber,
                    o.Origin
                }).Distinct();

            foreach (var item in orderItems)
            {
                switch (item.Origin)
                {
                    case OrderOrigin.ServeitBackend:
                        if (me.CentralOrderV2IdList == null)
                        {
                            me.CentralOrderV2IdList = new System.Collections.Generic.List<string>();
                        }

                        // The list is appended to, never cleared, so calling this twice on one
                        // entry adds the ids again. The id stays in the list even when its order
                        // fails to load.
                        me.CentralOrderV2IdList.Add(item.Id);
                        retVal.AddServeIt(item.Id);

                        break;
                }
            }

            return retVal;
        }
    }
}
