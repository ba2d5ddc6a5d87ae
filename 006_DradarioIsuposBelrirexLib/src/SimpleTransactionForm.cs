/*
 * Shows a card terminal's display text in a top-most window, mirrors its menu choices as up to
 * five buttons, and hides the window when a transaction, reversal, void or settlement ends.
 * BindEvents subscribes the handlers to a Terminal, and UnbindEventsAndTerminate removes them and
 * is the only path that really closes the form. Handlers that may run off the UI thread marshal
 * through Invoke before touching controls. Display updates set the label and, by dialog type,
 * either fill the option buttons or open a modal InputDialog, and every choice leaves through
 * OptionSelected. HideWithDelay arms a 5-second timer that ends in HideOnEvent, and each further
 * display update restarts that countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Dradario.Isupos.Belrirex.Lib.DataModel;
using Belrirex.Connect2T;
using log4net;
using Timer = System.Windows.Forms.Timer;

namespace Dradario.Isupos.Belrirex.Lib
{
    public partial class SimpleTransactionForm : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// When true, display updates and the bring-to-front timer leave window order and focus
        /// alone.
        /// </summary>
        private volatile bool hasChildWindow = false;
        /// <summary>
        /// Set by UnbindEventsAndTerminate, possibly from a non-UI thread, and read in FormClosing
        /// to decide whether a close may proceed.
        /// </summary>
        private volatile bool isTerminating = false;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so the delayed hide
        /// reaches HideOnEvent off the UI thread and relies on its Invoke.
        /// </summary>
        private System.Timers.Timer closeFormTimer;
        
        public SimpleTransactionForm()
        {
            InitializeComponent();
            closeFormTimer = new System.Timers.Timer();
            // The delay of HideWithDelay in milliseconds. The timer is only configured here;
            // HideWithDelay starts it.
            closeFormTimer.Interval = 5000;
            closeFormTimer.Elapsed += OncloseFormTimerTick;
            // Runs every 1000 ms, as set in the designer, for the form's whole life; its ticks act
            // only while the form is visible.
            BringToFrontTimer.Start();
        }

        private void OncloseFormTimerTick(object sender, System.Timers.ElapsedEventArgs e)
        {
            log.Debug("OncloseFormTimerTick raised.");
            // Elapsed repeats by default, so it is stopped first to make the delayed hide fire
            // once.
            closeFormTimer.Stop();
            this.HideOnEvent();
        }

        public void HideWithDelay()
        {
            // A hide that is already pending is not restarted, so repeated calls keep the first
            // deadline.
            if (closeFormTimer.Enabled)
            {
                return;
            }
            log.Debug("HideWithDelay called");
            if (this.BailoutButton.InvokeRequired)
            {
                // The cancel button disappears at once. HideOnEvent makes it visible again when it
                // hides the form.
                this.BailoutButton.Invoke(new MethodInvoker(() => this.BailoutButton.Visible = false));
            }
            else
            {
                this.BailoutButton.Visible = false;
            }

            closeFormTimer.Start();
            
        }

        public event EventHandler<EventArgs> CancelPressed;
        public event EventHandler<EventArgs> ForceCancelPressed;
        public event EventHandler<EventArgs> ErrorConfirmed;

        /// <summary>
        /// Both flags are reset to false each time the form becomes visible.
        /// </summary>
        public bool EnableMerchantCancel { get; set; }
        public bool MerchantCancelIsPending { get; set; }
        /// <summary>
        /// Holds ErrorDetails from the last DisplayError; cleared to "" whenever the form is shown.
        /// </summary>
        private string lastErrorInformation { get; set; }
        public event EventHandler<EventArgs> Shown;
        public event EventHandler<EventArgs> Hidden;
        public event EventHandler<DisplayOptionSelectionEventArgs> OptionSelected;
        #region Event Bindings

        /// <summary>
        /// Binds all the relevant event handlers as default handlers for an instance
        /// of the provided Terminal object
        /// </summary>
        /// <param name="belrirex">The instance to bind events for</param>
        public void BindEvents(Terminal belrirex)
        {
            // Each subscription is paired with a removal in UnbindEventsAndTerminate. Binding
            // twice without unbinding would make every handler run twice.
            belrirex.DisplayUpdated += OnDisplayUpdated;
            belrirex.TransactionCompleted += OnTransactionCompleted;
            belrirex.TransactionFailed += OnTransactionFailed;
            belrirex.ReversalCompleted += OnReversalCompleted;
            belrirex.ReversalFailed += OnReversalFailed;
            belrirex.VoidTransaction += OnVoidTransaction;
            belrirex.DisplayError += OnDisplayError;
            belrirex.SettleCompleted += OnSettleCompleted;
            belrirex.SettleFailed += OnSettleFailed;
            belrirex.UnsupportedProtocol += Belrirex_UnsupportedProtocol;
        }

        /// <summary>
        /// Every end-of-operation event in this region hides the form through HideOnEvent.
        /// </summary>
        private void Belrirex_UnsupportedProtocol(object sender, EventArgs e)
        {
            HideOnEvent();
        }

        private void OnSettleFailed(object sender, ErrorEventArgs e)
        {
            HideOnEvent();
        }

        private void OnSettleCompleted(object sender, SettleCompletedEventArgs e)
        {
            HideOnEvent();
        }

        private void OnDisplayError(object sender, ErrorDisplayEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // The text is built only if at least one line is non-blank. For lines ["", " "], the
            // blank count 2 equals the line count 2, so the label is cleared but the error state
            // below is still applied.
            if (e.Lines.Count(line => string.IsNullOrWhiteSpace(line)) != e.Lines.Count)
            {
                foreach (var s in e.Lines)
                {
                    sb.AppendFormat("{0}{1}", s, Environment.NewLine);
                }
            }

            if (this.terminalDisplay.InvokeRequired)
            {
                this.terminalDisplay.Invoke(new MethodInvoker(() =>
                {
                    this.terminalDisplay.Text = sb.ToString();
                    this.lastErrorInformation = e.ErrorDetails;
                    // Switches to the error state: cancel is disabled and the Close button, which
                    // sits at the same spot as BailoutButton, appears so the user can confirm
                    // through ErrorConfirmed.
                    this.BailoutButton.Enabled = false;
                    this.CloseButton.Visible = true;
                }));
            }
            else
            {
                this.terminalDisplay.Text = sb.ToString();
                this.lastErrorInformation = e.ErrorDetails;
                this.BailoutButton.Enabled = false;
                this.CloseButton.Visible = true;
            }

        }

        private void OnVoidTransaction(object sender, EventArgs e)
        {
            HideOnEvent();
        }

        private void OnReversalFailed(object sender, TransactionEndedEventArgs e)
        {
            HideOnEvent();
        }

        private void OnReversalCompleted(object sender, TransactionEndedEventArgs e)
        {
            HideOnEvent();
        }

        /// <summary>
        /// Unbinds all the event listeners and then closes the form
        /// </summary>
        /// <param name="miura">The instance to unbind</param>
        public void UnbindEventsAndTerminate(Terminal miura)
        {
            miura.DisplayUpdated -= OnDisplayUpdated;
            miura.TransactionCompleted -= OnTransactionCompleted;
            miura.TransactionFailed -= OnTransactionFailed;
            miura.ReversalCompleted -= OnReversalCompleted;
            miura.ReversalFailed -= OnReversalFailed;
            miura.VoidTransaction -= OnVoidTransaction;
            miura.DisplayError -= OnDisplayError;
            miura.SettleCompleted -= OnSettleCompleted;
            miura.SettleFailed -= OnSettleFailed;
            miura.UnsupportedProtocol -= Belrirex_UnsupportedProtocol;
            // The flag must be set before Close; otherwise SimpleTransactionForm_FormClosing would
            // cancel the close.
            isTerminating = true;
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(()=> this.Close()));
            }
            else
            {
                this.Close();
            }
        }

        private void OnTransactionFailed(object sender, EventArgs e)
        {
            HideOnEvent();
        }

        private void OnTransactionCompleted(object sender, TransactionEndedEventArgs e)
        {
            HideOnEvent();
        }

        private void OnDisplayUpdated(object sender, DisplayEventArgs e)
        {
            // Every display update raises and activates the form so terminal prompts stay in
            // front.
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        if (!hasChildWindow)
                        {
                            this.BringToFront();
                            this.Activate();
                        }
                    }));
                }
                catch (Exception ex)
                {
                    // Any exception from Invoke is logged at debug level, and the text update
                    // below still runs.
                    log.Debug(ex);
                }
                
            }
            else
            {
                if (!hasChildWindow)
                {
                    this.BringToFront();
                    this.Activate();
                }
            }

            // Restarts a pending delayed hide so the 5 seconds count from the latest update.
            // Without a pending hide, nothing is started.
            if (closeFormTimer.Enabled)
            {
                closeFormTimer.Stop();
                closeFormTimer.Start();
            }

            var sb = new StringBuilder();
            foreach (var s in e.Lines)
            {
                sb.AppendFormat("{0}{1}", s, Environment.NewLine);
            }

            // A blank update leaves the previous text and buttons unchanged. An empty Lines list
            // also returns here, since 0 blank lines equals 0 lines.
            if (e.Lines.Count(line => string.IsNullOrWhiteSpace(line)) == e.Lines.Count)
            {
                return;
            }

            if (this.terminalDisplay.InvokeRequired)
            {
                try
                {
                    // HandleInputOptions runs inside Invoke on the UI thread. For entry dialogs it
                    // blocks in ShowDialog, so Invoke returns only after the input dialog closes.
                    // Exceptions are discarded.
                    this.terminalDisplay.Invoke(new MethodInvoker(() =>
                    {
                        this.terminalDisplay.Text = sb.ToString();
                        HandleInputOptions(e.DialogType, e.Options, sb.ToString());
                    }));
                }
                catch (Exception)
                {

                }
            }
            else
            {
                try
                {
                    this.terminalDisplay.Text = sb.ToString();
                    HandleInputOptions(e.DialogType, e.Options, sb.ToString());
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Information and Selection show the terminal's choices, Confirmation shows a fixed yes/no
        /// pair, and the three entry types ask for typed input. Undefined, AmountEntry and unknown
        /// types change no buttons, so choices from an earlier update stay on screen.
        /// </summary>
        private void HandleInputOptions(DialogTypeEnum dialogType, List<StringMap> options, string displayText)
        {
            string manualInput = "";
            switch (dialogType)
            {
                case DialogTypeEnum.Information:
                    SetSelectionOptions(options);
                    break;
                case DialogTypeEnum.Confirmation:
                    SetConfirmationOptions();
                    break;
                case DialogTypeEnum.Selection:
                    SetSelectionOptions(options);
                    break;
                case DialogTypeEnum.NumericEntry:
                    manualInput = ManuelInput(displayText);
                    if (manualInput != null)
                    {
                        SendOptionSelection(manualInput);
                    }
                    break;
                case DialogTypeEnum.TextEntry:
                    manualInput = ManuelInput(displayText);
                    if (manualInput != null)
                    {
                        SendOptionSelection(manualInput);
                    }
                    break;
                case DialogTypeEnum.PasswordEntry:
                    manualInput = ManuelInput(displayText);
                    if (manualInput != null)
                    {
                        SendOptionSelection(manualInput);
                    }
                    break;
                case DialogTypeEnum.Undefined:
                    break;
                case DialogTypeEnum.AmountEntry:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The key sent for each button, by matching index: optionNKey belongs to the optionN
        /// button.
        /// </summary>
        private string option0Key = "";
        private string option1Key = ""; 
        private string option2Key = "";
        private string option3Key = "";
        private string option4Key = "";
        /// <summary>
        /// Hides all five buttons first, then shows one per option in list order. A null or empty
        /// list leaves all hidden, and options beyond the fifth are ignored. With three options,
        /// option0 to option2 show their values and option3 and option4 stay hidden.
        /// </summary>
        private void SetSelectionOptions(List<StringMap> options)
        {
            this.option0.Visible = false;
            this.option1.Visible = false;
            this.option2.Visible = false;
            this.option3.Visible = false;
            this.option4.Visible = false;

            if (options != null)
            {
                var count = 0;
                foreach (var option in options)
                {
                    switch (count++)
                    {
                        case 0:
                            this.option0.Visible = true;
                            this.option0.Text = option.value;
                            option0Key = option.key;
                            break;
                        case 1:
                            this.option1.Visible = true;
                            this.option1.Text = option.value;
                            option1Key = option.key;
                            break;
                        case 2:
                            this.option2.Visible = true;
                            this.option2.Text = option.value;
                            option2Key = option.key;
                            break;
                        case 3:
                            this.option3.Visible = true;
                            this.option3.Text = option.value;
                            option3Key = option.key;
                            break;
                        case 4:
                            this.option4.Visible = true;
                            this.option4.Text = option.value;
                            option4Key = option.key;
                            break;
                    }

                }
            }
        }

        private void SetConfirmationOptions()
        {
            this.option0.Visible = true;
            this.option1.Visible = true;
            this.option2.Visible = false;
            this.option3.Visible = false;
            this.option4.Visible = false;
            // Clicking JA sends "1" and clicking NEJ sends "0" through OptionSelected.
            option0Key = "1";
            option1Key = "0";
            this.option0.Text = "JA";
            this.option1.Text = "NEJ";
        }

        private string ManuelInput(string displayText)
        {
            var inputdialog = new InputDialog();
            inputdialog.TerminalDisplay.Text = displayText;
            // Passing this as owner makes the input dialog modal over this form.
            var result = inputdialog.ShowDialog(this);
            // The text is read before Dispose, because the dialog's controls are released with it.
            var textInput = inputdialog.TextInput.Text;
            inputdialog.Dispose();
            // Any result other than OK gives null, and the callers then send nothing.
            if (result == DialogResult.OK)
            {
                return textInput;
            }

            return null;
        }


        #region Event Handlers
        
        /// <summary>
        /// Stops the delayed hide and hides the form if it is visible.
        /// </summary>
        public void HideOnEvent()
        {
            // The pending delayed hide is stopped even when the form is already hidden, so a later
            // tick cannot hide a newly shown form.
            closeFormTimer.Stop();
            if (!this.Visible) return;
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    // Restores the cancel button that HideWithDelay hid, so the next showing
                    // starts with it visible.
                    this.BailoutButton.Visible = true;
                    this.Hide();
                }));
            }
            else
            {
                this.BailoutButton.Visible = true;
                this.Hide();
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Handles the Cancel button by raising the CancelPressed event.
        /// </summary>
        /// <param name="sender">The button triggering the event</param>
        /// <param name="e">The default EventArgs; not used for anything</param>
        private void BailoutButton_Click(object sender, EventArgs e)
        {
            log.Debug("The cancel button is pressed in the SimpleTrans form.");
            // With no subscriber, the click does nothing beyond the log entry.
            if (CancelPressed != null)
                CancelPressed(this, new EventArgs());
        }

        private void SimpleTransactionForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(()=>HandleVisibleChange()));
            }
            else
            {
                this.HandleVisibleChange();
            }
        }
        private void HandleVisibleChange()
        {
            // Shown subscribers run before the reset below. A handler that calls
            // EnableMercantCancelation(false) therefore has BailoutButton.Enabled set back to true
            // immediately afterwards.
            if (this.Visible)
            {
                if (this.Shown != null)
                {
                    this.Shown(this, new EventArgs());
                }

                EnableMerchantCancel = false;
                MerchantCancelIsPending = false;
                BailoutButton.Enabled = true;
                this.CloseButton.Visible = false;
                lastErrorInformation = "";
                // Each new showing starts with the connecting text until the terminal sends its
                // first display update.
                this.terminalDisplay.Text = "Ansluter...";
                this.BringToFront();
                this.Activate();
            }
            else
            {
                if (this.Hidden != null)
                {
                    this.Hidden(this, new EventArgs());
                }
            }
        }
        private void SimpleTransactionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every close request other than the one from UnbindEventsAndTerminate is cancelled, so
            // otherwise the window is only ever hidden and shown again.
            e.Cancel = !isTerminating;
        }

        /// <summary>
        /// Changes only the button's Enabled state, not the EnableMerchantCancel property, and
        /// marshals to the button's thread when needed.
        /// </summary>
        public void EnableMercantCancelation(bool enabled)
        {
            log.DebugFormat("Merchant Cancelation Enabled: {0}", enabled);
            if (BailoutButton.InvokeRequired)
            {
                BailoutButton.Invoke(new MethodInvoker(() =>
                {
                    this.BailoutButton.Enabled = enabled;
                }));
            }
            else
            {
                this.BailoutButton.Enabled = enabled;
            }
        }

        public void ReleaseThePain()
        {
            // Processes the Windows messages queued on the calling thread, letting the form
            // repaint and react while that thread is otherwise busy.
            Application.DoEvents();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Raises ErrorConfirmed only; the form stays visible until one of the end-of-operation
            // events hides it.
            if(this.ErrorConfirmed != null)
                this.ErrorConfirmed(this, new EventArgs());
        }

        private void SendOptionSelection(string option)
        {
            // Without a subscriber, the selection is dropped.
            if (this.OptionSelected != null)
                this.OptionSelected(this, new DisplayOptionSelectionEventArgs() { SelectedOption = option } );
        }
        private void option0_Click(object sender, EventArgs e)
        {
            // Sends the stored key, not the button text, so the terminal receives its own
            // identifier.
            SendOptionSelection(option0Key);
        }

        private void option1_Click(object sender, EventArgs e)
        {
            SendOptionSelection(option1Key);
        }

        private void option2_Click(object sender, EventArgs e)
        {
            SendOptionSelection(option2Key);
        }

        private void option3_Click(object sender, EventArgs e)
        {
            SendOptionSelection(option3Key);
        }

        private void option4_Click(object sender, EventArgs e)
        {
            SendOptionSelection(option4Key);
        }

        private void BringToFrontTimer_Tick(object sender, EventArgs e)
        {
            // The Windows Forms timer ticks on the UI thread, so the Invoke branch is normally not
            // taken. Unlike display updates, the tick calls BringToFront without Activate, so it
            // does not take focus.
            if (this.Visible)
            {
                if (this.InvokeRequired)
                {
                    try
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            if (!hasChildWindow)
                            {
                                log.Debug("Trying to bring form to front.");
                                this.BringToFront();
                            }
                        }));
                    }
                    catch
                    {

                    }
                }
                else
                {
                    if (!hasChildWindow)
                    {
                        log.Debug("Trying to bring form to front without invoker.");
                        this.BringToFront();
                    }
                }
            }
        }
    }
}
