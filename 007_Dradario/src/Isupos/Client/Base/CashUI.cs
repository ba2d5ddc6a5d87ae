/*
 * Base Windows Forms window for the cash client. It raises login and current-user events to
 * subscribers, and wraps message boxes, a please-wait dialog and minimizing so they can be called
 * from any thread. Each UI method checks InvokeRequired and, when called off the UI thread, queues
 * the same work with BeginInvoke and returns at once. The please-wait dialog lives in one field:
 * PleaseWait creates it, PleaseChangeMessage changes its text, and PleaseDontWait closes and
 * clears it. Virtual members give default answers that subclasses can override, and showing the
 * form calls AutoStart on the order cache.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.UiManager.Gui;

namespace Dradario.Isupos.Client.Base
{
    public class CashUI : ISUGuiForm
    {

        /// <summary>
        /// Shared by PleaseWait, PleaseChangeMessage and PleaseDontWait; null until PleaseWait runs
        /// and again after PleaseDontWait.
        /// </summary>
        private Modules.PleaseWaitDialog pleaseWait;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public event EventHandler<LoginEventArgs> DoLogin;
        public event EventHandler<GetCurrentUserArgs> GetCurrentUser;
        public static Action<Bitmap> UppdateMirrorBitmap { get; set; }
        public static Action StopMirroring { get; set; }

        #region Events
        public virtual void OnDoLogin(LoginEventArgs e)
        {
            // The delegate is copied to a local before the null check, so a subscriber removed on
            // another thread between the check and the call cannot leave a null to invoke.
            EventHandler<LoginEventArgs> handler = DoLogin;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnGetCurrentUser(GetCurrentUserArgs e)
        {
            EventHandler<GetCurrentUserArgs> handler = GetCurrentUser;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        public CashUI()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region ISUForm implementation

        public virtual void ReApplyTheme()
        {
            base.InitializeISUGui();
        }

        /// <summary>
        /// Override to have the system register a new System in a special way.
        /// </summary>
        public virtual Form RegisterForm()
        {
            return new RegisterSystem();
        }
        public void AlertThem(string msg, string title, MessageIcon icon = MessageIcon.None, bool modal = false)
        {
            // The box is never on top; with modal true it is shown with ShowDialog, so a call made
            // on the UI thread blocks until the user closes it.
            NonClosingMessage(msg, title, false, icon, modal);
        }
        public void AlertThemNice()
        {
        }

        public void GiveThemGoodNews(string msg, string title, MessageIcon icon = MessageIcon.None)
        {
            // Goes through AutoCloseMessage, whose box is not set to NoAutoHide, unlike the one
            // from NonClosingMessage.
            AutoCloseMessage(msg, title, icon);
        }

        public void PleaseWait(string text)
        {
            if (this.InvokeRequired)
            {
                // Off the UI thread the dialog is created inside the queued delegate, so it
                // belongs to the UI thread; the caller returns before the dialog exists.
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    pleaseWait = new PleaseWaitDialog();
                    pleaseWait.Information.Text = text;
                    pleaseWait.Show();
                    // DoEvents lets the new dialog paint before the caller goes on with long work
                    // on the UI thread.
                    Application.DoEvents();
                }));
                return;
            }
            pleaseWait = new PleaseWaitDialog();
            pleaseWait.Information.Text = text;
            pleaseWait.Show();
            Application.DoEvents();
        }

        public void PleaseChangeMessage(string text)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    // If no dialog is open, for example before PleaseWait or after PleaseDontWait,
                    // the new text is dropped.
                    if (pleaseWait != null)
                    {
                        pleaseWait.Information.Text = text;
                        Application.DoEvents();
                    }
                }));
                return;
            }
            if (pleaseWait != null)
            {
                pleaseWait.Information.Text = text;
                Application.DoEvents();
            }
        }

        public void PleaseDontWait()
        {
            if (this.InvokeRequired)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke((MethodInvoker)(() =>
                    {
                        // The null-conditional close makes repeated calls harmless, and clearing
                        // the field makes later PleaseChangeMessage calls do nothing.
                        pleaseWait?.Close();
                        pleaseWait = null;
                    }));
                    return;
                }
                pleaseWait?.Close();
                pleaseWait = null;
                return;
            }
            pleaseWait?.Close();
            pleaseWait = null;

        }

        public void PleaseHide()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    this.WindowState = FormWindowState.Minimized;
                }));
                return;
            }

            this.WindowState = FormWindowState.Minimized;
        }

        public void AutoCloseMessage(string text, string caption, MessageIcon icon = MessageIcon.None)
        {
            FocusedAutoCloseMessageBox autoClose = new FocusedAutoCloseMessageBox();

            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    autoClose.Information.Text = text;
                    autoClose.Text = caption;
                    autoClose.Show();
                }));
                return;
            }

            autoClose.Information.Text = text;
            autoClose.Text = caption;
            autoClose.Show();
        }

        public void NonClosingMessage(string text, string caption, bool onTop = false, MessageIcon icon = MessageIcon.None, bool modal = false)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    showNonClosingMessage(text, caption, onTop, icon, modal);
                }));
                return;
            }
            showNonClosingMessage(text, caption, onTop, icon, modal);
        }

        /// <summary>
        /// Runs only on the UI thread. NoAutoHide keeps the box open until the user closes it, and
        /// in modal mode ShowDialog blocks until then.
        /// </summary>
        private void showNonClosingMessage(string text, string caption, bool onTop, MessageIcon icon, bool modal)
        {
            FocusedAutoCloseMessageBox autoCloseOwn = new Modules.FocusedAutoCloseMessageBox();

            autoCloseOwn.NoAutoHide = true;
            autoCloseOwn.Information.Text = text;
            autoCloseOwn.Text = caption;
            autoCloseOwn.MessageIcon = icon;

            if (modal == true)
                autoCloseOwn.ShowDialog();
            else
                autoCloseOwn.Show();

            // va får bort font-sjukan (teckensnittsstort)
            Application.DoEvents();
        }



        public void ShowDialogWithResult(Form dialog)
        {   
            // A null dialog is ignored without error.
            if (dialog == null)
            {
                return;
            }

            // Off the UI thread the dialog is only queued, so the caller returns before it closes
            // and cannot read its DialogResult yet. On the UI thread ShowDialog blocks, and the
            // result is on dialog.DialogResult afterwards.
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                            {
                                dialog.ShowDialog(this);
                            }
                        )
                );
                return;
            }
            
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Wired to the Shown event in InitializeComponent, so it runs when the form is first
        /// displayed.
        /// </summary>
        private void CashUI_Shown(object sender, EventArgs e)
        {
            Modules.ServeItFileCache.ServeItOrderCache.AutoStart();
        }



        /// <summary>
        /// Empty hook that subclasses can override.
        /// </summary>
        public virtual void PostInitializer()
        {
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only when disposing is true, that is, on an explicit Dispose
            // and not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CashUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "CashUI";
            this.Text = "CashUI";
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.CashUI_Shown);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The default answers Yes without showing anything; subclasses override it to ask the
        /// user.
        /// </summary>
        public virtual System.Windows.Forms.DialogResult ShowDiscardReceiptDialog()
        {
            return System.Windows.Forms.DialogResult.Yes;
        }
        /// <summary>
        /// The default returns 0 without showing a dialog.
        /// </summary>
        public virtual int ShowChooseReceiptPrinterDialog()
        {
            return 0;
        }

    }
}
