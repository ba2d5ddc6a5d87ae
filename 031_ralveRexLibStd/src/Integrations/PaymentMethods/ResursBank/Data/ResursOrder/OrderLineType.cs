/*
 * Kinds of order lines: ordinary item, discount or shipping fee, numbered 0 to 2.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.ResursBank.Data.ResursOrder
{
    public enum OrderLineType
    {
        ORDER_LINE = 0,
        DISCOUNT = 1,
        SHIPPING_FEE = 2
    }
}
