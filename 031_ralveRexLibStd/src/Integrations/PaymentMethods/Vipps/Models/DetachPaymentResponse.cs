/*
 * Result of a detach call; it adds nothing to the shared success flag, error code and message
 * list.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class DetachPaymentResponse : BaseResponse
    {
        public DetachPaymentResponse(bool success, int errorCode, List<string> extraInformation) : base(
            success, errorCode, extraInformation)
        {
        }
    }
}
