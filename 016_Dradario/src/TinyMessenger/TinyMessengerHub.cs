// Stands in for the parts of the TinyMessenger library (outside code, only its interfaces are copied
// into this folder) that this integration calls: the message base, the subscription token and the
// hub. Written from the callers here; it is not the library's source.
namespace TinyMessenger
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Base class for messages: carries the object that sent it.
    /// </summary>
    public abstract class TinyMessageBase : ITinyMessage
    {
        /// <summary>
        /// Set only by the constructor, which rejects null, so every constructed message has a
        /// sender.
        /// </summary>
        public object Sender { get; private set; }

        protected TinyMessageBase(object sender)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");
            Sender = sender;
        }
    }

    /// <summary>
    /// Identifies one subscription; Unsubscribe takes it back.
    /// </summary>
    public sealed class TinyMessageSubscriptionToken
    {
        public Type MessageType { get; private set; }

        /// <summary>
        /// Unsubscribe compares tokens by reference, so only the exact instance returned by
        /// Subscribe removes its subscription. Two tokens for the same message type never match.
        /// </summary>
        public TinyMessageSubscriptionToken(Type messageType)
        {
            MessageType = messageType;
        }
    }

    /// <summary>
    /// Delivers each published message to the subscriptions of its type, in subscription order.
    /// A subscriber that throws does not stop the others or the publisher.
    /// </summary>
    public sealed class TinyMessengerHub : ITinyMessengerHub
    {
        /// <summary>
        /// Used by the overloads that take no proxy. It delivers on the thread that publishes,
        /// which for PublishAsync is a thread-pool thread. It holds no state, so one instance
        /// serves all subscriptions.
        /// </summary>
        private sealed class DirectProxy : ITinyMessageProxy
        {
            public static readonly DirectProxy Instance = new DirectProxy();

            public void Deliver(ITinyMessage message, ITinyMessageSubscription subscription)
            {
                subscription.Deliver(message);
            }
        }

        /// <summary>
        /// Lets subscriptions of different message types share one list while Publish can still
        /// reach each one's proxy.
        /// </summary>
        private interface IProxiedSubscription : ITinyMessageSubscription
        {
            ITinyMessageProxy Proxy { get; }
        }

        private sealed class Subscription<TMessage> : IProxiedSubscription where TMessage : class, ITinyMessage
        {
            private readonly Action<TMessage> _deliveryAction;
            private readonly Func<TMessage, bool> _filter;

            public TinyMessageSubscriptionToken SubscriptionToken { get; private set; }
            public ITinyMessageProxy Proxy { get; private set; }

            public Subscription(Action<TMessage> deliveryAction, Func<TMessage, bool> filter, ITinyMessageProxy proxy)
            {
                _deliveryAction = deliveryAction;
                _filter = filter;
                Proxy = proxy;
                SubscriptionToken = new TinyMessageSubscriptionToken(typeof(TMessage));
            }

            /// <summary>
            /// The as-cast also admits types derived from TMessage, so a subscription to a base
            /// message receives derived messages too. The filter runs only after the type matches,
            /// and it runs while the hub's lock is held, so a slow filter holds up Subscribe,
            /// Unsubscribe and Publish on other threads.
            /// </summary>
            public bool ShouldAttemptDelivery(ITinyMessage message)
            {
                var typed = message as TMessage;
                return typed != null && _filter(typed);
            }

            /// <summary>
            /// When reached through Publish the cast cannot fail, because ShouldAttemptDelivery has
            /// already checked the type.
            /// </summary>
            public void Deliver(ITinyMessage message)
            {
                _deliveryAction((TMessage)message);
            }
        }

        private readonly object _lock = new object();
        /// <summary>
        /// List order is subscription order, and Publish delivers in that order.
        /// </summary>
        private readonly List<IProxiedSubscription> _subscriptions = new List<IProxiedSubscription>();

        /// <summary>
        /// This overload and the other shorter ones all pass to the full overload below. Where they
        /// omit an argument, they accept every message, keep strong references and deliver
        /// directly.
        /// </summary>
        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, m => true, true, DirectProxy.Instance);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, m => true, true, proxy);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, m => true, useStrongReferences, DirectProxy.Instance);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, m => true, useStrongReferences, proxy);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, messageFilter, true, DirectProxy.Instance);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, messageFilter, true, proxy);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, messageFilter, useStrongReferences, DirectProxy.Instance);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
        {
            // All checks run before the list is touched, so a rejected call leaves no subscription
            // behind.
            if (deliveryAction == null) throw new ArgumentNullException("deliveryAction");
            if (messageFilter == null) throw new ArgumentNullException("messageFilter");
            if (proxy == null) throw new ArgumentNullException("proxy");
            // Only strong references are kept; no caller here asks for weak ones.
            if (!useStrongReferences)
                throw new NotSupportedException("weak subscriptions");
            var subscription = new Subscription<TMessage>(deliveryAction, messageFilter, proxy);
            lock (_lock)
                _subscriptions.Add(subscription);
            return subscription.SubscriptionToken;
        }

        /// <summary>
        /// The type argument plays no part in matching. Removal is by token identity, and an
        /// unknown or already removed token is ignored without error.
        /// </summary>
        public void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken) where TMessage : class, ITinyMessage
        {
            if (subscriptionToken == null)
                throw new ArgumentNullException("subscriptionToken");
            lock (_lock)
                _subscriptions.RemoveAll(s => s.SubscriptionToken == subscriptionToken);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            if (message == null)
                throw new ArgumentNullException("message");
            // The matching subscriptions are copied under the lock and delivered outside it. A
            // handler can therefore subscribe, unsubscribe or publish on this hub without
            // deadlocking or changing the loop. A subscription removed during delivery still gets
            // the current message.
            List<IProxiedSubscription> targets;
            lock (_lock)
                targets = _subscriptions.FindAll(s => s.ShouldAttemptDelivery(message));
            foreach (var subscription in targets)
            {
                try
                {
                    // With DirectProxy the handler runs right here, so whatever it throws lands in
                    // the catch below.
                    subscription.Proxy.Deliver(message, subscription);
                }
                catch (Exception)
                {
                    // A failing subscriber must not keep the message from the others.
                }
            }
        }

        /// <summary>
        /// Returns at once; delivery runs later on a thread-pool task.
        /// </summary>
        public void PublishAsync<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            PublishAsync(message, null);
        }

        public void PublishAsync<TMessage>(TMessage message, AsyncCallback callback) where TMessage : class, ITinyMessage
        {
            // The null check of Publish runs inside the task, so a null message faults the task
            // instead of throwing to the caller. The callback runs when the task ends, faulted or
            // not, and receives the task as its IAsyncResult.
            Task task = Task.Run(() => Publish(message));
            if (callback != null)
                task.ContinueWith(t => callback(t));
        }
    }
}
