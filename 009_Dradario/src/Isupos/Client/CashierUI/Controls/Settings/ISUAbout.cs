/*
 * Builds a fixed two-column panel of caption labels and value labels, and fills the value labels
 * from the running till when the control loads. The constructor creates the value labels first and
 * then places each one with Row, which adds a translated caption beside it. LoadInformation writes
 * only the value labels' text, so calling it again refreshes them.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The about tab: the program version and the till's identity (serial number, control unit,
    /// licence number and validity). The value labels are not translated (Translation.Manager
    /// skips them by name).
    /// </summary>
    public class ISUAbout : UserControl
    {
        internal Panel panel2;
        internal Label label27;
        internal Label versionNumber;
        internal Label PosSerialNumberLabel;
        internal Label labelControlBoxId;
        internal Label LicenseNumLabel;
        internal Label LicenseValidToLabel;

        public ISUAbout()
        {
            panel2 = new Panel() { Name = "panel2", Dock = DockStyle.Fill };
            label27 = Value("label27");
            label27.Font = new Font(Font.FontFamily, 14F, FontStyle.Bold);
            versionNumber = Value("versionNumber");
            PosSerialNumberLabel = Value("PosSerialNumberLabel");
            labelControlBoxId = Value("labelControlBoxId");
            LicenseNumLabel = Value("LicenseNumLabel");
            LicenseValidToLabel = Value("LicenseValidToLabel");
            // The value labels sit directly in panel2: Translation.Manager recognises them by
            // that path and leaves their text alone.
            int y = 20;
            // The heading row has no caption. With y starting at 20 and each Row adding 34, the
            // six rows sit at y 20, 54, 88, 122, 156 and 190.
            Row("", label27, ref y);
            Row("Version", versionNumber, ref y);
            Row("Serienummer", PosSerialNumberLabel, ref y);
            Row("Kontrollenhet", labelControlBoxId, ref y);
            Row("Licensnummer", LicenseNumLabel, ref y);
            Row("Licensen gäller till", LicenseValidToLabel, ref y);
            Controls.Add(panel2);
            Name = "ISUAbout";
        }

        private static Label Value(string name)
        {
            return new Label() { Name = name, AutoSize = false, Width = 500, Height = 28 };
        }

        private void Row(string caption, Label value, ref int y)
        {
            // An empty caption is never passed to Tr, so the heading row's caption stays blank.
            // The caption spans x 20 to 230 and the value starts at 240, which leaves a 10-pixel
            // gap.
            panel2.Controls.Add(new Label() { Text = caption == "" ? "" : Translation.Manager.Tr(caption), AutoSize = false, Location = new Point(20, y), Size = new Size(210, 28) });
            value.Location = new Point(240, y);
            panel2.Controls.Add(value);
            y += 34;
        }

        public void LoadInformation()
        {
            label27.Text = "LorbeDor Kassa " + GitInfo.Tag;
            // The bootstrap version is appended only when one is set: a build of 512 with
            // bootstrap 3.1 shows "512 / 3.1", and with no bootstrap version it shows just "512".
            versionNumber.Text = GitInfo.Build + (string.IsNullOrEmpty(Cashier.BootstrapVersion) ? "" : " / " + Cashier.BootstrapVersion);
            // A missing serial number setting shows as an empty label instead of null.
            PosSerialNumberLabel.Text = Cashier.GetSettingString("PosSerialNumber") ?? "";
            try
            {
                labelControlBoxId.Text = Cashier.GetControlBoxIdentity(Cashier.GetSettingString("CompanyOrgNr"));
            }
            catch (Exception ex)
            {
                // A failure to get the identity puts the exception message in its place, so the
                // licence rows below are still filled.
                labelControlBoxId.Text = ex.Message;
            }
            // With no Cashier.LIC, the two licence labels keep the text they already had, which is
            // empty on the first load.
            if (Cashier.LIC != null)
            {
                LicenseNumLabel.Text = Cashier.LIC.IsDemoLicense ? "DEMO" : Cashier.LIC.LicenseNumberString;
                LicenseValidToLabel.Text = Cashier.LIC.ValidTo.ToShortDateString();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped in the designer and when Cashier.DS is null. In that case the values stay
            // empty until LoadInformation is called.
            if (!DesignMode && Cashier.DS != null)
                LoadInformation();
        }
    }
}
