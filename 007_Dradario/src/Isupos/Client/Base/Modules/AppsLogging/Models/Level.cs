/*
 * Values follow declaration order, from Error 0 to Fatal 4, so comparing values does not rank them
 * by severity.
 */
namespace Dradario.Isupos.Client.Base.Modules.AppsLogging.Models
{
    public enum Level
    {
        Error,
        Debug,
        Info,
        Warning,
        Fatal
    }
}
