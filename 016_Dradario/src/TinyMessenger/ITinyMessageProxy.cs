namespace TinyMessenger
{
    /// <summary>
    /// The Tiny Messenger message proxy contract
    /// </summary>
    public interface ITinyMessageProxy
    {
        /// <summary>
        /// Delivers the message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="subscription">The subscription to deliver the message to.</param>
        void Deliver(ITinyMessage message, ITinyMessageSubscription subscription);
    }
}
