/*
 * A central article lookup result, and an extended form that adds a success flag and messages to
 * each item.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class CentralArticleResult
    {
        public CentralArticleEntry Article { get; set; }
        public string ArticleNumber { get; set; }
    }

    public class CentralArticleResultEx : CentralArticleResult
    {
        public CentralArticleResultEx() { }
        public List<string> ExtraInformation { get; set; }
        public bool Success { get; set; }
    }
}
