/*
 * Five states, from Disconnected, which is 0 and the default, to Reconciliation at 4.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
    public enum OperationalStatusEnum
    {
        Disconnected,
        Connected,
        Ready,
        OngoingTransaction,
        Reconciliation

    }
}
