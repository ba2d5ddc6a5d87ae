/*
 * Wraps a BAXI card-terminal control for a point-of-sale app. The constructors set the connection,
 * host, logging and vendor settings, and Setup then hooks the control's callbacks and creates the
 * two dialogs. Each command method resets the print-suppression state, records which operation is
 * running, sends a TransferAmount or Administration request, and usually queues the transaction
 * form for display. Results come back later through the control's callbacks, which are turned into
 * this class's own events; TransactionForm and ControlPanel subscribe to those events, and their
 * button and visibility events are raised again from here. The fields suppressPrint, lastPrintText
 * and lastTransactionType carry state from a command into the callbacks it triggers.
 */
using System;
using System.Reflection;
using BBS.BAXI;
using log4net;

namespace LorbeDor.Integration.Baxi.Lib
{
    public class Terminal
    {
        /// <summary>
        /// When true, print callbacks are held back instead of raised. Only Reconciliation(false)
        /// sets it; every command clears it at its start, and so does a cancelled local-mode result
        /// (result 2). A completed result (0 or 1) leaves it as it was until the next command.
        /// </summary>
        private bool suppressPrint;
        /// <summary>
        /// Raw text of the latest print callback received while suppressed. Each new one overwrites
        /// it, so only the last is replayed through PrintText, and only if the request ends
        /// cancelled. Every command clears it.
        /// </summary>
        private string lastPrintText;
        /// <summary>
        /// Set by every command except Cancel and copied into each TransactionEndedEventArgs built
        /// from a local-mode result, so a result is labelled with whichever of those commands ran
        /// last.
        /// </summary>
        private TransactionTypeEnum lastTransactionType;
        private BaxiCtrl _baxi;

        /// <summary>
        /// Single instances built in Setup and reused for every show; in normal use they hide
        /// rather than close.
        /// </summary>
        private TransactionForm transactionForm;
        private ControlPanel controlPanel;
        // One thread per window runs every ShowDialog of it: under Mono a window made on one
        // thread cannot be shown again from another.
        private readonly System.Collections.Concurrent.BlockingCollection<Action> transactionFormThread = DialogThread();
        /// <summary>
        /// A separate queue per window lets the control panel and the transaction form be open at
        /// the same time without one blocking the other's show.
        /// </summary>
        private readonly System.Collections.Concurrent.BlockingCollection<Action> controlPanelThread = DialogThread();

        /// <summary>
        /// Starts one background thread that drains the returned queue in order, running each
        /// action to completion before taking the next. ShowDialog blocks until its window hides,
        /// so a show queued meanwhile waits for the running one to end. As a background thread it
        /// does not keep the process alive, and nothing here completes the queue, so the thread
        /// waits for work for the life of the process.
        /// </summary>
        private static System.Collections.Concurrent.BlockingCollection<Action> DialogThread()
        {
            var shows = new System.Collections.Concurrent.BlockingCollection<Action>();
            new System.Threading.Thread(() =>
            {
                foreach (var show in shows.GetConsumingEnumerable())
                {
                    show();
                }
            }) { IsBackground = true }.Start();
            return shows;
        }

        public event EventHandler<EventArgs> Connected;
        public event EventHandler<EventArgs> Disconnected;

        public event EventHandler<DisplayEventArgs> DisplayUpdated;	// ssi display-text that should be shown in modal to user

        /// <summary>
        /// Raised from _baxi_OnLocalMode by result number: 0 raises TransactionCompleted, 1 raises
        /// AdminTransactionCompleted, 2 raises TransactionFailed. FakeTransaction also raises
        /// TransactionCompleted.
        /// </summary>
        public event EventHandler<TransactionEndedEventArgs> TransactionCompleted;
        public event EventHandler<TransactionEndedEventArgs> TransactionFailed;
        public event EventHandler<TransactionEndedEventArgs> AdminTransactionCompleted;

        public event EventHandler<EventArgs> ControlPanelShown;
        public event EventHandler<EventArgs> ControlPanelHidden;

        public event EventHandler<EventArgs> TransactionFormShown;
        public event EventHandler<EventArgs> TransactionFormHidden;

        /// <summary>
        /// Carries the control's error code and error string from each OnError callback.
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorRecieved;

        public event EventHandler<DisplayEventArgs> PrintText;
        /// <summary>
        /// Raised by CheckMethodRejected when the control refuses a call outright, with the text
        /// "&lt;reject code&gt; &lt;reject info&gt;".
        /// </summary>
        public event EventHandler<DisplayEventArgs> MethodRejected;

        // pressed on control panel
        public event EventHandler<EventArgs> TransStartedFromControlPanel;
        public event EventHandler<EventArgs> ReconciliationPressed;
        public event EventHandler<EventArgs> AnnulPressed;
        public event EventHandler<EventArgs> DatasetDownloadPressed;
        public event EventHandler<EventArgs> SoftwareDownloadPressed;

