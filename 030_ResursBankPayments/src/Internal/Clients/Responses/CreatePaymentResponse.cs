/*
 * Create-payment result; success follows the Success flag, and Payment carries the new payment ID
 * and its lifetime in minutes.
 */
using System;

namespace ResursBankPayments.Internal.Clients.Responses
{
    internal class CreatePaymentResponse : Response
    {
        public bool Success { get; set; }
        public CreatePaymentResponsePayment Payment { get; set; }
        internal override bool IsSuccess => Success;
    }

    public class CreatePaymentResponsePayment
    {
        public Guid Id { get; set; }
        public int TimeToLiveInMinutes { get; set; }
    }
}
