namespace FenviFen.Discount
{
    /// <summary>
    /// A discount is a percentage or an amount. FixedAmount, FixedDiscount and Value are the names
    /// the receipt rows, the shared table orders and the Fortnox rows give the amount kind.
    /// </summary>
    public enum DiscountType
    {
        Percent = 0,
        Amount = 1,

        FixedAmount = Amount,
        FixedDiscount = Amount,
        Value = Amount
    }
}
