using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.CashierUI.Controls;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// The cashier's window the bootstrap hands to Main (ModuleTypeEnum.UI). It is the hub's
    /// CashUI (messages, wait dialogs, registration form) with the till's screens in its main
    /// panel: the log-in, the sale view, the parked receipts, the day's receipts and close, the
    /// orders and the settings view, chosen from the menu bar. The screens need the datastore,
    /// so they are made in PostInitializer, which StartUI calls once the settings are loaded.
    /// </summary>
    public class CashUI : Dradario.Isupos.Client.Base.CashUI
    {
        internal Panel menuPanel;
        internal Panel mainPanel;
        internal Button btnSales;
        internal Button btnPark;
        internal Button btnCloseDay;
        internal Button btnOrders;
        internal Button btnSettings;
        internal Button btnLogout;
        internal Label lblUser;

        internal Panel loginPanel;
        internal TextBox txtUsername;
        internal TextBox txtPassword;
        internal Button btnLogin;
        internal Label lblLoginStatus;

        internal ISUSalesViewControl ISUSalesViewControl;
        internal ISUSettingsViewControl ISUSettingsViewControl;
        internal ISUParkReceiptControl ISUParkReceiptControl;
        internal ISUCloseDayControl ISUCloseDayControl;

        public CashUI()
        {
            InitializeComponent();
            // Articles the central sync stores (on its own thread) show in the sale view's list.
            EventHandler articlesUpdated = (s, e) => { if (IsHandleCreated) BeginInvoke((Action)ReloadArticleList); };
            Cashier.ArticleListUpdated += articlesUpdated;
            Disposed += (s, e) => Cashier.ArticleListUpdated -= articlesUpdated;
        }

        /// <summary>
        /// Shows the sale view when a cashier is logged in (self-service logs in by itself), else
        /// the log-in.
        /// </summary>
        public override void PostInitializer()
        {
            base.PostInitializer();
            // An expired licence does not open the till: only registering anew is offered.
            if (Cashier.LIC != null && !string.IsNullOrEmpty(Cashier.LIC.LicenseKey) && Cashier.LIC.ExpiredLicense)
            {
                ShowLicenseExpired();
                return;
            }
            if (Cashier.DS != null && Cashier.DS.CurrentUser != null)
                ShowSalesView();
            else
                ShowLogin();
        }

        /// <summary>
        /// Logs in through the hub (DoLogin / LoginEventArgs runs Cashier.Login) and opens the
        /// sale view. Returns false, with the reason on the log-in screen, when the log-in failed.
        /// </summary>
        public bool Login(string username, string password)
        {
            LoginEventArgs e = new LoginEventArgs(username, password);
            OnDoLogin(e);
            if (e.CurrentUser == null)
            {
                lblLoginStatus.Text = Translation.Manager.Tr("Fel användarnamn eller lösenord");
                txtPassword.Text = "";
                return false;
            }
            lblLoginStatus.Text = "";
            txtPassword.Text = "";
            // The first log-in opens the receipt the cashier rings up on.
            if (Cashier.DS.CurrentReceipt == null)
                Cashier.NewReceipt();
            ShowSalesView();
            return true;
        }

        public void Logout()
        {
            new LogoutEventArgs();
            // The views hold the logged-in user's rights, so they are made again at the next log-in.
            DropView(ref ISUSettingsViewControl);
            ShowLogin();
        }

        public void ShowLicenseExpired()
        {
            menuPanel.Visible = false;
            Panel expired = new Panel() { Name = "licenseExpiredPanel", Dock = DockStyle.Fill };
            expired.Controls.Add(new Label()
            {
                Name = "lblLicenseExpired", Location = new Point(60, 60), Size = new Size(500, 60),
                Text = Translation.Manager.Tr(string.IsNullOrEmpty(Cashier.LIC.ErrorMessage) ? "Licensen har gått ut." : Cashier.LIC.ErrorMessage)
            });
            Button register = new Button() { Name = "btnRegister", Text = Translation.Manager.Tr("Registrera"), Location = new Point(60, 130), Size = new Size(220, 44) };
            register.Click += (s, e) => { using (Form form = RegisterForm()) form.ShowDialog(this); };
            expired.Controls.Add(register);
            ShowInMainPanel(expired);
        }

        public void ShowLogin()
        {
            menuPanel.Visible = false;
            ShowInMainPanel(loginPanel);
            txtUsername.Focus();
        }

        public ISUSalesViewControl ShowSalesView()
        {
            if (ISUSalesViewControl == null)
            {
                ISUSalesViewControl = new ISUSalesViewControl() { Name = "ISUSalesViewControl", Dock = DockStyle.Fill };
            }
            else
            {
                // Quick buttons and articles made in the settings meanwhile show at once.
                ISUSalesViewControl.isuButtonMatrixControl1.LoadButtons();
                ISUSalesViewControl.isuButtonMatrixControl1.BuildButtomMatrix("");
                ReloadArticleList();
            }
            ShowInMainPanel(ISUSalesViewControl);
            return ISUSalesViewControl;
        }

        /// <summary>The sale view's article list reads the articles again, unless the cashier filtered it.</summary>
        private void ReloadArticleList()
        {
            if (ISUSalesViewControl != null && !ISUSalesViewControl.isuArticleList1.FilterActive)
                ISUSalesViewControl.isuArticleList1.ReloadArticleList();
        }

        public ISUSettingsViewControl ShowSettingsView()
        {
            if (ISUSettingsViewControl == null)
            {
                ISUSettingsViewControl = new ISUSettingsViewControl() { Name = "ISUSettingsViewControl", Dock = DockStyle.Fill };
            }
            ShowInMainPanel(ISUSettingsViewControl);
            return ISUSettingsViewControl;
        }

        public ISUParkReceiptControl ShowParkView()
        {
            if (ISUParkReceiptControl == null)
            {
                ISUParkReceiptControl = new ISUParkReceiptControl() { Name = "ISUParkReceiptControl", Dock = DockStyle.Fill };
                // Parking or resuming changes the current receipt: the sale view shows it. A parked
                // receipt (not one split off, which is already new) gives way to a new receipt.
                ISUParkReceiptControl.ParkReceipt += () => { if (Cashier.DS.CurrentReceipt.Status == ReceiptEntryStatus.Hold) Cashier.NewReceipt(); DropView(ref ISUSalesViewControl); ShowSalesView(); };
                ISUParkReceiptControl.ResumeReceipt += () => { DropView(ref ISUSalesViewControl); ShowSalesView(); };
            }
            ISUParkReceiptControl.UpdateReceiptList();
            ShowInMainPanel(ISUParkReceiptControl);
            return ISUParkReceiptControl;
        }

        public ISUCloseDayControl ShowCloseDayView()
        {
            // The control reads the day's receipts when made: made at each visit, it lists the latest.
            DropView(ref ISUCloseDayControl);
            ISUCloseDayControl = new ISUCloseDayControl() { Name = "ISUCloseDayControl", Dock = DockStyle.Fill };
            // A return made here is on the current receipt: the sale view shows it.
            ISUCloseDayControl.CloseButtonClicked += () => { DropView(ref ISUSalesViewControl); ShowSalesView(); };
            ShowInMainPanel(ISUCloseDayControl);
            return ISUCloseDayControl;
        }

        public void ShowOrders()
        {
            using (CentralOrderDialog dialog = new CentralOrderDialog())
            {
                dialog.ShowDialog(this);
            }
            DropView(ref ISUSalesViewControl);
            ShowSalesView();
        }

        private void ShowInMainPanel(Control view)
        {
            if (view == ISUSalesViewControl || view == ISUSettingsViewControl || view == ISUParkReceiptControl || view == ISUCloseDayControl)
            {
                menuPanel.Visible = true;
                lblUser.Text = Cashier.DS?.CurrentUser?.Fullname ?? "";
            }
            mainPanel.SuspendLayout();
            mainPanel.Controls.Clear();
            mainPanel.Controls.Add(view);
            mainPanel.ResumeLayout();
        }

        private void DropView<T>(ref T view) where T : Control
        {
            if (view == null) return;
            if (mainPanel.Controls.Contains(view))
                mainPanel.Controls.Remove(view);
            view.Dispose();
            view = null;
        }

        private Button MenuButton(string text, string name, EventHandler click)
        {
            Button b = new Button() { Text = Translation.Manager.Tr(text), Name = name, Dock = DockStyle.Left, Width = 120 };
            b.Click += click;
            return b;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            menuPanel = new Panel() { Name = "menuPanel", Dock = DockStyle.Top, Height = 44, Visible = false };
            btnSales = MenuButton("Försäljning", "btnSales", (s, e) => ShowSalesView());
            btnPark = MenuButton("Parkerade kvitton", "btnPark", (s, e) => ShowParkView());
            btnCloseDay = MenuButton("Dagsavslut", "btnCloseDay", (s, e) => ShowCloseDayView());
            btnOrders = MenuButton("Ordrar", "btnOrders", (s, e) => ShowOrders());
            btnSettings = MenuButton("Inställningar", "btnSettings", (s, e) => ShowSettingsView());
            btnLogout = MenuButton("Logga ut", "btnLogout", (s, e) => Logout());
            btnLogout.Dock = DockStyle.Right;
            lblUser = new Label() { Name = "lblUser", Dock = DockStyle.Right, Width = 200, TextAlign = ContentAlignment.MiddleRight };
            // Docked controls are laid out last-added first.
            menuPanel.Controls.Add(lblUser);
            menuPanel.Controls.Add(btnLogout);
            menuPanel.Controls.Add(btnSettings);
            menuPanel.Controls.Add(btnOrders);
            menuPanel.Controls.Add(btnCloseDay);
            menuPanel.Controls.Add(btnPark);
            menuPanel.Controls.Add(btnSales);

            mainPanel = new Panel() { Name = "mainPanel", Dock = DockStyle.Fill };

            loginPanel = new Panel() { Name = "loginPanel", Dock = DockStyle.Fill };
            txtUsername = new TextBox() { Name = "txtUsername", Location = new Point(180, 60), Size = new Size(220, 26) };
            txtPassword = new TextBox() { Name = "txtPassword", Location = new Point(180, 100), Size = new Size(220, 26), UseSystemPasswordChar = true };
            btnLogin = new Button() { Name = "btnLogin", Text = Translation.Manager.Tr("Logga in"), Location = new Point(180, 140), Size = new Size(220, 44) };
            lblLoginStatus = new Label() { Name = "lblLoginStatus", Location = new Point(60, 195), Size = new Size(400, 40) };
            btnLogin.Click += (s, e) => Login(txtUsername.Text, txtPassword.Text);
            txtPassword.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Login(txtUsername.Text, txtPassword.Text); } };
            loginPanel.Controls.Add(new Label() { Text = Translation.Manager.Tr("Användarnamn"), Location = new Point(60, 63), Size = new Size(115, 20) });
            loginPanel.Controls.Add(new Label() { Text = Translation.Manager.Tr("Lösenord"), Location = new Point(60, 103), Size = new Size(115, 20) });
            loginPanel.Controls.Add(txtUsername);
            loginPanel.Controls.Add(txtPassword);
            loginPanel.Controls.Add(btnLogin);
            loginPanel.Controls.Add(lblLoginStatus);

            Controls.Add(mainPanel);
            Controls.Add(menuPanel);
            ClientSize = new Size(1024, 620);
            StartPosition = FormStartPosition.CenterScreen;
            Name = "CashUI";
            Text = "LorbeDor Kassa";
            ResumeLayout(false);
        }
    }
}
