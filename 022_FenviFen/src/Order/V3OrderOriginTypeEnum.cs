namespace FenviFen.Order
{
    /// <summary>
    /// Which kind of central order a receipt row or order came from. The receipt mapper names the
    /// kinds BOOKING_ORDER, TICKET, ORDER and SERVICE_ORDER; the order managers name the same kinds
    /// BookingOrder, POSTicket, AppsOrder (rows of OrderEntry) and ServiceOrder.
    /// </summary>
    public enum V3OrderOriginTypeEnum
    {
        BOOKING_ORDER = 0,
        TICKET = 1,
        ORDER = 2,
        SERVICE_ORDER = 3,

        BookingOrder = BOOKING_ORDER,
        POSTicket = TICKET,
        AppsOrder = ORDER,
        ServiceOrder = SERVICE_ORDER
    }
}
