using System;
using System.Windows.Forms;
using PInvoker.Marshal;

namespace Dradario.Bribera.Client.Component.CashGuard
{
    public class Integration
    {
        #region Private declarations

        private bool loggedOn;
        private bool initialized;
        private bool hasWarning;
        private decimal insertedAmount;

        // Dialog object
        private ContolPanel controlPanel;

        /// <summary>
        /// The native library keeps these callbacks and calls them later. Holding both the handler
        /// and the delegate in fields keeps them alive while the library may still call them, so
        /// the garbage collector cannot reclaim them underneath it.
        /// </summary>
        private Dradario.BRIBERA.CashGuard.registerEvents3CG_cgStatusCall_DelegateHandler cgStatusHandler;
        private Dradario.BRIBERA.CashGuard.registerEvents3CG_cgStatusCall_Delegate cgStatusCall;
        private Dradario.BRIBERA.CashGuard.registerEvents3CG_cgErrorCall_DelegateHandler cgErrorHandler;
        private Dradario.BRIBERA.CashGuard.registerEvents3CG_cgErrorCall_Delegate cgErrorCall;
        private Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_DelegateHandler cgSessionHandler;
        private Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_Delegate cgSessionCall;
        private Dradario.BRIBERA.CashGuard.registerEvents3CG_cgLevelWarningCall_DelegateHandler cgLevelWarningHandler;
        private Dradario.BRIBERA.CashGuard.registerEvents3CG_cgLevelWarningCall_Delegate cgLevelWarningCall;

        #endregion

        #region Public declarations

        public delegate void InsertedAmountHandler(decimal amount);
        public delegate void StatusChangedHandler(CashGuardStatus status);

        #endregion

        #region Constructors

        public Integration()
        {
            #region Init params
            loggedOn = false;
            initialized = false;
            insertedAmount = 0;
            #endregion

            // The panel holds a back reference to this integration.
            controlPanel = new ContolPanel();
            controlPanel.CashGuardIntegration = this;
        }

        public Integration(String comPort, String cashRegId, String cashierId)
        {
            #region Init params
            loggedOn = false;
            initialized = false;
            insertedAmount = 0;
            #endregion

            // The parameterless constructor leaves ConnectionString, ComPort and the ids unset, so
            // they must be assigned before Init and Login.
            ConnectionString = "Type:RS232;Name:" + comPort;
            ComPort = comPort;
            CashRegisterId = cashRegId;
            CashierId = cashierId;

            controlPanel = new ContolPanel();
            controlPanel.CashGuardIntegration = this;
        }

        #endregion

        #region Public member functions

        /// <summary>
        /// Clear the cashguard internal state.
        /// </summary>
        public void Change()
        {
            // Clearing the flag here lets the next idle status callback report Idle again.
            hasWarning = false;
            controlPanel.ClearMessageField();
            Dradario.BRIBERA.CashGuard.Functions.changeCG(new ByteArrayPtr(255));
        }

        /// <summary>
        /// Hide the CashGuard control panel.
        /// </summary>
        public void HideDialog()
        {
            controlPanel.Hide();
        }

