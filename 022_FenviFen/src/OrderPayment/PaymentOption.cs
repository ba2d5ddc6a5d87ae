namespace FenviFen.OrderPayment
{
    /// <summary>
    /// How an order is paid. INVOICE (Apps orders) is the same option as Invoice.
    /// </summary>
    public enum PaymentOption
    {
        NotSet = 0,
        Online = 1,
        Invoice = 2,
        CheckOut = 3,
        Prepayment = 4,
        TerminalCard = 5,
        CASH = 6,
        SWISH = 7,

        INVOICE = Invoice
    }
}
