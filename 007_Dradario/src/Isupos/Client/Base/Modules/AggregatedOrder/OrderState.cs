/*
 * Four order states. Deleted is 0, so a default-initialised value reads as Deleted, not Unchanged.
 */
namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder
{
    public enum OrderState
    {
        Deleted,
        Unchanged,
        Changed,
        New
    }
}
