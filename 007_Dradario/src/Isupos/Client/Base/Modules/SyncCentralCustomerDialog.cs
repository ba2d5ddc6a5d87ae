using Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// Progress window of a customer sync between the till and the central server; the job runs
    /// on a worker thread and the window closes itself when it is done.
    /// </summary>
    public class CentralCustomerSyncDialogBase : Form
    {
        protected readonly Label message = new Label { Dock = DockStyle.Top, Height = 40 };
        protected readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Top, Height = 24 };

        public CentralCustomerSyncDialogBase()
        {
            Text = Manager.Tr("Synkronisera kundposter med Apps");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            Width = 420;
            Height = 120;
            Controls.Add(progress);
            Controls.Add(message);
        }

        protected void ShowProgress(string text, int current, int total)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => ShowProgress(text, current, total)));
                return;
            }
            message.Text = text;
            progress.Maximum = Math.Max(total, 1);
            progress.Value = Math.Min(Math.Max(current, 0), progress.Maximum);
        }

        /// <summary>Shows the window modally while job runs, and closes it when job ends.</summary>
        protected void RunWhileShown(Action job)
        {
            Shown += (s, e) => new Thread(() =>
            {
                try
                {
                    job();
                }
                finally
                {
                    BeginInvoke(new MethodInvoker(Close));
                }
            }) { IsBackground = true }.Start();
            ShowDialog();
        }
    }

    /// <summary>Syncs the pending customer entries GetCustomerList found (more than 30).</summary>
    public class SyncCentralCustomerDialog : CentralCustomerSyncDialogBase
    {
        private List<CustomerListEntry> entries;
        private CentralCustomerConnector connector;
        private DateTime newSyncTime;

        public void PrepareSync(Dictionary<string, CustomerListEntry> customerList, CentralCustomerConnector connector, DateTime newSyncTime)
        {
            entries = customerList.Values.ToList();
            this.connector = connector;
            this.newSyncTime = newSyncTime;
        }

        public new DialogResult ShowDialog()
        {
            if (entries == null)
                return base.ShowDialog();
            Action job = () =>
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    ShowProgress(Manager.Tr("Uppdaterar kunder mellan Apps och Kassa"), i, entries.Count);
                    connector.Update(entries[i]);
                }
                // Like GetCustomerList: the sync time only advances once every entry is done.
                connector.LastSyncTime = newSyncTime;
            };
            RunWhileShown(job);
            return DialogResult;
        }
    }

    /// <summary>Runs the connector's full sync, then its delete pass, showing their progress.</summary>
    public class SyncAllCentralCustomerDialog : CentralCustomerSyncDialogBase
    {
        public CentralCustomerConnector CentralConnector { get; set; }

        public void ShowDialogAndStartTheJob()
        {
            EventHandler<ProgressEventArgs> onProgress = (s, e) => ShowProgress(e.Message, e.CurrentStep, e.TotalSteps);
            CentralConnector.ProgressUpdated += onProgress;
            try
            {
                RunWhileShown(() =>
                {
                    CentralConnector.SyncAllCustomers();
                    CentralConnector.DeleteCustomers();
                });
            }
            finally
            {
                CentralConnector.ProgressUpdated -= onProgress;
            }
        }
    }
}
