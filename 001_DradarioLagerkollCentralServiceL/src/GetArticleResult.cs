/*
 * Result of GetArticle; the constructor supplies an empty ArticleEntry, so Article is non-null on
 * any instance built in code.
 */
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class GetArticleResult : Result
    {
        public GetArticleResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "";
            this.Article = new ArticleEntry();
        }

        [DataMember]
        public ArticleEntry Article { get; set; }
    }
}
