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
        Booking = 3
    }
}
