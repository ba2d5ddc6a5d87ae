using log4net.Appender;
using log4net.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeDor.LogAppenders
{
    /// <summary>
    /// Holds log events until a sender takes them (Apps logging sets one with SetSender). A batch
    /// the sender refuses stays queued for the next flush; the queue keeps the newest MaxQueued.
    /// </summary>
    public class QueuedLogClient
    {
        private const int MaxQueued = 5000;
        private readonly List<LoggingEvent> queue = new List<LoggingEvent>();
        private readonly object sync = new object();
        private Func<List<LoggingEvent>, bool> sender;

        public static QueuedLogClient Instance { get; } = new QueuedLogClient();

        public void SetSender(Func<List<LoggingEvent>, bool> sender)
        {
            this.sender = sender;
        }

        public void Add(LoggingEvent loggingEvent)
        {
            lock (sync)
            {
                queue.Add(loggingEvent);
                if (queue.Count > MaxQueued)
                    queue.RemoveRange(0, queue.Count - MaxQueued);
            }
        }

        /// <summary>Hands everything queued to the sender; what it refuses stays queued.</summary>
        public void FlushQueue()
        {
            var send = sender;
            if (send == null)
                return;
            List<LoggingEvent> batch;
            lock (sync)
            {
                batch = queue.ToList();
                queue.Clear();
            }
            if (batch.Count == 0)
                return;
            bool sent;
            try
            {
                sent = send(batch);
            }
            catch
            {
                sent = false;
            }
            if (!sent)
                lock (sync)
                    queue.InsertRange(0, batch);
        }
    }

    /// <summary>log4net appender (named in the log configuration) that queues events on QueuedLogClient.</summary>
    public class QueuedLogAppender : AppenderSkeleton
    {
        protected override void Append(LoggingEvent loggingEvent)
        {
            loggingEvent.Fix = FixFlags.All;
            QueuedLogClient.Instance.Add(loggingEvent);
        }
    }
}