        // log all events, types of BAXI events
        public event EventHandler<DisplayEventArgs> BaxiEvent;

        // signaled when terminal is not either idle or result-type of event is Local mode
        // this doesn't mean that connection is lost, terminal is just free!
        public event EventHandler<EventArgs> TerminalReady;

        /// <summary>
        /// These two names fill the first two fields of VendorInfoExtended in both constructors.
        /// </summary>
        private readonly string VENDOR_INFO_EXTENDED_VENDOR_NAME = "PosVendor";
        private readonly string VENDOR_INFO_EXTENDED_PRODUCT_NAME = "LorbeDor";
        private readonly string operID = "0000";    // val: data must be 4 - 8 character long

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Minimal constructor: it sets only vendor info, log path and extended local mode.
        /// Connection type, host address and port keep the control's defaults, and Setup adds
        /// cutter support and printer width. For example, versionNum "1.2" and posId "7" give
        /// VendorInfoExtended "PosVendor;LorbeDor;1.2;7;".
        /// </summary>
        public Terminal(string versionNum, string posId, string logPath)
        {
            _baxi = new BBS.BAXI.BaxiCtrl();
            _baxi.VendorInfoExtended = string.Format("{0};{1};{2};{3};", VENDOR_INFO_EXTENDED_VENDOR_NAME, VENDOR_INFO_EXTENDED_PRODUCT_NAME, versionNum, posId);
            _baxi.LogFilePath = logPath;
            _baxi.UseExtendedLocalMode = 1;

            this.Setup();
        }

        /// <summary>
        /// Full constructor: chooses serial or TCP-listener mode, picks host address and port from
        /// country and environment, sets logging, printer and vendor info, and then runs Setup. A
        /// connection type other than Serial or TcpIpServer leaves the connection properties
        /// untouched. A country not listed in the switch leaves host address and port at the
        /// control's defaults.
        /// </summary>
        public Terminal(string versionNum, string posId, ConnectionSettings config)
        {
            _baxi = new BBS.BAXI.BaxiCtrl();

            if (config.ConnectionType == ConnectionTypeEnum.Serial)
            {
                _baxi.ComPort = config.ComPort;         // valid chars: "COMxx", xx is 02 - 16,  1 character: '\0'
                _baxi.BaudRate = 57600;                  // 57600:  terminalsettings!
                _baxi.SocketListener = 0;               // val: 0,1
                _baxi.SerialDriver = "Microsoft";       // avoid 'port not initialized' on windows 7"
            }
            else if (config.ConnectionType == ConnectionTypeEnum.TcpIpServer)
            {
                _baxi.SocketListener = 1;               // val: 0,1
                // A port of 0 in the settings is taken as unset and becomes 6001; any other value,
                // such as 7000, is used as given.
                _baxi.SocketListenerPort = config.SocketListenerPort == 0 ? 6001 : config.SocketListenerPort;      // default port
            }

            switch (config.OperationalCountry)
            {
                case CountryEnum.Norway:
                    // In this case and the ones below, only EnvironmentEnum.PROD selects the first
                    // address; every other environment value selects the second.
                    _baxi.HostIpAddress = config.Environment == EnvironmentEnum.PROD ? "91.102.24.142" : "91.102.24.111";    // val: dotted ip number
                    _baxi.HostPort = 9670;                  // 9670: Norway, 9680: Denmark, 9681: Finland, 9682: Sweden, 9683: Other
                    break;

                // NorwayVPN has its own address pair but shares the Norwegian host port 9670.
                case CountryEnum.NorwayVPN:
                    _baxi.HostIpAddress = config.Environment == EnvironmentEnum.PROD ? "193.214.20.211" : "193.214.20.81";    // val: dotted ip number
                    _baxi.HostPort = 9670;                  // 9670: Norway, 9680: Denmark, 9681: Finland, 9682: Sweden, 9683: Other
                    break;

                case CountryEnum.Denmark:
                    _baxi.HostIpAddress = config.Environment == EnvironmentEnum.PROD ? "91.102.24.142" : "91.102.24.111";    // val: dotted ip number
                    _baxi.HostPort = 9680;                  // 9670: Norway, 9680: Denmark, 9681: Finland, 9682: Sweden, 9683: Other
                    break;

                case CountryEnum.Finland:
                    _baxi.HostIpAddress = config.Environment == EnvironmentEnum.PROD ? "91.102.24.142" : "91.102.24.111";    // val: dotted ip number
                    _baxi.HostPort = 9681;                  // 9670: Norway, 9680: Denmark, 9681: Finland, 9682: Sweden, 9683: Other
                    break;

                case CountryEnum.Sweden:
                    _baxi.HostIpAddress = config.Environment == EnvironmentEnum.PROD ? "91.102.24.142" : "91.102.24.111";    // val: dotted ip number
                    _baxi.HostPort = 9682;                  // 9670: Norway, 9680: Denmark, 9681: Finland, 9682: Sweden, 9683: Other
                    break;

                case CountryEnum.Other:
                    _baxi.HostIpAddress = config.Environment == EnvironmentEnum.PROD ? "91.102.24.142" : "91.102.24.111";    // val: dotted ip number
                    _baxi.HostPort = 9670;                  // n/a
                    break;
            }

            _baxi.TraceLevel = 3;                       // val: 0,1,2,3
            _baxi.LogFilePath = config.LogPath;         // absolute path
            _baxi.CutterSupport = 1;                    // val: 0,1
            _baxi.PrinterWidth = 24;                    // val: 24,32
            // The four fields are joined with ';' and a trailing ';' is added. The length limits
            // noted beside each field are not checked here.
            _baxi.VendorInfoExtended = string.Format("{0};{1};{2};{3};",
                VENDOR_INFO_EXTENDED_VENDOR_NAME,       // max 32 characters
               VENDOR_INFO_EXTENDED_PRODUCT_NAME,       // max 32 characters
                versionNum,     // max 10 characters
                posId);         // max 32 characters

            _baxi.LogAutoDeleteDays = 14;               // 0:= turn off, val: days
            _baxi.UseExtendedLocalMode = 1;

            this.Setup();
        }

