namespace TinyMessenger
{
    using System;

    /// <summary>
    /// Very simple message aggregator.
    /// </summary>
    public interface ITinyMessengerHub
    {
        /// <summary>
        /// Subscribes the specified delivery action.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="deliveryAction">The delivery action.</param>
        /// <returns><see cref="TinyMessageSubscriptionToken"/>Subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes the specified delivery action.
        /// </summary>
        /// <typeparam name="TMessage">The type of message</typeparam>
        /// <param name="deliveryAction">The delivery action.</param>
        /// <param name="proxy">The message delivery proxy</param>
        /// <returns><see cref="TinyMessageSubscriptionToken"/>Subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes the specified delivery action.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="deliveryAction">The delivery action.</param>
        /// <param name="useStrongReferences">
        /// Use strong references when <c>true</c>.
        /// Use weak references when <c>false</c>.
        /// </param>
        /// <returns><see cref="TinyMessageSubscriptionToken"/>Subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes the specified delivery action.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="deliveryAction">The delivery action.</param>
        /// <param name="useStrongReferences">
        /// Use strong references when <c>true</c>.
        /// Use weak references when <c>false</c>.
        /// </param>
        /// <param name="proxy">The message delivery proxy</param>
        /// <returns><see cref="TinyMessageSubscriptionToken"/>Subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes the specified delivery action.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="deliveryAction">The delivery action.</param>
        /// <param name="messageFilter">The message filter.</param>
        /// <returns><see cref="TinyMessageSubscriptionToken"/>Subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes the specified delivery action.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="deliveryAction">The delivery action.</param>
        /// <param name="messageFilter">The message filter.</param>
        /// <param name="proxy">The message delivery proxy</param>
        /// <returns><see cref="TinyMessageSubscriptionToken"/>Subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes the specified delivery action.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="deliveryAction">The delivery action.</param>
        /// <param name="messageFilter">The message filter.</param>
        /// <param name="useStrongReferences">
        /// Use strong references when <c>true</c>.
        /// Use weak references when <c>false</c>.
        /// </param>
        /// <returns><see cref="TinyMessageSubscriptionToken"/>Subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes the specified delivery action.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="deliveryAction">The delivery action.</param>
        /// <param name="messageFilter">The message filter.</param>
        /// <param name="useStrongReferences">
        /// Use strong references when <c>true</c>.
        /// Use weak references when <c>false</c>.
        /// </param>
        /// <param name="proxy">The message delivery proxy</param>
        /// <returns><see cref="TinyMessageSubscriptionToken"/>Subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Unsubscribes the specified subscription token.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="subscriptionToken">The subscription token.</param>
        void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Publishes the specified message.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="message">The message.</param>
        void Publish<TMessage>(TMessage message)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Publishes the specified message asynchronously.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="message">The message.</param>
        void PublishAsync<TMessage>(TMessage message)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Publishes the specified message with a callback, executed after every subscriber has been called.
        /// </summary>
        /// <typeparam name="TMessage">The type of the message.</typeparam>
        /// <param name="message">The message.</param>
        /// <param name="callback">The callback to execute once the message has been delivered to all subscribers.</param>
        void PublishAsync<TMessage>(TMessage message, AsyncCallback callback)
            where TMessage : class, ITinyMessage;
    }
}
