/*
 * Bounded queue whose dequeues can be undone. TryDequeue copies each item into a transaction
 * queue. Commit discards that record. Rollback puts the items back ahead of the remaining ones,
 * keeping at most Size entries. Enqueue drops a new item once the queue already holds Size
 * entries.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Modules.AppsLogging
{
    public class TransactionalFixedSizeQueue<T>
    {
        object DavyJonesLocker = new object();
        /// <summary>
        /// Capacity, 1000 unless the constructor sets another value.
        /// </summary>
        public int Size { get; private set; } = 1000;
        ConcurrentQueue<T> queue = new ConcurrentQueue<T>();
        ConcurrentQueue<T> transactionQueue = new ConcurrentQueue<T>();

        public TransactionalFixedSizeQueue() {
        }

        public TransactionalFixedSizeQueue(int queueSize) {
            this.Size = queueSize;
        }

        public bool TryDequeue(out T t)
        {
            lock (DavyJonesLocker)
            {
                if (queue.TryDequeue(out var innerT))
                {
                    t = innerT;
                    // Kept so that Rollback can restore the item.
                    transactionQueue.Enqueue(innerT);
                    return true;
                }
                t = default(T);
                return false;
            }

        }

        public void Commit()
        {
            lock (DavyJonesLocker)
            {
                // Replacing the transaction queue makes the dequeued items final.
                transactionQueue = new ConcurrentQueue<T>();
            }
        }

        public void Rollback()
        {
            lock (DavyJonesLocker)
            {
                // Rolled-back items go first, then the items still waiting, cut at Size. With Size
                // 3, pending [d] and dequeued [a, b, c], the queue becomes [a, b, c] and d is
                // lost.
                var removedEvents = transactionQueue.ToList();
                transactionQueue = new ConcurrentQueue<T>();
                var newQueue = new ConcurrentQueue<T>();

                foreach (T ev in removedEvents)
                {
                    if (newQueue.Count >= Size)
                    {
                        break;
                    }

                    newQueue.Enqueue(ev);
                }

                var tempQueue = queue.ToList();

                foreach (T ev in tempQueue)
                {
                    if (newQueue.Count >= Size)
                    {
                        break;
                    }
                    newQueue.Enqueue(ev);
                }

                queue = newQueue;
            }
        }

        public void Enqueue(T t)
        {
            // When the queue is full, the new item is dropped without notice.
            if (queue.Count < Size)
            {
                queue.Enqueue(t);
            }
        }
    }
}
