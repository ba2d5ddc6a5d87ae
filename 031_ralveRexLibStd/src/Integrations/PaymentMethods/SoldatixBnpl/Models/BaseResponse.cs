/*
 * Common result shape for the BNPL responses: a success flag, a numeric error code and extra
 * messages, all fixed at construction and read-only afterwards.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models
{
    public abstract class BaseResponse
    {
        protected BaseResponse(bool success, int errorCode, List<string> extraInformation)
        {
            Success = success;
            ExtraInformation = extraInformation;
            ErrorCode = errorCode;
        }
        #region Public Interface

        public bool Success { get; }

        public int ErrorCode { get; }

        /// <summary>
        /// May be null, as SendSmsPaymentResponse.SuccessResponse passes null here.
        /// </summary>
        public List<string> ExtraInformation { get; }

        #endregion
    }
}