        /// <summary>
        /// Initialize the CashGuard integration.
        /// </summary>
        public void Init()
        {
            // The buffer receives the library's error text and is sized for 255 bytes.
            ByteArrayPtr errMessage = new ByteArrayPtr(255);

            this.cgStatusHandler = new Dradario.BRIBERA.CashGuard.registerEvents3CG_cgStatusCall_DelegateHandler(this.StatusHandler);
            this.cgStatusCall = new Dradario.BRIBERA.CashGuard.registerEvents3CG_cgStatusCall_Delegate(cgStatusHandler);

            this.cgErrorHandler = new Dradario.BRIBERA.CashGuard.registerEvents3CG_cgErrorCall_DelegateHandler(this.ErrorHandler);
            this.cgErrorCall = new Dradario.BRIBERA.CashGuard.registerEvents3CG_cgErrorCall_Delegate(cgErrorHandler);

            this.cgLevelWarningHandler = new Dradario.BRIBERA.CashGuard.registerEvents3CG_cgLevelWarningCall_DelegateHandler(this.WarningHandler);
            this.cgLevelWarningCall = new Dradario.BRIBERA.CashGuard.registerEvents3CG_cgLevelWarningCall_Delegate(cgLevelWarningHandler);

            this.cgSessionHandler = new Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_DelegateHandler(this.CashSessionHandler);
            this.cgSessionCall = new Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_Delegate(cgSessionHandler);

            // The callbacks are registered before initCG, so events raised during initialisation
            // already reach the handlers.
            Dradario.BRIBERA.CashGuard.Functions.registerEvents3CG(this.cgStatusCall, this.cgErrorCall, this.cgLevelWarningCall, this.cgSessionCall, new ByteArrayPtr((string)errMessage));

            if (Dradario.BRIBERA.CashGuard.Functions.initCG(new ByteArrayPtr(ConnectionString), new ByteArrayPtr(""), errMessage) == 0)
            {
                initialized = true;
                // On success the status is still Disconnected, because only initialisation has
                // happened. Login moves it to Idle.
                UpdateStatus(new CashGuardStatus()
                {
                    Message = "Cashguard initalized.",
                    Status = CashGuardStatusEnum.Disconnected,
                    IsInitialized = initialized,
                    IsLoggedIn = loggedOn
                });
            }
            else
            {
                initialized = false;
                UpdateStatus(new CashGuardStatus()
                {
                    Message = "Kunde inte initiera CashGuard",
                    Status = CashGuardStatusEnum.Error,
                    IsInitialized = initialized,
                    IsLoggedIn = loggedOn
                });
            }
        }

        /// <summary>
        /// Login in a separate thread - for SBD
        /// </summary>
        public void AsyncLogin()
        {
            // Login runs on its own thread. The wait dialog opens only if the login still runs
            // after one second, so quick logins show no dialog. The dialog receives the thread so
            // it can follow its progress.
            var thread = new System.Threading.Thread(() => Login());
            thread.Name = "LoginThread";
            thread.Start();
            // This blocks the calling thread for the full second even when the login finishes
            // earlier.
            System.Threading.Thread.Sleep(1000);
            if (thread.ThreadState == System.Threading.ThreadState.Running)
            {
                new WaitDialog() { LoginThread = thread }.ShowDialog();
            }
        }

        /// <summary>
        /// Login to the cashguard.
        /// </summary>
        public void Login()
        {
            // Login before a successful Init does nothing and raises no status.
            if (!initialized)
            {
                return;
            }

            ByteArrayPtr errMessage = new ByteArrayPtr(255);
            ByteArrayPtr cashRid = new ByteArrayPtr(CashRegisterId);
            ByteArrayPtr cashierId = new ByteArrayPtr(CashierId);

            if (Dradario.BRIBERA.CashGuard.Functions.loginStrCG(cashRid, cashierId, errMessage) == 0)
            {
                loggedOn = true;
                UpdateStatus(new CashGuardStatus()
                {
                    Message = "Logged in.",
                    Status = CashGuardStatusEnum.Idle,
                    IsInitialized = initialized,
                    IsLoggedIn = loggedOn
                });
            }
            else
            {
                loggedOn = false;
                UpdateStatus(new CashGuardStatus()
                {
                    Message = "Inloggning i CashGuard misslyckades: " + errMessage,
                    Status = CashGuardStatusEnum.Error,
                    IsInitialized = initialized,
                    IsLoggedIn = loggedOn
                });
            }
        }

        /// <summary>
        /// Logout in a separate thread - for SBD
        /// </summary>
        public void Logout()
        {
            // This works the same way as AsyncLogin, using the logout dialog.
            var thread = new System.Threading.Thread(() => _Logout());
            thread.Name = "LogoutThread";
            thread.Start();
            System.Threading.Thread.Sleep(1000);
            if (thread.ThreadState == System.Threading.ThreadState.Running)
            {
                new WaitLogoutDialog() { LoginThread = thread }.ShowDialog();
            }
        }

