using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dradario.Bribera.Translation;

namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// The terminal's control panel: one reused modal window (shown on its own thread by
    /// Terminal.ShowControlPanel) with the admin buttons and a log of what the terminal reported.
    /// Like TransactionForm, closing only hides it; an action button hides it before its event.
    /// </summary>
    public class ControlPanel : Form
    {
        private IContainer components;
        private TextBox _log;
        private Button _reconciliationButton;
        private Button _annulButton;
        private Button _datasetButton;
        private Button _softwareButton;
        private Button _closeButton;

        /// <summary>
        /// This hides Form.Shown. It is raised each time the panel becomes visible, not only on the
        /// first show.
        /// </summary>
        public event EventHandler<EventArgs> Shown;
        public event EventHandler<EventArgs> Hidden;
        public event EventHandler<EventArgs> ReconciliationPressed;
        public event EventHandler<EventArgs> AnnulPressed;
        public event EventHandler<EventArgs> DatasetDownloadPressed;
        public event EventHandler<EventArgs> SoftwareDownloadPressed;

        public ControlPanel()
        {
            this.InitializeComponent();
            Manager.Initialize(this);
        }

        /// <summary>
        /// Everything the terminal reports goes into the panel's log.
        /// </summary>
        public void BindEvents(Terminal baxi)
        {
            // Handlers are added on each call and never removed, so bind a panel to a terminal
            // once or every entry appears twice.
            baxi.BaxiEvent += (s, e) => UpdateLog(e.Text);
            baxi.DisplayUpdated += (s, e) => UpdateLog(e.Text);
            baxi.MethodRejected += (s, e) => UpdateLog(e.Text);
            baxi.ErrorRecieved += (s, e) => UpdateLog(string.Format("{0} {1}", e.ErrorCode, e.ErrorMessage));
        }

        /// <summary>
        /// May be called from any thread.
        /// </summary>
        public void UpdateLog(string text)
        {
            // BeginInvoke needs a window handle, so before one exists the text is appended
            // directly on the calling thread.
            if (this.IsHandleCreated && this.InvokeRequired)
            {
                // BeginInvoke does not wait, so a terminal callback never blocks on the UI thread.
                this.BeginInvoke(new MethodInvoker(() => UpdateLog(text)));
                return;
            }
            // Each entry gets the local time, as in "14:05:09 text".
            this._log.AppendText(string.Format("{0:HH:mm:ss} {1}{2}", DateTime.Now, text, Environment.NewLine));
        }

        public void HideOnEvent()
        {
            if (!this.Visible)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                // Invoke, not BeginInvoke, so HideOnEvent returns only after the panel is hidden.
                this.Invoke(new MethodInvoker(() => this.Hide()));
            } else {
                this.Hide();
            }
        }

        private void Press(EventHandler<EventArgs> pressed)
        {
            // Hide raises Hidden through VisibleChanged first, so listeners always see Hidden
            // before the pressed event.
            this.Hide();
            if (pressed != null)
            {
                pressed(this, new EventArgs());
            }
        }

        void ControlPanel_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on every show and hide, including the hides from Press, the close button and
            // FormClosing.
            if (this.Visible)
            {
                if (Shown != null)
                {
                    Shown(this, new EventArgs());
                }
            }
            else if (Hidden != null)
            {
                Hidden(this, new EventArgs());
            }
        }

        void ControlPanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The close is cancelled and the window only hidden, so the same instance can be shown
            // again.
            e.Cancel = true;
            this.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every button is 220 x 50 in bold 12-point Arial. The first four start at y 12, 68, 124
        /// and 180, which is 50 high plus a 6 gap.
        /// </summary>
        private Button NewButton(string name, string text, int y, EventHandler click)
        {
            var button = new Button();
            button.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            button.Location = new System.Drawing.Point(12, y);
            button.Name = name;
            button.Size = new System.Drawing.Size(220, 50);
            button.Text = text;
            button.UseVisualStyleBackColor = true;
            button.Click += click;
            return button;
        }

        /// <summary>
        /// The log starts at x 244 (12 + 220 + 12) beside the buttons. Its bottom at 378 (12 + 366)
        /// lines up with the close button's bottom (328 + 50).
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this._reconciliationButton = NewButton("_reconciliationButton", "Avstämning", 12, (s, e) => Press(ReconciliationPressed));
            this._annulButton = NewButton("_annulButton", "Annullera", 68, (s, e) => Press(AnnulPressed));
            this._datasetButton = NewButton("_datasetButton", "Hämta dataset", 124, (s, e) => Press(DatasetDownloadPressed));
            this._softwareButton = NewButton("_softwareButton", "Hämta programvara", 180, (s, e) => Press(SoftwareDownloadPressed));
            this._closeButton = NewButton("_closeButton", "Stäng", 328, (s, e) => this.Hide());
            this._log = new TextBox();
            this._log.Location = new System.Drawing.Point(244, 12);
            this._log.Multiline = true;
            this._log.Name = "_log";
            this._log.ReadOnly = true;
            this._log.ScrollBars = ScrollBars.Vertical;
            this._log.Size = new System.Drawing.Size(436, 366);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 394);
            this.Controls.Add(this._reconciliationButton);
            this.Controls.Add(this._annulButton);
            this.Controls.Add(this._datasetButton);
            this.Controls.Add(this._softwareButton);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._log);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ControlPanel";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Kortterminal";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.ControlPanel_FormClosing);
            this.VisibleChanged += new EventHandler(this.ControlPanel_VisibleChanged);
            this.ResumeLayout(false);
        }
    }
}
