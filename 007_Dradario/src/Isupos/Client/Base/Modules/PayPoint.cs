/*
 * Drives a Paypoint card terminal for the cashier. Each instance creates its own terminal object
 * and subscribes to its events in the constructor. After that, results come back only through
 * those event handlers. The handlers print the terminal's receipt text, fill the current receipt
 * after a successful payment, and lock or unlock the cashier while terminal forms are open.
 * Transaction blocks until a handler sets OperationalStatus back to Ready, then returns the
 * success flag that handler set. Failed terminal calls show one fixed communication-problem
 * dialog.
 */
using PaypointIntegration = Dradario.Bribera.PaypointIntegration;
using Legal = Dradario.Isupos.Client.Base.Legal;
using Dradario.Bribera.PaypointIntegration;
using Dradario.Bribera.Translation;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules
{
    public class PayPoint
    {
        /// <summary>
        /// Return BAX company code
        /// </summary>
        public string CurrentBAX
        {
            get
            {
                // This is read from Legal on every access, so each terminal request uses the value
                // current at that moment and also writes a debug log line.
                string BAX = Legal.PaypointBAX;
                log.Debug("Current BAX is set to " + BAX);

                return BAX;
            }
        }

        // Paypoint terminal
        private Dradario.Bribera.PaypointIntegration.PaypointIntegration terminal;

        /// <summary>
        /// Set only by the transaction handlers and by the catch in Transaction. Transaction
        /// returns whatever value it holds once its wait ends.
        /// </summary>
        private bool transactionSuccessfull;
        /// <summary>
        /// Defaults to true. CloseBatch overwrites it on each call, and the value then stays until
        /// the next CloseBatch. It gates only the printout of a completed reconciliation.
        /// </summary>
        private bool printReconciliationReport = true;

        /// <summary>
        /// Operational status
        /// </summary>
        public OperationalStatusEnum OperationalStatus;

        // Logger
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Paypoint constructor
        /// </summary>
        public PayPoint()
        {
            // The subscriptions below are the only path by which terminal results reach this class
            // and the cashier.
            terminal = new PaypointIntegration.PaypointIntegration();

            // Handle paypoint events
            terminal.ControlPanelFormShown += new EventHandler<EventArgs>(terminal_ControlPanelFormShown);
            terminal.ControlPanelFormHidden += new EventHandler<EventArgs>(terminal_ControlPanelFormHidden);
            terminal.ReconciliationFormShown += new EventHandler<EventArgs>(terminal_ReconciliationFormShown);
            terminal.ReconciliationFormHidden += new EventHandler<EventArgs>(terminal_ReconciliationFormHidden);
            terminal.TransactionFormShown += new EventHandler<EventArgs>(terminal_TransactionFormShown);
            terminal.TransactionFormHidden += new EventHandler<EventArgs>(terminal_TransactionFormHidden);
            terminal.TransactionCompleted += new EventHandler<PaypointIntegration.DataModel.TransactionCompletedEventArgs>(terminal_TransactionCompleted);
            terminal.TransactionFailed += new EventHandler<PaypointIntegration.DataModel.TransactionFailedEventArgs>(terminal_TransactionFailed);
            terminal.AdminCompleted += new EventHandler<PaypointIntegration.DataModel.AdminCompletedEventArgs>(terminal_AdminCompleted);
            terminal.AdminFailed += new EventHandler<PaypointIntegration.DataModel.AdminFailedEventArgs>(terminal_AdminFailed);
            terminal.ReconciliationCompleted += new EventHandler<PaypointIntegration.DataModel.ReconciliationCompletedEventArgs>(terminal_ReconciliationCompleted);
            terminal.ReconciliationFailed += new EventHandler<PaypointIntegration.DataModel.ReconciliationFailedEventArgs>(terminal_ReconciliationFailed);
            terminal.ReversalCompleted += new EventHandler<PaypointIntegration.DataModel.ReversalCompletedEventArgs>(terminal_ReversalCompleted);
            terminal.ReversalFailed += new EventHandler<PaypointIntegration.DataModel.ReversalFailedEventArgs>(terminal_ReversalFailed);
            terminal.Connected += new EventHandler(terminal_Connected);
            terminal.Disconnected += new EventHandler<PaypointIntegration.DataModel.DisconnectedEventArgs>(terminal_Disconnected);
        }

        private void terminal_Disconnected(object sender, PaypointIntegration.DataModel.DisconnectedEventArgs e)
        {
            log.Debug("Disconnected from Paypoint terminal.");
        }

        private void terminal_Connected(object sender, EventArgs e)
        {
            log.Debug("Connected to Paypoint terminal.");
        }

        private void terminal_ReversalFailed(object sender, PaypointIntegration.DataModel.ReversalFailedEventArgs e)
        {
            // The reversal, admin and reconciliation handlers share this pattern: the terminal
            // text is printed only when it contains something other than whitespace.
            if (!string.IsNullOrWhiteSpace(e.PrintNormal))
                Cashier.PrintCardReceipt(GetPrintFields(e.PrintNormal));
        }

        private void terminal_ReversalCompleted(object sender, PaypointIntegration.DataModel.ReversalCompletedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.PrintNormal))
                Cashier.PrintCardReceipt(GetPrintFields(e.PrintNormal));
        }

        private void terminal_ReconciliationFailed(object sender, PaypointIntegration.DataModel.ReconciliationFailedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.PrintNormal))
                Cashier.PrintCardReceipt(GetPrintFields(e.PrintNormal));
        }

        private void terminal_ReconciliationCompleted(object sender, PaypointIntegration.DataModel.ReconciliationCompletedEventArgs e)
        {
            // Unlike the other result handlers, this one also checks printReconciliationReport.
            // CloseBatch(false) therefore suppresses a completed report, while a failed
            // reconciliation still prints.
            if (!string.IsNullOrWhiteSpace(e.PrintNormal) && printReconciliationReport)
                Cashier.PrintCardReceipt(GetPrintFields(e.PrintNormal));
        }

        private void terminal_AdminFailed(object sender, PaypointIntegration.DataModel.AdminFailedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.PrintNormal))
                Cashier.PrintCardReceipt(GetPrintFields(e.PrintNormal));
        }

        private void terminal_AdminCompleted(object sender, PaypointIntegration.DataModel.AdminCompletedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.PrintNormal))
                Cashier.PrintCardReceipt(GetPrintFields(e.PrintNormal));
        }

        private void terminal_TransactionFailed(object sender, PaypointIntegration.DataModel.TransactionFailedEventArgs e)
        {
            // Setting Ready ends the polling loop in Transaction, which then returns false.
            transactionSuccessfull = false;
            OperationalStatus = OperationalStatusEnum.Ready;
            log.Debug("Transaction has failed.");

            if (!string.IsNullOrWhiteSpace(e.PrintNormal))
                Cashier.PrintCardReceipt(GetPrintFields(e.PrintNormal));
        }

        private void terminal_TransactionCompleted(object sender, PaypointIntegration.DataModel.TransactionCompletedEventArgs e)
        {
            // On an Ok result the terminal text is not printed here. Instead it is stored on the
            // current receipt, both as numbered rows and as a line list.
            if (e.LocalModeData.Result == PaypointIntegration.DataModel.LocalModeData.Results.Ok)
            {
                transactionSuccessfull = true;
                OperationalStatus = OperationalStatusEnum.Ready;
                log.Debug("Transaction was completed. ");

                // Stays true unless a PIN was used. When true, SetReceiptFields drops the last
                // five terminal lines before storing rows.
                bool signlist = true;

                if (e.LocalModeData.VerificationMethod == PaypointIntegration.DataModel.LocalModeData.VerificationMethods.Pin)
                {
                    Cashier.GetCurrentReceipt().CardPinUsed = "Pin used";
                    signlist = false;
                }

                try
                {
                    // Errors from resolving the account by application id are logged and
                    // swallowed, so the receipt fields below are still filled.
                    Modules.EMV.Resolver.SetAccountFromAID(e?.LocalModeData?.ApplicationId);
                }
                catch (Exception ex)
                {
                    log.Debug(ex);
                }

                SetReceiptFields(e.PrintNormal, signlist);
                // Holds the full filtered line list, separate from the numbered rows that
                // SetReceiptFields has just written.
                Cashier.GetCurrentReceipt().CardReciptContent = GetPrintFields(e.PrintNormal);
            }
            else if (e.LocalModeData.Result == PaypointIntegration.DataModel.LocalModeData.Results.AdditionalAuthorisationNeeded)
            {
                // This branch ends the wait with false and prints nothing, unlike the rejected
                // branch below.
                transactionSuccessfull = false;
                OperationalStatus = OperationalStatusEnum.Ready;
                log.Debug("Transaction requires Additional Authorisation. ");
            }
            else
            {
                transactionSuccessfull = false;
                OperationalStatus = OperationalStatusEnum.Ready;
                log.Debug("Transaction was " + PaypointIntegration.DataModel.LocalModeData.Results.Rejected.ToString());

                if (!string.IsNullOrWhiteSpace(e.PrintNormal))
                    Cashier.PrintCardReceipt(GetPrintFields(e.PrintNormal));
            }
        }

        private void terminal_TransactionFormHidden(object sender, EventArgs e)
        {
            // Each form-shown handler calls Cashier.Lock(0), and the matching hidden handler for
            // the same form calls Cashier.Unlock(0).
            Cashier.Unlock(0);
        }

        private void terminal_TransactionFormShown(object sender, EventArgs e)
        {
            Cashier.Lock(0);
        }

        private void terminal_ReconciliationFormHidden(object sender, EventArgs e)
        {
            Cashier.Unlock(0);
        }

        private void terminal_ReconciliationFormShown(object sender, EventArgs e)
        {
            Cashier.Lock(0);
        }

        private void terminal_ControlPanelFormHidden(object sender, EventArgs e)
        {
            Cashier.Unlock(0);
        }

        private void terminal_ControlPanelFormShown(object sender, EventArgs e)
        {
            Cashier.Lock(0);
        }

        /// <summary>
        /// Connects to the terminal
        /// </summary>
        /// <param name="supressMulti">Supress multi-caja dance</param>
        public void Connect(bool supressMulti = false)
        {
            try
            {
                // The prefix picks the connection type, ignoring case. For example, "COM3" becomes
                // a serial connection to "COM3:115200", a "USB…" value is passed unchanged over
                // USB, and anything else is passed unchanged as an Ethernet target.
                string Portnumber = Cashier.GetSettingString("PaypointPort");
                string LogFilePath = Cashier.CommonAppDataPath + "\\Logfiles\\ISUPOS";

                if (Portnumber.StartsWith("COM", StringComparison.CurrentCultureIgnoreCase))
                    terminal.Connect(PaypointIntegration.DataModel.ConnectionTypeEnum.Serial, Portnumber + ":115200", ".", LogFilePath);
                else if (Portnumber.StartsWith("USB", StringComparison.CurrentCultureIgnoreCase))
                    terminal.Connect(PaypointIntegration.DataModel.ConnectionTypeEnum.Usb, Portnumber, ".", LogFilePath);
                else
                    terminal.Connect(PaypointIntegration.DataModel.ConnectionTypeEnum.Ethernet, Portnumber, ".", LogFilePath);
            }
            catch (Exception e)
            {
                // Any exception here, not only terminal exceptions, ends in the same dialog.
                HandlePaypointException(e.Message);
            }
        }

        /// <summary>
        /// Disconnects from the terminal
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // Terminal errors on disconnect are ignored without a dialog, unlike the other
                // terminal calls.
                terminal.Disconnect();
            }
            catch (PaypointIntegrationException)
            {
            }
        }

        /// <summary>
        /// Opensup control panel for interaction with user
        /// </summary>
        public void ShowControlPanel()
        {
            try
            {
                // While the control panel is open, its shown and hidden events lock and unlock the
                // cashier through the handlers above.
                terminal.ShowControlPanel(this.CurrentBAX);
            }
            catch (PaypointIntegrationException e)
            {
                HandlePaypointException(e.Message);
            }
        }

        /// <summary>
        /// Performs an amount transaction
        /// </summary>
        /// <param name="amount">Amount to transact</param>
        /// <param name="cashBack">Cashback value requested</param>
        public bool Transaction(decimal amount, decimal cashBack)
        {
            // This must be set before the terminal call, because the handlers switch it back to
            // Ready and the loop below waits for exactly that change.
            OperationalStatus = OperationalStatusEnum.OngoingTransaction;

            try
            {
                terminal.Transaction(CurrentBAX, amount, cashBack);

                // Blocks the caller while pumping the Windows message queue, so terminal forms and
                // events can still run, and checks the status every 100 ms. The wait ends only
                // when a handler, or other code writing the public field, moves the status away
                // from OngoingTransaction.
                while (OperationalStatus == OperationalStatusEnum.OngoingTransaction)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (PaypointIntegrationException e)
            {
                // If the request itself throws, the transaction counts as failed and the status
                // returns to Ready.
                transactionSuccessfull = false;
                OperationalStatus = OperationalStatusEnum.Ready;
                HandlePaypointException(e.Message);
            }

            // This is the value left by whichever handler ended the wait, or false from the catch.
            return transactionSuccessfull;
        }

        /// <summary>
        /// Performs a reconciliation terminal
        /// </summary>
        public void CloseBatch(bool printReport = true)
        {
            // Stored before the request so that the completion handler sees the caller's choice.
            printReconciliationReport = printReport;

            log.DebugFormat("Going to perform reconciliation for {0}.", Legal.CompanyOrgNr);

            // There is no try/catch here, so terminal exceptions reach the caller instead of the
            // dialog.
            terminal.Reconciliation(CurrentBAX);
        }

        /// <summary>
        /// Performs a reversal in the terminal. This is okay only after a stuck transaction with incomplete transaction response.
        /// </summary>
        public void MalfunctionReversal()
        {
            try
            {
                // The outcome arrives through ReversalCompleted or ReversalFailed, both of which
                // print the terminal text when there is any.
                terminal.Reversal();
            }
            catch (PaypointIntegrationException e)
            {
                HandlePaypointException(e.Message);
            }
        }

        /// <summary>
        /// Prepares receipt fields for printing
        /// </summary>
        /// <param name="receiptString"></param>
        private List<Client.ReceiptPrinting.CardZReportEntry> GetPrintFields(string receiptString)
        {
            // Splits on '\n' only, so kept lines retain any trailing '\r', while Trim removes it
            // for the comparison. For example, "A\r\nSignatur\r\nB" yields the entries "A\r" and
            // "B".
            List<Client.ReceiptPrinting.CardZReportEntry> ceList = new List<ReceiptPrinting.CardZReportEntry>();

            // "Signatur" may not be printed in receipt
            foreach (string line in receiptString.Split('\n'))
                if (line.Trim().ToLower() != "signatur" && line.Trim().ToLower() != "................")
                    ceList.Add(new Client.ReceiptPrinting.CardZReportEntry() { Data = line });

            return ceList;
        }

        /// <summary>
        /// Splits the receipt string into fields
        /// </summary>
        /// <param name="receiptString"></param>
        private void SetReceiptFields(string receiptString, bool sign)
        {
            // This is the receipt Cashier currently holds, the same object TransactionCompleted
            // updates.
            Client.Base.Data.Receipt.ReceiptEntry re = Cashier.GetCurrentReceipt();
            int i = 0;
            var receiptList = receiptString.Split('\n').ToList();

            // The five removals need at least five lines. For example, with twelve lines seven
            // remain and fill rows 0 to 6.
            if (sign)
            {
                receiptList.RemoveAt(receiptList.Count - 1);
                receiptList.RemoveAt(receiptList.Count - 1);
                receiptList.RemoveAt(receiptList.Count - 1);
                receiptList.RemoveAt(receiptList.Count - 1);
                receiptList.RemoveAt(receiptList.Count - 1);
            }

            // "Signatur" may not be printed in receipt
            foreach (string line in receiptList)
            {
                // i advances for every line, skipped or not, so a filtered line leaves its
                // numbered row unchanged. Only positions 0 to 19 are stored, and later lines are
                // dropped.
                if (line.Trim().ToLower() != "signatur" && line.Trim().ToLower() != "................")
                {
                    switch (i)
                    {
                        case 0: re.CardTransRow0 = line; break;
                        case 1: re.CardTransRow1 = line; break;
                        case 2: re.CardTransRow2 = line; break;
                        case 3: re.CardTransRow3 = line; break;
                        case 4: re.CardTransRow4 = line; break;
                        case 5: re.CardTransRow5 = line; break;
                        case 6: re.CardTransRow6 = line; break;
                        case 7: re.CardTransRow7 = line; break;
                        case 8: re.CardTransRow8 = line; break;
                        case 9: re.CardTransRow9 = line; break;
                        case 10: re.CardTransRow10 = line; break;
                        case 11: re.CardTransRow11 = line; break;
                        case 12: re.CardTransRow12 = line; break;
                        case 13: re.CardTransRow13 = line; break;
                        case 14: re.CardTransRow14 = line; break;
                        case 15: re.CardTransRow15 = line; break;
                        case 16: re.CardTransRow16 = line; break;
                        case 17: re.CardTransRow17 = line; break;
                        case 18: re.CardTransRow18 = line; break;
                        case 19: re.CardTransRow19 = line; break;
                        default: break;
                    }
                }

                i++;
            }
        }

        private void HandlePaypointException(string message)
        {
            // Shows fixed, translated text as a modal error owned by Cashier.UI, whatever the
            // cause.
            MessageBox.Show(Cashier.UI,
                            Manager.Tr("Inget svar från kortterminalen.") + "\n\n" + Manager.Tr("Kontrollera anslutningen och försök igen."),
                            Manager.Tr("Kommunikationsproblem"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }
    }
}
