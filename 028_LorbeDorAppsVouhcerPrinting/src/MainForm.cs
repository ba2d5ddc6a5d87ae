/*
 * Shows the shared order list in a grid, lets the user print an order by hand or switch automatic
 * printing on and off, and reacts to events published on the message bus. The constructor sets up
 * the grid, copies the saved settings into the check boxes, then subscribes handlers that show
 * tray balloons through Toast, reload the grid, or show and clear a connection error. The check
 * box handlers write the settings back and either start or stop VoucherPrinter, or publish
 * OrderInfoUpdated, which returns to UpdateOrderList through the bus. MainForm_Shown starts the
 * workers only when a username, a password and at least one printer name are set; otherwise it
 * opens SettingsForm.
 */
namespace LorbeDor.Apps.Vouhcer.Printing
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    public partial class MainForm : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Tray icon passed in by the caller; Toast only sets its balloon properties and shows the
        /// balloon.
        /// </summary>
        private NotifyIcon notifyIcon;

        public MainForm(NotifyIcon notifyIcon)
        {
            this.notifyIcon = notifyIcon;
            InitializeComponent();
            
            // Columns are defined in the designer and bound through DataPropertyName; without
            // this, setting DataSource would also add a column for every public property of Order.
            orderGridView.AutoGenerateColumns = false;
            // Selection colours match the normal colours, so a selected row looks the same as any
            // other row.
            orderGridView.DefaultCellStyle.SelectionBackColor = orderGridView.DefaultCellStyle.BackColor;
            orderGridView.DefaultCellStyle.SelectionForeColor = orderGridView.DefaultCellStyle.ForeColor;

            orderGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            orderGridView.AllowUserToResizeRows = false;
            orderGridView.RowTemplate.Height = 70;

            // Setting Checked here raises the CheckedChanged handlers, but each one first compares
            // with the setting it was just given, so nothing is saved, started or stopped.
            chkAutomaticPrint.Checked = ApplicationSettings.Instance.AutomaticPrint;
            chkShowPrinted.Checked = ApplicationSettings.Instance.ShowPrintedOrders;
            chkManagePayedOnly.Checked = ApplicationSettings.Instance.ManageOnlyPaidOrders;
            // Clears the designer's placeholder text.
            errorLabel.Text = "";

            MessageBus.Instance.Subscribe(new Subscriber
            {
                MessageType = typeof(InfoMessage),
                Action = o =>
                {
                    var message = (InfoMessage)o;
                    this.Toast(ToolTipIcon.Info, message.Title, message.Text);
                }
            });
            MessageBus.Instance.Subscribe(new Subscriber
            {
                MessageType = typeof(ErrorMessage),
                Action = o =>
                {
                    var message = (ErrorMessage)o;
                    this.Toast(ToolTipIcon.Error, message.Title, message.Text);
                }
            });
            MessageBus.Instance.Subscribe(new Subscriber
            {
                MessageType = typeof(NewAppsOrder),
                Action = o =>
                {
                    var message = (NewAppsOrder)o;
                    
                    // A blank name gives an empty suffix, so the text reads "Ny Apps order har
                    // kommit." with no customer part.
                    var customer = string.IsNullOrWhiteSpace(message.CustomerName) ? "" : " från " + message.CustomerName;
                    this.Toast(ToolTipIcon.Info, string.Format("Ny Apps Order #{0}", message.OrderNumber), string.Format("Ny Apps order har kommit{0}.\nOrdernummer: {1}", customer, message.OrderNumber));
                }
            });
            MessageBus.Instance.Subscribe(new Subscriber
            {
                MessageType = typeof(OrderInfoUpdated),
                Action = o =>
                {
                    // Refreshes are skipped while the window is minimized; MainForm_Resize reloads
                    // the list when the window is restored.
                    if (this.WindowState == FormWindowState.Minimized) return;
                    
                    if (this.orderGridView.InvokeRequired)
                    {
                        // Invoke runs the reload on the grid's UI thread and waits for it to
                        // finish.
                        this.orderGridView.Invoke(new MethodInvoker(() => { this.UpdateOrderList(); }));
                    }
                    else
                    {
                        this.UpdateOrderList();
                    }
                }
            });
            MessageBus.Instance.Subscribe(new Subscriber
            {
                MessageType = typeof(DataLoaderStartedMessage),
                Action = o =>
                {
                    if (orderGridView.InvokeRequired)
                    {
                        orderGridView.Invoke(new MethodInvoker(() => { this.errorLabel.Text = ""; }));
                    }
                    else
                    {
                        this.errorLabel.Text = "";
                    }
                }
            });
            // With no format arguments, string.Format returns the text unchanged.
            string errorText = string.Format("Ingen kontakt med LorbeDor Apps!");
            MessageBus.Instance.Subscribe(new Subscriber
            {
                MessageType = typeof(DataLoaderStoppedMessage),
                Action = o =>
                {
                    if (orderGridView.InvokeRequired)
                    {
                        // Besides showing the error, a minimized window is restored so the user
                        // sees it.
                        orderGridView.Invoke(new MethodInvoker(() => 
                        { 
                            errorLabel.Text = errorText;
                            if (this.WindowState == FormWindowState.Minimized)
                            {
                                this.WindowState = FormWindowState.Normal;
                            }
        }));
                    }
                    else
                    {
                        errorLabel.Text = errorText;
                        if (this.WindowState == FormWindowState.Minimized)
                        {
                            this.WindowState = FormWindowState.Normal;
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Guards the read and update of lastToast, because Toast can be called from bus handlers.
        /// </summary>
        private readonly object ThatLocker = new object();
        private DateTime lastToast = DateTime.MinValue;
        private void Toast(ToolTipIcon icon, string title, string text)
        {
            // Info balloons appear only when NotifyWhenMinimized is set and the window is
            // minimized; any other icon, such as Error, always gets through.
            if ((ApplicationSettings.Instance.NotifyWhenMinimized && this.WindowState == FormWindowState.Minimized) || icon != ToolTipIcon.Info)
            {
                lock (ThatLocker)
                {
                    // Info balloons are throttled to one per 5 seconds: after a balloon at
                    // 12:00:00, an Info at 12:00:03 is dropped and one at 12:00:06 is shown. Other
                    // icons skip the throttle but still reset the timer.
                    if (this.lastToast.AddSeconds(5) < DateTime.Now || icon != ToolTipIcon.Info)
                    {
                        this.notifyIcon.BalloonTipIcon = icon;
                        this.notifyIcon.BalloonTipText = text;
                        this.notifyIcon.BalloonTipTitle = title;
                        this.notifyIcon.ShowBalloonTip(1000);
                        this.lastToast = DateTime.Now;
                    }
                }
            }
        }

        /// <summary>
        /// A minimized window is hidden from the taskbar. Restoring it reloads the list, because
        /// OrderInfoUpdated was ignored while it was minimized.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                this.ShowInTaskbar = false;
            }
            else
            {
                this.ShowInTaskbar = true;
                this.UpdateOrderList();
            }
        }
        private void UpdateOrderList()
        {
            // Replacing DataSource resets the scroll position, so the first visible row is saved
            // here and restored below.
            var displayedRow = this.orderGridView.FirstDisplayedScrollingRowIndex;

            ICollection<Order> filteredOrders;
            if (ApplicationSettings.Instance.ShowPrintedOrders)
            {
                // ToList takes a snapshot, giving the grid a fixed ICollection whose Count is used
                // below.
                filteredOrders = Database.Instance.AllOrders.GetFilteredOrders().ToList();
            }
            else
            {
                filteredOrders = Database.Instance.NonPrintedOrders.GetFilteredOrders().ToList();
            }

            this.orderGridView.DataSource = filteredOrders;

            // Row 0 and -1 (no rows) need no restoring, and a position past the new list is
            // dropped. Example: row 40 was shown and the list now has 30 rows, so the grid stays
            // at the top.
            if (displayedRow > 0 && displayedRow < filteredOrders.Count)
            {
                this.orderGridView.FirstDisplayedScrollingRowIndex = displayedRow;
            }
        }

        private void chkAutomaticPrint_CheckedChanged(object sender, EventArgs e)
        {
            // When nothing has changed, this check avoids a save and a start/stop. Setting Checked
            // from ToggleAutomaticPrint also reaches this handler, and that is what saves the new
            // value.
            if (ApplicationSettings.Instance.AutomaticPrint != this.chkAutomaticPrint.Checked)
            {
                ApplicationSettings.Instance.AutomaticPrint = this.chkAutomaticPrint.Checked;
                ApplicationSettings.Instance.Save();

                if (this.chkAutomaticPrint.Checked)
                {
                    VoucherPrinter.Instance.Start();
                }
                else
                {
                    VoucherPrinter.Instance.Stop();
                }
            }
        }

        /// <summary>
        /// Chooses by the printer's actual run state, not by the check box. BeginInvoke posts the
        /// check box change to the UI thread without waiting for it.
        /// </summary>
        public void ToggleAutomaticPrint()
        {
            if (VoucherPrinter.Instance.CurrentRunState == VoucherPrinter.RunState.Running)
            {
                VoucherPrinter.Instance.Stop();

                if (chkAutomaticPrint.InvokeRequired)
                {
                    this.chkAutomaticPrint.BeginInvoke(new MethodInvoker(() =>
                    {
                        this.chkAutomaticPrint.Checked = false;
                    }));
                }
                else
                {
                    this.chkAutomaticPrint.Checked = false;
                }
            }
            else
            {
                VoucherPrinter.Instance.Start();
                if (chkAutomaticPrint.InvokeRequired)
                {
                    this.chkAutomaticPrint.BeginInvoke(new MethodInvoker(() =>
                    {
                        this.chkAutomaticPrint.Checked = true;
                    }));
                }
                else
                {
                    this.chkAutomaticPrint.Checked = true;
                }
            }
        }

        private void chkShowPrinted_CheckedChanged(object sender, EventArgs e)
        {
            if (ApplicationSettings.Instance.ShowPrintedOrders != this.chkShowPrinted.Checked)
            {
                ApplicationSettings.Instance.ShowPrintedOrders = this.chkShowPrinted.Checked;
                ApplicationSettings.Instance.Save();

                // Sends the refresh through the bus, so the OrderInfoUpdated handler reloads the
                // grid unless the window is minimized.
                MessageBus.Instance.Notify(new OrderInfoUpdated());
            }
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Copies the check box state into the settings without saving them.
            ApplicationSettings.Instance.AutomaticPrint = this.chkAutomaticPrint.Checked;

            // All returns true for an empty PrinterNames list, so having no printers also opens
            // the settings dialog.
            if (string.IsNullOrWhiteSpace(ApplicationSettings.Instance.Apps.Username) || string.IsNullOrWhiteSpace(ApplicationSettings.Instance.Apps.Password) || ApplicationSettings.Instance.PrinterNames.All(x => string.IsNullOrEmpty(x)))
            {
                var form = new SettingsForm();
                form.ShowDialog();
            }
            else
            {
                // If a worker fails to start, the error is logged as fatal and the start-minimized
                // step is skipped, so the window stays visible.
                try
                {
                    var voucherPrinter = VoucherPrinter.Instance;
                    if (ApplicationSettings.Instance.AutomaticPrint)
                    {
                        voucherPrinter.Start();
                    }
                    DataLoader.Instance.Start();
                }
                catch (Exception ex)
                {
                    log.Fatal("Unable to start workers", ex);
                    return;
                }
                if (ApplicationSettings.Instance.StartMinimized && this.WindowState != FormWindowState.Minimized)
                {
                    this.WindowState = FormWindowState.Minimized;
                }
            }
        }

        private void orderGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 5 is the ManualPrint button column, the sixth in the designer's column list;
            // RowIndex -1 is the header row.
            if (e.ColumnIndex == 5 && e.RowIndex >= 0)
            {
                try
                {
                    // DataBoundItem is the Order from the list bound in UpdateOrderList; the bus
                    // message is handled by its subscriber, and this form does no printing itself.
                    MessageBus.Instance.Notify(new ManualPrintMessage { Order = (Order)this.orderGridView.Rows[e.RowIndex].DataBoundItem });
                }
                catch (Exception ex)
                {
                    log.Error("Unable to manually print order", ex);
                }
            }
        }

        private void settingsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opened as a modal dialog; the grid is not reloaded when it closes.
            var form = new SettingsForm();
            form.ShowDialog();
        }

        /// <summary>
        /// Connected in the designer to chkManagePayedOnly even though the handler's name differs.
        /// </summary>
        private void chkShowPayedOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (ApplicationSettings.Instance.ManageOnlyPaidOrders != chkManagePayedOnly.Checked)
            {
                ApplicationSettings.Instance.ManageOnlyPaidOrders = chkManagePayedOnly.Checked;
                ApplicationSettings.Instance.Save();

                MessageBus.Instance.Notify(new OrderInfoUpdated());
            }
        }
    }
}
