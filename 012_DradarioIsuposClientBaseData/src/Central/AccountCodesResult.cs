/*
 * One page of account code results plus the paging figures that HasMorePages reads.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class AccountCodesResult
    {
        public List<string> ExtraInformation { get; set; }
        public List<AccountCodeResult> list { get; set; }
        public int Page { get; set; }
        public int Total { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// Page counts from zero: Page 1, PageSize 50, Total 120 and 50 items gives 100 &lt; 120,
        /// so true, while a shorter page gives false. A null list skips the short-page test.
        /// </summary>
        public bool HasMorePages()
        {
            if (list?.Count < PageSize) { return false; }
            if ((Page + 1) * PageSize < Total) { return true; }
            return false;
        }
    }
}
