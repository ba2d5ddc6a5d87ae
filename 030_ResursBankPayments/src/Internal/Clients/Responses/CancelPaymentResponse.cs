/*
 * A cancel result counts as successful when any non-empty request ID came back, whatever Cancelled
 * says.
 */
using System;

namespace ResursBankPayments.Internal.Clients.Responses
{
    internal class CancelPaymentResponse : Response
    {
        public Guid RequestId { get; set; }
        public bool Cancelled { get; set; }
        internal override bool IsSuccess => RequestId != Guid.Empty;
    }
}
