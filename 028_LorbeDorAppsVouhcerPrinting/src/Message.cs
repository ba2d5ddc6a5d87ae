/*
 * Defines the messages passed through MessageBus. Message itself carries no data: each subclass
 * adds its own fields, and the empty subclasses act only as signals told apart by their type.
 */
using System;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    public class Message
    {
    }

    public class Subscriber
    {
        /// <summary>
        /// MessageBus.Notify compares this for exact equality, so a subscriber registered for
        /// Message gets none of its subclasses.
        /// </summary>
        public Type MessageType { get; set; }
        public Action<object> Action { get; set; }
    }

    public class ErrorMessage : Message
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }
    public class InfoMessage : Message
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }
    public class ManualPrintMessage : Message
    {
        public Order Order { get; set; }
    }
    public class NewAppsOrder : Message
    {
        public int OrderNumber { get; set; }
        public string CustomerName { get; set; }
    }
    public class OrderInfoUpdated : Message
    {
    }
    public class DataLoaderStartedMessage : Message
    {
    }
    public class DataLoaderStoppedMessage : Message
    {
    }
}
