/*
 * Discount kind with None at zero, so Percent is 1 and Amount 2.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public enum DiscountType
    {
        None,
        Percent,
        Amount
    }
}
