/*
 * Result of a cancel call. It adds the cashier tag and a payment status to the shared success,
 * error-code and message fields. VippsConnector fills it on errors with status ERROR.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class CancelPaymentResponse : BaseResponse
    {
        public CancelPaymentResponse(bool success, int errorCode, List<string> extraInformation, string cashierTag, AlvodorTransactionVippsOrderInfoPaymentStatus status)
            : base(success, errorCode, extraInformation)
        {
            CashierTag = cashierTag;
            Status = status;
        }

        public string CashierTag { get; }
        public AlvodorTransactionVippsOrderInfoPaymentStatus Status { get; }
    }
}
