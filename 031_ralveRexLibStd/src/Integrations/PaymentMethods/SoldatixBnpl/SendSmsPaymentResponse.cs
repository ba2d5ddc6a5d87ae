/*
 * Outcome of an SMS send, built only through the two factories because the constructor is private.
 */
using System.Collections.Generic;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl
{
    public class SendSmsPaymentResponse : BaseResponse
    {
        public static SendSmsPaymentResponse SuccessResponse()
        {
            // Success uses error code 0 and null extra information.
            return new SendSmsPaymentResponse(true, 0, null);
        }

        public static SendSmsPaymentResponse ErrorResponse(int errorCode, string errorMessage)
        {
            // The list always holds exactly one entry, even when errorMessage is null, as it is
            // for unexpected exceptions in the connector.
            return new SendSmsPaymentResponse(false, errorCode, new List<string>{errorMessage});
        }

        private SendSmsPaymentResponse(bool success, int errorCode, List<string> extraInformation) : base(success, errorCode, extraInformation)
        {

        }
    }
}
