/*
 * Tracks one article taken from a receipt entry. Its number and Guid are copied, Reserved and Used
 * start false, and OrginalPrice stays 0 unless it is set.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using System;

namespace Dradario.Isupos.Client.Base.Modules.ArticleSet
{
    public class ArticlePartInfo
    {

        public ArticlePartInfo(ReceiptArticleEntry entry)
        {
            ArticleNumber = entry.ArticleNumber;
            ArticleGuid = entry.ArticleGuid;
            Reserved = false;
            Used = false;
        }

        public string ArticleNumber { get; set; }
        public string ArticleGuid { get; set; }
        public bool Reserved { get; set; } = false;
        public bool Used { get; set; } = false;
        public decimal OrginalPrice { get; set; } = 0;


        /// <summary>
        /// This is declared without override, so it hides object.ToString rather than replacing it.
        /// Calls through an object reference, or via string.Format, get the default text. The price
        /// is formatted as currency in the current culture.
        /// </summary>
        public string ToString()
        {
            return String.Format(@"Artnum: {0}, Guid: {1}, Used: {2}, Reserved: {3}, OrgPrice: {4:C}", this.ArticleNumber, this.ArticleGuid, this.Used, this.Reserved, this.OrginalPrice);
        }
    }
}
