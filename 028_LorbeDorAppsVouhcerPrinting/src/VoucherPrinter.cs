using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Dradario.Isupos.OrderVoucher.VoucherPrinting;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    /// <summary>
    /// Prints the vouchers of Apps orders. An order asked for by hand (ManualPrintMessage) is
    /// printed at once; while running, every order not yet printed that the order list shows is
    /// printed after each update of the order information. Each article goes to the printer slot
    /// of its ticket destination; articles without one are on no voucher.
    /// </summary>
    public class VoucherPrinter
    {
        public enum RunState { Stopped = 0, Running = 1 }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static VoucherPrinter _instance = new VoucherPrinter();

        public static VoucherPrinter Instance
        {
            get { return _instance; }
        }

        private readonly object JailHouseLock = new object();
        /// <summary>
        /// Held while an order is printed, so automatic and manual printing never print the same
        /// order at the same time.
        /// </summary>
        private readonly object PrintLock = new object();
        private readonly AutoResetEvent wakeUp = new AutoResetEvent(false);
        private readonly Thread worker;

        /// <summary>
        /// Synchronized with JailHouseLock
        /// </summary>
        private RunState _currentRunState;
        public RunState CurrentRunState { get { lock (JailHouseLock) { return _currentRunState; } } }

        private VoucherPrinter()
        {
            _currentRunState = RunState.Stopped;

            MessageBus.Instance.Subscribe(new Subscriber
            {
                MessageType = typeof(ManualPrintMessage),
                Action = o => this.PrintOrder(((ManualPrintMessage)o).Order.OrderNumber)
            });
            MessageBus.Instance.Subscribe(new Subscriber
            {
                MessageType = typeof(OrderInfoUpdated),
                Action = o => this.wakeUp.Set()
            });

            this.worker = new Thread(() => Supervisor());
            this.worker.IsBackground = true;
            this.worker.Start();
        }

        public void Start()
        {
            lock (JailHouseLock)
            {
                _currentRunState = RunState.Running;
            }
            log.Debug("Voucher printer runstate changed to: Running");
            this.wakeUp.Set();
        }

        public void Stop()
        {
            lock (JailHouseLock)
            {
                _currentRunState = RunState.Stopped;
            }
            log.Debug("Voucher printer runstate changed to: Stopped");
        }

        /// <summary>
        /// Waits for a start or an order update, then prints what is waiting while running.
        /// </summary>
        private void Supervisor()
        {
            while (true)
            {
                this.wakeUp.WaitOne();
                if (this.CurrentRunState != RunState.Running)
                    continue;

                try
                {
                    foreach (var order in Database.Instance.NonPrintedOrders.GetFilteredOrders())
                    {
                        if (this.CurrentRunState != RunState.Running)
                            break;

                        this.PrintOrder(order.OrderNumber);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Unable to print waiting orders", ex);
                }
            }
        }

        /// <summary>
        /// Fetches the whole order from the HUB, prints one voucher per destination printer and
        /// marks the order as printed. An order that cannot be fetched or printed stays unprinted.
        /// </summary>
        private void PrintOrder(int orderNumber)
        {
            lock (PrintLock)
            {
                try
                {
                    var order = DataLoader.Instance.GetOrder(orderNumber);
                    if (order == null)
                    {
                        MessageBus.Instance.Notify(new ErrorMessage() { Title = "Utskriftsfel", Text = string.Format("Det gick inte att hämta order {0} ifrån HUB.", orderNumber) });
                        return;
                    }

                    var destinations = (order.Articles ?? new List<Article>())
                        .Select(a => new { Article = a, Destination = OrderTicketDestination.FromTicketDestination(a.TicketDestination) })
                        .Where(e => e.Destination != null)
                        .GroupBy(e => e.Destination.DestinationId);

                    foreach (var destination in destinations)
                    {
                        // Destination 1 to 5 is printer slot 0 to 4; an empty slot means that
                        // printer is unused.
                        int slot = destination.Key - 1;
                        string printerName = slot >= 0 && slot < ApplicationSettings.Instance.PrinterNames.Length ? ApplicationSettings.Instance.PrinterNames[slot] : null;
                        if (string.IsNullOrEmpty(printerName))
                        {
                            log.WarnFormat("Order {0}: no printer set for destination {1}", orderNumber, destination.Key);
                            continue;
                        }

                        int copies = Math.Max(1, destination.Max(e => e.Destination.NumberOfCopies));
                        var document = new VoucherDocument(printerName, order, destination.Select(e => e.Article));
                        for (int copy = 0; copy < copies; copy++)
                        {
                            document.Print();
                        }
                        log.DebugFormat("Order {0}: printed {1} voucher(s) on {2}", orderNumber, copies, printerName);
                    }

                    Database.Instance.MarkOrderAsPrinted(orderNumber);
                }
                catch (Exception ex)
                {
                    log.Error($"Unable to print order {orderNumber}", ex);
                    MessageBus.Instance.Notify(new ErrorMessage() { Title = "Utskriftsfel", Text = string.Format("Det gick inte att skriva ut order {0}.\n\nFelorsak: {1}", orderNumber, (ex.InnerException ?? ex).Message) });
                    return;
                }
            }

            MessageBus.Instance.Notify(new OrderInfoUpdated());
        }
    }
}
