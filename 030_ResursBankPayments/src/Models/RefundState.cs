/*
 * Outcome of a refund: either done or failed.
 */
namespace ResursBankPayments.Models
{
    public enum RefundState
    {
        Done,
        Failed
    }
}
