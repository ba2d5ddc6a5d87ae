using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// Shown on its own thread while the datastore migrates its data; closed from the migration's
    /// thread when it is done.
    /// </summary>
    public class DataMigrationDialog : Form
    {
        public DataMigrationDialog()
        {
            Text = Dradario.Bribera.Translation.Manager.Tr("Uppdaterar databasen");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ClientSize = new Size(360, 80);
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = Dradario.Bribera.Translation.Manager.Tr("Databasen uppdateras, vänta...")
            });
        }

        private bool done;

        /// <summary>The migration may be done before the dialog's thread has made its window; it then closes as soon as it has one.</summary>
        public void WeAreDoneHere()
        {
            lock (this)
            {
                done = true;
                if (IsHandleCreated)
                    BeginInvoke((MethodInvoker)Close);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            lock (this)
                if (done)
                    BeginInvoke((MethodInvoker)Close);
        }
    }
}
