namespace FenviFen.Order
{
    /// <summary>
    /// Unspecified is zero, so an unset DeliveryOption field reads as Unspecified.
    /// </summary>
    public enum DeliveryOption
    {
        Unspecified = 0
    }
}
