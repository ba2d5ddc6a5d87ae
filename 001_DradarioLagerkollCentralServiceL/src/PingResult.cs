/*
 * Result of Ping; a new instance carries Status Ok and the message Pong.
 */
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class PingResult : Result
    {
        public PingResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "Pong";
        }
    }
}
