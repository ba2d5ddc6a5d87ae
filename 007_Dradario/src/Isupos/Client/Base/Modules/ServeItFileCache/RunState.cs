/*
 * Stopped is 0, so an unset state reads as stopped.
 */
namespace Dradario.Isupos.Client.Base.Modules.ServeItFileCache
{
    public enum RunState
    {
        Stopped,
        Running
    }
}
