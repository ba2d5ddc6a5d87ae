/*
 * Request for fetching one payment; the constructor rejects an empty GUID with ArgumentException,
 * so RequestId is never empty.
 */
using System;

namespace ResursBankPayments.Internal.Clients.Requests
{
    internal class GetPaymentRequest
    {
        public GetPaymentRequest(Guid requestId)
        {
            if(requestId == Guid.Empty)
            {
                throw new ArgumentException("Guid can't be empty", nameof(requestId));
            }
            RequestId = requestId;
        }

        public Guid RequestId { get; }
    }
}
