/*
 * Result of UpdateArticle; it adds no members, so callers read only the inherited Status and
 * Message.
 */
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class UpdateArticleResult : Result
    {
        public UpdateArticleResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "";
        }
    }
}
