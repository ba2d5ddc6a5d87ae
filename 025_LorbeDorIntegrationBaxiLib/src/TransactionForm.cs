/*
 * A WinForms window that shows terminal display text and a cancel button, driven by Terminal.
 * BindEvents subscribes it to Terminal's DisplayUpdated, which sets the label, and TerminalReady,
 * which hides the window. Changes triggered by the terminal are sent to the form's own thread with
 * Invoke when they arrive from another thread. Visibility changes raise Shown and Hidden, which
 * Terminal raises again as its own events, and the cancel button raises CancelPressed, which
 * Terminal turns into a cancel command.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Dradario.Bribera.Translation;
using log4net;

namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// One modal waiting window, shown again and again on new threads, showing terminal display
    /// text with a cancel button. Closing is cancelled unless UnbindEventsAndTerminate asks for
    /// it, so otherwise it only ever hides.
    /// </summary>
    public class TransactionForm : Form
    {
        private IContainer components;
        private Label _displayText;
        private Button _cancelButton;

        public event EventHandler<EventArgs> CancelPressed;
        public event EventHandler<EventArgs> ErrorConfirmed;

        public event EventHandler<EventArgs> Shown;
        public event EventHandler<EventArgs> Hidden;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Volatile because UnbindEventsAndTerminate sets it on the calling thread, while
        /// FormClosing reads it on the form's thread.
        /// </summary>
        private volatile bool isTerminating = false;

        public TransactionForm()
        {
            this.InitializeComponent();
            Manager.Initialize(this);
        }

        public void BindEvents(Terminal baxi)
        {
            baxi.TerminalReady += new System.EventHandler<System.EventArgs>(this.baxi_TerminalReady);
            baxi.DisplayUpdated += new System.EventHandler<DisplayEventArgs>(this.OnDisplayUpdated);
        }

        void OnDisplayUpdated(object sender, DisplayEventArgs e)
        {
            // Text that arrives before the window handle exists, that is before the first show, is
            // dropped. After that, each update runs on the form's thread and also brings the
            // window to the front.
            if (!IsHandleCreated)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.BringToFront();
                    this.Focus();
                    this._displayText.Text = e.Text;
                }));
            } else {
                this.BringToFront();
                this.Focus();
                this._displayText.Text = e.Text;
            }
        }

        void baxi_TerminalReady(object sender, EventArgs e)
        {
            // Every TerminalReady hides the window, whatever command was running.
            this.HideOnEvent();
        }

        /// <summary>
        /// Removes only the DisplayUpdated handler. isTerminating is set before Close so that
        /// FormClosing lets this one close go through.
        /// </summary>
        public void UnbindEventsAndTerminate(Terminal baxi)
        {
            baxi.DisplayUpdated -= new System.EventHandler<DisplayEventArgs>(this.OnDisplayUpdated);
            isTerminating = true;

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.Close();
                }));
            } else {
                this.Close();
            }
        }

        public void HideOnEvent()
        {
            // Hiding an already hidden window does nothing. Otherwise Hide ends the ShowDialog
            // running on the form's thread.
            if (!this.Visible)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.Hide();
                }));
            } else {
                this.Hide();
            }
        }

        void TransactionForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    HandleVisibleChange();
                }));
            } else {
                HandleVisibleChange();
            }
        }

        private void HandleVisibleChange()
        {
            // On show, Shown is raised and the label is then reset to Manager.Tr's text for
            // "Vänta", replacing text left from an earlier show. On hide, Hidden is raised.
            if (this.Visible)
            {
                if (Shown != null)
                {
                    Shown(this, new EventArgs());
                }
                this._displayText.Text = Manager.Tr("Vänta");
            }
            else
            {
                if (Hidden != null)
                {
                    Hidden(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Cancelling every close other than the one from UnbindEventsAndTerminate keeps the single
        /// instance alive for reuse. The title bar close does nothing, and the window otherwise
        /// leaves the screen only through Hide.
        /// </summary>
        void TransactionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !isTerminating;
        }

        void _cancelButton_Click(object sender, EventArgs e)
        {
            if (CancelPressed != null)
            {
                CancelPressed(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._displayText = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _displayText
            // 
            this._displayText.BackColor = System.Drawing.SystemColors.Info;
            this._displayText.Font = new System.Drawing.Font("Arial", 27.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._displayText.Location = new System.Drawing.Point(3, 9);
            this._displayText.Name = "_displayText";
            this._displayText.Size = new System.Drawing.Size(688, 302);
            this._displayText.TabIndex = 4;
            this._displayText.Text = "_displayText";
            this._displayText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _cancelButton
            // 
            this._cancelButton.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._cancelButton.Location = new System.Drawing.Point(493, 328);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(187, 55);
            this._cancelButton.TabIndex = 7;
            this._cancelButton.Text = "Avbryt";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // TransactionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 394);
            this.Controls.Add(this._displayText);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TransactionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Kortterminal";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TransactionForm_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.TransactionForm_VisibleChanged);
            this.ResumeLayout(false);
        }
    }
}
