namespace FenviFen.Order
{
    /// <summary>
    /// Status of an order. The order screens name the same statuses in two ways (OrderEntry:
    /// Offer, StartedWork, ...; ServiceOrderEntry: Saved, Started, ...; the Apps orders and the
    /// voucher printer: COMPLETED, Delivered, Ready); the second names share the values of the
    /// first, as their shown texts ("Sparad", "Påbörjad", "Väntar svar", "Vilande", "Makulerad",
    /// "Levererad", "Klar för leverans") tell.
    /// </summary>
    public enum OrderStatus
    {
        New = 0,
        Offer = 1,
        StartedWork = 2,
        StartedWaitingForAnswer = 3,
        ReadyForDelivery = 4,
        Completed = 5,
        Closed = 6,
        Timeout = 7,
        Deleted = 8,
        Confirmed = 9,
        Shipped = 10,

        Saved = Offer,
        Started = StartedWork,
        WaitingOnAnswer = StartedWaitingForAnswer,
        Dormant = Timeout,
        Scrapped = Deleted,
        COMPLETED = Completed,
        Delivered = Completed,
        Ready = ReadyForDelivery
    }
}
