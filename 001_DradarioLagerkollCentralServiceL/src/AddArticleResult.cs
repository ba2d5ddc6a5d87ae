/*
 * Result type returned by AddArticle; it adds no members, so only the inherited Status and Message
 * travel.
 */
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class AddArticleResult : Result
    {
        public AddArticleResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "";
        }
    }
}
