/*
 * Hub message for a failed transaction, carrying a text and a TransactionFailedEventArgs;
 * TransactionViewModel shows Message in an error dialog, or a fixed text when Message is empty.
 */
using Dradario.Bribera.PaypointIntegration.DataModel;
using TinyMessenger;

namespace Dradario.Bribera.PaypointIntegration.Messages
{
    internal class TransactionFailedMessage : TinyMessageBase
    {
        public TransactionFailedEventArgs FailedEventArgs { get; private set; }
        public string Message { get; protected set; }
        public TransactionFailedMessage(string message, TransactionFailedEventArgs args, object sender) : base(sender)
        {
            FailedEventArgs = args;
            Message = message;
        }
    }
}
