/*
 * Payload-free hub message; when it arrives, TransactionViewModel closes its view through OnClose.
 */
using TinyMessenger;

namespace Dradario.Bribera.PaypointIntegration.Messages
{
    internal class TransactionCompleteMessage : TinyMessageBase
    {
        public TransactionCompleteMessage(object sender)
            : base(sender)
        {
        }
    }
}
