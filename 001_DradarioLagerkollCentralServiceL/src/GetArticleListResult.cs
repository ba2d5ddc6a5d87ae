/*
 * List result shared by GetAllArticleList, GetChangedArticleList and GetChangedArticleInfoList; it
 * holds plain strings rather than ArticleEntry objects.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class GetArticleListResult : Result
    {
        public GetArticleListResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "";
            this.Articles = new List<string>();
        }
        [DataMember]
        public List<string> Articles { get; set; }
    }
}
