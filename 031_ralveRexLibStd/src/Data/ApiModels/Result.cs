/*
 * Base reply shapes: PagedResult<T> carries one page of items with paging numbers, and Result
 * carries a success flag, an error code and messages.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Data.ApiModels
{
    public class PagedResult<T>
    {
        public List<string> ExtraInformation { get; set; }
        public List<T> list { get; set; }
        public int Page { get; set; }
        public int Total { get; set; }
        public int PageSize { get; set; }
    }

    public class Result
    {
        public bool Success { get; set; }
        public List<string> ExtraInformation { get; set; }
        public int ErrorCode { get; set; }

        /// <summary>
        /// ExtraInformation starts empty so messages can be added at once; PagedResult has no
        /// constructor, so its lists start null.
        /// </summary>
        public Result()
        {
            ExtraInformation = new List<string>();
        }
    }
}
