/*
 * Watches a Star printer's cash drawer and reports changes through events. App settings override
 * the constructor defaults. Connect then finds a port, searching every interface when no port name
 * is set. It opens the port and starts a background thread that polls the drawer sensor, about
 * once a second plus the time of each read. Each poll passes through OnCashDrawerOpen,
 * OnCashDrawerClose or OnPrinterImpossible, which compare against currentCashDrawerStatus and
 * raise an event only on a change. Disconnect ends the thread through the cancellationPending flag
 * and releases the port only once the thread has stopped.
 */
using LorbeDor.StarPrint.Models;
using StarMicronics.StarIO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;

namespace LorbeDor.StarPrint {
    public class Connector {
        private readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Opened by Connect or ReConnect and reused while non-null; Disconnect sets it back to
        /// null after releasing it.
        /// </summary>
        private StarMicronics.StarIO.IPort port = null;
        private Thread monitoringPrinterThread = null;
        /// <summary>
        /// Set by StopMonitoringThread to end the polling loop, and cleared again once stopping
        /// finishes so a later thread starts with it false.
        /// </summary>
        private bool cancellationPending;
        /// <summary>
        /// Held by the polling thread around each status read and the event it dispatches.
        /// </summary>
        private Object lockObject;

        // Current drawer status
        private CashDrawerStatus currentCashDrawerStatus;
        private CashDrawerStatus previousCashDrawerStatus;

        // Is cash drawer active high
        private bool cashDrawerOpenActiveHigh = true;

        // Port name
        private string portName = "";

        // Port settings
        private string portSettings = "";


        // Cash opened event handler
        public event EventHandler<EventArgs> CashDrawerOpenedEventHandler;
        // Cash closed event handler
        public event EventHandler<EventArgs> CashDrawerClosedEventHandler;
        // Printer impossible handler
        public event EventHandler<EventArgs> PrinterImpossibleEventHandler;
        // Connect failed event handler
        public event EventHandler<EventArgs> ConnectFailedEventHandler;

        public bool GetCashDrawerOpenActiveHigh()
        {
            return this.cashDrawerOpenActiveHigh;
        }

        public string GetPortName()
        {
            return this.portName;
        }

        public string getPortSettings()
        {
            return this.portSettings;
        }

        public Connector(bool defaultCompulsionSetting, string defaultPortName, string defaultPortSettings)
        {
            lockObject = new object();
            SetDefaultValues(defaultCompulsionSetting, defaultPortName, defaultPortSettings);
        }

        ~Connector()
        {
            this.Disconnect();
        }

