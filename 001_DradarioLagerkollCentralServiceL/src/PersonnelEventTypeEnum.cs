/*
 * Kind of event that RegisterPersonnelEvent records for an identifier; the kind is sent by member
 * name.
 */
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public enum PersonnelEventTypeEnum
    {
        [EnumMember]
        Checkin,

        [EnumMember]
        Checkout
    }
}
