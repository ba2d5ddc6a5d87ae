using System;
using System.Collections.Generic;
using log4net.Appender;
using log4net.Core;

namespace LorbeDor.LogAppenders
{
    /// <summary>
    /// Holds log events until a sender takes them (the Apps log service). A batch the sender
    /// refuses stays queued for the next flush.
    /// </summary>
    public class QueuedLogClient
    {
        private const int BatchSize = 100;
        private const int MaxQueued = 10000;

        public static QueuedLogClient Instance { get; } = new QueuedLogClient();

        private readonly List<LoggingEvent> _queue = new List<LoggingEvent>();
        private readonly object _lock = new object();
        private Func<List<LoggingEvent>, bool> _sender;

        public void SetSender(Func<List<LoggingEvent>, bool> sender)
        {
            _sender = sender;
        }

        public void Enqueue(LoggingEvent loggingEvent)
        {
            bool full;
            lock (_lock)
            {
                // The oldest events go first when nothing takes the queue for a long time.
                if (_queue.Count >= MaxQueued)
                    _queue.RemoveAt(0);
                _queue.Add(loggingEvent);
                full = _queue.Count >= BatchSize;
            }
            if (full)
                FlushQueue();
        }

        /// <summary>Hands everything queued to the sender, batch by batch, until one is refused.</summary>
        public void FlushQueue()
        {
            Func<List<LoggingEvent>, bool> sender = _sender;
            if (sender == null)
                return;
            while (true)
            {
                List<LoggingEvent> batch;
                lock (_lock)
                {
                    if (_queue.Count == 0)
                        return;
                    batch = _queue.GetRange(0, Math.Min(BatchSize, _queue.Count));
                    _queue.RemoveRange(0, batch.Count);
                }
                if (!sender(batch))
                {
                    lock (_lock)
                        _queue.InsertRange(0, batch);
                    return;
                }
            }
        }
    }

    /// <summary>The log4net appender that feeds QueuedLogClient.</summary>
    public class QueuedLogAppender : AppenderSkeleton
    {
        protected override void Append(LoggingEvent loggingEvent)
        {
            loggingEvent.Fix = FixFlags.All;
            QueuedLogClient.Instance.Enqueue(loggingEvent);
        }
    }
}
