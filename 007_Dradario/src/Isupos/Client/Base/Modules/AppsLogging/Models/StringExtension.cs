/*
 * Shortens strings to a maximum length for the log models: null stays null, and Truncate("abcdef",
 * 4) returns "abcd".
 */
namespace Dradario.Isupos.Client.Base.Modules.AppsLogging.Models
{
    public static class StringExtension
    {
        public static string Truncate(this string me, int maxLength)
        {
            if (me == null)
            {
                return null;
            }
            if (me.Length > maxLength)
            {
                return me.Substring(0, maxLength);
            }
            return me;
        }
    }
}