        public void SetDefaultValues(bool defaultCompulsionSetting, string defaultPortName, string defaultPortSettings)
        {
            // An absent or empty setting keeps the constructor argument.
            if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["StarPrinterCashDrawerOpenActiveHigh"]))
            {
                this.cashDrawerOpenActiveHigh = defaultCompulsionSetting;
            } else
            {
                // Any non-empty value other than "false" in any letter case means active high:
                // "FALSE" gives false, while "no" or "0" gives true.
                this.cashDrawerOpenActiveHigh = (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["StarPrinterCashDrawerOpenActiveHigh"]) && ConfigurationManager.AppSettings["StarPrinterCashDrawerOpenActiveHigh"].ToLower() == "false") ? false : true;
            }

            // When both this setting and the default are empty, Connect searches for the printer
            // instead of opening a named port.
            this.portName = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["StarPrinterPortName"]) ? ConfigurationManager.AppSettings["StarPrinterPortName"] : defaultPortName;

            this.portSettings = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["StarPrinterPortSettings"]) ? ConfigurationManager.AppSettings["StarPrinterPortSettings"] : defaultPortSettings;
        }

        /// <summary>
        /// Collects every port found on the wired and Bluetooth LE interfaces, adding classic
        /// Bluetooth and Lightning only when asked; results keep the interface order and are not
        /// deduplicated.
        /// </summary>
        public List<PortInfo> SearchPrinterWithAllInterface(bool includeWirelessPrinters = false)
        {
            var connections = new List<PortInfo>();
            connections.AddRange(StarMicronics.StarIO.Factory.I.SearchPrinter(PrinterInterfaceType.Network));
            connections.AddRange(StarMicronics.StarIO.Factory.I.SearchPrinter(PrinterInterfaceType.BluetoothLE));
            connections.AddRange(StarMicronics.StarIO.Factory.I.SearchPrinter(PrinterInterfaceType.Serial));
            connections.AddRange(StarMicronics.StarIO.Factory.I.SearchPrinter(PrinterInterfaceType.USB));
            if (includeWirelessPrinters)
            {
                connections.AddRange(StarMicronics.StarIO.Factory.I.SearchPrinter(PrinterInterfaceType.Bluetooth));
                connections.AddRange(StarMicronics.StarIO.Factory.I.SearchPrinter(PrinterInterfaceType.Lightning));
            }
            return connections;
        }

        /// <summary>
        /// Lists the same interfaces in the same order as SearchPrinterWithAllInterface, without
        /// searching; Connect uses it to search one interface at a time.
        /// </summary>
        public List<PrinterInterfaceType> GetAllInterfacesToTest(bool includeWirelessPrinters = false)
        {
            var interfacesToTest = new List<PrinterInterfaceType>();
            interfacesToTest.Add(PrinterInterfaceType.Network);
            interfacesToTest.Add(PrinterInterfaceType.BluetoothLE);
            interfacesToTest.Add(PrinterInterfaceType.Serial);
            interfacesToTest.Add(PrinterInterfaceType.USB);
            if (includeWirelessPrinters)
            {
                interfacesToTest.Add(PrinterInterfaceType.Bluetooth);
                interfacesToTest.Add(PrinterInterfaceType.Lightning);
            }
            return interfacesToTest;
        }

        /// <summary>
        /// Connect to printer
        /// </summary>
        public bool Connect(string printerName)
        {
            try
            {

                logger.Debug("Connect(" + printerName + ") cashDrawerOpenActiveHigh=" + this.cashDrawerOpenActiveHigh.ToString() + " portName=" + this.portName + " portSettings=" + this.portSettings);
                // With no port name, each interface is searched in GetAllInterfacesToTest order,
                // wireless included, for the first port whose name ends with printerName. Select
                // is lazy, so searching stops at the first interface that yields a match; a USB
                // match means Bluetooth and Lightning are never searched. An empty printerName
                // matches any non-blank port name.
                if (string.IsNullOrWhiteSpace(portName))
                {
                    var foundPortInfo = GetAllInterfacesToTest(true)
                                        .Select(
                                            (intf) => StarMicronics
                                                        .StarIO
                                                        .Factory
                                                        .I
                                                        .SearchPrinter(intf)
                                                        .FirstOrDefault(
                                                            (info) => !string.IsNullOrWhiteSpace(info.PortName) && info.PortName.EndsWith(printerName)))
                                        .FirstOrDefault(p => p != null);
                    if (foundPortInfo == null)
                    {
                        DidConnectFailed();
                        logger.Error("No port named as expected for star printer found.");
                        return false;
                    }

                    // Stored in the field so later Connect and ReConnect calls reuse this port
                    // without searching again.
                    portName = foundPortInfo.PortName;
                }
                // An already open port is kept, so calling Connect twice does not open a second
                // one; 10000 is passed to GetPort as its timeout argument.
                if (port == null)
                {
                    logger.Debug("Fetching printer port.");
                    // Open printer port
                    port = StarMicronics.StarIO.Factory.I.GetPort(portName, this.portSettings, 10000);
                    logger.DebugFormat("Fetched port {0}", port.PortName);
                }
            }
            catch (PortException ex)
            {
                // Only PortException becomes a false result here; other exceptions from searching
                // or opening propagate to the caller.
                DidConnectFailed();
                logger.Error("Port open failed.", ex);
                return false;
            }

            try
            {
                // A thread is started only when none exists or the previous one has stopped, so
                // repeated connects do not create parallel pollers. As a background thread it does
                // not keep the process alive.
                if (monitoringPrinterThread == null || monitoringPrinterThread.ThreadState == ThreadState.Stopped)
                {
                    monitoringPrinterThread = new Thread(MonitoringPrinter);
                    monitoringPrinterThread.Name = "MonitoringPrinterThread";
                    monitoringPrinterThread.IsBackground = true;
                    monitoringPrinterThread.Start();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Start monitoring printer thread failure.", ex);
                DidConnectFailed();
                return false;
            }

            // Cash drawer status set not connected
            this.currentCashDrawerStatus = CashDrawerStatus.Invalid;

            // True means the port is open and the poller runs; the drawer state arrives later
            // through the events.
            return true;
        }
        /// <summary>
        /// Reopens the port and restarts polling with the port name already known from settings or
        /// an earlier Connect, without searching. A blank name returns false without raising
        /// ConnectFailedEventHandler. Unlike Connect it leaves currentCashDrawerStatus unchanged,
        /// so a drawer state equal to the last one seen raises no event.
        /// </summary>
        public bool ReConnect()
        {
            if (string.IsNullOrWhiteSpace(portName))
            {
                return false;
            }
            try
            {
                if (port == null)
                {
                    port = StarMicronics.StarIO.Factory.I.GetPort(portName, this.portSettings, 10000);
                }
            }
            catch (PortException ex)
            {
                DidConnectFailed();
                logger.Error("Port open failed.", ex);
                return false;
            }

            try
            {
                if (monitoringPrinterThread == null || monitoringPrinterThread.ThreadState == ThreadState.Stopped)
                {
                    monitoringPrinterThread = new Thread(MonitoringPrinter);
                    monitoringPrinterThread.Name = "MonitoringPrinterThread";
                    monitoringPrinterThread.IsBackground = true;
                    monitoringPrinterThread.Start();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Start monitoring printer thread failure.", ex);
                DidConnectFailed();
                return false;
            }


            return true;
        }

        /// <summary>
        /// Disconnect from printer
        /// </summary>
        public void Disconnect()
        {
            // The port is released only after the thread has stopped, so the poller is no longer
            // reading from it; if stopping fails the port stays open and a later Disconnect can
            // try again.
            bool bStopThreadSucceeded = StopMonitoringThread();
            if (bStopThreadSucceeded && port != null)
            {
                StarMicronics.StarIO.Factory.I.ReleasePort(port);
                port = null;
            }
        }

        /// <summary>
        /// Stop monitoring thread
        /// </summary>
        private bool StopMonitoringThread()
        {
            // Returns true when there is no thread to stop.
            if (monitoringPrinterThread == null)
            {
                return true;
            }

            bool result = false;
            try
            {
                // A running thread is asked to end through cancellationPending and given five
                // seconds, then aborted and given five more. If it still runs, the thrown
                // exception is swallowed, the field keeps the thread and false is returned.
                if ((monitoringPrinterThread.ThreadState & (ThreadState.Stopped | ThreadState.Aborted)) == 0)
                {
                    cancellationPending = true;
                    if (!monitoringPrinterThread.Join(TimeSpan.FromSeconds(5)))
                    {
                        monitoringPrinterThread.Abort();
                        if (!monitoringPrinterThread.Join(TimeSpan.FromSeconds(5)))
                        {
                            throw new Exception("Stopping thread is failed.");
                        }
                    }
                }
                monitoringPrinterThread = null;

                result = true;
            }
            catch (Exception)
            {
                // Non process
            }
            // Cleared on every path so the next poller started by Connect or ReConnect does not
            // exit at once.
            cancellationPending = false;
            return result;
        }

        /// <summary>
        /// Monitor printer&apos;s status
        /// </summary>
        private void MonitoringPrinter()
        {
            // Runs on the monitoring thread, so the open, closed and impossible events are raised
            // on that thread rather than the caller's.
            while (!cancellationPending)
            {
                lock (lockObject) {
                    try
                    {
                        // 既にDisconnectされていたらStatus取得できないので抜けるようにしておく
                        if (port != null) {
                            // The sensor reading counts as open when it equals
                            // cashDrawerOpenActiveHigh: with active high true, a true switch means
                            // open; with it false, a false switch means open. A null port skips
                            // the poll and leaves the state unchanged.
                            if (port.GetParsedStatus().CompulsionSwitch == this.cashDrawerOpenActiveHigh)
                            {
                                OnCashDrawerOpen();
                            }
                            else
                            {
                                OnCashDrawerClose();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure in the try block, including an exception thrown by an event
                        // handler, is reported as printer impossible.
                        OnPrinterImpossible();
                    }
                }
                // Waits up to ten 100 ms sleeps, about one second, between polls, checking
                // cancellationPending after each so a stop request is seen within about 100 ms.
                // The increment sits in the test, so step runs 0 to 9.
                for(var step = 0; step++ < 10 && !cancellationPending;)
                {
                    Thread.Sleep(100);
                }

            }
        }

        /// <summary>
        /// Reads the sensor directly on the calling thread with the same open rule as the poller;
        /// it neither updates currentCashDrawerStatus nor raises events. A null port or any failure
        /// gives Impossible, never Invalid.
        /// </summary>
        public CashDrawerStatus GetCashDrawerStatus()
        {
            CashDrawerStatus result = CashDrawerStatus.Impossible;
            try
            {
                // 既にDisconnectされていたらStatus取得できないので抜けるようにしておく
                if (port != null)
                {
                    if (port.GetParsedStatus().CompulsionSwitch == cashDrawerOpenActiveHigh)
                    {
                        result = CashDrawerStatus.Open;
                    }
                    else
                    {
                        result = CashDrawerStatus.Close;
                    }
                }
            }
            catch (Exception)
            {
                result = CashDrawerStatus.Impossible;
            }

            return result;
        }

        /// <summary>
        /// Raised on the thread calling Connect or ReConnect, on every failed attempt, with no
        /// change check.
        /// </summary>
        private void DidConnectFailed()
        {
            if (ConnectFailedEventHandler != null)
            {
                ConnectFailedEventHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the event only when the state changes, so a run of failed polls produces one
        /// event. The state is updated even with no subscriber, so a handler added later hears
        /// nothing until the state changes again.
        /// </summary>
        private void OnPrinterImpossible()
        {
            if (this.currentCashDrawerStatus != CashDrawerStatus.Impossible &&
                PrinterImpossibleEventHandler != null)
            {
                PrinterImpossibleEventHandler(this, new EventArgs());
            }
            this.currentCashDrawerStatus = CashDrawerStatus.Impossible;
        }

        /// <summary>
        /// Same change-only rule: a drawer that stays open raises one event, and the Invalid set by
        /// Connect makes the first open poll raise it.
        /// </summary>
        private void OnCashDrawerOpen()
        {
            if (this.currentCashDrawerStatus != CashDrawerStatus.Open &&
                CashDrawerOpenedEventHandler != null)
            {
                CashDrawerOpenedEventHandler(this, new EventArgs());
            }
            this.currentCashDrawerStatus = CashDrawerStatus.Open;
        }

        /// <summary>
        /// Mirror of OnCashDrawerOpen for the closed state.
        /// </summary>
        private void OnCashDrawerClose()
        {
            if (this.currentCashDrawerStatus != CashDrawerStatus.Close &&
                CashDrawerClosedEventHandler != null)
            {
                CashDrawerClosedEventHandler(this, new EventArgs());
            }
            this.currentCashDrawerStatus = CashDrawerStatus.Close;
        }
    }
}
