/*
 * SMS request body. The constructor throws ArgumentException when the telephone number or message
 * is null, empty or whitespace, checking the number first, and stores both without trimming or
 * format checks.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl
{
    public class SendSmsPaymentRequest
    {
        public SendSmsPaymentRequest(string telephoneNumber, string message)
        {
            if (string.IsNullOrWhiteSpace(telephoneNumber)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(telephoneNumber));
            if (string.IsNullOrWhiteSpace(message)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(message));

            TelephoneNumber = telephoneNumber;
            Message = message;
        }

        public string TelephoneNumber { get; }
        public string Message { get; }
    }
}
