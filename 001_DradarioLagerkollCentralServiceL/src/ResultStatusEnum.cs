/*
 * Outcome levels for Result.Status, sent by member name; Ok is 0, so it is also the value of an
 * unset field.
 */
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public enum ResultStatusEnum
    {
        [EnumMember]
        Ok,

        [EnumMember]
        Warning,

        [EnumMember]
        Error,

        [EnumMember]
        Fatal,
    }
}
