/*
 * Client condition values written as their EnumMember strings; zero, the default, is
 * ClientLockdown.
 */
using System.Runtime.Serialization;

namespace FenviFen.WebAPI
{
    public enum ClientConditionEnum
    {
        [EnumMember(Value = "ClientLockdown")]
        ClientLockdown,
        [EnumMember(Value = "ClientEnable")]
        ClientEnable,
        /// <summary>
        /// Alias: same underlying value as ClientEnable.
        /// </summary>
        AllGood = ClientEnable
    }
}
