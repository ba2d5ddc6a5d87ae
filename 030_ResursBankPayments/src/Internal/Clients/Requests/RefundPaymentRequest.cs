/*
 * Refund request: the argument becomes PaymentId, RequestId is a new GUID for each instance, and
 * Creator is fixed.
 */
using Newtonsoft.Json;
using System;

namespace ResursBankPayments.Internal.Clients.Requests
{
    internal class RefundPaymentRequest
    {
        public RefundPaymentRequest(Guid requestId)
        {
            if (requestId == Guid.Empty)
            {
                throw new ArgumentException("Guid can't be empty", nameof(requestId));
            }
            PaymentId = requestId;
            Creator = "Demo POS";
            RequestId = Guid.NewGuid();
        }

        /// <summary>
        /// Newtonsoft skips PaymentId when serializing, so only RequestId and Creator go into the
        /// body.
        /// </summary>
        [JsonIgnore]
        public Guid PaymentId { get; }
        public Guid RequestId { get; }
        public string Creator { get; }
    }
}