        /// <summary>
        /// Shared tail of both constructors, and it must run exactly once per instance after _baxi
        /// exists. It subscribes the control's callbacks and builds the forms, which in turn
        /// subscribe to this Terminal's events; running it again would add duplicate handlers and a
        /// second pair of forms.
        /// </summary>
        private void Setup()
        {
            // Repeats what the full constructor already set, so an instance built by the log-path
            // constructor also gets cutter support and a printer width of 24.
            _baxi.CutterSupport = 1;
            _baxi.PrinterWidth = 24;

            _baxi.OnLocalMode += new LocalModeEventHandler(_baxi_OnLocalMode);                  // OnLocalMode event indicates a transaction result, a device reset, or an error event
            _baxi.OnError += new BaxiErrorEventHandler(_baxi_OnError);                          // OnError event is a more specific subset of OnLocalMode event
            _baxi.OnTerminalReady += new TerminalReadyEventHandler(_baxi_OnTerminalReady);      // OnTerminalReady event indicates that the PED has completed a local transaction and is ready for next command/sell
            _baxi.OnDisplayText += new DisplayTextEventHandler(_baxi_OnDisplayText);            // OnDisplayText event signals the need to display information on the secondary display
            _baxi.OnPrintText += new PrintTextEventHandler(_baxi_OnPrintText);                  // OnPrintText event signals the need to print a journal
            _baxi.OnJsonReceived += new JsonReceivedHandler(_baxi_OnJsonReceived);              // OnJsonReceived event contains a response from the host, used with TendEx only

            // setup dialogs
            transactionForm = new TransactionForm();
            // TransactionForm.BindEvents subscribes the form to TerminalReady, which hides it, and
            // to DisplayUpdated, which updates its label.
            transactionForm.BindEvents(this);
            transactionForm.Shown += new System.EventHandler<System.EventArgs>(transactionForm_Shown);
            transactionForm.Hidden += new System.EventHandler<System.EventArgs>(transactionForm_Hidden);
            // The form's cancel button leads to Cancel, which sends the cancel administration
            // command to the terminal.
            transactionForm.CancelPressed += new System.EventHandler<System.EventArgs>(transactionForm_CancelPressed);

            controlPanel = new ControlPanel();
            controlPanel.BindEvents(this);
            controlPanel.Hidden += new System.EventHandler<System.EventArgs>(controlPanel_Hidden);
            controlPanel.Shown += new System.EventHandler<System.EventArgs>(controlPanel_Shown);
            controlPanel.ReconciliationPressed += new System.EventHandler<System.EventArgs>(controlPanel_ReconciliationPressed);
            controlPanel.AnnulPressed += new System.EventHandler<System.EventArgs>(controlPanel_AnnulPressed);
            controlPanel.DatasetDownloadPressed += new System.EventHandler<System.EventArgs>(controlPanel_DatasetDownloadPressed);
            controlPanel.SoftwareDownloadPressed += new System.EventHandler<System.EventArgs>(controlPanel_SoftwareDownloadPressed);
        }

        // ==============================================================================================================================
        //
        // PRIVATE EVENT HANDLERS
        //
        // ==============================================================================================================================

        void controlPanel_SoftwareDownloadPressed(object sender, EventArgs e)
        {
            // These control-panel handlers only raise the matching Terminal event with this
            // Terminal as sender. They start no command themselves and leave that to subscribers.
            if (SoftwareDownloadPressed != null)
            {
                SoftwareDownloadPressed(this, new EventArgs());
            }
        }

        void controlPanel_DatasetDownloadPressed(object sender, EventArgs e)
        {
            if (DatasetDownloadPressed != null)
            {
                DatasetDownloadPressed(this, new EventArgs());
            }
        }

