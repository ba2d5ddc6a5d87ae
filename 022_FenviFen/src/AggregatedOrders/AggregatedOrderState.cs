namespace FenviFen.AggregatedOrders
{
    /// <summary>
    /// State of a shared table order; only InProgress counts as locked.
    /// </summary>
    public enum AggregatedOrderState
    {
        Idle = 0,
        Active = 1,
        InProgress = 2
    }
}
