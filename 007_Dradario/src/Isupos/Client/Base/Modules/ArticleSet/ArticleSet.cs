/*
 * Article set definition holding print and calculation options, a member-group restriction, its
 * own article number and a list of parts.
 */
using FenviFen.Article;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Modules.ArticleSet
{
    public class ArticleSet: IArticleSet
    {
        
        public ArticleSetReceiptPrintOption PricePrintOption { get; set; }
        public bool CalculateEnabled { get; set; }
        public bool MemberOnly { get; set; }
        public int MemberGroupId { get; set; }
        public string MemberGroupName { get; set; }
        public string ArticleNumber { get; set; }
        private decimal _totArt = 0.0m;
        public List<ArticleSetPartEntry> ArticleSetParts { get; set; }
        public decimal TotalArticles {
            get {
                // The sum of part quantities is computed on the first read and then cached. For
                // example, parts with quantities 2 and 3 give 5. A sum of 0 is recomputed on every
                // read. Later changes to the parts are not reflected, and a null part list throws
                // here.
                if (_totArt == 0.0m)
                {
                    ArticleSetParts.ForEach(e => _totArt += e.Quantity);
                }
                return _totArt;
            }
        }
        
        
    }
}
