namespace FenviFen.TicketOrder
{
    public enum TicketOrderState
    {
        /// <summary>
        /// NEW is zero, the value of an unset state field.
        /// </summary>
        NEW = 0,
        STARTED = 1,
        READY_FOR_PICKUP = 2,
        COMPLETED = 3,
        CLOSED = 4,
        CANCELLED = 5,
        EXPIRED = 6
    }
}
