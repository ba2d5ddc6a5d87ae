namespace FenviFen.Order
{
    /// <summary>
    /// NotSet is zero, so a default or unassigned order type reads as NotSet rather than Express.
    /// </summary>
    public enum OrderType
    {
        NotSet = 0,
        Express = 1,
        Normal = 2,
        Booking = 3,
        Delivery = 4,
        Pickup = 5,
        Shipping = 6,
        TakeAway = 7,
        ExternalOrder = 8,
        // Shown as "Bokning" (booking) in the service order list.
        WorkOrder = Booking
    }
}
