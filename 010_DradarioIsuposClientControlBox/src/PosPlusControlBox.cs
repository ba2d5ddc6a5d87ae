/*
 * Talks to a receipt control unit over a serial port with a line-based text protocol. Each command
 * goes out followed by the uppercase hex CRC16 of the command plus a space. The reply is a
 * space-separated line whose first field is a status code, which ValidateData checks. Connect
 * opens the port and starts a 10 s timer. On each tick that finds the line idle, the timer stops
 * and a background thread sends "ver" as a heartbeat. That thread restarts the timer on success
 * and raises ShowHeartBeatErrorDialog on failure. Foreground commands go through SendCommand. It
 * claims the line, runs _sendCommand on a worker thread and pumps UI messages until the shared
 * sendReciveInProgress flag clears; rawData and dataError carry the result back.
 */
namespace Dradario.Isupos.Client.ControlBox
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Timers;
    using Dradario.Isupos.Client.Base.Data.Common;
    using Dradario.Bribera.Translation;
    using FenviFen.Cashier;
    using log4net;
    using System.IO.Ports;
    using System.Windows.Forms;

    public class PosPlusControlBox : IControlBox
    {
        /// <summary>
        /// Timer interval in milliseconds between heartbeat attempts.
        /// </summary>
        public const int HEART_BEAT_INTERVAL = 10 * 1000;
        /// <summary>
        /// Read and write timeout in milliseconds. A ReadLine with no complete reply within 5 s
        /// throws, and _sendCommand records that as dataError.
        /// </summary>
        public const int READ_WRITE_TIMEOUT = 5 * 1000;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// True while one exchange owns the serial line. TryClaimLine sets it under claimLock, and
        /// _sendCommand clears it when the exchange ends. The SendCommand wait loop and the
        /// heartbeat tick both read it.
        /// </summary>
        private bool sendReciveInProgress = false;

        /// <summary>
        /// Written by the worker thread in _sendCommand. SendCommand reads it after its wait loop
        /// to decide whether to throw ControlBoxIOException with errorMessage.
        /// </summary>
        private bool dataError = false;
        private WaitForControlBoxDialog waitDialog = null;
        private HeartBeatErrorDialog errorDialog = null;

        private string posSerialNumber = null;
        private string orgNumber = null;
        private string cashierNumber = null;
        private string comPortName = null;
        private SerialPort comPort = null;
        private bool connected = false;
        private bool shallHaveBox = false;
        /// <summary>
        /// True while a heartbeat exchange runs. WaitForHartbeat waits on it. It is cleared by
        /// _sendCommand and again at the end of SendHeartBeat.
        /// </summary>
        private bool sendingHeartbeat = false;
        private Action<string, ControlUnitInformation> reportAction = null;

        /// <summary>
        /// Unit id taken from field 5 of the "ver" reply. It is refreshed by GetControlBoxId with
        /// useCashedId false, and by a heartbeat whose reply shows a different id.
        /// </summary>
        private string controlBoxId = null;
        /// <summary>
        /// threadLock serialises the actual port I/O in _sendCommand. claimLock only guards the
        /// check-and-set in TryClaimLine.
        /// </summary>
        private object threadLock = new object();
        private object claimLock = new object();
        private string errorMessage = "";

        /// <summary>
        /// Last reply line, written by the worker thread and read by the caller once
        /// sendReciveInProgress is false. It is "" after a failed exchange.
        /// </summary>
        private string rawData = "";

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the heartbeat handler
        /// does not run on the UI thread.
        /// </summary>
        private System.Timers.Timer heartbeatTimer = new System.Timers.Timer();

        public event EventHandler<EventArgs> ShowWaitDialog = null;
        public event EventHandler<EventArgs> HideWaitDialog = null;
        public event EventHandler<EventArgs> ShowHeartBeatErrorDialog = null;
        public event EventHandler<EventArgs> HideHeartBeatErrorDialog = null;
        public event EventHandler<EventArgs> RequestingApplicationCloseDown = null;

        /// <summary>
        /// Returns false without opening a port when the box is disabled, when the serial number is
        /// "DEMO", or when the port name is empty; the empty case also shows a warning. A port that
        /// fails to open throws ControlBoxConnectException, and the heartbeat timer is then never
        /// started.
        /// </summary>
        public bool Connect(string PosSerialNumber, string OrgNumber, string CashierNumber, string ComPortName, string ownPosId, bool connectOnActivity = false)
        {
            if (DisableControlBox)
            {
                return false;
            }

            // Reset first so ShallHaveControlBox reports true only once a port name is supplied.
            // It stays true even if opening the port then throws.
            this.shallHaveBox = false;
            if (PosSerialNumber == "DEMO")
            {
                return false;
            }

            if (ComPortName == "") //Om databasen inte innehåller COM port i posConnectionString
            {
                MessageBox.Show(Manager.Tr("Du har ingen aktiverad kontrollbox!"), Manager.Tr("OBSERVERA"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                log.Warn("No active controlbox detected!");
                return false;
            }

            this.shallHaveBox = true;

            this.posSerialNumber = PosSerialNumber;
            this.orgNumber = OrgNumber;
            this.cashierNumber = CashierNumber;
            this.comPortName = ComPortName;
            // Dashes are stripped so the stored number can be used directly in commands, for
            // example "123456-7890" becomes "1234567890". Receipt commands fall back to it when
            // currentLegal is blank.
            this.orgNumber = this.orgNumber.Replace("-", "");

            // Dialogs are created per Connect and bound to this instance's wait and heartbeat
            // events. Disconnect unbinds and disposes them.
            this.waitDialog = new WaitForControlBoxDialog();
            this.waitDialog.BindEvents(this);

            this.errorDialog = new HeartBeatErrorDialog();
            this.errorDialog.BindEvents(this);
            // Hiding the error dialog raises HideHeartBeatErrorDialog. Continue restarts the
            // stopped heartbeat timer, and Close raises RequestingApplicationCloseDown.
            this.errorDialog.VisibleChanged += new EventHandler(this.OnErrorDialogVisibleChanged);
            this.errorDialog.CloseApplicationPressed += new EventHandler<EventArgs>(this.OnCloseApplicationPressed);
            this.errorDialog.ContinuePressed += new EventHandler<EventArgs>(this.OnContinuePressed);

            // 57600 baud, 8 data bits, no parity, one stop bit.
            this.comPort = new SerialPort(comPortName, 57600, Parity.None, 8, StopBits.One);
            try
            {
                this.comPort.Open();
                // WriteLine appends this two-character sequence as the terminator, and ReadLine
                // waits for the same sequence, so replies must end with it.
                this.comPort.NewLine = "\n\r";
                this.comPort.ReadTimeout = READ_WRITE_TIMEOUT;
                this.comPort.WriteTimeout = READ_WRITE_TIMEOUT;
                this.connected = true;
                log.Debug("Connected to PosPlus on port " + comPortName);
            }
            catch (Exception ex)
            {
                log.Error("Unable to connected to PosPlus on port " + comPortName, ex);
                throw new ControlBoxConnectException(string.Format(Manager.Tr("Kunde inte ansluta till PosPlus enhet på port {0}. Underliggande felmeddelande: {1}"), comPortName, ex.Message));
            }

            this.heartbeatTimer.Interval = HEART_BEAT_INTERVAL;
            this.heartbeatTimer.Elapsed += new ElapsedEventHandler(this.OnHeartBeatTimerElapsed);
            this.heartbeatTimer.Start();

            return true;
        }

        /// <summary>
        /// After a failed heartbeat the timer stays stopped. Polling resumes only when the user
        /// picks Continue in the error dialog.
        /// </summary>
        private void OnContinuePressed(object sender, EventArgs e)
        {
            this.heartbeatTimer.Start();
            log.Debug("Starting heartbeat timer. Timer status: " + this.heartbeatTimer.Enabled);
        }
        private void OnCloseApplicationPressed(object sender, EventArgs e)
        {
            log.Debug("User requested to close down the application.");

            if (this.RequestingApplicationCloseDown != null)
            {
                this.RequestingApplicationCloseDown(this, new EventArgs());
            }
        }
        /// <summary>
        /// Only the transition to hidden is forwarded; showing the dialog is driven by
        /// ShowHeartBeatErrorDialog.
        /// </summary>
        private void OnErrorDialogVisibleChanged(object sender, EventArgs e)
        {
            if (this.errorDialog.Visible == false)
            {
                if (this.HideHeartBeatErrorDialog != null)
                {
                    this.HideHeartBeatErrorDialog(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Skips the tick while an exchange is running or either dialog is visible. The timer keeps
        /// running in those cases, so the next tick 10 s later tries again. Otherwise the timer is
        /// stopped before the worker starts, so ticks do not pile up while a heartbeat waits out
        /// the 5 s timeout; SendHeartBeat restarts it.
        /// </summary>
        private void OnHeartBeatTimerElapsed(object sender, EventArgs e)
        {
            if(this.sendingHeartbeat || this.sendReciveInProgress)
            {
                return;
            }
            if(this.waitDialog != null && this.waitDialog.Visible)
            {
                return;
            }
            if (this.errorDialog != null && this.errorDialog.Visible)
            {
                return;
            }

            this.heartbeatTimer.Stop();
            log.Debug("Stopping heartbeat timer. Timer status: " + this.heartbeatTimer.Enabled);

            Thread thread = new Thread(new ThreadStart( () => 
            {
                this.SendHeartBeat();
            }));
            thread.Start();
        }
        /// <summary>
        /// Runs on its own thread. If the line is already claimed it just restarts the timer.
        /// Otherwise it calls _sendCommand directly with isHeartBeat true, so the exchange does not
        /// wait in WaitForHartbeat for the heartbeat flag it has just set itself.
        /// </summary>
        private void SendHeartBeat()
        {
            if (!this.TryClaimLine())
            {
                this.heartbeatTimer.Start();
                return;
            }
            this.sendingHeartbeat = true;
            this.sendReciveInProgress = true;

            try
            {
                log.Debug("Sending Heartbeat to ControlBox by requesting version.");

                this._sendCommand("ver",true);
                // A failed exchange leaves rawData as "", so the split gives {""}. ValidateData
                // then throws from its default case, and control lands in the catch below. A
                // successful reply with fewer than six fields throws at res[5] and lands there
                // too.
                string[] res = rawData.Split(' ');

                this.ValidateData(res);

                // An id change is logged and the cached id is replaced, so later cached lookups
                // return the new unit's id.
                if(res[5] != this.controlBoxId)
                {
                    log.Warn("ControlBoxId has been changed from [" + this.controlBoxId + "] to [" + res[5] + "].");
                    this.controlBoxId = res[5];
                }

                heartbeatTimer.Start();
                log.Debug("Starting heartbeat timer. Timer status: " + this.heartbeatTimer.Enabled);
            }
            catch
            {
                log.Error("Heartbeat failure");

                // The error dialog is raised only if both dialogs exist and are hidden. The timer
                // is not restarted on this path.
                if (this.waitDialog != null && !this.waitDialog.Visible && this.errorDialog != null && !this.errorDialog.Visible)
                {
                    if (this.ShowHeartBeatErrorDialog != null)
                    {
                        this.ShowHeartBeatErrorDialog(this, new EventArgs());
                    }
                }
            }
            this.sendingHeartbeat = false;
        }

        /// <summary>
        /// Nothing is registered for this unit type; the call has no effect.
        /// </summary>
        public void RegisterPos(string orgNumber, string CashierNumber)
        {
        }

        /// <summary>
        /// Dialogs are unbound and disposed even when the port never opened. The port is closed
        /// only when connected is true. Any exception is logged and swallowed.
        /// </summary>
        public void Disconnect()
        {
            if(DisableControlBox)
            {
                return;
            }

            try
            {
                if(this.waitDialog != null)
                {
                    waitDialog.UnbindEventsAndTerminate(this);
                    this.waitDialog.Dispose();
                }
                this.waitDialog = null;
                if (this.errorDialog != null)
                {
                    errorDialog.UnbindEventsAndTerminate(this);
                    this.errorDialog.Dispose();
                }
                this.errorDialog = null;

                if (!this.connected)
                {
                    return;
                }
                if (this.comPort != null)
                {
                    this.comPort.Close();
                }
                this.connected = false;
                log.Debug("Disconnected from PosPlus on port " + comPortName);
            }
            catch (Exception ex)
            {
                log.Error("Unable to disconnected from PosPlus on port " + comPortName, ex);
            }
        }

        /// <summary>
        /// Returns "" when not connected, and the cached id when allowed and present. Otherwise it
        /// sends "ver" as a foreground command and caches field 5 of the reply. I/O and status
        /// errors from SendCommand and ValidateData propagate to the caller.
        /// </summary>
        public string GetControlBoxId(string currentLegal, bool useCashedId)
        {
            if ((!connected) || (this.comPort == null))
            {
                return "";
            }

            if(useCashedId && this.controlBoxId != null)
            {
                return this.controlBoxId;
            }
            
            log.Debug("Sending GetID command to PosPlus.");
            string[] res = this.SendCommand("ver");
            this.ValidateData(res);
            log.Debug("ControlBox id: " + res[5]);
            this.controlBoxId = res[5];
            return this.controlBoxId;
        }
        /// <summary>
        /// Interface overload; it always prefers the cached id.
        /// </summary>
        public string GetControlBoxId(string currentLegal)
        {
            return this.GetControlBoxId(currentLegal,true);
        }
        public bool DisableControlBox { get; set; }
        /// <summary>
        /// DisableControlBox overrides everything. Otherwise the result reflects how far the last
        /// Connect got before the port was opened.
        /// </summary>
        public bool ShallHaveControlBox
        {
            get
            {
                if(this.DisableControlBox)
                {
                    return false;
                }
                return this.shallHaveBox;
            }
        }
        /// <summary>
        /// Builds a "kd ... normal ..." command: time stamp yyyyMMddHHmm, org number without
        /// dashes, cashier number, receipt number, return amount, sale amount and four VAT fields.
        /// It throws ControlBoxException when not connected. Any send or status failure is rethrown
        /// as InvalidControlCodeException; on success, field 1 of the reply is the control code.
        /// </summary>
        public string NewReceipt(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            if ((!connected) || (this.comPort == null))
            {
                throw new ControlBoxException(Manager.Tr("Ingen kontakt med kontrollboxen!"));
            }

            string org = string.IsNullOrWhiteSpace(currentLegal) ? this.orgNumber : currentLegal.Replace("-", "");
            string timeDate = string.Format("{0:yyyyMMddHHmm}", DateTime.Now);
            string lineNumber = string.Format("{0}", receiptNumber);
            string saleAmount = string.Format("{0:0.00}", NetPrice);
            // The fixed "0,00" fields use a comma, while the amounts come from string.Format under
            // the current culture. The command assumes that culture also uses a comma separator.
            string returnAmount = "0,00";

            // A refund moves the amount into the return field. For example, NetPrice -125.5 gives
            // return "125,50" and sale "0,00", while 99 gives sale "99,00" and return "0,00".
            if (NetPrice < 0)
            {
                returnAmount = string.Format("{0:0.00}", -NetPrice);
                saleAmount = "0,00";
            }
            List<string> moms = new List<string>();
            // SortedDictionary yields rates in ascending order, each as "rate;amount". For
            // example, {12: 10.71, 25: 20} gives "12,00;10,71" and "25,00;20,00", padded to four
            // with "0,00;0,00". Only the first four entries reach the command.
            foreach (decimal key in vat.Keys)
            {
                string momsString = string.Format("{0:0.00};{1:0.00}", key, vat[key]);
                moms.Add(momsString);
            }
            for (int i = moms.Count; i < 4; i++)
            {
                moms.Add("0,00;0,00");
            }
            string command = string.Format("kd {0} {1} {2} {3} normal {4} {5} {6} {7} {8} {9}", timeDate, org, cashierNumber, lineNumber, returnAmount, saleAmount, moms[0], moms[1], moms[2], moms[3]);
            log.Debug("Sending NewReceipt command to PosPlus");
            string[] res = null;
            try
            {
                res = this.SendCommand(command);
                this.ValidateData(res);
            }
            catch (Exception ex)
            {
                throw new InvalidControlCodeException(ex.Message);
            }
            log.Debug("Control code: " + res[1]);
            return res[1];
        }
        /// <summary>
        /// Same command layout with receipt type "kopia". Unlike NewReceipt and Proforma, it
        /// returns "" instead of throwing when not connected.
        /// </summary>
        public string ReceiptCopy(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            if ((!connected) || (this.comPort == null))
            {
                return "";
            }

            string org = string.IsNullOrWhiteSpace(currentLegal) ? this.orgNumber : currentLegal.Replace("-", "");

            string timeDate = string.Format("{0:yyyyMMddHHmm}", DateTime.Now);
            string lineNumber = string.Format("{0}", receiptNumber);
            string saleAmount = string.Format("{0:0.00}", NetPrice);
            string returnAmount = "0,00";

            if (NetPrice < 0)
            {
                returnAmount = string.Format("{0:0.00}", -NetPrice);
                saleAmount = "0,00";
            }
            List<string> moms = new List<string>();
            foreach (decimal key in vat.Keys)
            {
                string momsString = string.Format("{0:0.00};{1:0.00}", key, vat[key]);
                moms.Add(momsString);
            }
            for (int i = moms.Count; i < 4; i++)
            {
                moms.Add("0,00;0,00");
            }
            string command = string.Format("kd {0} {1} {2} {3} kopia {4} {5} {6} {7} {8} {9}", timeDate, org, cashierNumber, lineNumber, returnAmount, saleAmount, moms[0], moms[1], moms[2], moms[3]);
            log.Debug("Sending ReceiptCopy command to PosPlus.");
            string[] res = null;
            try
            {
                res = this.SendCommand(command);
                this.ValidateData(res);
            }
            catch (Exception ex)
            {
                throw new InvalidControlCodeException(ex.Message);
            }
            log.Debug("Control code: " + res[1]);
            return res[1];

        }
        /// <summary>
        /// Same command layout with receipt type "profo". It throws ControlBoxException when not
        /// connected.
        /// </summary>
        public string Proforma(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            if ((!connected) || (this.comPort == null))
            {
                throw new ControlBoxException(Manager.Tr("Ingen kontakt med kontrollboxen!"));
            }

            string org = string.IsNullOrWhiteSpace(currentLegal) ? this.orgNumber : currentLegal.Replace("-", "");

            string timeDate = string.Format("{0:yyyyMMddHHmm}", DateTime.Now);
            string lineNumber = string.Format("{0}", receiptNumber);
            string saleAmount = string.Format("{0:0.00}", NetPrice);
            string returnAmount = "0,00";
            if (NetPrice < 0)
            {
                returnAmount = string.Format("{0:0.00}", -NetPrice);
                saleAmount = "0,00";
            }
            List<string> moms = new List<string>();
            foreach (decimal key in vat.Keys)
            {
                string momsString = string.Format("{0:0.00};{1:0.00}", key, vat[key]);
                moms.Add(momsString);
            }
            for (int i = moms.Count; i < 4; i++)
            {
                moms.Add("0,00;0,00");
            }
            string command = string.Format("kd {0} {1} {2} {3} profo {4} {5} {6} {7} {8} {9}", timeDate, org, cashierNumber, lineNumber, returnAmount, saleAmount, moms[0], moms[1], moms[2], moms[3]);
            log.Debug("Sending Proforma command to PosPlus.");
            string[] res = null;
            try
            {
                res = this.SendCommand(command);
                this.ValidateData(res);
            }
            catch (Exception ex)
            {
                throw new InvalidControlCodeException(ex.Message);
            }
            log.Debug("Control code: " + res[1]);
            return res[1];
        }
        public void ShowError(string message)
        {
            MessageBox.Show(message, "PosPlus Error", MessageBoxButtons.OK);
        }

        public string Brand
        {
            get { return "PosPlus"; }
        }

        public bool IsPhysicalUnit
        {
            get { return true; }
        }

        /// <summary>
        /// Returns "" for any input.
        /// </summary>
        public string PrintableControlId(string controlId)
        {
            return "";
        }

        /// <summary>
        /// Atomic check-and-set of sendReciveInProgress. The caller that gets true owns the line
        /// until _sendCommand clears the flag.
        /// </summary>
        private bool TryClaimLine()
        {
            lock (this.claimLock)
            {
                if (this.sendReciveInProgress)
                {
                    return false;
                }
                this.sendReciveInProgress = true;
                return true;
            }
        }

        /// <summary>
        /// Hashes the ASCII bytes, so any non-ASCII character counts as '?'. The result is
        /// uppercase hex without zero padding, for example 0x0A3F becomes "A3F".
        /// </summary>
        private string GetCRCCode(string text)
        {
            Crc16 alg = new Crc16(InitialCrcValue.Zeros);
            ushort hash = alg.ComputeChecksum(Encoding.ASCII.GetBytes(text));
            return hash.ToString("X");
        }

        /// <summary>
        /// Returns null when the port is closed, and ValidateData then throws. Both wait loops run
        /// on the calling thread and pump messages with DoEvents, so other UI handlers can run
        /// meanwhile. The wait dialog is raised once the call has lasted 1 s while waiting for the
        /// line, or 2 s while waiting for the reply, both measured from startTime.
        /// </summary>
        private string[] SendCommand(string command)
        {
            if (!this.comPort.IsOpen)
            {
                return null;
            }
            DateTime startTime = DateTime.Now;
            bool waitForAnimationInitiated = false;

            while (!this.TryClaimLine())
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
                if (waitForAnimationInitiated == false && startTime.AddSeconds(1) <= DateTime.Now)
                {
                    this.ShowWaitDialog(this, new EventArgs());
                    waitForAnimationInitiated = true;
                }
            }
            this.sendReciveInProgress = true;

            // Cleared so a reply from an earlier exchange can never be returned for this one.
            rawData = "";
            log.Debug("Starting new thread for sending data to PosPlus.");

            // I/O happens on a worker thread so the calling thread can keep pumping messages
            // below.
            Thread thread = new Thread((ThreadStart)(() =>
            {
                _sendCommand(command);
            }));
            thread.Start();

            while (this.sendReciveInProgress)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
                if (waitForAnimationInitiated == false && startTime.AddSeconds(2) < DateTime.Now)
                {
                    this.ShowWaitDialog(this, new EventArgs());
                    waitForAnimationInitiated = true;
                }
            }

            // Raised on every call, whether or not the wait dialog was shown.
            if (this.HideWaitDialog != null)
            {
                this.HideWaitDialog(this, new EventArgs());
            }

            if (this.dataError)
            {
                log.Error("Data send/recieve error occured.");
                throw new ControlBoxIOException("Kunde inte skicka meddelande till kontrollenheten. Underliggande felmeddelande: " + this.errorMessage);
            }

            // The caller passes the split reply to ValidateData; field 0 is the status.
            return rawData.Split(' ');
        }
        /// <summary>
        /// Runs either on SendCommand's worker thread or directly on the heartbeat thread. Success
        /// and failure both end by clearing the two flags inside threadLock. That release ends
        /// SendCommand's wait loop and frees the line for the next TryClaimLine.
        /// </summary>
        private void _sendCommand(string command, bool isHeartBeat=false)
        {
            log.Debug("Preparing to send data to PosPlus.");
            this.dataError = false;
            lock (this.threadLock)
            {
                if(isHeartBeat == false)
                {
                    this.WaitForHartbeat();
                }

                try
                {
                    // Discarding both buffers drops leftover bytes, such as a late reply from an
                    // exchange that timed out, so ReadLine sees only the answer to this command.
                    this.comPort.DiscardInBuffer();
                    this.comPort.DiscardOutBuffer();

                    // The CRC covers the command plus a trailing space and is appended after one
                    // space. For example, "ver" is hashed as "ver " and sent as "ver <hex>".
                    string line = string.Format("{0} {1}", command, GetCRCCode(command + " "));
                    log.Debug("Sending data to PosPlus: " + line);
                    this.comPort.WriteLine(line);
                    string res = this.comPort.ReadLine();
                    log.Debug("Retrieved data from PosPlus: " + res);
                    this.rawData = res;
                }
                catch(Exception ex)
                {
                    log.Error("Unable to send message to PosPlus.",ex);

                    this.rawData = "";
                    this.errorMessage = ex.Message;
                    this.dataError = true;
                }
                this.sendReciveInProgress = false;
                this.sendingHeartbeat = false;
            }
        }

        /// <summary>
        /// Field 0 "0" returns true. Negative codes report framing problems, and 1 to 24 report
        /// field or device errors, each thrown as ControlBoxException with a translated message.
        /// Null input and any other value, including "" from a failed exchange, also throw. The
        /// method never returns false.
        /// </summary>
        private bool ValidateData(string[] data)
        {
            if (data == null)
            {
                throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Okänt kommando.")));
            }
            switch (data[0])
            {
                case "-3":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Okänt kommando.")));
                case "-2":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("CRC error")));
                case "-1":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktig längd.")));
                case "0":
                    return true;
                case "1":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Fel antal argument.")));
                case "2":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktigt datum/tid.")));
                case "3":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktigt organisationsnummer")));
                case "4":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktigt kassa ID.")));
                case "5":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktigt löpnummer.")));
                case "6":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktig kvittotyp.")));
                case "7":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Kvittotyp saknas.")));
                case "8":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktigt returbelopp.")));
                case "9":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktigt försäljningsbelopp.")));
                case "10":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktig moms 1.")));
                case "11":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktig moms 2.")));
                case "12":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktig moms 3.")));
                case "13":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktig moms 4.")));
                case "14":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Antal användare har överskridits i kontrollenheten.")));
                case "15":
                case "16":
                case "17":
                case "18":
                case "19":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Internt skrivfel i kontrollenheten.")));
                case "20":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Power fail abort.")));
                case "21":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Felaktig relation mellan fälten försäljningsbelopp och returbelopp.")));
                case "22":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Fält förekommer efter sista CRC fältet.")));
                case "23":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Interna räknare saturerade.")));
                case "24":
                    throw new ControlBoxException(Manager.Tr("Felmeddelande från PosPlus kontrollenhet: " + Manager.Tr("Intern logg full.")));
                default:
                    throw new ControlBoxException(Manager.Tr("Okänt felmeddelande från PosPlus kontrollenhet") + ": " + data[0]);
            }
        }
        /// <summary>
        /// Polls every 100 ms, releasing threadLock between polls so the pending heartbeat can
        /// finish and clear its flag.
        /// </summary>
        private void WaitForHartbeat()
        {
            // Called from inside _sendCommand's lock on the same thread, and Monitor locks are
            // reentrant, so this succeeds. Monitor.Wait releases every level of the lock while
            // waiting and reacquires it before returning.
            lock (this.threadLock)
            {
                if(this.sendingHeartbeat)
                {
                    log.Debug("Waiting for pending Heartbeat.");
                    // Wait until heartbeat is completed
                    while (this.sendingHeartbeat)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Monitor.Wait(this.threadLock, 100);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when no box is expected. Otherwise it uses the cached-id overload, so once
        /// an id is cached it returns true without contacting the unit. An empty id (not connected)
        /// or any exception gives false.
        /// </summary>
        public bool IsAlive(string currentLegal)
        {
            if(this.ShallHaveControlBox)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(this.GetControlBoxId(currentLegal)))
                    {
                        return false;
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Always sends a fresh "ver". Field 5 is the serial number and field 3 the version. Errors
        /// propagate to ReportToBackend's caller.
        /// </summary>
        private ControlUnitInformation GetUnitInfo()
        {
            log.Debug("Sending GetID command to PosPlus.");
            string[] res = this.SendCommand("ver");
            this.ValidateData(res);

            return new ControlUnitInformation
            {
                Brand = this.Brand,
                CloudBasedUnit = !this.IsPhysicalUnit,
                SerialNumber = res[5],
                Type = "",
                Version = res[3],
                Company = new CompanyInformation()
            };
        }

        /// <summary>
        /// Replaces any earlier action; only one is held.
        /// </summary>
        public void RegisterReportAction(Action<string, ControlUnitInformation>  action)
        {
            reportAction = action;
        }
        public void ReportToBackend(string currentLegal)
        {
            // With no action registered, the null-conditional call also skips evaluating
            // GetUnitInfo, so no command is sent.
            reportAction?.Invoke(currentLegal, this.GetUnitInfo());
        }
    }
}
