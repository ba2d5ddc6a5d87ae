/*
 * Shortens a string to at most maxLength characters, passing null through.
 */
namespace Dradario.Isupos.Client.Base.Data.Extensions
{
    public static class StringExtension
    {
        public static string Truncate(this string me, int maxLength)
        {
            if (me == null)
            {
                return null;
            }

            // "abcdef" with 4 gives "abcd"; a negative maxLength makes Substring throw.
            return me.Length <= maxLength
                  ? me
                  : me.Substring(0, maxLength);
        }
    }
}
