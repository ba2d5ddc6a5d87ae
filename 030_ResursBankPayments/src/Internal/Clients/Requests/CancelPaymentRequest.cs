/*
 * Immutable cancel request that validates its inputs in the constructor, so an instance always
 * holds a non-empty request ID and a creator with visible text.
 */
using System;

namespace ResursBankPayments.Internal.Clients.Requests
{
    internal class CancelPaymentRequest
    {
        public CancelPaymentRequest(Guid requestId, string creator)
        {
            // An empty GUID throws ArgumentException before any property is set.
            if (requestId == Guid.Empty)
            {
                throw new ArgumentException("Guid can't be empty", nameof(requestId));
            }

            if (string.IsNullOrWhiteSpace(creator))
            {
                throw new ArgumentException("'creator' cannot be null or whitespace.", nameof(creator));
            }

            RequestId = requestId;
            Creator = creator;
        }

        public Guid RequestId { get; }
        public string Creator { get; }
    }
}
