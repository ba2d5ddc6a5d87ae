/*
 * Sales type carried on ReceiptEntry.SalesType and sent by member name; Cash is 0, which makes it
 * the default.
 */
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public enum SalesTypeEnum
    {
        [EnumMember]
        Cash,
        [EnumMember]
        Invoice,
        [EnumMember]
        Member,
    }
}
