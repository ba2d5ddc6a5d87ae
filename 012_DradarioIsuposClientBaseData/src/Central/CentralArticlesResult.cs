/*
 * One page of central article results plus paging figures.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class CentralArticlesResult
    {
        public List<string> ExtraInformation { get; set; }
        public List<CentralArticleResult> list { get; set; }
        public int Page { get; set; }
        public int Total { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// Page counts from zero: Page 0, PageSize 100, Total 250 and 100 items gives 100 &lt; 250,
        /// so true, while fewer items than PageSize gives false.
        /// </summary>
        public bool HasMorePages()
        {
            if (list?.Count < PageSize) { return false; }
            if ((Page + 1) * PageSize < Total) { return true; }
            return false;
        }
    }
}
