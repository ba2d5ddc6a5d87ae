using System.Linq;
using System.Threading;
using log4net;
using Dradario.Isupos.Client.Base.Data.WebAPI.Invoices;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice.InvoiceSender
{
    /// <summary>
    /// Owns the single background worker that drains the invoice queue.
    /// </summary>
    public class SenderManager
    {
        /// <summary>
        /// Singleton instance of SenderManager.
        /// </summary>
        private static SenderManager Instance { get; } = new SenderManager();

        private SenderManager() { }

        private Thread workerThread;

        public static void Start()
        {
            Instance.StartSyncWorker();
        }

        public static void Stop()
        {
            Instance.StopSyncWorker();
        }


        /// <summary>
        /// Put an invoice on the queue to be send as soon as possible
        /// </summary>
        /// <param name="invoices"></param>
        public static void SendInvoice(Invoice invoices)
        {
            // When Apps is disabled the invoice is discarded and not persisted.
            if (AppsApi.AppsEnabled)
            {
                // NOTE: We're sending invoices async because we need faster
                // NOTE: responses to the clients
                new Thread(() =>
                {
                    QueueList.Instance.AddToQueue(invoices);
                })
                { IsBackground = true }.Start();
            }
        }

        private void StartSyncWorker()
        {
            // Calling Start twice is a no-op while a worker exists.
            if (workerThread == null)
            {
                workerThread = new Thread(() =>
                {
                    DoWork();
                })
                { IsBackground = true };
                workerThread.Start();
            }
        }

        private void StopSyncWorker()
        {
            if (workerThread != null)
            {
                if (workerThread.IsAlive)
                {
                    // Abort can interrupt the worker in the middle of a send or a file write.
                    workerThread.Abort();
                }
                workerThread = null;
            }
        }

        /// <summary>
        /// Loads the persisted queue, waits for the first internet check, then polls forever.
        /// </summary>
        private void DoWork()
        {
            // Load the queue from localstore
            QueueList.Instance.Load();

            // Waits for the internet check to complete, not for the connection to be up;
            // Synchronizer re-queues if it is offline.
            while (!Cashier.InternetChecked)
            {
                Thread.Sleep(1000);
            }

            // Handle queue forever
            while (true)
            {
                // Let`s not waste so many resources. No work done?, lets wait a little.
                if (QueueList.Instance.SendNextInQueue())
                {
                    Thread.Sleep(1000);
                }
                else
                {
                    Thread.Sleep(50);
                }
            }
        }
    }
}