        void controlPanel_AnnulPressed(object sender, EventArgs e)
        {
            if (AnnulPressed != null)
            {
                AnnulPressed(this, new EventArgs());
            }
        }

        void controlPanel_ReconciliationPressed(object sender, EventArgs e)
        {
            if (ReconciliationPressed != null)
            {
                ReconciliationPressed(this, new EventArgs());
            }
        }

        void controlPanel_Shown(object sender, EventArgs e)
        {
            if (ControlPanelShown != null)
            {
                ControlPanelShown(this, new EventArgs());
            }
        }

        void controlPanel_Hidden(object sender, EventArgs e)
        {
            if (ControlPanelHidden != null)
            {
                ControlPanelHidden(this, new EventArgs());
            }
        }

        /// <summary>
        /// The form stays on screen after this; it hides only when a TerminalReady callback
        /// arrives.
        /// </summary>
        void transactionForm_CancelPressed(object sender, EventArgs e)
        {
            this.Cancel();
        }

        void transactionForm_Hidden(object sender, EventArgs e)
        {
            if (TransactionFormHidden != null)
            {
                TransactionFormHidden(this, new EventArgs());
            }
        }

        void transactionForm_Shown(object sender, EventArgs e)
        {
            if (TransactionFormShown != null)
            {
                TransactionFormShown(this, new EventArgs());
            }
        }

        /// <summary>
        /// BaxiEvent gets only the callback name; the JSON payload in args is not passed on.
        /// </summary>
        void _baxi_OnJsonReceived(object sender, JsonReceivedArgs args)
        {
            if (BaxiEvent != null)
            {
                BaxiEvent(this, new DisplayEventArgs()
                    {
                        Text = "OnJsonRecieved"
                    });
            }
        }

        /// <summary>
        /// Every print callback first logs its name through BaxiEvent. It then either forwards the
        /// cleaned text or, while suppressed, stores the raw text for a possible replay.
        /// </summary>
        void _baxi_OnPrintText(object sender, PrintTextEventArgs args)
        {
            if (BaxiEvent != null)
            {
                BaxiEvent(this, new DisplayEventArgs()
                {
                    Text = "OnPrintText"
                });
            }

            // Example: with suppressPrint false, the text "A\x0CB" reaches PrintText subscribers
            // as "A B".
            if (PrintText != null && !suppressPrint)
            {
                // Strip defunct (campaign?) codes that show as "thumps up" icons:
                var strippedText = args.PrintText.Replace('\x0C', ' ').Replace('\x0E', ' ');
                PrintText(this, new DisplayEventArgs()
                {
                    Text = strippedText
                });
            }

            // The stored text is the original without the character replacement, and it overwrites
            // any text stored earlier.
            if (suppressPrint)
            {
                lastPrintText = args.PrintText;
            }
        }

        /// <summary>
        /// The terminal's display text is passed through unchanged; TransactionForm shows it in its
        /// label.
        /// </summary>
        void _baxi_OnDisplayText(object sender, DisplayTextEventArgs e)
        {
            if (BaxiEvent != null)
            {
                BaxiEvent(this, new DisplayEventArgs()
                {
                    Text = "OnDisplayText"
                });
            }

            // event displayupdated, so that user can see the message in modal to which the event is bound to
            if (DisplayUpdated != null)
            {
                DisplayUpdated(this, new DisplayEventArgs() { Text = e.DisplayText });
            }
        }

        /// <summary>
        /// TransactionForm hides itself on TerminalReady, so this callback is what ends a
        /// transaction dialog in normal use.
        /// </summary>
        void _baxi_OnTerminalReady(object sender, TerminalReadyEventArgs args)
        {
            if (BaxiEvent != null)
            {
                BaxiEvent(this, new DisplayEventArgs()
                {
                    Text = "OnTerminalReady"
                });
            }

            if (TerminalReady != null)
            {
                TerminalReady(this, new EventArgs());
            }
        }

        void _baxi_OnError(object sender, BaxiErrorEventArgs args)
        {
            if (BaxiEvent != null)
            {
                BaxiEvent(this, new DisplayEventArgs()
                {
                    Text = "OnError"
                });
            }

            if (ErrorRecieved != null)
            {
                // event error recieved, so that user can see the message in modal or some such to which the event is bound to
                ErrorRecieved(this, new ErrorEventArgs()
                {
                    ErrorCode = args.ErrorCode,
                    ErrorMessage = args.ErrorString
                });
            }
        }

