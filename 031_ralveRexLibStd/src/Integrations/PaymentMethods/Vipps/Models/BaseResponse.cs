/*
 * Immutable result shape shared by the payment responses below: a success flag, a numeric error
 * code and a list of extra messages, all set once by derived constructors.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public abstract class BaseResponse
    {
        protected BaseResponse(bool success, int errorCode, List<string> extraInformation)
        {
            Success = success;
            ExtraInformation = extraInformation;
            ErrorCode = errorCode;
        }

        public bool Success { get; }
        public int ErrorCode { get; }
        public List<string> ExtraInformation { get; }
    }
}
