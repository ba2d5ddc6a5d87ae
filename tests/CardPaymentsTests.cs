using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CashGuardDevice;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment;
using Dradario.Isupos.Client.CashierUI;
using Dradario.Isupos.Client.CashierUI.Controls;
using CashierWindow = Dradario.Isupos.Client.CashierUI.CashUI;
using FenviFen.LicenseHandler;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Cash and card payments with the sale view's keys (which close through part 007's
    /// Cashier.CloseReceipt) behind the start gates: the Cashier on a fresh datastore (as
    /// CashierCoreTests) and its window, one payment module switched on by its setting and pointed
    /// at its stand-in on this machine. Articles: coffee 25.00, a cake at 99.13, the amount the
    /// card stand-ins decline (ending in 13 öre), and beer with an age limit.
    /// </summary>
    [Collection("Cashier")]
    public class CardPaymentsTests : IDisposable
    {
        private readonly string dir;
        private readonly List<string> messages = new List<string>();
        private readonly HashSet<Form> closed = new HashSet<Form>();

        public CardPaymentsTests()
        {
            dir = Till.Open("cards",
                new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", GroupName = "Fika", NetPrice = 25.00M, Vat = 12M },
                new ArticleEntry { ArticleNumber = "2002", Name = "Tårta", GroupName = "Fika", NetPrice = 99.13M, Vat = 12M },
                new ArticleEntry { ArticleNumber = "3003", Name = "Öl", GroupName = "Dryck", NetPrice = 35.00M, Vat = 12M, AgeLimit = 18 });
            Cashier.CashDrawerWatchdog = new Dradario.Isupos.Client.Base.Modules.DrawerWatchdog.DrawerHandler();
            Till.ReceiptPrinterIsACupsQueue();
            sale = new SaleWindow();
        }

        public void Dispose()
        {
            sale.Dispose();
            Cashier.CashGuard = null;
            Till.Close(dir);
        }

        private readonly SaleWindow sale;
        private static readonly FieldInfo messageText = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)?.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);

        private ReceiptEntry Card(string article, bool isReturn = false) => sale.Receipt(article, isReturn);

        /// <summary>
        /// The sale view's payment key pressed with the amount typed (none: the rest to pay), then
        /// the window messages until its close has ended and this thread's other windows are gone
        /// (and <paramref name="until"/> holds). The message boxes and the change shown meanwhile,
        /// here or on a terminal library's window thread, are read and closed, as a cashier would,
        /// by a timer of this thread (a modal box runs its messages).
        /// </summary>
        private void Close(string key = "btnCreditCard", string typed = "", Action cashier = null, Func<bool> until = null)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            // Boxes already open (left by earlier tests' library threads) are not this close's.
            closed.UnionWith(Application.OpenForms.Cast<Form>());
            timer.Tick += (s, e) =>
            {
                cashier?.Invoke();
                foreach (CashBackAutoCloseDialog change in OwnForms().OfType<CashBackAutoCloseDialog>().Where(f => f.Visible && closed.Add(f)).ToList())
                {
                    messages.Add(change.Controls.Find("Message", true)[0].Text);
                    change.Close();
                }
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && closed.Add(f)).ToList())
                {
                    messages.Add((string)messageText.GetValue(box));
                    if (box.InvokeRequired)
                        box.BeginInvoke(new MethodInvoker(box.Close));
                    else
                        box.Close();
                }
            };
            timer.Start();
            try
            {
                sale.Pay(key, typed);
                WaitFor(() => !sale.Closing && !OwnForms().Any(f => f.Visible && !sale.IsWindow(f)) && (until == null || until()));
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        /// <summary>The cashier's answer to the age check when it is shown (noted with the messages).</summary>
        private Action AgeCheck(string answer) => () =>
        {
            foreach (Form check in OwnForms().Where(f => f is VerifyAgeDialog && f.Visible && closed.Add(f)).ToList())
            {
                messages.Add(check.GetType().Name);
                ((Button)check.Controls.Find(answer, true)[0]).PerformClick();
            }
        };

        /// <summary>The open windows of this thread (tests of other collections may have theirs).</summary>
        private static IEnumerable<Form> OwnForms() => Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired);

        /// <summary>The receipt was stored (and a new one started); its terminal text as one string.</summary>
        private static string Completed(ReceiptEntry receipt)
        {
            Assert.True(receipt.ReceiptNumber > 0, "receipt not completed");
            Assert.NotSame(receipt, Cashier.GetCurrentReceipt());
            ReceiptEntry stored = Cashier.GetReceipt(receipt.ReceiptNumber);
            Assert.Equal(receipt.TotalNetPrice, stored.TotalNetPrice);
            return string.Join("\n", (stored.CardReciptContent ?? receipt.CardReciptContent ?? new List<Dradario.Isupos.Client.ReceiptPrinting.CardZReportEntry>())
                .Select(r => r.Field + r.Data));
        }

        /// <summary>The receipt is still the open one and its card share is cleared.</summary>
        private static void StillOpen(ReceiptEntry receipt)
        {
            Assert.Same(receipt, Cashier.GetCurrentReceipt());
            Assert.Equal(0, receipt.ReceiptNumber);
            Assert.Equal(0M, receipt.PaymentCreditCardAmount);
        }

        /// <summary>Runs the window messages until the condition holds (20 s at most).</summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(condition(), "still waiting");
        }

        private static T Field<T>(object module, string name) =>
            (T)module.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(module);

        private static void PanelKey(Control tab, string key) => ((Button)tab.Controls.Find(key, true).Single()).PerformClick();

        private const int RTLD_NOW = 2, RTLD_GLOBAL = 0x100;

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string file, int mode);

        [Fact]
        public void CashGivesChangeAfterTheAgeCheckAndWithTheCashMachinePaysItOutRefusesWithoutMeansAndPaysBackARefund()
        {
            // The beer's age limit brings up the age check before payment: refused, the receipt
            // stays open; accepted, the 50.00 in cash completes it and the change is shown.
            ReceiptEntry receipt = sale.Receipt("3003");
            Close("btnCash", "50", AgeCheck("cancel"));
            Assert.Same(receipt, Cashier.GetCurrentReceipt());
            Close("btnCash", "0", AgeCheck("known"));
            Completed(receipt);
            Assert.Equal(new[] { "VerifyAgeDialog", "VerifyAgeDialog", "Ge kunden " + 15M.ToString("C2") + " tillbaka i växel." }, messages);
            messages.Clear();

            string folder = Path.GetDirectoryName(new Uri(typeof(CardPaymentsTests).Assembly.CodeBase).LocalPath);
            Assert.NotEqual(IntPtr.Zero, dlopen(Path.Combine(folder, "libcglogics.so"), RTLD_NOW | RTLD_GLOBAL));
            StandIn.Setup(0M);
            Cashier.SetSetting("EnableCashGuard", true);
            Cashier.SetSetting("CashGuardPort", "ttyS0");
            Cashier.StartCashGuard();
            Assert.True(Cashier.CashGuard.IsLoggedOn);

            // No cash for change in the machine: the change of 25.00 cannot be paid out.
            StandIn.Insert(50M);
            receipt = sale.Receipt("1001");
            Close("btnCash", "50");
            Assert.Same(receipt, Cashier.GetCurrentReceipt());
            Assert.StartsWith("Det saknas medel i CashGuard för att kunna betala ut", Assert.Single(messages));

            StandIn.Setup(500M);
            StandIn.Insert(50M);
            Close("btnCash", "0");
            Completed(receipt);
            Assert.Equal(0M, Cashier.CashGuard.InsertedAmount);
            Assert.Equal(35M + 25M, Cashier.GetSetting<decimal>("__currentCash"));

            // A refund: the machine pays the 25.00 back.
            receipt = sale.Receipt("1001", true);
            Close("btnCash");
            Completed(receipt);
            Assert.Equal(35M, Cashier.GetSetting<decimal>("__currentCash"));
            Assert.Single(messages);
        }

        [Fact]
        public void BabsApprovesWithTheTerminalsReceiptDeclinesWithItsMessageAndRefunds()
        {
            Cashier.SetSetting("BabsActive", true);
            Cashier.SetSetting("BabsUseLan", true);
            Cashier.SetSetting("BabsLanAddress", "127.0.0.1");
            Cashier.SetSetting("BabsLanPort", 2000);
            using (Cashier.CTerm = new BabsPaymentForm())
            {
                ReceiptEntry receipt = Card("1001");
                Close();
                string slip = Completed(receipt);
                Assert.Contains("BELOPP 25.00", slip);
                Assert.Contains("GODKÄND", slip);

                receipt = Card("2002");
                Close();
                StillOpen(receipt);
                Assert.Equal(new[] { "Kortbetalning genomfördes ej" }, messages);

                receipt = Card("1001", true);
                Close();
                Assert.Contains("RETUR", Completed(receipt));
                Cashier.CTerm.Cleanup();
            }
        }

        [Fact]
        public void WestIntApprovesWithTheTerminalsReceiptDeclinesAndRefunds()
        {
            using (var standIn = new WestIntTerminalStandIn())
            {
                Cashier.SetSetting("WestActive", true);
                Cashier.SetSetting("WestTerminalIp", "127.0.0.1");
                Cashier.SetSetting("WestTerminalPort", standIn.Port.ToString());
                Cashier.SetSetting("WestPOIID", "POI1");
                Cashier.SetSetting("WestTxnAddress", "txn.local");
                Cashier.SetSetting("WestConfigAddress", "config.local");
                Cashier.WestTerminal = new WestInt();
                Till.Start("ConnectTerminals");
                for (int i = 0; i < 200 && Cashier.WestTerminal.OperationalStatus != OperationalStatusEnum.Ready; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }

                ReceiptEntry receipt = Card("1001");
                Close();
                string slip = Completed(receipt);
                Assert.Contains("KÖP 25.00 SEK", slip);
                Assert.Contains("GODKÄNT", slip);

                receipt = Card("2002");
                Close();
                StillOpen(receipt);

                receipt = Card("1001", true);
                Close();
                Assert.Contains("RETUR 25.00 SEK", Completed(receipt));
                Cashier.WestTerminal.Disconnect();
            }
        }
    
        [Fact]
        public void PayPointApprovesWithTheTerminalsReceiptDeclinesAndRefunds()
        {
            Environment.SetEnvironmentVariable("PAYPOINT_DRIVER", typeof(PayPointTerminal.Terminal).AssemblyQualifiedName);
            PayPointTerminal.Terminal.DeclineFrom = 5000;
            try
            {
                Cashier.SetSetting("PaypointActive", true);
                Cashier.SetSetting("PaypointPort", "COM1");
                Cashier.SetSetting("PaypointBAX", "4455667");
                Cashier.PaypointTerminal = new PayPoint();
                bool connected = false;
                Field<Dradario.Bribera.PaypointIntegration.PaypointIntegration>(Cashier.PaypointTerminal, "terminal").Connected += (s, e) => connected = true;
                Till.Start("ConnectTerminals");
                WaitFor(() => connected);

                ReceiptEntry receipt = Card("1001");
                Close();
                Assert.Contains("25.00", Completed(receipt));

                // The terminal's window tells of the decline on its own thread.
                receipt = Card("2002");
                Close(until: () => messages.Count > 0);
                StillOpen(receipt);
                Assert.Equal(new[] { "Nekad" }, messages);

                receipt = Card("1001", true);
                Close();
                Assert.Contains("25.00", Completed(receipt));
                Assert.Single(messages);
                Cashier.PaypointTerminal.Disconnect();
            }
            finally
            {
                PayPointTerminal.Terminal.DeclineFrom = null;
            }
        }

        [Fact]
        public void PayworksApprovesWithTheTerminalsReceiptDeclinesAndRefundsWithThePin()
        {
            using (var server = PayworksPayServer.PayServerStandIn.Start("13"))
            {
                Cashier.SetSetting("PayworksActive", true);
                Cashier.SetSetting("PayworksServerHost", server.Host);
                Cashier.SetSetting("PayworksServerPort", server.Port);
                Cashier.SetSetting("PayworksCardReaderID", "READER01");
                Cashier.SetSetting("PayworksTestEnvironment", true);
                Cashier.SetSetting("PayworksMerchantID", "M-1");
                Cashier.SetSetting("PayworksMerchantKey", "K-1");
                Cashier.SetSetting("PayworksRefundPin", "4321");
                Cashier.SetSetting("PayworksAutoBindTerminal", false);
                Dradario.Isupos.PayworksLib.Terminal.SetCurrency("SEK");
                Cashier.PayworksTerminal = new PayworksTerminal();
                Till.Start("ConnectTerminals");

                ReceiptEntry receipt = Card("1001");
                Close();
                string slip = Completed(receipt);
                Assert.Contains("25.00", slip);
                Assert.Contains("GODKÄND", slip);

                receipt = Card("2002");
                Close();
                StillOpen(receipt);

                // The cashier types the refund PIN into the terminal's window.
                Action Pin(string code) => () =>
                {
                    var form = OwnForms().FirstOrDefault(f => f.Name == "PayworksTransactionForm" && f.Visible);
                    var pin = form?.Controls.Find("_refundPin", true).FirstOrDefault();
                    if (pin != null && pin.Visible && pin.Text == "")
                    {
                        pin.Text = code;
                        ((Button)form.Controls.Find("_pinOk", true)[0]).PerformClick();
                    }
                };
                receipt = Card("1001", true);
                Close(cashier: Pin("4321"));
                Assert.Contains("GODKÄND", Completed(receipt));
                Assert.Empty(messages);

                // A wrong PIN ends the refund unsent: the receipt stays open.
                receipt = Card("1001", true);
                Close(cashier: Pin("0000"));
                StillOpen(receipt);
                Cashier.PayworksTerminal.Disconnect();
            }
        }

        [Fact]
        public void BelrirexApprovesWithTheTerminalsReceiptDeclinesAndRefunds()
        {
            using (var standIn = new BelrirexTerminalStandIn())
            {
                Cashier.SetSetting("BelrirexActive", true);
                Cashier.SetSetting("BelrirexUseSerial", false);
                Cashier.SetSetting("BelrirexIP", "127.0.0.1");
                Cashier.SetSetting("BelrirexPort", standIn.Port);
                Cashier.BelrirexTerminal = new BelrirexTerminal();
                Till.Start("ConnectTerminals");

                ReceiptEntry receipt = Card("1001");
                Close();
                Assert.Contains("TRANSAKTION GENOMFÖRD", Completed(receipt));
                Assert.Equal("KÖP GODKÄNT", receipt.CardMisc1);
                Assert.Equal("25.00", receipt.CardMisc3);

                receipt = Card("2002");
                Close();
                StillOpen(receipt);

                receipt = Card("1001", true);
                Close();
                Assert.Contains("TRANSAKTION GENOMFÖRD", Completed(receipt));
                Assert.Equal("RETUR GODKÄND", receipt.CardMisc1);
                Assert.Empty(messages);

                // The integrations tab's key opens the control panel; closed with its window's X, it opens again.
                Control tab = sale.IntegrationTab();
                Assert.False(tab.Controls.Find("btnBaxiPanel", true).Single().Visible);
                for (int i = 0; i < 2; i++)
                {
                    PanelKey(tab, "btnBelrirexPanel");
                    Form panel = Application.OpenForms.OfType<Dradario.Isupos.Belrirex.Lib.ControlPanelForm>().Single();
                    Assert.True(panel.Visible);
                    panel.Close();
                    Assert.False(panel.Visible);
                }
                Cashier.BelrirexTerminal.Disconnect();
            }
        }

        [Fact]
        public void AnApprovedCardSalePrintsTheCustomersCardSlipOnceBesideTheReceipt()
        {
            Till.ReceiptPrinterIsACupsQueue("CardSlipPDF");
            using (var standIn = new BelrirexTerminalStandIn())
            {
                Cashier.SetSetting("BelrirexActive", true);
                Cashier.SetSetting("BelrirexUseSerial", false);
                Cashier.SetSetting("BelrirexIP", "127.0.0.1");
                Cashier.SetSetting("BelrirexPort", standIn.Port);
                Cashier.BelrirexTerminal = new BelrirexTerminal();
                Till.Start("ConnectTerminals");
                // An amount no other test here pays, as earlier tests' slips may still be printing.
                Cashier.DS.ArticleDatastore.Store(new ArticleEntry { ArticleNumber = "4004", Name = "Smörgås", GroupName = "Fika", NetPrice = 47.00M, Vat = 12M });
                string[] before = CashierCoreTests.PdfsNow();

                // Approved by card; then declined by card and paid in cash.
                ReceiptEntry receipt = Card("4004");
                Close();
                Completed(receipt);
                receipt = Card("2002");
                Close();
                StillOpen(receipt);
                Close("btnCash", "100");
                Completed(receipt);

                // The cash receipt is the queue's last job.
                Assert.NotNull(CashierCoreTests.PrintedPdfText(before, "Tårta"));
                string slip = Assert.Single(CashierCoreTests.PdfsNow().Except(before).Select(PdfText).Where(t => t.Contains("SEK: 47.00")));
                Assert.Contains("GENOMFÖRD", slip);
                Assert.Contains("KÖP", slip);
                Assert.Contains("STANDIN CARD", slip);
                Cashier.BelrirexTerminal.Disconnect();
            }
        }

        private static string PdfText(string file)
        {
            var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "-layout \"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            string text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return text;
        }

        [Fact]
        public void BaxiApprovesDeclinesAndRefunds()
        {
            BBS.BAXI.StandInTerminal.DeclineAmountsEndingIn = "13";
            Cashier.SetSetting("BaxiActive", true);
            Cashier.SetSetting("BaxiConnectionType", 1);
            Cashier.SetSetting("PosSerialNumber", "ISU3-12-34");
            Cashier.BootstrapMajorVersion = "3";
            Cashier.BaxiTerminal = new BaxiTerminal();
            Till.Start("ConnectTerminals");
            WaitFor(() => Field<bool>(Cashier.BaxiTerminal, "TerminalReady"));

            ReceiptEntry receipt = Card("1001");
            Close();
            Completed(receipt);

            WaitFor(() => Field<bool>(Cashier.BaxiTerminal, "TerminalReady"));
            receipt = Card("2002");
            Close();
            StillOpen(receipt);

            WaitFor(() => Field<bool>(Cashier.BaxiTerminal, "TerminalReady"));
            receipt = Card("1001", true);
            Close();
            Completed(receipt);
            Assert.Empty(messages);

            // The integrations tab's key opens the control panel on the terminal's own thread; closed, it opens again.
            Control tab = sale.IntegrationTab();
            for (int i = 0; i < 2; i++)
            {
                PanelKey(tab, "btnBaxiPanel");
                // Under Mono the panel's thread, as it opens, scrolls its log and waits for the X
                // server's answer, which this thread would take (and both hang) if it read the
                // display meanwhile: no messages here until the panel runs its own.
                Form panel = null;
                for (int t = 0; t < 400 && (panel = Application.OpenForms.OfType<LorbeDor.Integration.Baxi.Lib.ControlPanel>().SingleOrDefault(f => f.Visible)) == null; t++)
                    Thread.Sleep(50);
                panel.Invoke(new MethodInvoker(panel.Close));
                // The window, locked while the panel is open, can be used again.
                WaitFor(() => !panel.Visible && tab.Enabled);
            }
            Cashier.BaxiTerminal.Disconnect();
        }

        /// <summary>A row of the integrations tab; yes/no rows are ticked, others typed.</summary>
        private static void Row(Control tab, string setting, string text = null)
        {
            Control row = tab.Controls.Find(setting, true).Single();
            if (row is CheckBox box)
                box.Checked = true;
            else
                row.Text = text;
        }

        [Fact]
        public void MonetPlusTurnedOnAndPointedAtTheTerminalOnTheIntegrationsTabTakesTheNextCardSale()
        {
            using (var terminal = new StandIns.MonetPlusTerminal())
            {
                Control tab = sale.IntegrationTab();
                Row(tab, "Integration.Card.MonetPlus.Enable");
                Row(tab, "Integration.Card.MonetPlus.TerminalAddress", terminal.Address);
                Row(tab, "Integration.Card.MonetPlus.SecureString", terminal.SecureString);
                PanelKey(tab, "btnSave");
                Assert.Equal("Inställningarna är sparade", tab.Controls.Find("lblStatus", true).Single().Text);

                // Read at each payment: the sale view's card key pays on the terminal with no restart.
                PanelKey(tab.FindForm(), "btnSales");
                ReceiptEntry receipt = Card("1001");
                Close();
                Completed(receipt);
                Assert.Contains("GODKÄNT", receipt.CardMisc1);
            }
        }

        [Fact]
        public void BaxiTurnedOnOnTheIntegrationsTabConnectsAtTheNextStartAndShowsItsPanelKey()
        {
            Control tab = sale.IntegrationTab();
            Assert.False(tab.Controls.Find("btnBaxiPanel", true).Single().Visible);
            Row(tab, "BaxiActive");
            Row(tab, "BaxiConnectionType", "1");
            PanelKey(tab, "btnSave");
            Assert.Equal("Inställningarna är sparade", tab.Controls.Find("lblStatus", true).Single().Text);

            // The program's start connects each terminal that is on (Main.ConnectTerminals).
            Cashier.BootstrapMajorVersion = "3";
            Cashier.BaxiTerminal = new BaxiTerminal();
            Till.Start("ConnectTerminals");
            WaitFor(() => Field<bool>(Cashier.BaxiTerminal, "TerminalReady"));
            Assert.True(sale.IntegrationTab().Controls.Find("btnBaxiPanel", true).Single().Visible);
            Cashier.BaxiTerminal.Disconnect();
        }
    }

    /// <summary>
    /// The cashier's window as Main.StartUI makes it behind the gates (Cashier.UI, PostInitializer:
    /// the sale view of the cashier signed in), its keys pressed as the cashier does.
    /// </summary>
    internal sealed class SaleWindow : IDisposable
    {
        private readonly CashierWindow window = new CashierWindow();
        /// <summary>The sale view the window shows (made anew after a return from the close-day view).</summary>
        public ISUSalesViewControl View => (ISUSalesViewControl)window.Controls.Find("ISUSalesViewControl", true).Single();

        public SaleWindow()
        {
            // The devices and managers the start makes (Main.StartUI) that the sale view uses.
            Cashier.SetLCDType(Cashier.GetSettingString("LCDType"));
            Cashier.LCD.On();
            Cashier.CampaignManager = new Dradario.Isupos.Client.Base.Modules.Discount.CampaignManager();
            Cashier.UI = window;
            window.PostInitializer();
            window.Show();
            // The cashier logs in on the window's log-in, which opens the sale view on a new receipt.
            Assert.True(window.Login("1", "1"));
            window.ShowSalesView();
        }

        public void Dispose()
        {
            window.Close();
            window.Dispose();
            Cashier.UI = null;
        }

        public bool IsWindow(Form form) => form == window;

        /// <summary>
        /// The settings view on the integrations tab; a demo licence hides the view's own, so the tab
        /// is built by itself and put in the view as the designer does.
        /// </summary>
        public Control IntegrationTab()
        {
            TabControl tabs = (TabControl)window.ShowSettingsView().Controls.Find("tabPane", true).Single();
            var page = new TabPage("Integrationer");
            page.Controls.Add(new ISUIntegrationControl { Dock = DockStyle.Fill });
            tabs.TabPages.Add(page);
            tabs.SelectedTab = page;
            return page;
        }

        /// <summary>While the sale view's close runs.</summary>
        public bool Closing => (bool)typeof(ISUSalesViewControl).GetField("forceBreak", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(View);

        /// <summary>A new receipt with the article rung up by its number (in return mode for a return).</summary>
        public ReceiptEntry Receipt(string article, bool isReturn = false)
        {
            Cashier.NewReceipt();
            if (ISUNumericKeyboardControl.IsReturn != isReturn)
                Press("btnRefund");
            Pay("btnEnter", article);
            return Cashier.GetCurrentReceipt();
        }

        /// <summary>
        /// A new receipt with all rows of receipt <paramref name="receipt"/> (its number or barcode) returned
        /// by the close-day view's repurchase key, the cashier finding the receipt in its dialog.
        /// </summary>
        public ReceiptEntry Repurchase(string receipt)
        {
            Cashier.NewReceipt();
            ISUCloseDayControl closeDay = window.ShowCloseDayView();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                RepurchaseDialog dialog = Application.OpenForms.OfType<RepurchaseDialog>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Dispose();
                dialog.Controls.Find("ReceiptNumber", true).Single().Text = receipt;
                ((Button)dialog.Controls.Find("btnFind", true).Single()).PerformClick();
                ((Button)dialog.Controls.Find("btnOk", true).Single()).PerformClick();
                dialog.Close();   // a receipt not found leaves it open
            };
            timer.Start();
            ((Button)closeDay.Controls.Find("btnRepurchase", true).Single()).PerformClick();
            return Cashier.GetCurrentReceipt();
        }

        /// <summary>Types the amount (none: the rest to pay) and presses the payment key.</summary>
        public void Pay(string key, string typed = "")
        {
            View.Controls.Find("DataLine", true).Single().Text = typed;
            Press(key);
        }

        private void Press(string key) => ((Button)View.Controls.Find(key, true).Single()).PerformClick();
    }
}