        /// <summary>
        /// Turns the local-mode result number into one of three events, each carrying
        /// LocalModeToTransactionEnded's copy of the callback data.
        /// </summary>
        void _baxi_OnLocalMode(object sender, LocalModeEventArgs args)
        {
            if (BaxiEvent != null)
            {
                BaxiEvent(this, new DisplayEventArgs()
                {
                    Text = "OnLocalMode"
                });
            }

            switch (args.Result)
            {
                case 0: // Result: Financial transaction completed  (TransactionCompleted)
                    if (TransactionCompleted != null)
                    {
                        TransactionCompleted(this, this.LocalModeToTransactionEnded(args));
                    }
                    break;

                case 1: // Result: Administration transaction completed (AdminTransactionCompleted)
                    if (AdminTransactionCompleted != null)
                    {
                        AdminTransactionCompleted(this, this.LocalModeToTransactionEnded(args));
                    }
                    break;

                case 2: // Result: Local mode request cancelled (TransactionFailed)
                    // Suppression is cleared first, so this replay and later prints go straight
                    // through. lastPrintText is non-null only if a print arrived while suppressed
                    // since the last command, for example during a Reconciliation(false) that ends
                    // cancelled. The replay is raised before TransactionFailed.
                    suppressPrint = false;
                    if (lastPrintText != null && PrintText != null)
                    {
                        PrintText(this, new DisplayEventArgs()
                        {
                            Text = lastPrintText
                        });
                    }
                    if (TransactionFailed != null)
                    {
                        TransactionFailed(this, this.LocalModeToTransactionEnded(args));
                    }
                    break;

                // Result 3 and any other value raise nothing beyond the BaxiEvent above.
                case 3: // Result: Reject requested console operation
                    break;

                default:
                    break;
            }
        }

        public void Connect()
        {
            if (_baxi == null)
            {
                return;
            }

            // Open's return code goes through CheckMethodRejected, so a refused open shows up as a
            // MethodRejected event rather than an exception or return value.
            CheckMethodRejected(_baxi.Open());                // USE: terminal: open runtime channel, printer: prepare for printing
        }

        public void Disconnect() { CheckMethodRejected(_baxi.Close()); }

        public bool IsOpen
        {
            get
            {
                // Reading this property has a side effect: every false result writes a line to the
                // control panel's log.
                var isOpen = _baxi.IsOpen();
                if (!isOpen)
                {
                    this.controlPanel.UpdateLog("Not connected to terminal.");
                }
                return isOpen;
            }
        }

        // ==============================================================================================================================
        //
        // BAXI COMMANDS
        //
        // ==============================================================================================================================
        public void Transaction(int amount, int cashback)
        {
            // Resets suppression and stored print text so nothing from an earlier command leaks
            // into this one, and records Purchase for the coming result. After the request is
            // sent, the transaction form is queued whether or not the control rejected the call.
            suppressPrint = false;
            lastPrintText = null;
            lastTransactionType = TransactionTypeEnum.Purchase;

            // Set again for each purchase, although both constructors already set it.
            _baxi.UseExtendedLocalMode = 1;

            // Amount1 carries the total and Amount2 the purchase part. Example: amount 10000 and
            // cashback 2000 give Amount1 12000, Type1 51 and Amount2 10000; with cashback 0,
            // Amount1 is 10000 and Type1 is 48.
            var totalAmountIncludingCashback = amount + cashback;
            var transferAmountArgs = new TransferAmountArgs();

            // operID has do be 0000 to get prelim-error-thingy. if not card will get "prelim missing" and terminal will ask customer to: "Please insert card again..."
            transferAmountArgs.OperID = this.operID;  // val: data must be 4 - 8 character long

            transferAmountArgs.Amount1 = totalAmountIncludingCashback;
            transferAmountArgs.Type1 = (cashback > 0 ? 51 : 48/*purchase*/);
            transferAmountArgs.Amount2 = amount;       // val: support usage of extended Amount 2 & 3
            transferAmountArgs.Type2 = 48;       // none = 48, val: support usage of extended Amount Type 2 & 3
            transferAmountArgs.Amount3 = 0;
            transferAmountArgs.Type3 = 48;
            transferAmountArgs.HostData = "";    // OPTIONAL: Part of Hostdata sent to host, keyboard input for Expanded local mode
            transferAmountArgs.ArticleDetails = "";
            transferAmountArgs.PaymentConditionCode = "";
            transferAmountArgs.AuthCode = "";
            transferAmountArgs.OptionalData = "";

            CheckMethodRejected(_baxi.TransferAmount(transferAmountArgs));

            ShowTransactionForm();
        }

