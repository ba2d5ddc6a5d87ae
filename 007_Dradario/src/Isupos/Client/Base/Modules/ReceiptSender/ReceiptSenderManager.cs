/*
 * Runs one background worker that drains the receipt queue and gives callers a static way to
 * enqueue receipts. Start and Stop act on a single private instance. The worker loads the queue,
 * waits for the first internet check, then calls SendNextInQueue forever, pausing 50 ms after
 * handling a receipt and one second when nothing is due.
 */
using System.Threading;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.ReceiptSender
{
    public class ReceiptSenderManager
    {
        ReceiptSenderManager()
        {
        }

        static ReceiptSenderManager Instance { get; } = new ReceiptSenderManager();

        public static void Start()
        {
            Instance.StartSyncWorker();
        }

        public static void Stop()
        {
            Instance.StopSyncWorker();
        }

        public static void SendReceipt(Client.Base.Data.WebAPI.Receipts.Receipt receipt)
        {
            // When AppsApi.AppsEnabled is false, the receipt is not queued at all.
            if (AppsApi.AppsEnabled)
            {
                // Queuing writes files to disk, so it runs on its own background thread and the
                // caller does not wait for it.
                new Thread(() =>
                {
                    ReceiptQueueList.Instance.AddReceiptToQueue(receipt);
                })
                {
                    IsBackground = true
                }.Start();

            }
        }

        Thread workerThread;


        void StartSyncWorker()
        {
            // A second Start does nothing while a worker already exists.
            if (workerThread == null)
            {
                workerThread = new Thread(() => DoWork())
                {
                    IsBackground = true
                };
                workerThread.Start();
            }
        }

        void StopSyncWorker()
        {
            if (workerThread != null)
            {
                if (workerThread.IsAlive) workerThread.Abort();
                workerThread = null;
            }
        }

        void DoWork()
        {
            ReceiptQueueList.Instance.Load();
            while (!Cashier.InternetChecked) Thread.Sleep(1000);
            while (true)
            {
                bool sleep = ReceiptQueueList.Instance.SendNextInQueue();

                if (sleep)
                    Thread.Sleep(1000);
                else
                    Thread.Sleep(50);
            }
        }
    }
}
