/*
 * Hub message carrying a text; TransactionViewModel copies Message into its DisplayText property
 * when it arrives.
 */
using TinyMessenger;

namespace Dradario.Bribera.PaypointIntegration.Messages
{
    internal class DisplayTextMessage : TinyMessageBase
    {
        public string Message { get; private set; }

        public DisplayTextMessage(string message, object sender)
            : base(sender)
        {
            Message = message;
        }
    }
}
