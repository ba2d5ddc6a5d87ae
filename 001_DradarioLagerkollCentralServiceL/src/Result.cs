/*
 * Base result for every service operation. Its Status and Message are serialized and inherited by
 * each derived result, and a new Result starts as Ok with an empty message.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class Result
    {
        public Result()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "";
        }

        [DataMember]
        public ResultStatusEnum Status { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
