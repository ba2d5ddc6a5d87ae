using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Bribera.Translation;
using FenviFen.LicenseHandler;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// Shown at start when the till has no licence: the company's organisation number and the
    /// licence key it bought are entered and checked by ISULicense; only a valid key is kept.
    /// </summary>
    public class RegisterSystem : Form
    {
        private readonly TextBox orgNumber = new TextBox { Width = 260 };
        private readonly TextBox licenseKey = new TextBox { Width = 260 };
        private readonly Label result = new Label { AutoSize = true, ForeColor = Color.DarkRed };

        public RegisterSystem()
        {
            Text = Manager.Tr("Registrera kassan");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 200);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            var register = new Button { Text = Manager.Tr("Registrera"), AutoSize = true };
            register.Click += (s, e) => Register();
            orgNumber.Text = Cashier.GetSettingString("CompanyOrgNr");
            panel.Controls.Add(new Label { Text = Manager.Tr("Organisationsnummer"), AutoSize = true });
            panel.Controls.Add(orgNumber);
            panel.Controls.Add(new Label { Text = Manager.Tr("Licensnyckel"), AutoSize = true });
            panel.Controls.Add(licenseKey);
            panel.Controls.Add(register);
            panel.Controls.Add(result);
            Controls.Add(panel);
            AcceptButton = register;
        }

        private void Register()
        {
            ISULicense license = new ISULicense(licenseKey.Text.Trim(), orgNumber.Text.Trim());
            if (!license.ValidLicense)
            {
                result.Text = string.IsNullOrEmpty(license.ErrorMessage) ? Manager.Tr("Licensnyckeln är inte giltig.") : license.ErrorMessage;
                return;
            }
            Cashier.SetSetting("CompanyOrgNr", orgNumber.Text.Trim());
            Cashier.SetSetting("LicenseKey", license.LicenseKey);
            MessageBox.Show(Manager.Tr("Kassan är registrerad. Starta om programmet."), Text);
            Close();
        }
    }
}
