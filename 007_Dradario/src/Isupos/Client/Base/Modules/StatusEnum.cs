/*
 * Four statuses, from Closed, which is 0 and the default, to Finish at 3.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
    public enum StatusEnum
    {
        Closed,
        Pending,
        Working,
        Finish
    }
}
