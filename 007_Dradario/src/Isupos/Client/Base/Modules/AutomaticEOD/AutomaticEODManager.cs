/*
 * Runs a background loop that roughly once a minute checks the automatic end-of-day settings and,
 * when a run is due, starts an AutoEODWorker on its own thread and moves the next due time
 * forward. Initialize starts or stops this loop to match the enable setting. The single shared
 * instance owns the monitor thread, which StartMonitor and StopMonitor create or clear under a
 * lock.
 */
using log4net;
using System;
using System.Reflection;
using System.Threading;

namespace Dradario.Isupos.Client.Base.Modules.AutomaticEOD
{
    public class AutomaticEODManager
    {
        private static AutomaticEODManager _instance;
        /// <summary>
        /// Created on first access and reused for every later access.
        /// </summary>
        public static AutomaticEODManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AutomaticEODManager();
                }
                return _instance;
            }
        }
        private AutomaticEODManager()
        {
        }

        private Thread monitorThread = null;
        private readonly Object DavyJonesLocker = new Object();

        /// <summary>
        /// Does nothing when the running state already matches the setting, so it can be called
        /// again after the enable setting changes.
        /// </summary>
        public void Initialize()
        {
            log.Debug("(Re)initializing");
            if (AutomaticEodSettings.Enable)
            {
                // Start the automatic eod monitors if they arent enabled
                if (this.monitorThread == null)
                {
                    this.StartMonitor();
                }
            }
            else
            {
                // Stop the automatic eod monitors if they are enabled
                if (this.monitorThread != null)
                {
                    this.StopMonitor();
                }
            }
        }
        private void StartMonitor()
        {
            if (this.monitorThread != null)
            {
                log.Warn("Intialization of already running Montitor Thread called and ignored.");
                return;
            }
            log.Debug("Starting Monitor Thread");
            lock (DavyJonesLocker)
            {
                this.monitorThread = new Thread(() => this.Monitor());
                // A background thread does not keep the process alive on exit.
                this.monitorThread.IsBackground = true;
                this.monitorThread.Start();
            }
        }
        private void StopMonitor()
        {
            if (this.monitorThread == null)
            {
                log.Warn("Stopping of already stopped Montitor Thread called and ignored.");
                return;
            }
            log.Debug("Stopping Monitor Thread");
            lock (DavyJonesLocker)
            {
                // Abort raises ThreadAbortException inside Monitor, which catches and logs it;
                // clearing the field lets a later Initialize start a fresh thread.
                this.monitorThread.Abort();
                this.monitorThread = null;
            }
        }

        private void Monitor()
        {
            try
            {
                while (true)
                {
                    Tick();
                    Thread.Sleep(60000);
                }
            }
            catch (ThreadAbortException)
            {
                log.Debug("Monitor Thread aborted");
            }
            catch (Exception e)
            {
                // Any other exception ends the loop, but monitorThread stays set, so Initialize
                // will not start a new one.
                log.Error(e);
            }
        }

        private void Tick()
        {
            // Before GraceTime the tick skips every check.
            if (DateTime.Now < AutomaticEodSettings.GraceTime)
            {

                return;
            }

            if (AutomaticEodSettings.IsInScope)
            {
                // If an eod is scheduled, run it
                Data.Receipt.ReceiptEntry currentReceipt = Cashier.GetCurrentReceipt();
                // With no receipt or no article list, the null-conditional yields null, null > 0
                // is false, and the check passes.
                if (currentReceipt?.Articles?.Count > 0)
                {
                    // Dont run eod while there are things in an unfinished receipt for this cashier
                    return;
                }

                if (AutomaticEodSettings.NextEODAfter <= DateTime.Now)
                {
                    // The worker runs on its own thread, so the next due time is set right away
                    // without waiting for the run to finish.
                    this.StartWorker();

                    switch (AutomaticEodSettings.Frequency)
                    {
                        case AutoEODFrequency.Daily:
                            var initialEodTime = AutomaticEodSettings.AutoEODFrom;
                            // Daily stays pinned to AutoEODFrom's time of day: with AutoEODFrom at
                            // 22:30:00 and a run at 22:31, the next is 22:30:00 tomorrow. Other
                            // cases count from now, and any frequency not listed leaves
                            // NextEODAfter as is.
                            AutomaticEodSettings.NextEODAfter =
                                DateTime.Today.AddHours(initialEodTime.Hour)
                                                 .AddMinutes(initialEodTime.Minute)
                                                 .AddSeconds(initialEodTime.Second).AddDays(1);
                            break;
                        case AutoEODFrequency.Hourly:
                            AutomaticEodSettings.NextEODAfter = DateTime.Now.AddHours(1);
                            break;
                        case AutoEODFrequency.Per10min:
                            AutomaticEodSettings.NextEODAfter = DateTime.Now.AddMinutes(10);
                            break;
                        case AutoEODFrequency.Per2Min:
                            AutomaticEodSettings.NextEODAfter = DateTime.Now.AddMinutes(2);
                            break;
                    }
                }
            }
        }

        private void StartWorker()
        {
            // Each due tick creates a new worker and thread; the manager keeps no reference to
            // either.
            new Thread(() =>
            {
                new AutoEODWorker().Run();
            })
            { IsBackground = true }.Start();
        }

        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
