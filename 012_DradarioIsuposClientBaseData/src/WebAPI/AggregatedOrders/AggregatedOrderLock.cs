using ralveRex.Lib.Std.Data.ApiModels;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders
{
    /// <summary>
    /// A lock on an aggregated order: the order's id and the update token the server gave when
    /// it was locked. Updates, unlocks and deletes are sent with it.
    /// </summary>
    public class AggregatedOrderLock
    {
        public string Id { get; set; }
        public string UpdateToken { get; set; }

        /// <summary>
        /// The body of a lock request, naming who takes the lock.
        /// </summary>
        public AggregatedOrderLockRequest ToLockRequest(string lockedBy)
        {
            return new AggregatedOrderLockRequest { Id = Id, UpdateToken = UpdateToken, LockedBy = lockedBy };
        }

        /// <summary>
        /// Puts this lock's token on the order, so the server accepts the update from the holder of
        /// the lock, and names who updated it.
        /// </summary>
        public AggregatedOrder ToAggregatedOrder(string lockedBy, AggregatedOrder order)
        {
            order.UpdateToken = UpdateToken;
            order.LockedBy = lockedBy;
            order.LastUpdatedBy = lockedBy;
            return order;
        }
    }

    public class AggregatedOrderLockRequest
    {
        public string Id { get; set; }
        public string UpdateToken { get; set; }
        public string LockedBy { get; set; }
    }

    /// <summary>
    /// Answer to a lock: the order's id and the new update token.
    /// </summary>
    public class AggregatedOrderLockResult : Result
    {
        public string Id { get; set; }
        public string UpdateToken { get; set; }
    }

    public class AggregatedOrderDeleteResult : Result
    {
    }

    public class AggregatedOrderResult : Result
    {
        public AggregatedOrder AggregatedOrder { get; set; }
    }

    public class AggregatedOrdersResult : PagedResult<AggregatedOrderResult>
    {
    }
}
