/*
 * Drives a Baxi card terminal for the cashier. Connect builds a Terminal from cashier settings,
 * subscribes to its events and opens it. Sale, refund, reconciliation, annul and the download
 * actions all follow one pattern: each locks the cashier, clears TerminalReady, sets
 * OngoingTransaction, starts the terminal call, and then polls until a completed or failed event
 * clears the flag. The terminal's ready event re-enables new operations. Its form-hidden and
 * control-panel-hidden events unlock the cashier, and any slip text it sends is printed through
 * the cashier's card report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dradario.Isupos.Client.ReceiptPrinting;
using log4net;
using LorbeDor.Integration.Baxi.Lib;

namespace Dradario.Isupos.Client.Base.Modules
{
    public class BaxiTerminal
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set just before a terminal call starts. Only the completed, admin-completed and failed
        /// handlers clear it, and every waiting loop spins on it.
        /// </summary>
        private volatile bool OngoingTransaction = false;
        /// <summary>
        /// Starts false and is set only by the terminal's ready event. Each operation clears it, so
        /// a second operation returns early until the terminal reports ready again.
        /// </summary>
        private volatile bool TerminalReady = false;
        /// <summary>
        /// The payment events set it just before they clear OngoingTransaction, and it is only read
        /// once that has been cleared, so the volatile write makes it visible to the waiting loop
        /// and it always holds the result of the last finished operation.
        /// </summary>
        private bool TransactionOk = false;
        /// <summary>
        /// Null until Connect runs. MalfunctionReversal and ShowControlPanel use it without a
        /// check, so Connect must come first.
        /// </summary>
        private Terminal baxi = null;

        public void Connect()
        {
            log.Debug("Connecting to BAXI terminal.");

            var serial = Cashier.GetSettingString("PosSerialNumber");
            // Strips the prefix and the dashes, so "ISU3-12-34" becomes "1234".
            serial = serial.Replace("ISU3-", "").Replace("-", "");

            if(Cashier.GetSetting<bool>("BaxiUseIniFile", false))
            {
                string logPath = string.Format(@"{0}\Logfiles\Baxi", Cashier.CommonAppDataPath);
                baxi = new Terminal(Cashier.BootstrapMajorVersion, serial, logPath);
            }
            else
            {
                var connectionSettings = new ConnectionSettings
                {
                    ConnectionType = (ConnectionTypeEnum)Cashier.GetSetting<int>("BaxiConnectionType", 1),
                    ComPort = Cashier.GetSetting<int>("BaxiComPort", 0),
                    LogPath = string.Format(@"{0}\Logfiles\Baxi", Cashier.CommonAppDataPath),
                    Environment = EnvironmentEnum.PROD,
                    OperationalCountry = (CountryEnum)Cashier.GetSetting<int>("BaxiOperationalCountry", 5),
                    SocketListenerPort = 6001
                };

                baxi = new Terminal(Cashier.BootstrapMajorVersion, serial, connectionSettings);
            }

            // The handlers are attached before baxi.Connect, so any event raised while the
            // terminal connects is already handled.
            baxi.BaxiEvent += Baxi_BaxiEvent;
            baxi.ErrorRecieved += Baxi_ErrorRecieved;
            baxi.MethodRejected += Baxi_MethodRejected;
            baxi.PrintText += Baxi_PrintText;
            baxi.TransactionCompleted += Baxi_TransactionCompleted;
            baxi.AdminTransactionCompleted += Baxi_AdminTransactionCompleted;
            baxi.TransactionFailed += Baxi_TransactionFailed;
            baxi.TerminalReady += Baxi_TerminalReady;
            baxi.TransactionFormHidden += Baxi_TransactionFormHidden;
            baxi.ControlPanelHidden += Baxi_ControlPanelHidden;
            baxi.ReconciliationPressed += Baxi_ReconciliationPressed;
            baxi.AnnulPressed += Baxi_AnnulPressed;
            baxi.DatasetDownloadPressed += Baxi_DatasetDownloadPressed;
            baxi.SoftwareDownloadPressed += Baxi_SoftwareDownloadPressed;

            baxi.Connect();
        }

        private void Baxi_SoftwareDownloadPressed(object sender, EventArgs e)
        {
            if(!TerminalReady)
                return;

            if(!baxi.IsOpen)
                return;

            // This lock is released by the TransactionFormHidden or ControlPanelHidden handler,
            // not by this method.
            Cashier.Lock(0);

            OngoingTransaction = true;
            TerminalReady = false;

            baxi.StartSoftwareDownload();

            // Polls every 100 ms and calls Cashier.EaseThePain on each pass. It returns only after
            // a completed or failed event has cleared OngoingTransaction.
            while(OngoingTransaction)
            {
                Thread.Sleep(100);
                Cashier.EaseThePain();
            }
        }

        private void Baxi_DatasetDownloadPressed(object sender, EventArgs e)
        {
            if(!TerminalReady)
                return;

            if(!baxi.IsOpen)
                return;

            Cashier.Lock(0);

            OngoingTransaction = true;
            TerminalReady = false;

            baxi.StartDatasetDownload();

            while(OngoingTransaction)
            {
                Thread.Sleep(100);
                Cashier.EaseThePain();
            }
        }

        private void Baxi_AnnulPressed(object sender, EventArgs e)
        {
            if(!TerminalReady)
                return;

            if(!baxi.IsOpen)
                return;

            Cashier.Lock(0);

            OngoingTransaction = true;
            TerminalReady = false;

            // The transaction form is shown before the annul is requested. Hiding that form later
            // triggers the unlock.
            baxi.ShowTransactionForm();
            baxi.Annul();

            while(OngoingTransaction)
            {
                Thread.Sleep(100);
                Cashier.EaseThePain();
            }
        }

        private void Baxi_ReconciliationPressed(object sender, EventArgs e)
        {
            // The terminal's reconciliation button reuses CloseBatch and always prints the report.
            CloseBatch(printReport: true);
        }

        private void Baxi_ControlPanelHidden(object sender, EventArgs e)
        {
            Cashier.Unlock(0);
        }

        private void Baxi_TransactionFormHidden(object sender, EventArgs e)
        {
            Cashier.Unlock(0);
        }

        private void Baxi_TerminalReady(object sender, EventArgs e)
        {
            TerminalReady = true;
        }

        /// <summary>
        /// Admin operations are counted as successful. No account lookup is done for them.
        /// </summary>
        private void Baxi_AdminTransactionCompleted(object sender, TransactionEndedEventArgs e)
        {
            OngoingTransaction = false;
            TransactionOk = true;
        }

        private void Baxi_TransactionFailed(object sender, TransactionEndedEventArgs e)
        {
            TransactionOk = false;
            OngoingTransaction = false;
        }

        private void Baxi_TransactionCompleted(object sender, TransactionEndedEventArgs e)
        {
            TransactionOk = true;
            OngoingTransaction = false;

            EMV.Resolver.SetAccountFromAID(e.AID);
        }

        private void Baxi_PrintText(object sender, DisplayEventArgs e)
        {
            var list = new List<CardZReportEntry>();
            // Splits the slip on '\n' and turns each empty line into a single space. For example,
            // "A\n\nB" gives "A", " ", "B", and a trailing newline adds a final " " entry.
            foreach(string line in e.Text.Split(new char[] { '\n' }))
            {
                list.Add(new CardZReportEntry { Data = string.IsNullOrEmpty(line) ? " " : line });
            }

            Cashier.PrintCardZReport(list, null, "Print");

            log.DebugFormat("Printing slip\n{0}", e.Text);
        }

        private void Baxi_MethodRejected(object sender, DisplayEventArgs e)
        {
            log.DebugFormat("[Baxi MethodRejected] {0}", e.Text ?? "");
        }

        private void Baxi_ErrorRecieved(object sender, ErrorEventArgs e)
        {
            log.DebugFormat("[Baxi Error] {0}: {1}", e.ErrorCode, e.ErrorMessage);
        }

        private void Baxi_BaxiEvent(object sender, DisplayEventArgs e)
        {
            log.DebugFormat("[Baxi event] {0}", e.Text);
        }

        /// <summary>
        /// Does nothing if Connect was never called. The terminal object and the state flags are
        /// left as they are.
        /// </summary>
        public void Disconnect()
        {
            if(baxi != null)
            {
                log.Debug("Disconnecting from BAXI terminal.");
                baxi.Disconnect();
            }
        }

        /// <summary>
        /// Returns false without contacting the terminal when it is not ready or not open.
        /// Otherwise it blocks until the terminal reports a result and returns TransactionOk from
        /// that event. Amounts are multiplied by 100 and truncated, so 12.345 becomes 1234.
        /// </summary>
        public bool Transaction(decimal amount, decimal cashBack)
        {
            if(!TerminalReady)
                return false;

            if(!baxi.IsOpen)
                return false;

            Cashier.Lock(0);

            TerminalReady = false;
            OngoingTransaction = true;

            decimal finalAmount = amount * 100;
            decimal finalCashBack = cashBack * 100;

            // A positive amount is a purchase with cash back. Zero or a negative amount is sent as
            // a refund, and cash back is then ignored.
            if(amount > 0)
            {
                baxi.Transaction((int)finalAmount, (int)finalCashBack);
            }
            else
            {
                // Casts before negating, so an amount of -5.50 gives -550, and the refund is sent
                // as 550.
                baxi.Refund(-(int)finalAmount);
            }

            while(OngoingTransaction)
            {
                Thread.Sleep(100);
                Cashier.EaseThePain();
            }

            // On success, the current receipt's card content is replaced with an empty list.
            if(TransactionOk)
                Cashier.GetCurrentReceipt().CardReciptContent = new List<CardZReportEntry>();

            return TransactionOk;
        }

        /// <summary>
        /// Returns silently, without reconciling, when the terminal is not ready or not open.
        /// </summary>
        public void CloseBatch(bool printReport = true)
        {
            if(!TerminalReady)
                return;

            if(!baxi.IsOpen)
                return;

            Cashier.Lock(0);

            OngoingTransaction = true;
            TerminalReady = false;

            baxi.Reconciliation(printReport);

            while(OngoingTransaction)
            {
                Thread.Sleep(100);
                Cashier.EaseThePain();
            }
        }

        /// <summary>
        /// Unlike the other operations, this one does not check readiness, lock the cashier or
        /// wait. It returns right after requesting the annul, and a later event clears
        /// OngoingTransaction.
        /// </summary>
        public void MalfunctionReversal()
        {
            OngoingTransaction = true;
            TerminalReady = false;

            baxi.Annul();
        }

        public void ShowControlPanel()
        {
            // Released by the ControlPanelHidden handler when the panel closes.
            Cashier.Lock(0);
            baxi.ShowControlPanel();
        }
    }
}
