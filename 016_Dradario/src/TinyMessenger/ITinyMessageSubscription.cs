namespace TinyMessenger
{
    /// <summary>
    /// The Tiny Messenger message handler contract
    /// </summary>
    public interface ITinyMessageSubscription
    {
        /// <summary>
        /// Gets the subscription token.
        /// </summary>
        /// <value>The token.</value>
        TinyMessageSubscriptionToken SubscriptionToken { get; }

        /// <summary>
        /// Checks if this subscription matches the message type, and filter (if any)
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        bool ShouldAttemptDelivery(ITinyMessage message);

        /// <summary>
        /// Invokes the action.
        /// </summary>
        /// <param name="message">The message.</param>
        void Deliver(ITinyMessage message);
    }
}
