/*
 * Formats with millisecond precision and appends a literal Z. It does not convert the value to UTC
 * itself.
 */
using System;


namespace Fentelor.DbManager.Extensions
{
    internal static class DateTimeExtension
    {
        internal static string ToSqliteUtcString(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss.fffZ");
        }
    }
}