        /// <summary>
        /// Logout from cashguard.
        /// </summary>
        public void _Logout()
        {
            // Logging off when not logged on is a no-op and raises no status.
            if (!loggedOn)
            {
                return;
            }

            if (Dradario.BRIBERA.CashGuard.Functions.logoutCG(new ByteArrayPtr(255)) == 0)
            {
                loggedOn = false;
                UpdateStatus(new CashGuardStatus()
                {
                    Message = "Logged off.",
                    Status = CashGuardStatusEnum.Disconnected,
                    IsInitialized = initialized,
                    IsLoggedIn = loggedOn
                });
            }
            else
            {
                // A failed logout still clears the flag. The integration then treats itself as
                // logged off, and Release becomes possible.
                loggedOn = false;
                UpdateStatus(new CashGuardStatus()
                {
                    Message = "Error during logoff",
                    Status = CashGuardStatusEnum.Error,
                    IsInitialized = initialized,
                    IsLoggedIn = loggedOn
                });
            }
        }

        /// <summary>
        /// Initiate a new payment transaction.
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="transactionId"></param>
        public PaymentStatus Pay(decimal amount, String transactionId, bool showDialog = false, bool autoHideDialog = false)
        {
            // Every device call in Pay needs a logged-on session. Without one, an error result is
            // returned before anything is sent.
            if (!loggedOn)
            {
                return new PaymentStatus() { Change = 0, Payment = 0, Status = PaymentStatusEnum.Error, Message = "Not connected to CashGuard." };
            }

            try
            {
                // The device works in hundredths. 12.50 becomes 1250, and Convert.ToInt32 rounds
                // any third decimal to even. Amounts beyond int range throw here and are caught
                // below as a program exception.
                int reqAmount = Convert.ToInt32(amount * 100);
                decimal startAmount = this.insertedAmount;

                ArrayPtr<int> remAmount = new ArrayPtr<int>(1);
                ByteArrayPtr errMessage = new ByteArrayPtr(255);

                /*
                CashGuard launches an internal thread when called by any API function.
                It waits for any occurred amount due to this function call. If an amount due is detected,
                the dialog "Payment" will open, the amount due will be shown,

                After a period of time defined with the function parameter delay,
                the status of the current amount will be checked. If the sum of the due amount and the amounts inserted since this function was called are 
                greater than the required amount,
                the function returns with OK. In this case the function cgErrorCall_Delegate is also invoked.
                This function is being called by an internal thread.
                If the inserted amount after the timeout is still smaller than the required amount, the function returns with an error.
                If the acceptor stops accepting cash, the function returns with an error containing information about ACTION_CASH_BLOCKED.
                Exactly one error at a time is reported, because CashGuard can process only one transaction per time.
                Multiple applications could share the same instance of CashGuard, in this case each application receives
                all the messages that are caused by other applications.
                After having recognized an error because of the internal time out, the consumer application must call CancelCG
                to enable the payment of the entered amount.
                In most cases the consumer application will return the cash to the customer and log the transaction as failed.
                The return value of this function call must always be checked!
                If somebody logs in or out of CashGuard, or unregisters an application,
                the internal timeouts are released and every outstanding transaction will end up with the error
                ACTION_CASH_CANCELLED.
                */
                short retVal = Dradario.BRIBERA.CashGuard.Functions.amountDueCG(
                    reqAmount,
                    new ByteArrayPtr(transactionId),
                    remAmount,
                    errMessage);

                // The device writes the remaining due amount into this one-element buffer, in
                // hundredths.
                decimal dueAmount = (decimal)remAmount[0];
                // This uses the inserted total as it stood before the call, in currency units.
                // With 200.00 inserted and an amount of 150.00, the change is 50.00.
                decimal changeAmount = startAmount - amount;

                // Only positive values are scaled from hundredths. 4550 becomes 45.50, and zero
                // stays zero.
                if (dueAmount > 0)
                {
                    dueAmount = dueAmount / 100;
                }

                if (retVal == 0 /* OK */)
                {
                    // A successful payment clears the warning flag, so the next idle status
                    // callback reports Idle rather than Warning.
                    hasWarning = false;
                    controlPanel.ClearMessageField();
                    // Payment is converted back from the rounded hundredths, so it can differ from
                    // the amount argument in the third decimal.
                    return new PaymentStatus() { Change = changeAmount, MissingAmount = dueAmount, Payment = (decimal)reqAmount / 100, Status = PaymentStatusEnum.Ok, Message = "Ok" };
                }
                else if (retVal == 8 /* Valuta saknas */)
                {
                    MessageBox.Show("Det saknas kontanter i CashGuard för att ge tillbaka växel till kund.");
                    return new PaymentStatus() { Change = changeAmount, MissingAmount = dueAmount, Payment = (decimal)reqAmount / 100, Status = PaymentStatusEnum.Error, Message = "Valuta saknas" };
                }
                else if (retVal == 1 /* Busy */)
                {
                    MessageBox.Show("Det saknas kontanter i CashGuard för att ge tillbaka växel till kund.");
                    return new PaymentStatus() { Change = 0, MissingAmount = 0, Payment = 0, Status = PaymentStatusEnum.Busy, Message = "" };
                }
                else
                {
                    return new PaymentStatus() { Change = 0, Payment = 0, Status = PaymentStatusEnum.Error, Message = errMessage.ToString() };
                }
            }
            catch (Exception e)
            {
                return new PaymentStatus() { Change = 0, Payment = 0, Status = PaymentStatusEnum.Error, Message = "Program Exception: " + e.Message };
            }
        }

