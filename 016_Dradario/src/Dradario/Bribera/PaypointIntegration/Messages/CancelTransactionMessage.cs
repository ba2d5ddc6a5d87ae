/*
 * Hub message with no payload besides its sender, published by
 * TransactionViewModel.CancelTransaction.
 */
using TinyMessenger;

namespace Dradario.Bribera.PaypointIntegration.Messages
{
    internal class CancelTransactionMessage : TinyMessageBase
    {
        public CancelTransactionMessage(object sender) : base(sender)
        {
        }
    }
}
