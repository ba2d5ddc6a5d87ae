/*
 * Process-wide publish/subscribe hub reached through the single Instance. Callers register
 * Subscriber entries, and Notify hands each message to every subscriber whose type matches
 * exactly.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    public class MessageBus
    {
        private MessageBus() { }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static MessageBus _instance = new MessageBus();
        private List<Subscriber> Subscribers = new List<Subscriber>();

        public static MessageBus Instance
        {
            get { return _instance; }
        }

        public void Subscribe(Subscriber subscriber)
        {
            Subscribers.Add(subscriber);
        }

        public void Notify(Message message)
        {

            // Each handler runs on its own background thread. Notify therefore returns before the
            // handlers finish, the handlers have no fixed order, and these threads do not keep the
            // process alive.
            foreach (Subscriber subscriber in Subscribers.Where(e => e.MessageType == message.GetType()))
            {
                new Thread(() => subscriber.Action(message))
                {
                    IsBackground = true
                }.Start();
            }
        }
    }
}
