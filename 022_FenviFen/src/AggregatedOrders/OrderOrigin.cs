namespace FenviFen.AggregatedOrders
{
    /// <summary>
    /// Where the rows of a shared table order were ordered.
    /// </summary>
    public enum OrderOrigin
    {
        ServeitBackend = 0,
        KioskOrder = 1,
        LiquorMenu = 2,
        MobileApp = 3,
        PreOrder = 4,
        Online = 5,
        Reservation = 6,
        Subscription = 7,
        FormMeny = 8
    }
}
