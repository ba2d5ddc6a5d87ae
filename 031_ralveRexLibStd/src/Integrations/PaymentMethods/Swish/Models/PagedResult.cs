/*
 * Wraps a Swish response; MessageSender reads only list, returning its first item, or null when
 * list is null or empty.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// Internal.
    /// </summary>
    public class PagedResult<T>
    {
        public List<string> ExtraInformation { get; set; }
        public List<T> list { get; set; }
        public int Page { get; set; }
        public int Total { get; set; }
        public int PageSize { get; set; }
    }
}
