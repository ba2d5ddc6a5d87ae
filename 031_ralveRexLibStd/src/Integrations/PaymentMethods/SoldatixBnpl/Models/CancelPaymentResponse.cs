/*
 * Cancellation result that keeps the raw state text from the service and maps it to the State enum
 * each time State is read.
 */
using System;
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models
{
    public class CancelPaymentResponse : BaseResponse
    {
        private string _state;

        public CancelPaymentResponse(bool success, int errorCode, List<string> extraInformation, string bookedPaymentId, string state) : base(success, errorCode, extraInformation)
        {
            BookedPaymentId = bookedPaymentId;
            _state = state;
        }

        /// <summary>
        /// Returns null for null, blank or unrecognised text, so callers must handle a missing
        /// state as well as the four known ones.
        /// </summary>
        public State? State
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_state)) return null;

                // Trimming and lower-casing make the match ignore padding and case: " Cancelled "
                // gives Cancelled, while "failed" falls to default and gives null.
                switch (_state.Trim().ToLower())
                {
                    case "pending":
                        // The enum is qualified as Models.State because inside this property the
                        // bare name State would bind to the property itself.
                        return Models.State.Pending;
                    case "cancelled":
                        return Models.State.Cancelled;
                    case "done":
                        return Models.State.Done;
                    case "started":
                        return Models.State.Started;
                    default:
                        return null;
                }
            }
        }

        public string BookedPaymentId { get; }
    }
}
