/*
 * Obtains a licence key by posting the organisation number, company name, account name, password
 * and cashier number as JSON to api/register under the CentralServiceUrl setting. The returned key
 * is then checked with ISULicense for that same organisation number. Register performs the whole
 * exchange and returns either the licence or null with a reason the user can read.
 * btnRegister_Click calls it and writes the settings and Cashier.LIC only when a licence comes
 * back. The constructor prefills the organisation number and company name from the settings.
 */
using System;
using System.Drawing;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
using Dradario.Isupos.UiManager.Gui;
using FenviFen.LicenseHandler;
using Newtonsoft.Json;
using Translation = Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The registration form StartUI runs instead of the till when there is no valid licence key
    /// (CashUI.RegisterForm). The till is registered with the vendor: the company's organisation
    /// number and the vendor account are sent to the vendor's registration service (the web API at
    /// setting CentralServiceUrl, "api/register"). Only a licence key the service answers with,
    /// and that ISULicense accepts for the same organisation number, is stored; everything else is
    /// shown as a refusal. The form makes no key itself.
    /// </summary>
    public class RegisterSystem : ISUGuiForm
    {
        public TextBox OrgNumber;
        public TextBox CompanyName;
        public TextBox Username;
        public TextBox Password;
        public Button btnRegister;
        public Button btnCancel;
        public Label Status;

        public RegisterSystem()
        {
            InitializeComponent();
            InitializeISUGui();
            // A missing setting leaves the box empty instead of null.
            OrgNumber.Text = Cashier.GetSettingString("CompanyOrgNr") ?? "";
            CompanyName.Text = Cashier.GetSettingString("CompanyName") ?? "";
        }

        /// <summary>
        /// The reply of the registration service: the licence key, or a message telling why not.
        /// </summary>
        private class RegistrationReply
        {
            public string LicenseKey { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Sends the registration and returns the licence the service gave, or null with the
        /// reason in <paramref name="message"/>.
        /// </summary>
        public ISULicense Register(out string message)
        {
            // A blank organisation number stops here, before any request is sent.
            string orgNr = OrgNumber.Text.Trim();
            if (orgNr == "")
            {
                message = Translation.Manager.Tr("Ange organisationsnummer");
                return null;
            }

            string baseUrl = Cashier.GetSettingString("CentralServiceUrl") ?? "";
            if (baseUrl.Trim() == "")
            {
                message = Translation.Manager.Tr("Ingen registreringstjänst är angiven");
                return null;
            }
            // Trailing slashes are dropped first, so a base with or without one gives a single
            // slash before api/register.
            string url = baseUrl.TrimEnd('/') + "/api/register";

            // The password is sent untrimmed, unlike the other fields, and a missing CashierNumber
            // setting goes as JSON null.
            string body = JsonConvert.SerializeObject(new
            {
                CompanyOrgNr = orgNr,
                CompanyName = CompanyName.Text.Trim(),
                Username = Username.Text.Trim(),
                Password = Password.Text,
                CashierNumber = Cashier.GetSettingString("CashierNumber")
            });

            RegistrationReply reply;
            bool accepted;
            try
            {
                using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) })
                {
                    // .Result blocks until the reply arrives, and failures come wrapped in an
                    // AggregateException, which is why the catch below reports the inner
                    // exception's message.
                    HttpResponseMessage response = client.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json")).Result;
                    string text = response.Content.ReadAsStringAsync().Result;
                    // The body is read even on an error status, so the service's own message can
                    // be shown.
                    accepted = response.IsSuccessStatusCode;
                    try
                    {
                        // An empty or "null" body deserialises to null, so an empty reply stands
                        // in and the checks below need no null test.
                        reply = JsonConvert.DeserializeObject<RegistrationReply>(text) ?? new RegistrationReply();
                    }
                    catch (JsonException)
                    {
                        // A body that is not JSON is kept whole as the message.
                        reply = new RegistrationReply() { Message = text };
                    }
                    // When the service gives no message, the refusal shows the status instead,
                    // such as 503 Service Unavailable.
                    if (!accepted && string.IsNullOrWhiteSpace(reply.Message))
                        reply.Message = ((int)response.StatusCode) + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                message = Translation.Manager.Tr("Kan inte ansluta till registreringstjänsten") + ": " + (ex.InnerException ?? ex).Message;
                return null;
            }

            // A success status that carries no key is still treated as a refusal.
            if (!accepted || string.IsNullOrWhiteSpace(reply.LicenseKey))
            {
                message = Translation.Manager.Tr("Registreringen nekades") + ": " + (reply.Message ?? "");
                return null;
            }

            // The key must pass the same check as at start, for this organisation number.
            ISULicense license = new ISULicense(reply.LicenseKey, orgNr);
            if (!license.ValidLicense)
            {
                message = Translation.Manager.Tr("Registreringen nekades") + ": " + license.ErrorMessage;
                return null;
            }

            message = "";
            return license;
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            Status.Text = Translation.Manager.Tr("Registrerar...");
            // Lets the status text paint before Register blocks this thread on the request.
            Application.DoEvents();

            string message;
            ISULicense license = Register(out message);
            if (license == null)
            {
                Status.Text = message;
                return;
            }

            // Settings change only after a valid licence, and an empty company name box keeps the
            // stored name.
            Cashier.SetSetting("CompanyOrgNr", OrgNumber.Text.Trim());
            if (CompanyName.Text.Trim() != "")
                Cashier.SetSetting("CompanyName", CompanyName.Text.Trim());
            Cashier.SetSetting("LicenseKey", license.LicenseKey);
            // The licence is also set in memory, although the user is told to restart.
            Cashier.LIC = license;
            Status.Text = Translation.Manager.Tr("Kassan är registrerad. Starta om programmet.");
            MessageBox.Show(this, Status.Text, Text);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Rows are 35 px apart starting at y = 20, so the buttons land at y = 160, the status
        /// label at 215, and the client area is 460 × 290.
        /// </summary>
        private void InitializeComponent()
        {
            OrgNumber = new TextBox();
            CompanyName = new TextBox();
            Username = new TextBox();
            Password = new TextBox() { UseSystemPasswordChar = true };
            btnRegister = new Button();
            btnCancel = new Button();
            Status = new Label();

            SuspendLayout();
            int y = 20;
            foreach (var row in new[] {
                Tuple.Create("Organisationsnummer", OrgNumber), Tuple.Create("Företagsnamn", CompanyName),
                Tuple.Create("Användarnamn", Username), Tuple.Create("Lösenord", Password) })
            {
                Controls.Add(new Label() { Text = Translation.Manager.Tr(row.Item1), Location = new Point(20, y + 3), Size = new Size(150, 20) });
                row.Item2.Location = new Point(180, y);
                row.Item2.Size = new Size(260, 23);
                row.Item2.Name = row.Item1;
                Controls.Add(row.Item2);
                y += 35;
            }
            btnRegister.Text = Translation.Manager.Tr("Registrera");
            btnRegister.Name = "btnRegister";
            btnRegister.Location = new Point(180, y);
            btnRegister.Size = new Size(125, 40);
            btnRegister.Click += btnRegister_Click;
            btnCancel.Text = Translation.Manager.Tr("Avbryt");
            btnCancel.Name = "btnCancel";
            btnCancel.Location = new Point(315, y);
            btnCancel.Size = new Size(125, 40);
            btnCancel.Click += btnCancel_Click;
            Status.Name = "Status";
            Status.Location = new Point(20, y + 55);
            Status.Size = new Size(420, 60);
            Controls.Add(btnRegister);
            Controls.Add(btnCancel);
            Controls.Add(Status);

            ClientSize = new Size(460, y + 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "RegisterSystem";
            Text = Translation.Manager.Tr("Registrera kassan");
            ResumeLayout(false);
        }
    }
}