        /// <summary>
        /// Regret the payment - return the money to the customer. If last received coin
        /// hasn't come out yet, a call to CancelCG will return it.
        /// </summary>
        public void Regret(bool all = false)
        {
            if (!loggedOn)
            {
                return;
            }

            controlPanel.ClearMessageField();

            short cancelling = 0;

            if (all == true)
            {
                // A value of 1 returns every coin received in the current transaction. A value of
                // 0 returns only the last coin.
                cancelling = 1; /* Cancel all received coins. */
            }
            else
            {
                cancelling = 0; /* Cancel only last received coin. */
            }

            ByteArrayPtr errMessage = new ByteArrayPtr(255);

            if (Dradario.BRIBERA.CashGuard.Functions.regretCG(cancelling, errMessage) != 0)
            {
                /* regret failed */
                controlPanel.AddMessage((string)errMessage);
                UpdateStatus(new CashGuardStatus()
                    {
                        Message = errMessage.ToString(),
                        Status = CashGuardStatusEnum.Error,
                        IsInitialized = initialized,
                        IsLoggedIn = loggedOn
                    });
            }
        }

        /// <summary>
        /// If CashGuard is not logged in then unload CashGuard. Use the Login method to reload CashGuard.
        /// </summary>
        public void Release()
        {
            // The library is unloaded only when it is initialised and nobody is logged on.
            // Otherwise the call does nothing. After this, Init must run again before Login,
            // because Login returns early when not initialised.
            if (!initialized || loggedOn)
            {
                return;
            }

            controlPanel.ClearMessageField();

            Dradario.BRIBERA.CashGuard.Functions.exitCG(new ByteArrayPtr(255));

            // The flag is cleared without checking the result of exitCG.
            initialized = false;
            UpdateStatus(new CashGuardStatus()
            {
                Message = "Unloaded CashGuard",
                Status = CashGuardStatusEnum.Disconnected, IsInitialized = initialized,
                IsLoggedIn = loggedOn
            });
        }

        /// <summary>
        /// Reset CashGuard. Should be logged in. Resets cash acceptor.
        /// </summary>
        public void Reset()
        {
            if (!loggedOn)
            {
                return;
            }

            controlPanel.ClearMessageField();

            ByteArrayPtr errMessage = new ByteArrayPtr(255);

            if (Dradario.BRIBERA.CashGuard.Functions.resetCG(errMessage) != 0)
            {
                /* reset failed */
                controlPanel.AddMessage((string)errMessage);
                UpdateStatus(new CashGuardStatus()
                    {
                        Message = errMessage.ToString(),
                        Status = CashGuardStatusEnum.Error,
                        IsInitialized = initialized,
                        IsLoggedIn = loggedOn
                    });
            }
        }

