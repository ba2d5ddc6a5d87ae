/*
 * Extension methods that replace only the first or only the last occurrence of a substring. They
 * return null if find or replace is null and return the input unchanged if find is not found.
 */
namespace Dradario.Isupos.Client.Base
{
    public static class StringExtension
    {
        public static string ReplaceFirst(this string me, string find, string replace)
        {
            if (find == null)
                return null;

            if (replace == null)
                return null;

            var foundIndex = me.IndexOf(find);

            if (foundIndex < 0)
                return me;

            // Example: "abcabc".ReplaceFirst("bc", "X") finds index 1, removes to "aabc", then
            // inserts to give "aXabc".
            return me.Remove(foundIndex, find.Length).Insert(foundIndex, replace);
        }

        public static string ReplaceLast(this string me, string find, string replace)
        {
            if (find == null)
                return null;

            if (replace == null)
                return null;


            var foundIndex = me.LastIndexOf(find);

            if (foundIndex < 0)
                return me;

            // Example: "abcabc".ReplaceLast("bc", "X") finds index 4, removes to "abca", then
            // inserts to give "abcaX".
            return me.Remove(foundIndex, find.Length).Insert(foundIndex, replace);
        }
    }
}
