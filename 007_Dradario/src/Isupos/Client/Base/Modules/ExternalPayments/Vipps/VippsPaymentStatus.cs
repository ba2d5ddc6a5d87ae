using System.Linq;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
    /// <summary>
    /// HTTP 200 immediately, if validation error has occurred 4xx or 5xx.
    /// Result from status polling api call, Status field need to be one of the following:
    ///
    /// "INITIATED"
    /// "RESERVED"
    /// "CAPTURED"
    /// "REFUNDED"
    /// "CANCELLED"
    /// "DETACH"
    /// </summary>
    public enum VippsPaymentStatus
    {
        /// <summary>
        /// Unknown is zero for any status text not listed above. Numbers 1 to 6 follow the listed
        /// status order.
        /// </summary>
        Unknown = 0,
        Initiated = 1,
        Reserved = 2,
        Captured = 3,
        Refunded = 4,
        Cancelled = 5,
        Detach = 6,
        Verified = 7,
        Failed = 8
    };
}