        /// <summary>
        /// Ask payout case of change.
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public AskPaymentStatus AskPayout(decimal amount)
        {
            // AskPayout only needs initialisation, not a login, unlike Pay, Regret and Reset.
            if (!initialized)
            {
                controlPanel.AddMessage("Ej ansluten till CashGuard.");
                UpdateStatus(new CashGuardStatus()
                {
                    Message = "Ej ansluten till CashGuard.",
                    Status = CashGuardStatusEnum.Error,
                    IsInitialized = initialized,
                    IsLoggedIn = loggedOn
                });
                return new AskPaymentStatus() { MissingAmount = 0, Message = "Ej ansluten till CashGuard.", Status = CashGuardStatusEnum.Error };
            }

            /* Hämta belopp som inte är tillgängliga för växel. */
            int reqAmount = Convert.ToInt32(amount * 100);
            // This is the amount to pay out, in hundredths: the inserted total minus the requested
            // amount. With 200.00 inserted and 150.00 requested, that is 20000 - 15000 = 5000. The
            // value is negative when less has been inserted than requested.
            int payoutAmount = Convert.ToInt32(this.insertedAmount * 100) - reqAmount;

            ArrayPtr<int> remAmount = new ArrayPtr<int>(1);
            ByteArrayPtr errMessage = new ByteArrayPtr(255);

            short retVal = Dradario.BRIBERA.CashGuard.Functions.askPayout2CG(payoutAmount, remAmount, errMessage);

            CashGuardStatusEnum status = CashGuardStatusEnum.Idle;

            // On failure the error is shown and raised, but the method does not return. The
            // remaining amount is still read and returned with the error text.
            if (retVal != 0)
            {
                controlPanel.AddMessage((string)errMessage);
                UpdateStatus(new CashGuardStatus()
                { 
                    Message = errMessage.ToString(),
                    Status = CashGuardStatusEnum.Error,
                    IsInitialized = initialized,
                    IsLoggedIn = loggedOn
                });
            }

            decimal missingAmount = (decimal)remAmount[0];

            if (missingAmount > 0)
            {
                missingAmount = missingAmount / 100;
            }
            
            // Any non-zero remainder, after scaling, marks the result as MissingMeans. Otherwise
            // it stays Idle, even when the call above failed.
            if (missingAmount != 0)
            {
                status = CashGuardStatusEnum.MissingMeans;
            }

            return new AskPaymentStatus() { MissingAmount = missingAmount, Message = errMessage.ToString(), Status = status };
        }