        /// <summary>
        /// Runs entirely on the caller's thread and never calls the BAXI control. It queues the
        /// form, sends ten countdown texts one second apart, raises TransactionCompleted with fixed
        /// data, waits one more second, and raises TerminalReady, which hides the form. The caller
        /// is blocked for about eleven seconds.
        /// </summary>
        public void FakeTransaction(int amount, int cashback)
        {
            log.Warn("============== !INVOKING FAKE BAXI TRANSACTION! ==============");

            ShowTransactionForm();
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 9" });
            System.Threading.Thread.Sleep(1000);
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 8" });
            System.Threading.Thread.Sleep(1000);
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 7" });
            System.Threading.Thread.Sleep(1000);
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 6" });
            System.Threading.Thread.Sleep(1000);
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 5" });
            System.Threading.Thread.Sleep(1000);
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 4" });
            System.Threading.Thread.Sleep(1000);
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 3" });
            System.Threading.Thread.Sleep(1000);
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 2" });
            System.Threading.Thread.Sleep(1000);
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 1" });
            System.Threading.Thread.Sleep(1000);
            DisplayUpdated(this, new DisplayEventArgs() { Text = "FAKING BAXI .. 0" });
            System.Threading.Thread.Sleep(1000);

            if (TransactionCompleted != null)
            {
                TransactionCompleted(this, this.FakingTransactionEndedEventArgs());
            }

            System.Threading.Thread.Sleep(1000);

            if (TerminalReady != null)
            {
                TerminalReady(this, new EventArgs());
            }
        }

        public void Reversal(int amount)
        {
            // Same flow as Transaction, with the single amount in Amount1, type code 50, and
            // Amount2 set to 0.
            suppressPrint = false;
            lastPrintText = null;
            lastTransactionType = TransactionTypeEnum.Reversal;

            var transferAmountArgs = new TransferAmountArgs();

            transferAmountArgs.OperID = this.operID;      // data must be 4 - 8 character long
            transferAmountArgs.Amount1 = amount;
            transferAmountArgs.Type1 = 50;
            transferAmountArgs.Amount2 = 0;
            transferAmountArgs.Type2 = 48;
            transferAmountArgs.Amount3 = 0;
            transferAmountArgs.Type3 = 48;
            transferAmountArgs.HostData = "";  // Part of Hostdata sent to host, keyboard input for Expanded local mode
            transferAmountArgs.ArticleDetails = "";
            transferAmountArgs.PaymentConditionCode = "";
            transferAmountArgs.AuthCode = "";
            transferAmountArgs.OptionalData = "";

            CheckMethodRejected(_baxi.TransferAmount(transferAmountArgs));

            ShowTransactionForm();
        }

        public void Refund(int amount)
        {
            // Same flow as Reversal, with type code 49.
            suppressPrint = false;
            lastPrintText = null;
            lastTransactionType = TransactionTypeEnum.Refund;

            var transferAmountArgs = new TransferAmountArgs();

            transferAmountArgs.OperID = this.operID;
            transferAmountArgs.Amount1 = amount;
            transferAmountArgs.Type1 = 49;
            transferAmountArgs.Amount2 = 0;
            transferAmountArgs.Type2 = 48;
            transferAmountArgs.Amount3 = 0;
            transferAmountArgs.Type3 = 48;
            transferAmountArgs.HostData = "";
            transferAmountArgs.ArticleDetails = "";
            transferAmountArgs.PaymentConditionCode = "";
            transferAmountArgs.AuthCode = "";
            transferAmountArgs.OptionalData = "";

            CheckMethodRejected(_baxi.TransferAmount(transferAmountArgs));

            ShowTransactionForm();
        }

        public void Cancel()
        {
            // Sends the cancel administration code. It neither changes lastTransactionType nor
            // shows the form, so a result that arrives afterwards is labelled with the previous
            // command's type.
            suppressPrint = false;
            lastPrintText = null;

            var administrationArgs = new AdministrationArgs();
            administrationArgs.AdmCode = 0x3132;
            administrationArgs.OperID = this.operID;

            CheckMethodRejected(_baxi.Administration(administrationArgs));
        }

        public void Annul()
        {
            // Unlike the other administration commands here, Annul does not queue the transaction
            // form.
            suppressPrint = false;
            lastPrintText = null;
            lastTransactionType = TransactionTypeEnum.Annul;

            var administrationArgs = new AdministrationArgs();
            administrationArgs.AdmCode = 0x3134;
            administrationArgs.OperID = this.operID;

            CheckMethodRejected(_baxi.Administration(administrationArgs));
        }

        public void Reconciliation(bool printReport)
        {
            // printReport false makes suppressPrint true, which holds receipt prints back: only
            // the last one is kept, and it is released only if the request ends with result 2.
            // printReport true lets prints flow as usual.
            suppressPrint = !printReport;
            lastPrintText = null;
            lastTransactionType = TransactionTypeEnum.Reconciliation;

            var administrationArgs = new AdministrationArgs();
            administrationArgs.AdmCode = 0x3130;
            administrationArgs.OperID = this.operID;

            CheckMethodRejected(_baxi.Administration(administrationArgs));

            ShowTransactionForm();
        }

        public void XReport()
        {
            // XReport and ZReport follow the same pattern as Reconciliation, with codes 0x3136 and
            // 0x3137 and printing never suppressed.
            suppressPrint = false;
            lastPrintText = null;
            lastTransactionType = TransactionTypeEnum.XReport;

            var administrationArgs = new AdministrationArgs();
            administrationArgs.AdmCode = 0x3136;
            administrationArgs.OperID = this.operID;

            CheckMethodRejected(_baxi.Administration(administrationArgs));

            ShowTransactionForm();
        }

