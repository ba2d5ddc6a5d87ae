/*
 * Holds one article number and the value a campaign applies to that article.
 */
using FenviFen.Article;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Dradario.Isupos.Client.Base.Data.Campaigns
{
    public class CampaignArticleEntry
    {
        public string ArticleNumber { get; set; }
        public decimal Value { get; set; }
    }
}
