using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    /// <summary>
    /// One page of a listing from the web API. The lowercase list binds to the JSON name.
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
