/*
 * One page of extended article results, each with its own success flag and messages.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class CentralArticlesResultEx
    {
        public List<string> ExtraInformation { get; set; }
        public List<CentralArticleResultEx> list { get; set; }
        public int Page { get; set; }
        public int Total { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// Needs list set, since list.Count is read directly. Page 2, PageSize 50 and Total 150
        /// gives 150 &lt; 150, which is false, so there are no more pages.
        /// </summary>
        public bool HasMorePages()
        {
            if (list.Count < PageSize) { return false; }
            if ((Page + 1) * PageSize < Total) { return true; }
            return false;
        }
    }
}
