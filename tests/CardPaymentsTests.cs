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
using FenviFen.LicenseHandler;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Cash and card payments through part 007's Cashier.CloseReceipt behind the start gates: the
    /// Cashier on a fresh datastore (as CashierCoreTests), one payment module switched on by its
    /// setting and pointed at its stand-in on this machine. Articles: coffee 25.00 and a cake at
    /// 99.13, the amount the card stand-ins decline (ending in 13 öre).
    /// </summary>
    [Collection("Cashier")]
    public class CardPaymentsTests : IDisposable
    {
        private readonly string dir;
        private readonly List<string> messages = new List<string>();

        public CardPaymentsTests()
        {
            dir = Till.Open("cards",
                new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", GroupName = "Fika", NetPrice = 25.00M, Vat = 12M },
                new ArticleEntry { ArticleNumber = "2002", Name = "Tårta", GroupName = "Fika", NetPrice = 99.13M, Vat = 12M });
            Cashier.CashDrawerWatchdog = new Dradario.Isupos.Client.Base.Modules.DrawerWatchdog.DrawerHandler();
            Cashier.Login("1", "1");
            Till.ReceiptPrinterIsACupsQueue();
        }

        public void Dispose()
        {
            Cashier.CashGuard = null;
            Till.Close(dir);
        }

        private static readonly MethodInfo closeReceipt = typeof(Cashier).GetMethod("CloseReceipt", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo messageText = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)?.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// A new receipt with one article (a returned one for a refund) paid by the given kind.
        /// </summary>
        private static ReceiptEntry Receipt(string article, bool isReturn, Action<ReceiptEntry, decimal> pay)
        {
            Cashier.NewReceipt();
            Cashier.AddArticleToCurrentReceipt(article, 1M, isReturn);
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            pay(receipt, receipt.TotalNetPrice);
            return receipt;
        }

        private static ReceiptEntry Card(string article, bool isReturn = false) =>
            Receipt(article, isReturn, (r, total) => r.PaymentCreditCardAmount = total);

        /// <summary>
        /// Cashier.CloseReceipt as the sale view calls it, then the window messages until this
        /// thread's windows are gone (and <paramref name="until"/> holds). The message boxes shown
        /// meanwhile, here or on a terminal library's window thread, are read and closed, as a
        /// cashier would, by a timer of this thread (a modal box runs its messages).
        /// </summary>
        private void Close(bool isReturn = false, Action cashier = null, Func<bool> until = null)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            // Boxes already open (left by earlier tests' library threads) are not this close's.
            var closed = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            timer.Tick += (s, e) =>
            {
                cashier?.Invoke();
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
                var task = (Task)closeReceipt.Invoke(null, new object[] { isReturn });
                WaitFor(() => task.IsCompleted && !OwnForms().Any(f => f.Visible) && (until == null || until()));
                task.GetAwaiter().GetResult();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
        }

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

        private const int RTLD_NOW = 2, RTLD_GLOBAL = 0x100;

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string file, int mode);

        [Fact]
        public void CashWithTheCashMachineGivesChangeRefusesWithoutMeansAndPaysBackARefund()
        {
            string folder = Path.GetDirectoryName(new Uri(typeof(CardPaymentsTests).Assembly.CodeBase).LocalPath);
            Assert.NotEqual(IntPtr.Zero, dlopen(Path.Combine(folder, "libcglogics.so"), RTLD_NOW | RTLD_GLOBAL));
            StandIn.Setup(0M);
            Cashier.SetSetting("EnableCashGuard", true);
            Cashier.SetSetting("CashGuardPort", "ttyS0");
            Cashier.StartCashGuard();
            Assert.True(Cashier.CashGuard.IsLoggedOn);

            // No cash for change in the machine: the change of 25.00 cannot be paid out.
            StandIn.Insert(50M);
            ReceiptEntry receipt = Receipt("1001", false, (r, total) => r.PaymentCashAmount = 50M);
            Close();
            Assert.Same(receipt, Cashier.GetCurrentReceipt());
            Assert.StartsWith("Det saknas medel i CashGuard för att kunna betala ut", Assert.Single(messages));

            StandIn.Setup(500M);
            StandIn.Insert(50M);
            Close();
            Completed(receipt);
            Assert.Equal(0M, Cashier.CashGuard.InsertedAmount);
            Assert.Equal(25M, Cashier.GetSetting<decimal>("__currentCash"));

            // A refund: the machine pays the 25.00 back.
            receipt = Receipt("1001", true, (r, total) => r.PaymentCashAmount = total);
            Close(true);
            Completed(receipt);
            Assert.Equal(0M, Cashier.GetSetting<decimal>("__currentCash"));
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
                Close(true);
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
                Close(true);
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
                Close(true);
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
                Close(true, Pin("4321"));
                Assert.Contains("GODKÄND", Completed(receipt));
                Assert.Empty(messages);

                // A wrong PIN ends the refund unsent: the receipt stays open.
                receipt = Card("1001", true);
                Close(true, Pin("0000"));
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
                Close(true);
                Assert.Contains("TRANSAKTION GENOMFÖRD", Completed(receipt));
                Assert.Equal("RETUR GODKÄND", receipt.CardMisc1);
                Assert.Empty(messages);

                // The control panel, closed with its window's X, opens again.
                for (int i = 0; i < 2; i++)
                {
                    Cashier.BelrirexTerminal.ShowControlPanel();
                    Form panel = Application.OpenForms.OfType<Dradario.Isupos.Belrirex.Lib.ControlPanelForm>().Single();
                    Assert.True(panel.Visible);
                    panel.Close();
                    Assert.False(panel.Visible);
                }
                Cashier.BelrirexTerminal.Disconnect();
            }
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
            Close(true);
            Completed(receipt);
            Assert.Empty(messages);
            Cashier.BaxiTerminal.Disconnect();
        }
    }
}
