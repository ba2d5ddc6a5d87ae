/*
 * Caches ServeIt order data by order id and loads each id through OrderV2Manager at most once. If
 * a load throws, the error is logged and no entry is added, so a later call with the same id tries
 * the load again.
 */
using System;
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Order.v2;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder.Extensions
{
    public class ExtOrderData
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public Dictionary<string,Data.Order.v2.OrderData> ServeItOrders { get; set; } = new Dictionary<string, Data.Order.v2.OrderData>();

        public void AddServeIt(string id)
        {
            // A duplicate id is skipped without reloading. A null id makes ContainsKey throw, and
            // that throw happens outside the try.
            if (!ServeItOrders.ContainsKey(id))
            {
                try
                {
                    var loadServeITOrderData = new OrderV2Manager().LoadServeITOrderData(id, false);
                    ServeItOrders.Add(id, loadServeITOrderData);
                }
                catch (Exception e)
                {
                    log.Fatal(e);
                }
            }
        }
    }
}
