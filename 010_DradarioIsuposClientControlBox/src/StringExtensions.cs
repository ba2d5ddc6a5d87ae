/*
 * Right returns the last length characters of a string. It throws ArgumentOutOfRangeException when
 * length exceeds the string's length, so callers pad first.
 */
namespace Dradario.Isupos.Client.ControlBox
{
    public static class StringExtensions
    {
        public static string Right(this string str, int length)
        {
            return str.Substring(str.Length - length, length);
        }
    }
}
