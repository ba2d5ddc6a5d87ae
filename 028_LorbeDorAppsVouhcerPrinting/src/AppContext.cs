/*
 * Runs the app as a tray icon whose context menu opens the main window, toggles automatic printing
 * or exits, so the process keeps running while no window is shown. The constructor builds the
 * menu, then the notify icon that uses it, then the first main form. Closing that form disposes it
 * and clears MainForm instead of ending the app, and a later open creates a fresh form around the
 * same icon. The toggle item drives VoucherPrinter directly when no form exists and hands off to
 * the form otherwise; its label is re-read from ApplicationSettings afterwards.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    internal class AppContext : ApplicationContext
    {
        private readonly NotifyIcon _notifyIcon;
        private readonly ContextMenuStrip contextMenu;
        private readonly ToolStripMenuItem menuItemOpen;
        private readonly ToolStripMenuItem menuItem1;
        private readonly ToolStripMenuItem menuItem2;
        private readonly ToolStripMenuItem menuItem3;

        public AppContext()
        {
            // Initialize Context Menu
            this.contextMenu = new ContextMenuStrip();
            this.menuItemOpen = new ToolStripMenuItem() { Text = "Öppna" };
            this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
            // menuItem1 must exist before SetMenuItemText runs, since that method writes its Text;
            // the first label comes from the saved AutomaticPrint value.
            this.menuItem1 = new ToolStripMenuItem();
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            this.SetMenuItemText();
            this.menuItem2 = new ToolStripMenuItem() { Text = "-" };
            this.menuItem3 = new ToolStripMenuItem() { Text = "E&xit" };
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);

            // The icon is created after contextMenu because it takes that menu object; the items
            // added below still appear on it because the same instance is shared.
            this._notifyIcon = this.InitiateNotifyIcon();

            this.contextMenu.Items.AddRange(new ToolStripItem[] {
                    this.menuItemOpen,
                    this.menuItem1,
                    this.menuItem2,
                    this.menuItem3});

            this.StartForm(_notifyIcon);
        }

        /// <summary>
        /// The base ApplicationContext ends the message loop when the main form closes; overriding
        /// it to only dispose the form keeps the tray icon and the app running.
        /// </summary>
        protected override void OnMainFormClosed(object sender, System.EventArgs e)
        {
            this.DisposeMainForm();
        }

        private void StartForm(NotifyIcon notifyIcon)
        {
            // Every form instance gets the same notify icon, so a recreated form works with the
            // tray icon the user already sees.
            this.MainForm = new MainForm(notifyIcon);
            this.MainForm.FormClosed += (o, e) => this.OnFormClosing(e);
        }

        private void DisposeMainForm()
        {
            if (this.MainForm != null)
            {
                this.MainForm.Dispose();
                // Clearing MainForm is what lets OpenMainForm tell that the form was disposed and
                // build a new one.
                this.MainForm = null;
            }
        }

        private NotifyIcon InitiateNotifyIcon()
        {
            Container components = new System.ComponentModel.Container();

            NotifyIcon i = new NotifyIcon(components)
            {
                Icon = new System.Drawing.Icon("FormIcon.ico"),
                ContextMenuStrip = this.contextMenu,
                Text = "LorbeDor Apps Order Voucher Printer",
                Visible = true
            };

            i.DoubleClick += notifyIcon_DoubleClick;
            return i;
        }

        private void OpenMainForm()
        {
            // After a close MainForm is null, so a fresh form is built before it is shown.
            if (this.MainForm == null)
            {
                this.StartForm(_notifyIcon);
            }

            if (!this.MainForm.Visible)
            {
                this.MainForm.Visible = true;
            }
        }

        private void menuItemOpen_Click(object Sender, System.EventArgs e)
        {
            this.OpenMainForm();
        }

        private void notifyIcon_DoubleClick(object Sender, System.EventArgs e)
        {
            this.OpenMainForm();
        }

        private void menuItem1_Click(object Sender, System.EventArgs e)
        {
            // If main form is not opened, toggle printer directly
            if (this.MainForm == null)
            {
                // With no form open, the printer's own run state decides the direction: Running
                // stops it, and any other state starts it.
                if (VoucherPrinter.Instance.CurrentRunState == VoucherPrinter.RunState.Running)
                    VoucherPrinter.Instance.Stop();
                else
                    VoucherPrinter.Instance.Start();
            }
            else
            {
                MainForm mainForm = this.MainForm as MainForm;

                if (mainForm != null)
                {
                    mainForm.ToggleAutomaticPrint();
                }
            }
            // Whichever branch ran, the label follows the AutomaticPrint setting, not the printer
            // run state.
            this.SetMenuItemText();
        }

        private void SetMenuItemText()
        {
            if (ApplicationSettings.Instance.AutomaticPrint)
            {
                menuItem1.Text = "&Stoppa automatisk utskrift";
            }
            else
            {
                menuItem1.Text = "&Starta automatisk utskrift";
            }
        }

        private void menuItem3_Click(object Sender, System.EventArgs e)
        {
            DialogResult result = MessageBox.Show(this.MainForm, "Vill du verkligen stänga av applikationen. Detta kommer att stoppa automatiska utskrifter!", "Varning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

            if (result == DialogResult.Yes)
            {
                // Only a Yes answer ends the message loop; No leaves the tray icon in place.
                this.ExitThreadCore();
            }
        }

        private void OnFormClosing(FormClosedEventArgs e)
        {
            // App should not close when close form is clicked.. Only the app should be hidden in status icons.
            if (e.CloseReason == CloseReason.WindowsShutDown) return;
            // Because of the shutdown check above, no modal box is raised while Windows is ending
            // the session.
            this.ShowAppIsStillActiveMessage();
        }

        private void ShowAppIsStillActiveMessage()
        {
            DialogResult result = MessageBox.Show(this.MainForm, "Applikationen fortsätter vara aktiv i statusfältet.", "Information", MessageBoxButtons.OK);
        }
    }
}
