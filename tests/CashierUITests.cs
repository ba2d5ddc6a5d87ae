using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.CashierUI.Controls;
using FenviFen.LicenseHandler;
using StandIns;
using Xunit;
using CashierWindow = Dradario.Isupos.Client.CashierUI.CashUI;

namespace Tests
{
    /// <summary>
    /// The cashier's window (part 009) behind the start gates: a datastore with two articles and
    /// an administrator, the window made and PostInitializer run as StartUI does, then the sale
    /// view, the settings tabs and the registration form, under Xvfb.
    /// </summary>
    [Collection("CashierUI")]
    public class CashierUITests : IDisposable
    {
        private readonly string _dir;
        private readonly CashierWindow _window;

        public CashierUITests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "p009_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            Cashier.CommonAppDataPath = _dir;
            Cashier.DS = new Dradario.Isupos.Client.EsentDatastore.Datastore(_dir);
            Cashier.ConnectToDatabase();
            // No valid key: the demo licence (the registration form is what StartUI would show).
            // The settings StartUI presets behind its gates, and the VAT rates and accounts.
            foreach (string preset in new[] { "PresetSettings", "PresetAccountSettings" })
                typeof(Main).GetMethod(preset, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            Cashier.SetVatAndAccounts();
            Cashier.LIC = new ISULicense("", "5560000000");
            Cashier.SetSetting("CashierNumber", "1");
            Cashier.SetSetting("CompanyOrgNr", "5560000000");
            Cashier.SetSetting("CentralServiceActive", false);

            foreach (var a in new[] { Tuple.Create("1001", "Kaffe", 25m), Tuple.Create("1002", "Bulle", 15m) })
            {
                ArticleEntry article = Cashier.DS.ArticleDatastore.NewArticle();
                article.ArticleNumber = a.Item1;
                article.Name = a.Item2;
                article.NetPrice = a.Item3;
                article.Active = true;
                Cashier.DS.ArticleDatastore.Store(article);
            }
            UserEntry admin = Cashier.DS.UserDatastore.NewUserEntry();
            admin.Username = "admin";
            admin.Password = "1234";
            admin.IsActive = true;
            admin.AccessRight = UserAccessRightsEnum.Administrator;
            Cashier.DS.UserDatastore.Store(admin);

            _window = new CashierWindow();
            _window.PostInitializer();
            _window.Show();
            Application.DoEvents();
            Assert.True(_window.Login("admin", "1234"));
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public void Dispose()
        {
            _window.Close();
            _window.Dispose();
            Cashier.DisconnectFromDatabase();
        }

        [Fact]
        public void SaleView_TypedArticleNumber_ShowsRowAndTotal()
        {
            ISUSalesViewControl sale = _window.ShowSalesView();
            Application.DoEvents();

            Find<TextBox>(sale, "DataLine").Text = "1001";
            Find<Button>(sale, "btnEnter").PerformClick();
            Application.DoEvents();

            DataGridView rows = Find<DataGridView>(sale, "ReceiptArticleListGrid");
            Assert.Equal(1, rows.Rows.Count);
            Assert.Equal(25m, Cashier.GetCurrentReceipt().TotalNetPrice);
            Assert.Contains(25m.ToString("C"), Find<Label>(sale, "lblTotal").Text);

            // The sale view as the X server shows it.
            _window.Refresh();
            Application.DoEvents();
            using (Bitmap shot = new Bitmap(_window.Width, _window.Height))
            {
                using (Graphics g = Graphics.FromImage(shot))
                    g.CopyFromScreen(_window.Location, Point.Empty, shot.Size);
                shot.Save("/tmp/p009_saleview.png", ImageFormat.Png);
            }
        }

        [Fact]
        public void SettingsView_OpensEachTab()
        {
            ISUSettingsViewControl settings = _window.ShowSettingsView();
            TabControl tabs = Find<TabControl>(settings, "tabPane");
            // A demo licence hides the integrations and central tabs.
            Assert.DoesNotContain(tabs.TabPages.Cast<TabPage>(), t => t.Name == "tabIntegrations" || t.Name == "tabCentral");
            foreach (TabPage tab in tabs.TabPages.Cast<TabPage>().ToList())
            {
                tabs.SelectedTab = tab;
                Application.DoEvents();
                Assert.Same(tab, tabs.SelectedTab);
                Assert.True(tab.Controls.Count > 0);
            }
        }

        [Fact]
        public void RegistrationForm_ServiceRefuses_NoKeyStored()
        {
            using (CentralServer central = new CentralServer())
            {
                Cashier.SetSetting("CentralServiceUrl", central.Url);
                Cashier.SetSetting("LicenseKey", "");
                RegisterSystem form = (RegisterSystem)_window.RegisterForm();
                form.Show();
                form.Username.Text = "kund";
                form.Password.Text = "hemligt";
                form.btnRegister.PerformClick();

                Assert.StartsWith("Registreringen nekades", form.Status.Text);
                Assert.Contains("POST /api/register", central.Calls);
                Assert.Equal("", Cashier.GetSettingString("LicenseKey"));
                form.Close();
            }
        }

        [Fact]
        public void ExpiredLicence_WindowOffersOnlyRegistration()
        {
            // A licence object past its date (no key is made: the object only carries the date).
            Cashier.LIC = new ISULicense() { LicenseKey = "expired", ValidTo = DateTime.Today.AddDays(-30), ErrorMessage = "Licensen har gått ut." };
            using (CashierWindow window = new CashierWindow())
            {
                window.PostInitializer();
                Assert.Single(window.Controls.Find("licenseExpiredPanel", true));
                Assert.Empty(window.Controls.Find("ISUSalesViewControl", true));
                Assert.False(window.Controls.Find("menuPanel", true).Single().Visible);
            }
        }

        [Fact]
        public void RegistrationForm_NoService_Refuses()
        {
            Cashier.SetSetting("CentralServiceUrl", "");
            RegisterSystem form = (RegisterSystem)_window.RegisterForm();
            string message;
            Assert.Null(form.Register(out message));
            Assert.NotEqual("", message);
            form.Dispose();
        }
    }
}
