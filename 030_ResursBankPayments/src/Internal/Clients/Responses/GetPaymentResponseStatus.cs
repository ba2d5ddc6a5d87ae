/*
 * Payment statuses as sent by the remote side; each EnumMember value, used by serializers that
 * honor it, matches its member name exactly.
 */
using System.Runtime.Serialization;

namespace ResursBankPayments.Internal.Clients.Responses
{
    internal enum GetPaymentResponseStatus
    {
        [EnumMember(Value = "TASK_REDIRECTION_REQUIRED")]
        TASK_REDIRECTION_REQUIRED,
        [EnumMember(Value = "INSPECTION")]
        INSPECTION,
        [EnumMember(Value = "FROZEN")]
        FROZEN,
        [EnumMember(Value = "ACCEPTED")]
        ACCEPTED,
        [EnumMember(Value = "REJECTED")]
        REJECTED,
        [EnumMember(Value = "IN_PROGRESS")]
        IN_PROGRESS
    }
}
