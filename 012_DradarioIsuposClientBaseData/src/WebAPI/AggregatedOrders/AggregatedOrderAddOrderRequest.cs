/*
 * Request naming an aggregated order by id and update token, plus the origin and number of the
 * order to add.
 */
using FenviFen.AggregatedOrders;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders
{
    public class AggregatedOrderAddOrderRequest
    {
        public string AggregatedOrderId { get; set; }
        public string UpdateToken { get; set; }
        public OrderOrigin OrderOrigin { get; set; }
        public string OrderNumber { get; set; }
    }
}
