/*
 * Seven icon choices. None is 0, so an unset value is None.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
    public enum MessageIcon
    {
        None,
        Asterisk,
        Error,
        Exclamation,
        Information,
        Question,
        Warning,
    }
}