        public void ZReport()
        {
            suppressPrint = false;
            lastPrintText = null;
            lastTransactionType = TransactionTypeEnum.ZReport;

            var administrationArgs = new AdministrationArgs();
            administrationArgs.AdmCode = 0x3137;
            administrationArgs.OperID = this.operID;

            CheckMethodRejected(_baxi.Administration(administrationArgs));

            ShowTransactionForm();
        }

        public void StartSoftwareDownload()
        {
            // The two download commands follow the same pattern, with codes 0x313E and 0x313F, and
            // both show the transaction form.
            suppressPrint = false;
            lastPrintText = null;
            lastTransactionType = TransactionTypeEnum.StartSoftwareDownload;

            var administrationArgs = new AdministrationArgs();
            administrationArgs.AdmCode = 0x313E;
            administrationArgs.OperID = this.operID;

            CheckMethodRejected(_baxi.Administration(administrationArgs));

            ShowTransactionForm();
        }

        public void StartDatasetDownload()
        {
            suppressPrint = false;
            lastPrintText = null;
            lastTransactionType = TransactionTypeEnum.StartDatasetDownload;

            var administrationArgs = new AdministrationArgs();
            administrationArgs.AdmCode = 0x313F;
            administrationArgs.OperID = this.operID;

            CheckMethodRejected(_baxi.Administration(administrationArgs));

            ShowTransactionForm();
        }

        public void ShowControlPanel()
        {
            // If the panel is already open, it is hidden first so its running ShowDialog returns.
            // The new show, queued behind it on the same thread, then reopens the panel. The
            // caller does not wait for the panel either way.
            if (controlPanel.Visible)
            {
                controlPanel.HideOnEvent();
                System.Threading.Thread.Sleep(100);     // as nowait is not supported, pause thread to look "good enough"
            }

            // Each call hands ShowDialog to the panel's own thread, which stays blocked in it until
            // the panel is hidden, so the caller returns at once.
            controlPanelThread.Add(() =>
            {
                controlPanel.ShowDialog();
            });
        }

        public void ShowTransactionForm()
        {
            // Same hide-then-requeue approach as ShowControlPanel, which is how a new command
            // replaces a dialog still open from the previous one.
            if (transactionForm.Visible)
            {
                transactionForm.HideOnEvent();
                System.Threading.Thread.Sleep(100);     // as nowait is not supported, pause thread to look "good enough"
            }

            // The dialog runs its own loop on the form's own thread, so the caller returns at once.
            // TransactionForm's Invoke checks exist because terminal events reach it from other
            // threads.
            transactionFormThread.Add(() =>
            {
                transactionForm.ShowDialog();
            });
        }

        public void SanityCheck()
        {
            // Reports three current control settings as BaxiEvent text, one event each; nothing is
            // read or sent when BaxiEvent has no subscriber.
            if (BaxiEvent != null)
            {
                BaxiEvent(this, new DisplayEventArgs()
                {
                    Text = string.Format("VendorInfoExtended: {0}", _baxi.VendorInfoExtended)
                });
            }
            if (BaxiEvent != null)
            {
                BaxiEvent(this, new DisplayEventArgs()
                {
                    Text = string.Format("HostIpAddress:      {0}", _baxi.HostIpAddress)
                });
            }
            if (BaxiEvent != null)
            {
                BaxiEvent(this, new DisplayEventArgs()
                {
                    Text = string.Format("HostPort:           {0}", _baxi.HostPort)
                });
            }
        }

        private int CheckMethodRejected(int result)
        {
            // A result of 1 counts as accepted. Any other value raises MethodRejected, but only
            // when the control reports a nonzero reject code; for example, result 0 with reject
            // code 0 raises nothing. The result is returned unchanged, and the callers in this
            // class ignore it.
            if (result != 1)
            {
                if (_baxi.MethodRejectCode != 0 && MethodRejected != null)
                {
                    MethodRejected(this, new DisplayEventArgs()
                    {
                        Text = string.Format("{0} {1}", _baxi.MethodRejectCode, _baxi.MethodRejectInfo)
                    });
                }
            }

            return result;
        }

