namespace FenviFen.OrderPayment
{
    /// <summary>
    /// Payment state of an order. Booking and ticket orders name paid and unpaid
    /// PAYMENT_COMPLETED and PAYMENT_UNDONE, the Apps orders PAID; these share the values of Paid
    /// and Unpaid, which the order managers test.
    /// </summary>
    public enum PaymentStatus
    {
        Undefined = 0,
        Unpaid = 1,
        Paid = 2,
        NotApplicable = 3,
        PAYMENT_PARTIALLY = 4,
        INVOICED = 5,

        PAYMENT_UNDONE = Unpaid,
        PAYMENT_COMPLETED = Paid,
        PAID = Paid
    }
}