        /// <summary>
        /// Show the CashGuard control panel.
        /// </summary>
        public void ShowDialog()
        {
            controlPanel.ShowDialog();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Get the amount of money inserted into the cash acceptor.
        /// </summary>
        public decimal InsertedAmount { get { return insertedAmount; } }

        /// <summary>
        /// Get or set the serial port name.
        /// </summary>
        public String ComPort { get; set; }

        /// <summary>
        /// Get or set the connection string
        /// </summary>
        public String ConnectionString { get; set; }

        /// <summary>
        /// Get or set the cash register id.
        /// </summary>
        public String CashRegisterId { get; set; }

        /// <summary>
        /// Get or set the cashier id.
        /// </summary>
        public String CashierId { get; set; }

        /// <summary>
        /// Check the login state to CashGuard.
        /// </summary>
        public bool IsLoggedOn { get { return loggedOn; } }

        /// <summary>
        /// Check the initialization state of the CashGuard Integration.
        /// </summary>
        public bool IsInitialized { get { return initialized; } }

        #endregion

        #region Events

        public event InsertedAmountHandler InsertedAmountChanged;
        public event StatusChangedHandler StatusChanged;

        #endregion

        #region Private member functions

        /// <summary>
        /// Raised by the native library through the delegates registered in Init. StatusChanged and
        /// InsertedAmountChanged subscribers therefore run on whatever thread the library calls
        /// from.
        /// </summary>
        private void StatusHandler(int amount, short status, short mode)
        {
            // A status code outside 0 to 3 leaves the status as Disconnected.
            CashGuardStatusEnum cgStatus = CashGuardStatusEnum.Disconnected;

            switch (status)
            {
                case 0:
                    {
                        // The device reports only ready here. While a level warning is
                        // outstanding, Warning is reported instead. The flag is set by
                        // WarningHandler and cleared only by Change or a successful Pay.
                        if(hasWarning)
                            cgStatus = CashGuardStatusEnum.Warning;
                        else
                            cgStatus = CashGuardStatusEnum.Idle;

                        break;
                    }
                case 1:
                    {
                        cgStatus = CashGuardStatusEnum.Busy;
                        break;
                    }
                case 2:
                    {
                        cgStatus = CashGuardStatusEnum.Error;
                        break;
                    }
                case 3:
                    {
                        cgStatus = CashGuardStatusEnum.NoCash;
                        break;
                    }
            }

            // The callback reports the inserted total in hundredths. 12345 becomes 123.45. Every
            // status callback overwrites the total and raises InsertedAmountChanged before the
            // status event.
            insertedAmount = (decimal)amount / 100;
            UpdateInsertedAmount();

            UpdateStatus(new CashGuardStatus() { Status = cgStatus, Message = "", IsInitialized = initialized, IsLoggedIn = loggedOn });
        }

        private void ErrorHandler(int errorCode, ByteArrayPtr errorTextPtr, ByteArrayPtr extInfoPtr)
        {
            controlPanel.ClearMessageField();
            // Each error replaces the panel's messages, while warnings are appended to them.
            controlPanel.AddMessage(errorTextPtr.ToString() + Environment.NewLine + extInfoPtr.ToString());
        }

        private void WarningHandler(short warningType, int denomination, short numberOf, ByteArrayPtr typeStringPtr, ByteArrayPtr denominationStringPtr, ByteArrayPtr warningMessagePtr, ByteArrayPtr extInfoPtr)
        {
            hasWarning = true;
            controlPanel.AddMessage(warningMessagePtr.ToString());
            UpdateStatus(new CashGuardStatus()
            {
                Status = CashGuardStatusEnum.Warning,
                Message = String.Format("{0:C} ({1})", insertedAmount, warningMessagePtr),
                IsInitialized = initialized,
                IsLoggedIn = loggedOn
            });
        }

        private void CashSessionHandler(short infoType, int amount, ByteArrayPtr extInfo)
        {
        }

        private void UpdateStatus(CashGuardStatus status)
        {
            // With no subscribers the status is dropped. The check avoids invoking a null event.
            if (this.StatusChanged != null)
            {
                this.StatusChanged(status);
            }
        }

        private void UpdateInsertedAmount()
        {
            if (this.InsertedAmountChanged != null)
            {
                this.InsertedAmountChanged(insertedAmount);
            }
        }
        #endregion

    }

    /// <summary>
    /// Amounts are in currency units, already converted from the device's hundredths.
    /// </summary>
    public class PaymentStatus
    {
        public decimal Payment { get; set; }
        public decimal Change { get; set; }
        public decimal MissingAmount { get; set; }
        public PaymentStatusEnum Status { get; set; }
        public String Message { get; set; }

        public override string ToString()
        {
            return String.Format("Payment: [{0}], Change: [{1}], MissingAmount: [{2}], Status: [{3}], Message: [{4}]", Payment, Change, MissingAmount, Status, Message);
        }
    }

    public class AskPaymentStatus
    {
        public decimal MissingAmount { get; set; }
        public String Message { get; set; }
        public CashGuardStatusEnum Status { get; set; }

        public override string ToString()
        {
            return String.Format("MissingAmount: [{0}], Status: [{1}], Message: [{2}]", MissingAmount, Status, Message);
        }
    }

    public class CashGuardStatus
    {
        public CashGuardStatusEnum Status { get; set; }
        public String Message { get; set; }
        public bool IsInitialized { get; set; }
        public bool IsLoggedIn { get; set; }
    }
    /// <summary>
    /// These values are produced by this integration, not taken from the device's raw status codes.
    /// </summary>
    public enum CashGuardStatusEnum
    {
        Disconnected = 0,
        Idle = 1,
        Busy = 2,
        Error = 3,
        Warning = 4,
        NoCash = 5,
        MissingMeans = 6
    }

    public enum PaymentStatusEnum
    {
        Ok = 0,
        Canceled = 1,
        Error = 2,
        Busy = 3
    }
}