        private TransactionEndedEventArgs LocalModeToTransactionEnded(LocalModeEventArgs msg)
        {
            // Copies the callback's fields one to one and tags them with lastTransactionType, the
            // type of the last command that set it rather than anything reported by the terminal.
            var transactionEndedArgs = new TransactionEndedEventArgs();
            transactionEndedArgs.TransactionType = lastTransactionType;
            transactionEndedArgs.AccountType = msg.AccountType;
            transactionEndedArgs.AccumulatorUpdate = msg.AccumulatorUpdate;
            transactionEndedArgs.AcquirerMerchantID = msg.AcquirerMerchantID;
            transactionEndedArgs.AED = msg.AED;
            transactionEndedArgs.AID = msg.AID;
            transactionEndedArgs.ATC = msg.ATC;
            transactionEndedArgs.BankAgent = msg.BankAgent;
            transactionEndedArgs.CardIssuerName = msg.CardIssuerName;
            transactionEndedArgs.EncryptedPAN = msg.EncryptedPAN;
            transactionEndedArgs.IAC = msg.IAC;
            transactionEndedArgs.IssuerId = msg.IssuerId;
            transactionEndedArgs.LocalModeResultData = msg.LocalModeResultData;
            transactionEndedArgs.OptionalData = msg.OptionalData;
            transactionEndedArgs.OrganisationNumber = msg.OrganisationNumber;
            transactionEndedArgs.RejectionReason = msg.RejectionReason;
            transactionEndedArgs.RejectionSource = msg.RejectionSource;
            transactionEndedArgs.ResponseCode = msg.ResponseCode;
            transactionEndedArgs.SequenceNumber = msg.SequenceNumber;
            transactionEndedArgs.SessionNumber = msg.SessionNumber;
            transactionEndedArgs.StanAuth = msg.StanAuth;
            transactionEndedArgs.SurchargeAmount = msg.SurchargeAmount;
            transactionEndedArgs.TCC = msg.TCC;
            transactionEndedArgs.TerminalID = msg.TerminalID;
            transactionEndedArgs.Timestamp = msg.Timestamp;
            transactionEndedArgs.TipAmount = msg.TipAmount;
            transactionEndedArgs.TotalAmount = msg.TotalAmount;
            transactionEndedArgs.TruncatedPan = msg.TruncatedPan;
            transactionEndedArgs.TSI = msg.TSI;
            transactionEndedArgs.TVR = msg.TVR;
            transactionEndedArgs.XZCounter = msg.XZCounter;

            // VerificationMethod and Result are raw numbers cast to enums; if a cast throws, the
            // field falls back to Unknown.
            try
            {
                transactionEndedArgs.VerificationMethod = (VerificationMethodEnum)msg.VerificationMethod;
            }
            catch
            {
                transactionEndedArgs.VerificationMethod = VerificationMethodEnum.Unknown;
            }

            try
            {
                transactionEndedArgs.Result = (TransactionResultEnum)msg.Result;
            }
            catch
            {
                transactionEndedArgs.Result = TransactionResultEnum.Unknown;
            }

            return transactionEndedArgs;
        }

        private TransactionEndedEventArgs FakingTransactionEndedEventArgs()
        {
            // Fixed sample data for FakeTransaction. It is always a Purchase with
            // FinancialTransactionOK, whatever amounts were passed in and whatever
            // lastTransactionType holds.
            var transactionEndedArgs = new TransactionEndedEventArgs();
            transactionEndedArgs.TransactionType = TransactionTypeEnum.Purchase;
            transactionEndedArgs.AccountType = "8";
            transactionEndedArgs.AccumulatorUpdate = 1;
            transactionEndedArgs.AcquirerMerchantID = "";
            transactionEndedArgs.AED = "4231";
            transactionEndedArgs.AID = "315041592E";
            transactionEndedArgs.ATC = "14146351";
            transactionEndedArgs.BankAgent = "Soldatix";
            transactionEndedArgs.CardIssuerName = "Soldatix";
            transactionEndedArgs.EncryptedPAN = "*********";
            transactionEndedArgs.IAC = "26";
            transactionEndedArgs.IssuerId = 123;
            transactionEndedArgs.LocalModeResultData = "Goodue";
            transactionEndedArgs.OptionalData = "FAKE";
            transactionEndedArgs.OrganisationNumber = "555555-5555";
            transactionEndedArgs.RejectionReason = "";
            transactionEndedArgs.RejectionSource = 0;
            transactionEndedArgs.ResponseCode = "Woohoo";
            transactionEndedArgs.SequenceNumber = "123";
            transactionEndedArgs.SessionNumber = "234";
            transactionEndedArgs.StanAuth = "good";
            transactionEndedArgs.SurchargeAmount = 0;
            transactionEndedArgs.TCC = "ABC123";
            transactionEndedArgs.TerminalID = "FAKE-001";
            transactionEndedArgs.Timestamp = "112233";
            transactionEndedArgs.TipAmount = 1000;
            transactionEndedArgs.TotalAmount = 20000;
            transactionEndedArgs.TruncatedPan = "123";
            transactionEndedArgs.TSI = "TSI-001";
            transactionEndedArgs.TVR = "TVR-002";
            transactionEndedArgs.XZCounter = "26";
            transactionEndedArgs.VerificationMethod = VerificationMethodEnum.PIN;
            transactionEndedArgs.Result = TransactionResultEnum.FinancialTransactionOK;

            return transactionEndedArgs;
        }
    }
}
