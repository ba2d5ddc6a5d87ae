namespace Dradario.Isupos.Client.Base.Data.Receipt.Order
{
    /// <summary>
    /// Implicit values starting at None = 0, so append new sources at the end.
    /// </summary>
    public enum ExternalOrderType {
        None,
        VismaAdmin,
        ServerIT,
        BookingOrder,
        TicketOrder,
        HubOrder,
        ServiceOrder,
        Nortic,
        Fortnox,
        // Where a ServeIT order was placed (the shared table order keeps it as its origin).
        Kiosk,
        LiquorMenu,
        Mobile,
        PreOrder,
        Web,
        ConnectecCashier,
        Subscription,
        FormMenu
    }
}
