namespace FenviFen.BookingOrder
{
    /// <summary>
    /// State of a booking order. The booking manager names a cancelled booking Cancelled and a
    /// completed one Closed; these are CANCELLED and COMPLETED of the booking list.
    /// </summary>
    public enum BookingOrderState
    {
        NEW = 0,
        PENDING_CONFIRMATION = 1,
        CONFIRMED = 2,
        COMPLETED = 3,
        CANCELLED = 4,

        Closed = COMPLETED,
        Cancelled = CANCELLED
    }
}
