/*
 * Watches a cash drawer through a StarPrint Connector and turns its open, closed, connect-failed
 * and status-error callbacks into a cached status plus public DrawerOpened and DrawerClosed
 * events. Both constructors read the port settings, build the connector, subscribe to it and write
 * the connector's values back into the settings. Every start, stop, suspend and resume call first
 * returns early when the locale has no drawer watchdog or cash payment is disabled. In simulation
 * mode no connection is made and a background loop toggles the drawer instead. State reads only
 * the cached status, while HasDrawer and IsDrawerOpen ask the connector each time.
 */
using Translation = Dradario.Bribera.Translation;
using log4net;
using LorbeDor.StarPrint;
using LorbeDor.StarPrint.Models;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Dradario.Isupos.Client.Base.Modules.DrawerWatchdog
{
    public class DrawerHandler
    {
        /// <summary>
        /// Setting key for the connector's first constructor argument; it defaults to true when
        /// unset.
        /// </summary>
        const string COMPULSION_SWITCH_SETTING = "StarPrint.CashDrawer.OpenActiveHigh";
        const string PORT_NAME_SETTING = "StarPrint.CashDrawer.PortName";
        const string PORT_SETTINGS_SETTING = "StarPrint.CashDrawer.PortSettings";
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built in every constructor, including simulation mode, so Stop, Suspend, Resume and the
        /// status properties always have a connector to call.
        /// </summary>
        private Connector connector;
        private bool simulation;
        /// <summary>
        /// Written only by the four connector callbacks and by StarWatchdog, and read only by
        /// State; until one of them runs it holds the enum's default value.
        /// </summary>
        CashDrawerStatus cachedStatus;

        public event EventHandler<EventArgs> DrawerOpened;
        public event EventHandler<EventArgs> DrawerClosed;

        /// <summary>
        /// Reads the three settings with defaults true, "" and "", then writes back what the
        /// connector reports. Later reads of the settings therefore see the connector's values
        /// rather than those defaults.
        /// </summary>
        public DrawerHandler()
        {
            bool compulsionSwitch = Cashier.GetSetting<bool>(COMPULSION_SWITCH_SETTING, true);
            string portName = Cashier.GetSetting<string>(PORT_NAME_SETTING, "");
            string portSettings = Cashier.GetSetting<string>(PORT_SETTINGS_SETTING, "");
            connector = new Connector(compulsionSwitch, portName, portSettings);
            connector.CashDrawerOpenedEventHandler += OnCashDrawerOpenedEventHandler;
            connector.CashDrawerClosedEventHandler += OnCashDrawerClosedEventHandler;
            connector.ConnectFailedEventHandler += OnConnectFailedEventHandler;
            connector.PrinterImpossibleEventHandler += OnPrinterImpossibleEventHandler;

            Cashier.SetSetting(COMPULSION_SWITCH_SETTING, connector.GetCashDrawerOpenActiveHigh());
            Cashier.SetSetting(PORT_NAME_SETTING, connector.GetPortName());
            Cashier.SetSetting(PORT_SETTINGS_SETTING, connector.getPortSettings());
        }

        /// <summary>
        /// Same setup as the parameterless constructor, but enableSimulation makes StarWatchdog run
        /// FakeDrawer instead of connecting. The connector is still created and its values
        /// persisted.
        /// </summary>
        public DrawerHandler(bool enableSimulation)
        {
            bool compulsionSwitch = Cashier.GetSetting<bool>(COMPULSION_SWITCH_SETTING, true);
            string portName = Cashier.GetSetting<string>(PORT_NAME_SETTING, "");
            string portSettings = Cashier.GetSetting<string>(PORT_SETTINGS_SETTING, "");
            connector = new Connector(compulsionSwitch, portName, portSettings);            
            connector.CashDrawerOpenedEventHandler += OnCashDrawerOpenedEventHandler;
            connector.CashDrawerClosedEventHandler += OnCashDrawerClosedEventHandler;
            connector.ConnectFailedEventHandler += OnConnectFailedEventHandler;
            connector.PrinterImpossibleEventHandler += OnPrinterImpossibleEventHandler;
            simulation = enableSimulation;

            Cashier.SetSetting(COMPULSION_SWITCH_SETTING, connector.GetCashDrawerOpenActiveHigh());
            Cashier.SetSetting(PORT_NAME_SETTING, connector.GetPortName());
            Cashier.SetSetting(PORT_SETTINGS_SETTING, connector.getPortSettings());
        }

        private void OnPrinterImpossibleEventHandler(object sender, EventArgs e)
        {
            // StarPrint returns error so drawer assumedly not connected.
            log.Debug("Unable to get drawer status.");
            // No public event is raised for this case; State shows it as "Tekniskt fel".
            cachedStatus = CashDrawerStatus.Impossible;
        }

        private void OnConnectFailedEventHandler(object sender, EventArgs e)
        {
            log.Debug("Unable to connect to cash drawer.");
            // State shows this as "Saknas"; no public event is raised.
            cachedStatus = CashDrawerStatus.Invalid;
        }

        private void OnCashDrawerClosedEventHandler(object sender, EventArgs e)
        {
            log.Debug("The cash drawer was closed.");
            // The status is stored before the event fires, so a subscriber that reads State inside
            // its handler already sees the closed value.
            cachedStatus = CashDrawerStatus.Close;
            // The null check avoids a NullReferenceException when nothing has subscribed.
            if (DrawerClosed != null)
            {
                DrawerClosed(this, new EventArgs());
            }
        }

        private void OnCashDrawerOpenedEventHandler(object sender, EventArgs e)
        {
            log.Debug("The cash drawer was openend.");
            cachedStatus = CashDrawerStatus.Open;
            if (DrawerOpened != null)
            {
                DrawerOpened(this, new EventArgs());
            }
        }

        /// <summary>
        /// Never returns: it alternates closed and open every 5000 ms, a 10-second cycle, with null
        /// sender and args, which the handlers ignore. It must run on its own task.
        /// </summary>
        private void FakeDrawer()
        {
            while (true)
            {
                OnCashDrawerClosedEventHandler(null, null);
                Thread.Sleep(5000);
                OnCashDrawerOpenedEventHandler(null, null);
                Thread.Sleep(5000);
            }

        }

        public void StarWatchdog()
        {
            // Each public watchdog method repeats these two guards, so with no watchdog in the
            // locale, or with "CashPaymentDisabled" set, none of them touches the connector.
            if (!LocaleManager.HasDrawerWatchdog)
            {
                return;
            }

            if (Cashier.GetSetting<bool>("CashPaymentDisabled", false))
            {
                return;
            }

            if (simulation)
            {
                log.Debug("Starting Drawer watchdog with simulation.");
                // Runs the endless FakeDrawer loop on a task so the caller is not blocked. Each
                // call in simulation mode starts another loop.
                Task.Factory.StartNew(() =>
                {
                    FakeDrawer();
                });
                return;
            };

            log.Debug("Starting Drawer watchdog.");

            // Re-reads the settings here instead of reusing the constructor's values, so edits
            // made after construction are passed to SetDefaultValues.
            bool compulsionSwitch = Cashier.GetSetting<bool>(COMPULSION_SWITCH_SETTING, true);
            string portName = Cashier.GetSetting<string>(PORT_NAME_SETTING, "");
            string portSettings = Cashier.GetSetting<string>(PORT_SETTINGS_SETTING, "");
            // Reset before connecting, so State shows "Saknas" until a callback reports a real
            // drawer status.
            cachedStatus = CashDrawerStatus.Invalid;            

            connector.SetDefaultValues(compulsionSwitch, portName, portSettings);

            try
            {
                // Uses the primary receipt printer's name. Any exception from the lookup or from
                // Connect is swallowed with a warning, which leaves the status at Invalid.
                string receiptPrinter = Cashier.ReceiptPrinter.GetReceiptPrinter(Cashier.ReceiptPrinter.ReceiptPrinterAlternative.TakePrimary).PrinterName;
                connector.Connect(receiptPrinter);
            }
            catch
            {
                log.Warn("Drawer watchdog didn't start. No receipt printer selected");
            }
        }

        public void StopWatchdog()
        {
            if (!LocaleManager.HasDrawerWatchdog)
            {
                return;
            }

            if (Cashier.GetSetting<bool>("CashPaymentDisabled", false))
            {
                return;
            }

            // Does not change cachedStatus, so State keeps showing the last reported value after
            // stopping.
            connector.Disconnect();
            log.Debug("Stopping Drawer watchdog.");
        }

        public void SuspendWatchdog()
        {

            if (!LocaleManager.HasDrawerWatchdog)
            {
                return;
            }

            if (Cashier.GetSetting<bool>("CashPaymentDisabled", false))
            {
                return;
            }

            log.Debug("Suspending Drawer watchdog.");
            // Same connector call as StopWatchdog; only the log order differs.
            connector.Disconnect();
        }

        public void ResumeWatchdog()
        {
            if (!LocaleManager.HasDrawerWatchdog)
            {
                return;
            }

            if (Cashier.GetSetting<bool>("CashPaymentDisabled", false))
            {
                return;
            }
            // Returns at once; the reconnect happens on a task after a 2000 ms delay.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(2000);
                log.Debug("Resuming Drawer watchdog.");
                connector.ReConnect();
            });
        }

        public void RestartWatchdog()
        {
            if (!LocaleManager.HasDrawerWatchdog)
            {
                return;
            }

            if (Cashier.GetSetting<bool>("CashPaymentDisabled", false))
            {
                return;
            }
        }

        public string State
        {
            get
            {
                // Falls back to "Okänd" for any status not matched below. Each text goes through
                // Translation.Manager.Tr.
                string drawerState = Translation.Manager.Tr("Okänd");
                switch (cachedStatus)
                {
                    case CashDrawerStatus.Open:
                        drawerState = Translation.Manager.Tr("Öppen");
                        break;
                    case CashDrawerStatus.Close:
                        drawerState = Translation.Manager.Tr("Stängd");
                        break;
                    case CashDrawerStatus.Impossible:
                        drawerState = Translation.Manager.Tr("Tekniskt fel");
                        break;
                    case CashDrawerStatus.Invalid:
                        drawerState = Translation.Manager.Tr("Saknas");
                        break;
                }
                return drawerState;
            }
        }

        public bool HasDrawer
        {
            get
            {
                if (LocaleManager.HasDrawerWatchdog)
                {
                    // Queries the connector live instead of using cachedStatus; only Close or Open
                    // count as a present drawer.
                    var status = connector.GetCashDrawerStatus();

                    if (status == CashDrawerStatus.Close || status == CashDrawerStatus.Open)
                    {
                        return true;
                    }

                    return false;
                }

                // With no watchdog in the locale, a drawer is assumed to be present.
                return true;
            }
        }

        public bool IsDrawerOpen
        {
            get
            {
                if (LocaleManager.HasDrawerWatchdog)
                {
                    return connector.GetCashDrawerStatus() == CashDrawerStatus.Open;
                }

                // With no watchdog in the locale, the drawer is always reported closed.
                return false;
            }
        }
    }
}
