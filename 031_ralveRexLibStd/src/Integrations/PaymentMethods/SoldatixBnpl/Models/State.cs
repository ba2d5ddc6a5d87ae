/*
 * Explicit values fix the stored numbers; Started is 3, after Done at 2.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models
{
    public enum State
    {
        Pending = 0,
        Cancelled = 1,
        Done = 2,
        Started = 3,
    }
}
