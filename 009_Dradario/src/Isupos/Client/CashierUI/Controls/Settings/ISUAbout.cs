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
            panel2 = new Panel() { Name = "panel2", Dock = DockStyle.Fill, Padding = new Padding(20) };
            TableLayoutPanel table = new TableLayoutPanel() { Name = "table", Dock = DockStyle.Top, ColumnCount = 2, Height = 220 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            label27 = Value("label27");
            label27.Font = new Font(Font.FontFamily, 14F, FontStyle.Bold);
            versionNumber = Value("versionNumber");
            PosSerialNumberLabel = Value("PosSerialNumberLabel");
            labelControlBoxId = Value("labelControlBoxId");
            LicenseNumLabel = Value("LicenseNumLabel");
            LicenseValidToLabel = Value("LicenseValidToLabel");
            Row(table, "", label27);
            Row(table, "Version", versionNumber);
            Row(table, "Serienummer", PosSerialNumberLabel);
            Row(table, "Kontrollenhet", labelControlBoxId);
            Row(table, "Licensnummer", LicenseNumLabel);
            Row(table, "Licensen gäller till", LicenseValidToLabel);
            panel2.Controls.Add(table);
            Controls.Add(panel2);
            Name = "ISUAbout";
        }

        private static Label Value(string name)
        {
            return new Label() { Name = name, AutoSize = false, Width = 500, Height = 28 };
        }

        private static void Row(TableLayoutPanel table, string caption, Label value)
        {
            table.Controls.Add(new Label() { Text = caption == "" ? "" : Translation.Manager.Tr(caption), AutoSize = false, Width = 210, Height = 28 });
            table.Controls.Add(value);
        }

        public void LoadInformation()
        {
            label27.Text = "LorbeDor Kassa " + GitInfo.Tag;
            versionNumber.Text = GitInfo.Build + (string.IsNullOrEmpty(Cashier.BootstrapVersion) ? "" : " / " + Cashier.BootstrapVersion);
            PosSerialNumberLabel.Text = Cashier.GetSettingString("PosSerialNumber") ?? "";
            try
            {
                labelControlBoxId.Text = Cashier.GetControlBoxIdentity(Cashier.GetSettingString("CompanyOrgNr"));
            }
            catch (Exception ex)
            {
                labelControlBoxId.Text = ex.Message;
            }
            if (Cashier.LIC != null)
            {
                LicenseNumLabel.Text = Cashier.LIC.IsDemoLicense ? "DEMO" : Cashier.LIC.LicenseNumberString;
                LicenseValidToLabel.Text = Cashier.LIC.ValidTo.ToShortDateString();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode && Cashier.DS != null)
                LoadInformation();
        }
    }
}
