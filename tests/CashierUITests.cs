/*
 * Drives the cashier window through its own controls and checks what ends up in the datastore and
 * in the printed PDFs. xUnit makes a new instance for each test, so the constructor runs before
 * every test. It builds a fresh datastore in a temporary directory, adds two articles and an
 * administrator, sets the shared Cashier statics and creates the print queue. It then starts a
 * timer that records and closes message boxes, builds the window and signs in. Tests locate
 * controls by name through Find, press keys through Press, RingUp and PayByCheck, answer modal
 * dialogs through InDialog and read printed output through Pdfs and PrintedPdf. Every class in the
 * "CashierUI" collection shares one collection, so xUnit runs them one at a time; they all change
 * the same static Cashier fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.CashierUI;
using Dradario.Isupos.Client.CashierUI.Controls;
using Dradario.Isupos.Client.CashierUI.Dialogs;
using FenviFen.LicenseHandler;
using StandIns;
using Xunit;
using CashierWindow = Dradario.Isupos.Client.CashierUI.CashUI;

namespace Tests
{
    /// <summary>
    /// The cashier's window (part 009) behind the start gates: a datastore with two articles and
    /// an administrator, the window made and PostInitializer run as StartUI does, then the sale
    /// view, the settings tabs and the registration form, under Xvfb. Receipts print to the CUPS-PDF
    /// queue Kvitto3031 (stubs/cups-pdf-printer.sh) with part 010's none-control-unit.
    /// </summary>
    [Collection("CashierUI")]
    public class CashierUITests : IDisposable
    {
        /// <summary>
        /// A new directory for each test, so no receipts, settings or articles carry over from an
        /// earlier test.
        /// </summary>
        private readonly string _dir;
        private readonly CashierWindow _window;
        /// <summary>
        /// The print queue the script creates; a test that prints sets ReceiptPrinterName to this
        /// name.
        /// </summary>
        private const string Queue = "Kvitto3031";
        /// <summary>The message boxes shown, each closed as the cashier would.</summary>
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks only while the UI thread pumps messages
        /// (Application.DoEvents or a modal dialog's loop), so boxes are closed only at those
        /// points.
        /// </summary>
        private readonly Timer _closer = new Timer() { Interval = 100 };

        public CashierUITests()
        {
            // Format "N" gives 32 hex digits without hyphens, so the directory name never repeats
            // between tests.
            _dir = Path.Combine(Path.GetTempPath(), "p009_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            Cashier.CommonAppDataPath = _dir;
            Cashier.DS = new Fentelor.DbManager.Datastore(_dir);
            // ConnectToDatabase runs DS.Init and then DS.Connect, so the datastore has to be
            // assigned first.
            Cashier.ConnectToDatabase();
            // No valid key: the demo licence (the registration form is what StartUI would show).
            // The settings StartUI presets behind its gates, and the VAT rates and accounts.
            foreach (string preset in new[] { "PresetSettings", "PresetAccountSettings" })
                typeof(Main).GetMethod(preset, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            Cashier.SetVatAndAccounts();
            // With an empty key this licence is the demo one. SettingsView_OpensEachTab relies on
            // it hiding two tabs, and ExpiredLicence_WindowOffersOnlyRegistration swaps in a
            // different licence.
            Cashier.LIC = new ISULicense("", "5560000000");
            // Nobody is signed in yet, so CurrentUserLegal is "" and SettingKey stores these keys
            // unchanged, without a legal-entity suffix.
            Cashier.SetSetting("CashierNumber", "1");
            Cashier.SetSetting("CompanyOrgNr", "5560000000");
            // Tests that need the central service set this to true themselves, with their own URL.
            Cashier.SetSetting("CentralServiceActive", false);

            // Most checks below rest on these prices: Kaffe 25 and Bulle 15 together make the 40
            // seen on parked and returned receipts.
            foreach (var a in new[] { Tuple.Create("1001", "Kaffe", 25m), Tuple.Create("1002", "Bulle", 15m) })
            {
                // NewArticle only makes the entry; nothing is stored until Store is called once
                // the fields are set.
                ArticleEntry article = Cashier.DS.ArticleDatastore.NewArticle();
                article.ArticleNumber = a.Item1;
                article.Name = a.Item2;
                article.GroupName = "";
                article.NetPrice = a.Item3;
                article.Active = true;
                Cashier.DS.ArticleDatastore.Store(article);
            }
            // These credentials are the ones the constructor signs in with at the end.
            UserEntry admin = Cashier.DS.UserDatastore.NewUserEntry();
            admin.Username = "admin";
            admin.Password = "1234";
            admin.IsActive = true;
            admin.AccessRight = UserAccessRightsEnum.Administrator;
            Cashier.DS.UserDatastore.Store(admin);
            // What StartUI sets up after its gates before the window: control unit (none here),
            // campaigns and discounts, customer display, drawer watchdog.
            Cashier.CB = new Dradario.Isupos.Client.ControlBox.NoneControlBox();
            // The window reads these managers during its build, so they are made before it.
            Cashier.CampaignManager = new Dradario.Isupos.Client.Base.Modules.Discount.CampaignManager();
            Cashier.DiscountManager = new Dradario.Isupos.Client.Base.Modules.Discount.DiscountManager();
            // SetLCDType upper-cases the name and special-cases only "PANASONIC", so "STAR" falls
            // to the default branch and gives a plain LCDDisplay.
            Cashier.SetLCDType("STAR");
            Cashier.LCD.On();
            // The drawer watchdog is set before the window, in the same order as the other
            // devices.
            Cashier.CashDrawerWatchdog = new Dradario.Isupos.Client.Base.Modules.DrawerWatchdog.DrawerHandler();
            // Walks up from the test binaries' directory until a folder holds
            // stubs/cups-pdf-printer.sh. If no folder does, Parent eventually becomes null and the
            // loop throws a NullReferenceException.
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "stubs", "cups-pdf-printer.sh")))
                root = root.Parent;
            // The script gets the queue name as its argument. WaitForExit makes sure the queue
            // exists before any receipt is printed.
            Process.Start(new ProcessStartInfo("bash", Path.Combine(root.FullName, "stubs", "cups-pdf-printer.sh") + " " + Queue) { UseShellExecute = false }).WaitForExit();
            // On each tick, every visible MessageBoxForm has its title and private msgbox_text
            // field (read by reflection) recorded, and is then closed. ToList copies the matches
            // first, because closing a form changes Application.OpenForms during the loop. Tests
            // that end with Assert.Empty(_messages) use this record to prove no box was shown.
            _closer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                {
                    _messages.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            // Started before the window exists, so a box raised while the window is built or signs
            // in is caught as well.
            _closer.Start();

            _window = new CashierWindow();
            // Follows the order of the program's own start: construct, PostInitializer, show.
            _window.PostInitializer();
            _window.Show();
            // Handles queued layout and paint messages, so the window is drawn before the sign-in
            // and the first test step.
            Application.DoEvents();
            // A failed sign-in here fails every test in the class.
            Assert.True(_window.Login("admin", "1234"));
        }

        /// <summary>
        /// Searches the whole control subtree. Single throws when the name is missing or appears
        /// twice, so each lookup also checks that the name is unique.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>What the cashier does in the next dialog of type T once it shows (a modal dialog runs the messages).</summary>
        private static void InDialog<T>(Action<T> act) where T : Form
        {
            // ShowDialog blocks the click that opens the dialog inside a modal loop. This timer,
            // started before that click, ticks inside that loop every 50 ms until a visible T
            // appears. The action must close the dialog, by OK, Cancel or Close, or the click
            // never returns.
            Timer timer = new Timer() { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                // Disposed before the action runs: the action pumps messages, and a second tick
                // would otherwise run it again on the same dialog.
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        private ISUSalesViewControl SaleView()
        {
            return Find<ISUSalesViewControl>(_window, "ISUSalesViewControl");
        }

        private DataGridView ReceiptRows()
        {
            return Find<DataGridView>(SaleView(), "ReceiptArticleListGrid");
        }

        /// <summary>Types an article number on the keypad and presses Enter.</summary>
        private void RingUp(string articleNumber)
        {
            // Sets the keypad line directly instead of pressing digit keys; Press is the variant
            // that also checks the keys can be reached.
            Find<TextBox>(SaleView(), "DataLine").Text = articleNumber;
            Find<Button>(SaleView(), "btnEnter").PerformClick();
            // Lets the window handle whatever the Enter key posted before the test reads the
            // receipt.
            Application.DoEvents();
        }

        /// <summary>Clicks a key of the sale view where the window shows it: the control seen at its corners must be the key.</summary>
        private void Press(string name)
        {
            // Checks the inner corners (1,1) and (Width-2, Height-2). At each corner it walks
            // GetChildAtPoint down from the window, converting the screen point into each level's
            // client coordinates, and counts only visible children. The deepest control found must
            // be the key itself, so a key that is covered or clipped fails Assert.Same before it
            // is clicked.
            Button key = Find<Button>(SaleView(), name);
            foreach (Point corner in new[] { new Point(1, 1), new Point(key.Width - 2, key.Height - 2) })
            {
                Point at = key.PointToScreen(corner);
                Control hit = _window;
                for (Control c; (c = hit.GetChildAtPoint(hit.PointToClient(at), GetChildAtPointSkip.Invisible)) != null; )
                    hit = c;
                Assert.Same(key, hit);
            }
            key.PerformClick();
            Application.DoEvents();
        }

        /// <summary>Pays what is left (or pays it back) by the Check key, which completes the receipt.</summary>
        private void PayByCheck()
        {
            // Clicks without Press's hit test, so the check key passes here even when another
            // control covers it.
            Find<Button>(SaleView(), "btnCheck").PerformClick();
            Application.DoEvents();
        }

        /// <summary>The text of the PDF that CUPS-PDF wrote (into ~/PDF) since <paramref name="before"/> and that holds each of <paramref name="texts"/>.</summary>
        private static string PrintedPdf(string[] before, params string[] texts)
        {
            // Polls for up to 30 seconds, with the 250 ms sleep in the loop's step so the first
            // check is immediate. Each PDF missing from `before` is turned into text by pdftotext
            // -layout. The first text holding every given string is returned; null means none
            // showed up in time.
            for (DateTime until = DateTime.Now.AddSeconds(30); DateTime.Now < until; System.Threading.Thread.Sleep(250))
                foreach (string file in Pdfs().Except(before))
                {
                    Process p = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
                    // U+FB00 is the "ff" ligature a PDF may hold in place of two letters; without
                    // the replacement, a search for text containing "ff" would miss. The output is
                    // read to the end before WaitForExit, so a full pipe cannot stall the process.
                    string pdf = p.StandardOutput.ReadToEnd().Replace("\ufb00", "ff");
                    p.WaitForExit();
                    if (texts.All(pdf.Contains)) return pdf;
                }
            return null;
        }

        private static string[] Pdfs()
        {
            // CUPS-PDF writes into ~/PDF. When the folder doesn't exist yet the result is empty,
            // so a snapshot taken before the first print still works.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.pdf") : new string[0];
        }

        /// <summary>
        /// The closer is disposed first so it cannot tick while the window closes; the database
        /// connection goes last, after the window that uses it.
        /// </summary>
        public void Dispose()
        {
            _closer.Dispose();
            _window.Close();
            _window.Dispose();
            Cashier.DisconnectFromDatabase();
        }

        [Fact]
        public void SaleView_TypedArticleNumber_ShowsRowAndTotal()
        {
            // Presses the keys that type 1001 and ring it up, then the More and Back keys. Each
            // Press also asserts that the key is visible and not covered.
            ISUSalesViewControl sale = _window.ShowSalesView();
            Application.DoEvents();

            foreach (string key in new[] { "btn1", "btn0", "btn0", "btn1", "btnEnter", "btnMore", "btnBack" })
                Press(key);

            DataGridView rows = Find<DataGridView>(sale, "ReceiptArticleListGrid");
            Assert.Equal(1, rows.Rows.Count);
            // One row at 25 is Kaffe, the article numbered 1001.
            Assert.Equal(25m, Cashier.GetCurrentReceipt().TotalNetPrice);
            // "C" formats with the current culture's currency format; the label is only required
            // to contain that text.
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
        public void CustomerDisplay_PortSettingUnreadable_StaysDarkAndTheSaleGoesOn()
        {
            // The display as StartUI turns it on, on a till whose port setting is not text: reading it throws.
            Cashier.SetSetting("SerialLCDPort", 3);
            // The display is made and turned on again so that it reads the setting just stored.
            Cashier.SetLCDType("STAR");
            Cashier.LCD.On();

            Cashier.SetSetting("ReceiptPrinterName", Queue);
            RingUp("1001");
            PayByCheck();
            // A fresh datastore numbers its first receipt 1. It is looked up under CurrentLegal,
            // which is the signed-in user's entity since no override is set.
            Assert.Equal(25m, Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, Cashier.CurrentLegal).TotalNetPrice);
        }

        [Fact]
        public void CashKey_NothingTyped_PaysTheRoundedRestOnce_SaleAndReturn_CardPaysExact()
        {
            // Cash totals are rounded by the locale's rule from here on. Example: Macka at 24.50
            // paid in cash gives a total of 25 with a rounding of 0.50; the same article paid by
            // card stays at 24.50 with no rounding.
            ReceiptEntry.RoundingType = LocaleManager.RoundingType;
            ArticleEntry article = Cashier.DS.ArticleDatastore.NewArticle();
            article.ArticleNumber = "1003";
            article.Name = "Macka";
            article.GroupName = "";
            article.NetPrice = 24.50m;
            article.Active = true;
            Cashier.DS.ArticleDatastore.Store(article);
            Cashier.SetSetting("ReceiptPrinterName", Queue);
            // Eight random hex characters make the company name unique, so PrintedPdf matches this
            // test's receipt and not a PDF left in ~/PDF by an earlier test.
            string company = "Avrundning " + Guid.NewGuid().ToString("N").Substring(0, 8);
            Cashier.SetSetting("CompanyName", company);

            string[] before = Pdfs();
            RingUp("1003");
            // Nothing has been typed, so the cash key pays the rounded rest and completes the
            // receipt; the new current receipt is empty.
            Press("btnCash");
            Assert.Equal(0, Cashier.GetCurrentReceipt().ArticleCount);
            // The receipt says where the rounded 0,50 comes from; one of 25,00 has no such row.
            Assert.Matches("Öresavrundning +" + 0.50m.ToString("0.00"), PrintedPdf(before, company, "Macka"));
            // Refund mode: the next receipt returns the article, so its total and rounding carry
            // the opposite sign, -25 and -0.50.
            Press("btnRefund");
            RingUp("1003");
            Press("btnCash");
            RingUp("1003");
            Press("btnCreditCard");
            // Receipts 1 to 3 in order: cash sale, cash return, card sale.
            var paid = Enumerable.Range(1, 3).Select(n => Cashier.DS.ReceiptDatastore.GetReceiptEntry(n, Cashier.CurrentLegal)).ToList();
            Assert.Equal(new[] { 25m, -25m, 24.50m }, paid.Select(r => r.TotalNetPrice));
            Assert.Equal(new[] { 0.50m, -0.50m, 0m }, paid.Select(r => r.Rounding));
            // The sv-SE culture writes a decimal comma, so 25 is formatted as "25,00".
            Assert.Equal(new[] { "Cash 25,00", "Cash -25,00", "CreditCard 24,50" }, paid.Select(r => string.Join("; ", r.Payments.Select(p => p.PaymentType + " " + p.Amount.ToString("0.00", new System.Globalization.CultureInfo("sv-SE"))))));
            // A new snapshot, so only the receipt of the whole-priced sale below is searched.
            before = Pdfs();
            RingUp("1001");
            Press("btnCash");
            string whole = PrintedPdf(before, company, "Kaffe");
            Assert.NotNull(whole);
            // Kaffe costs a whole 25.00 and needs no rounding, so its receipt must not carry a
            // rounding row.
            Assert.DoesNotContain("Öresavrundning", whole);
            Assert.Equal(0, Cashier.GetCurrentReceipt().ArticleCount);
            Assert.Empty(_messages);
        }

        [Fact]
        public void SettingsView_OpensEachTab()
        {
            // A copy of the tab list is made before the loop, since selecting a tab can change the
            // collection.
            ISUSettingsViewControl settings = _window.ShowSettingsView();
            TabControl tabs = Find<TabControl>(settings, "tabPane");
            // A demo licence hides the integrations and central tabs.
            Assert.DoesNotContain(tabs.TabPages.Cast<TabPage>(), t => t.Name == "tabIntegrations" || t.Name == "tabCentral");
            foreach (TabPage tab in tabs.TabPages.Cast<TabPage>().ToList())
            {
                // Selecting a tab and pumping messages lets it build its content. The asserts
                // check that the selection held and that the tab is not empty.
                tabs.SelectedTab = tab;
                Application.DoEvents();
                Assert.Same(tab, tabs.SelectedTab);
                Assert.True(tab.Controls.Count > 0);
            }
        }

        [Fact]
        public void RegistrationForm_ServiceRefuses_NoKeyStored()
        {
            // The central service URL points at this server, so the registration request goes to
            // it, and the test can read the calls the server received.
            using (CentralServer central = new CentralServer())
            {
                Cashier.SetSetting("CentralServiceUrl", central.Url);
                // An empty key before registering lets the final assert show that a refusal stores
                // no key.
                Cashier.SetSetting("LicenseKey", "");
                RegisterSystem form = (RegisterSystem)_window.RegisterForm();
                form.Show();
                form.Username.Text = "kund";
                form.Password.Text = "hemligt";
                form.btnRegister.PerformClick();

                // The form's status has to open with the refusal text, and the server must have
                // received the register POST.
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
            // A second window is built with the expired licence; `using` disposes it, and the
            // test's own window is left as it was.
            using (CashierWindow window = new CashierWindow())
            {
                window.PostInitializer();
                Assert.Single(window.Controls.Find("licenseExpiredPanel", true));
                Assert.Empty(window.Controls.Find("ISUSalesViewControl", true));
                // The menu panel is hidden, so only the expired-licence panel is left for the
                // user.
                Assert.False(window.Controls.Find("menuPanel", true).Single().Visible);
            }
        }

        [Fact]
        public void RegistrationForm_NoService_Refuses()
        {
            // With no service URL, Register must return null and give a message explaining why.
            Cashier.SetSetting("CentralServiceUrl", "");
            RegisterSystem form = (RegisterSystem)_window.RegisterForm();
            string message;
            Assert.Null(form.Register(out message));
            Assert.NotEqual("", message);
            form.Dispose();
        }

        [Fact]
        public void ParkView_ParkCompleteResumeSplit_SaleViewShowsTheCurrentReceipt()
        {
            // Kaffe and Bulle are rung up, then parked from the park view.
            Cashier.SetSetting("ReceiptPrinterName", Queue);
            RingUp("1001");
            RingUp("1002");
            ISUParkReceiptControl park = _window.ShowParkView();
            Find<Button>(park, "btnParkCurrent").PerformClick();
            Application.DoEvents();
            // Parked: the sale view shows a new, empty receipt.
            Assert.Equal(0, ReceiptRows().Rows.Count);
            Assert.Equal(0, Cashier.GetCurrentReceipt().ArticleCount);

            RingUp("1001");
            // The sale made while the other receipt is parked becomes receipt 1, at 25 for Kaffe.
            PayByCheck();
            Assert.Equal(25m, Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, Cashier.CurrentLegal).TotalNetPrice);
            Assert.Equal(0, ReceiptRows().Rows.Count);

            // Resumed from the park list ("Aktivera"): its rows are back.
            park = _window.ShowParkView();
            DataGridView parked = Find<DataGridView>(park, "parkedReceiptGrid");
            Assert.Equal(1, parked.Rows.Count);
            // DataGridView.OnCellClick is protected, so reflection raises the CellClick a click on
            // column 1 of the first row would raise.
            typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(parked, new object[] { new DataGridViewCellEventArgs(1, 0) });
            Application.DoEvents();
            // Both parked rows are back: 25 + 15 = 40.
            Assert.Equal(2, ReceiptRows().Rows.Count);
            Assert.Equal(40m, Cashier.GetCurrentReceipt().TotalNetPrice);

            // Split: Bulle goes to a new receipt, which is shown; the rest is parked.
            park = _window.ShowParkView();
            // Registered before the split key is clicked, because that click stays blocked until
            // the dialog closes. Checking item 1 picks Bulle to move.
            InDialog<SplitReceiptDialog>(d =>
            {
                Find<CheckedListBox>(d, "Rows").SetItemChecked(1, true);
                Find<Button>(d, "btnOk").PerformClick();
            });
            Find<Button>(park, "btnSplitReceipt").PerformClick();
            Application.DoEvents();
            Assert.Equal(1, ReceiptRows().Rows.Count);
            // The current receipt now holds only Bulle at 15. The Kaffe row stays parked, as the
            // lookup below shows.
            Assert.Equal(15m, Cashier.GetCurrentReceipt().TotalNetPrice);
            // A window from yesterday to tomorrow covers the receipt parked during this test;
            // Single checks that exactly one receipt is parked.
            Assert.Equal(25m, Cashier.DS.ReceiptDatastore.GetPausedReceiptEntryList(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), Cashier.CurrentLegal).Single().TotalNetPrice);
            Assert.Empty(_messages);
        }

        [Fact]
        public void CloseDayView_RepurchaseOfOneRow_SaleViewShowsTheReturnThatKeepsTheOriginalNumber()
        {
            Cashier.SetSetting("ReceiptPrinterName", Queue);
            Cashier.SetSetting("CompanyName", "Hornbutiken " + Guid.NewGuid().ToString("N").Substring(0, 8));
            RingUp("1001");
            RingUp("1002");
            // Receipt 1 holds Kaffe and Bulle.
            PayByCheck();

            ISUCloseDayControl closeDay = _window.ShowCloseDayView();
            // Finds receipt 1 by number and unchecks item 1 (Bulle), so only Kaffe is returned.
            InDialog<RepurchaseDialog>(d =>
            {
                Find<TextBox>(d, "ReceiptNumber").Text = "1";
                Find<Button>(d, "btnFind").PerformClick();
                Find<CheckedListBox>(d, "Rows").SetItemChecked(1, false);
                Find<Button>(d, "btnOk").PerformClick();
            });
            Find<Button>(closeDay, "btnRepurchase").PerformClick();
            Application.DoEvents();

            // One row for -25: the returned Kaffe.
            Assert.Equal(1, ReceiptRows().Rows.Count);
            Assert.Contains((-25m).ToString("C"), Find<Label>(SaleView(), "lblTotal").Text);
            PayByCheck();
            var stored = Cashier.DS.ReceiptDatastore.GetReceiptEntry(2, Cashier.CurrentLegal);
            Assert.Equal(-25m, stored.TotalNetPrice);
            // The return becomes receipt 2 and keeps "1", the sold receipt's number, as its
            // original.
            Assert.Equal("1", stored.OrginalReceiptNumber);

            // Back on the screen, the receipts completed since are listed; the newest prints a copy, then reads as copied.
            RingUp("1002");
            // Receipt 3 sells Bulle, so the list below holds receipts 1, 2 and 3.
            PayByCheck();
            string[] before = Pdfs();
            Find<Button>(Find<Panel>(_window, "menuPanel"), "btnCloseDay").PerformClick();
            DataGridView receipts = Find<DataGridView>(_window, "ReceiptList");
            Assert.Equal(new[] { 1, 2, 3 }, receipts.Rows.Cast<DataGridViewRow>().Select(r => ((Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry)r.DataBoundItem).ReceiptNumber));
            // Row 2 is receipt 3, the newest, with Bulle.
            receipts.CurrentCell = receipts.Rows[2].Cells[0];
            Find<Button>(_window, "printCopy").PerformClick();
            // The copy must carry the company name and the copy mark, and list Bulle.
            Assert.Contains("Bulle", PrintedPdf(before, Cashier.GetSettingString("CompanyName"), "KOPIA"));
            // The list is opened again so it reloads. The copy key is now disabled for the same
            // receipt, so a second copy cannot be printed.
            Find<Button>(Find<Panel>(_window, "menuPanel"), "btnCloseDay").PerformClick();
            receipts = Find<DataGridView>(_window, "ReceiptList");
            receipts.CurrentCell = receipts.Rows[2].Cells[0];
            Assert.False(Find<Button>(_window, "printCopy").Enabled);
            Assert.Empty(_messages);
        }

        [Fact]
        public void CloseDayView_RepurchaseByItsBarcodeWithTheCentralOff_FindsTheTillsReceiptReturnedInCash()
        {
            Cashier.SetSetting("ReceiptPrinterName", Queue);
            RingUp("1001");
            RingUp("1002");
            PayByCheck();
            // PublicId is the code printed on the receipt as its barcode.
            string barcode = Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, Cashier.CurrentLegal).PublicId;

            // Its number finds it, and so does the barcode printed on it, which is returned.
            int byNumber = 0;
            InDialog<RepurchaseDialog>(d =>
            {
                Find<TextBox>(d, "ReceiptNumber").Text = "1";
                Find<Button>(d, "btnFind").PerformClick();
                byNumber = Find<CheckedListBox>(d, "Rows").Items.Count;
                // The same receipt is searched again by barcode before OK, so it is the barcode
                // search that feeds the return.
                Find<TextBox>(d, "ReceiptNumber").Text = barcode;
                Find<Button>(d, "btnFind").PerformClick();
                Find<Button>(d, "btnOk").PerformClick();
                d.Close();   // a receipt not found leaves it open
            });
            Find<Button>(_window.ShowCloseDayView(), "btnRepurchase").PerformClick();
            // The cash key pays the return, which becomes receipt 2.
            Press("btnCash");
            // Two items: Kaffe and Bulle, both rows of receipt 1.
            Assert.Equal(2, byNumber);
            ReceiptEntry stored = Cashier.DS.ReceiptDatastore.GetReceiptEntry(2, Cashier.CurrentLegal);
            Assert.Equal("1", stored.OrginalReceiptNumber);
            // The whole receipt is returned, 25 + 15 = 40, paid back in cash.
            Assert.Equal("Cash -40,00", string.Join("; ", stored.Payments.Select(p => p.PaymentType + " " + p.Amount.ToString("0.00", new System.Globalization.CultureInfo("sv-SE")))));
            Assert.Empty(_messages);
        }

        [Fact]
        public void CloseDayView_RepurchaseByBarcodeWithTheCentralOn_NamesTheOriginalRowsAndOffersOnlyTheRowsNotYetReturned()
        {
            using (var central = new CentralServer())
            {
                Cashier.SetSetting("ReceiptPrinterName", Queue);
                Cashier.SetSetting("CentralServiceActive", true);
                Cashier.SetSetting("CentralServiceUrl", central.Url);
                // As the start does with the central service on: the server's ping, then the receipt sender.
                Cashier.CheckInternet();
                // The sender runs until Stop in the finally block, so a failed assert doesn't
                // leave it running into later tests.
                Dradario.Isupos.Client.Base.Modules.ReceiptSender.ReceiptSenderManager.Start();
                try
                {
                    // Waits up to 30 seconds, pumping messages, until the server has received n
                    // receipts; the checks below read the server's copy.
                    Action<int> sent = n => { for (DateTime until = DateTime.Now.AddSeconds(30); central.Receipts.Count < n && DateTime.Now < until; System.Threading.Thread.Sleep(100)) Application.DoEvents(); };
                    RingUp("1001");
                    RingUp("1002");
                    PayByCheck();
                    string barcode = Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, Cashier.CurrentLegal).PublicId;
                    sent(1);

                    // The coffee comes back, the receipt found by its barcode.
                    InDialog<RepurchaseDialog>(d =>
                    {
                        Find<TextBox>(d, "ReceiptNumber").Text = barcode;
                        Find<Button>(d, "btnFind").PerformClick();
                        // Unchecking item 1 leaves Kaffe as the only row returned.
                        Find<CheckedListBox>(d, "Rows").SetItemChecked(1, false);
                        Find<Button>(d, "btnOk").PerformClick();
                    });
                    Find<Button>(_window.ShowCloseDayView(), "btnRepurchase").PerformClick();
                    PayByCheck();
                    sent(2);
                    // The returned article's RepurchaseArticleGuid must equal the Guid of the
                    // first article on the original receipt, which ties the returned row to the
                    // sold row.
                    Assert.Equal((string)central.Receipts.First()["Articles"][0]["Guid"], (string)central.Receipts.Last()["Articles"].Single()["RepurchaseArticleGuid"]);

                    // Looked up again, only the bun is offered; a barcode found on neither offers nothing.
                    string[] offered = null;
                    string unknown = null;
                    InDialog<RepurchaseDialog>(d =>
                    {
                        Find<TextBox>(d, "ReceiptNumber").Text = barcode;
                        Find<Button>(d, "btnFind").PerformClick();
                        // The first word of each offered item is the article name, so only rows
                        // not yet returned are listed.
                        offered = Find<CheckedListBox>(d, "Rows").Items.Cast<object>().Select(i => i.ToString().Split(' ')[0]).ToArray();
                        // A barcode no receipt carries; the status text and the item count are
                        // joined, so a not-found status with zero items reads as one string.
                        Find<TextBox>(d, "ReceiptNumber").Text = "7350000000999";
                        Find<Button>(d, "btnFind").PerformClick();
                        unknown = Find<Label>(d, "Status").Text + Find<CheckedListBox>(d, "Rows").Items.Count;
                        d.Close();
                    });
                    Find<Button>(_window.ShowCloseDayView(), "btnRepurchase").PerformClick();
                    Assert.Equal(new[] { "Bulle" }, offered);
                    Assert.Equal("Kvittot finns inte0", unknown);
                }
                finally
                {
                    // Stops the sender even when an assert above failed.
                    Dradario.Isupos.Client.Base.Modules.ReceiptSender.ReceiptSenderManager.Stop();
                }
            }
        }

        [Fact]
        public void ArticleSettings_NewQuickButton_ShowsInTheOpenSaleViewAndRingsUpItsArticle()
        {
            // As StartUI does: the matrix's first slot is its blank button.
            Dradario.Isupos.Client.Base.Modules.QuickButtons.QuickButtonManager.Init();
            // The new articles are made in the article tab of the settings view.
            ISUSettingsViewControl settings = _window.ShowSettingsView();
            TabControl tabs = Find<TabControl>(settings, "tabPane");
            tabs.SelectedTab = tabs.TabPages["tabArticle"];
            Application.DoEvents();
            // Three new articles, stored, each get a quick button.
            Control articleTab = tabs.TabPages["tabArticle"];
            foreach (string name in new[] { "Te", "Saft", "Kaka" })
            {
                // New, name, price, Save. The dialog for the quick button is then answered with
                // OK, and it is registered before the click that opens it.
                Find<Button>(articleTab, "btnNew").PerformClick();
                Find<TextBox>(articleTab, "txtName").Text = name;
                Find<TextBox>(articleTab, "txtNetPrice").Text = name == "Te" ? "20" : "12";
                Find<Button>(articleTab, "btnSave").PerformClick();
                InDialog<CreateNewArticleButtonDialog>(d => Find<Button>(d, "btnOk").PerformClick());
                Find<Button>(settings, "createQuickButton").PerformClick();
            }

            Find<Button>(_window, "btnSales").PerformClick();
            Application.DoEvents();
            // Five rows: the two articles added in the constructor and the three made here.
            Assert.Equal(5, Find<DataGridView>(SaleView(), "ArticleDataGrid").Rows.Count);
            // Each button is shown whole in the matrix (scrolled to), which the payment keys leave free.
            Control matrix = Find<Control>(SaleView(), "isuButtonMatrixControl1");
            FlowLayoutPanel buttons = Find<FlowLayoutPanel>(matrix, "buttonPanel");
            // Four buttons: the matrix's blank first slot and one for each new article.
            Assert.Equal(4, buttons.Controls.Count);
            foreach (Control button in buttons.Controls.Cast<Control>().Reverse())
            {
                // Each button is scrolled to, from the last one back, and must then lie entirely
                // inside the panel's visible area.
                buttons.ScrollControlIntoView(button);
                Assert.Equal(button.Bounds, Rectangle.Intersect(button.Bounds, buttons.ClientRectangle));
            }
            // The matrix must not overlap the payment keys.
            Assert.False(matrix.Bounds.IntersectsWith(Find<Control>(SaleView(), "isuPaymentButtonControl1").Bounds));
            buttons.Controls.OfType<MatrixButton>().Single(b => b.Text == "Te").PerformClick();
            Application.DoEvents();
            Assert.Equal(1, ReceiptRows().Rows.Count);
            // The Te button rings up Te at 20, the price typed for it above.
            Assert.Equal(20m, Cashier.GetCurrentReceipt().TotalNetPrice);
            Assert.Empty(_messages);
        }

        [Fact]
        public void CentralArticleSync_ArticleShowsInTheOpenSaleView()
        {
            using (CentralServer central = new CentralServer())
            {
                // The server offers one article for the sync to pick up.
                central.Articles["3003"] = new Newtonsoft.Json.Linq.JObject
                {
                    ["ArticleNumber"] = "3003", ["Name"] = "Te", ["GroupName"] = "Fika", ["PriceIncVat"] = 22M, ["Vat"] = 25, ["Active"] = true,
                    ["IsActive"] = true, ["InfoUpdateTime"] = DateTime.Now, ["BarcodeAlternatives"] = new Newtonsoft.Json.Linq.JArray(),
                };
                Cashier.SetSetting("CentralServiceActive", true);
                Cashier.SetSetting("CentralServiceUrl", central.Url);
                Cashier.SetSetting("CentralServiceUsername", "till");
                Cashier.SetSetting("CentralServicePassword", "secret");
                // As StartUI does: the sync stores on its own thread.
                Cashier.StartCentralAPI();
                Till.Start("StartCentralLinks");
                try
                {
                    DataGridView list = Find<DataGridView>(SaleView(), "ArticleDataGrid");
                    // Waits up to 40 seconds, pumping messages, until the list shows 3 rows: the
                    // constructor's two and the synced article.
                    for (DateTime until = DateTime.Now.AddSeconds(40); list.Rows.Count < 3 && DateTime.Now < until; System.Threading.Thread.Sleep(100))
                        Application.DoEvents();
                    Assert.Contains("3003", list.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ArticleNumber"].Value));
                }
                finally
                {
                    // Stops the sync and clears and stops Central, then sets it to null, so later
                    // tests find no central connection.
                    Dradario.Isupos.Client.Base.Modules.ArticleUpdater.ArticleSynchronizer.Stop();
                    Cashier.Central?.ClearQueue();
                    Cashier.Central?.Stop();
                    Cashier.Central = null;
                }
            }
        }

        [Fact]
        public void PrinterTab_ChosenPrinterSaved_ReceiptsPrintAndNumbersStayNumbers()
        {
            Cashier.SetSetting("CompanyName", "Hornbutiken " + Guid.NewGuid().ToString("N").Substring(0, 8));
            ISUSettingsViewControl settings = _window.ShowSettingsView();
            TabControl tabs = Find<TabControl>(settings, "tabPane");
            tabs.SelectedTab = tabs.TabPages["tabPrinter"];
            Application.DoEvents();
            ComboBox printer = Find<ComboBox>(settings, "ReceiptPrinter");
            // Choosing the queue and saving must store exactly its name.
            printer.SelectedItem = Queue;
            Find<Button>(tabs.TabPages["tabPrinter"], "btnSave").PerformClick();
            Assert.Equal(Queue, Cashier.GetSetting("ReceiptPrinterName"));
            // The wait times were never set: they stay unset.
            Assert.Null(Cashier.GetSetting("WaitForPrintMaxTime"));

            string[] before = Pdfs();
            Find<Button>(_window, "btnSales").PerformClick();
            RingUp("1001");
            RingUp("1002");
            PayByCheck();
            // The random company name ties the PDF to this test's receipt.
            string pdf = PrintedPdf(before, Cashier.GetSettingString("CompanyName"));
            Assert.NotNull(pdf);
            Assert.Contains("Kaffe", pdf);
            Assert.Contains("Bulle", pdf);

            Find<Button>(_window, "btnSettings").PerformClick();
            // A value typed into the box on the printer tab, then saved.
            Find<TextBox>(settings, "WaitForPrintMaxTime").Text = "20";
            Find<Button>(tabs.TabPages["tabPrinter"], "btnSave").PerformClick();
            // Assert.Equal with an object compares with Equals, so only a boxed int 20 passes: the
            // text "20" or a long would fail.
            Assert.Equal(20, Cashier.GetSetting("WaitForPrintMaxTime"));

            before = Pdfs();
            Find<Button>(_window, "btnSales").PerformClick();
            RingUp("1002");
            PayByCheck();
            Assert.Contains("Bulle", PrintedPdf(before, Cashier.GetSettingString("CompanyName")));
            // The second sale of this test is stored as receipt 2.
            Assert.Equal(2, Cashier.DS.ReceiptDatastore.GetReceiptEntry(2, Cashier.CurrentLegal).ReceiptNumber);
            Assert.Empty(_messages);
        }

        [Fact]
        public void SaleView_ScannedTableMarkerCode_SetsTheTableAndRingsUpNothing()
        {
            // A table marker button with barcode B5 and button data "5", stored in the datastore.
            Dradario.Isupos.Client.Base.Data.Settings.MatrixButtonEntry marker = Cashier.DS.MatrixButtonDatastore.NewMatrixButtonEntry();
            marker.Name = "Bord 5";
            marker.Function = Dradario.Isupos.Client.Base.Data.Settings.MatrixButtonFunctionEnum.TableMarker;
            marker.ButtonData = "5";
            marker.Barcode = "B5";
            Cashier.DS.MatrixButtonDatastore.Store(marker);
            Find<Button>(_window, "btnSales").PerformClick();

            // The barcode is typed as if it were an article number.
            RingUp("B5");
            Assert.Equal("5", Cashier.GetCurrentReceipt().TableMarker);
            Assert.EndsWith("#5", Find<Label>(SaleView(), "TableMarkerLabel").Text);
            // The receipt takes table 5 but gets no row.
            Assert.Equal(0, ReceiptRows().Rows.Count);
            Assert.Empty(_messages);
        }

        [Fact]
        public void ArticleSettings_Opened_ShowsTheHighlightedArticle()
        {
            // The control is made on its own, outside the window, and has to select and show an
            // article straight away.
            var settings = new ISUArticleSettingsControl();
            DataGridView list = Find<DataGridView>(settings, "articleList");
            Assert.Equal("1001", ((ArticleEntry)list.SelectedRows[0].DataBoundItem).ArticleNumber);
            Assert.Equal("1001", Find<TextBox>(settings, "txtArticleNumber").Text);
        }

        [Fact]
        public void ArticleSettings_AllFieldsFilter_HighlightsTheShownArticle()
        {
            // The datastore lists "100-5" first; the filter's sort by number puts it last.
            ArticleEntry article = Cashier.DS.ArticleDatastore.NewArticle();
            article.ArticleNumber = "100-5";
            article.Name = "Te";
            article.GroupName = "";
            article.NetPrice = 20m;
            article.Active = true;
            Cashier.DS.ArticleDatastore.Store(article);
            // The edit form shows 1002 before the filter is applied.
            var settings = new ISUArticleSettingsControl();
            settings.ShowSelectedEntry(Cashier.DS.ArticleDatastore.GetArticleEntryList().Single(a => a.ArticleNumber == "1002").DatastoreId);

            // All three numbers contain "100". The selection must stay on 1002, and the form must
            // show it, even after the filter re-sorts the list.
            settings.UpdateArticleList("100", ArticleFilterField.AllFields, true);
            DataGridView list = Find<DataGridView>(settings, "articleList");
            Assert.Equal("1002", ((ArticleEntry)list.SelectedRows[0].DataBoundItem).ArticleNumber);
            Assert.Equal("1002", Find<TextBox>(settings, "txtArticleNumber").Text);
        }

        [Fact]
        public void ArticleSettings_FilterWithAParenthesis_FindsTheArticle()
        {
            // An unmatched "(" in the filter must be matched as plain text.
            ArticleEntry article = Cashier.DS.ArticleDatastore.NewArticle();
            article.ArticleNumber = "1003";
            article.Name = "Saft (röd)";
            article.GroupName = "";
            article.NetPrice = 12m;
            article.Active = true;
            Cashier.DS.ArticleDatastore.Store(article);
            var settings = new ISUArticleSettingsControl();

            settings.UpdateArticleList("(röd", ArticleFilterField.ArticleName, true);
            Assert.Equal(new[] { "1003" }, Find<DataGridView>(settings, "articleList").Rows.Cast<DataGridViewRow>().Select(r => ((ArticleEntry)r.DataBoundItem).ArticleNumber));
        }

        /// <summary>The article settings in the settings view's article tab, showing the article numbered articleNumber.</summary>
        private ISUArticleSettingsControl ArticleTab(string articleNumber)
        {
            // Selects the article tab, lets it build, then shows the article by its datastore id.
            ISUSettingsViewControl settings = _window.ShowSettingsView();
            TabControl tabs = Find<TabControl>(settings, "tabPane");
            tabs.SelectedTab = tabs.TabPages["tabArticle"];
            Application.DoEvents();
            var articles = Find<ISUArticleSettingsControl>(settings, "isuArticleSettingsControl1");
            articles.ShowSelectedEntry(Cashier.DS.ArticleDatastore.GetArticleEntry(articleNumber).DatastoreId);
            return articles;
        }

        [Fact]
        public void ArticleSettings_NewAfterAWeighedOpenNonAccumulativeArticle_StoresTheNewArticleWithoutTheseFlags()
        {
            // The shown article has all four flags set, so a new article made while it is open
            // must not inherit them.
            ArticleEntry article = Cashier.DS.ArticleDatastore.NewArticle();
            article.ArticleNumber = "1003";
            article.Name = "Lösgodis";
            article.GroupName = "";
            article.Active = true;
            article.UseScale = true;
            article.OpenArticle = true;
            article.NonAccumulative = true;
            article.AskForSerialNumber = true;
            Cashier.DS.ArticleDatastore.Store(article);
            ISUArticleSettingsControl articles = ArticleTab("1003");

            // New and Save without a number; the test expects the new article to be numbered 1004,
            // the one after 1003.
            Find<Button>(articles, "btnNew").PerformClick();
            Find<TextBox>(articles, "txtName").Text = "Te";
            Find<Button>(articles, "btnSave").PerformClick();
            ArticleEntry saved = Cashier.DS.ArticleDatastore.GetArticleEntry("1004");
            Assert.Equal(new[] { false, false, false, false }, new[] { saved.UseScale, saved.OpenArticle, saved.NonAccumulative, saved.AskForSerialNumber });
            Assert.Empty(_messages);
        }

        [Fact]
        public void ArticleSettings_CompanyNoLongerListed_SavesAndKeepsTheCompany()
        {
            ArticleEntry article = Cashier.DS.ArticleDatastore.GetArticleEntryList().Single(a => a.ArticleNumber == "1001");
            // A company the settings do not list.
            article.ForLegal = "5561234567";
            Cashier.DS.ArticleDatastore.Store(article);
            ISUArticleSettingsControl settings = ArticleTab("1001");

            // Edit and then Save without a change must not clear the company.
            Find<Button>(settings, "btnEdit").PerformClick();
            Find<Button>(settings, "btnSave").PerformClick();
            Assert.Equal("5561234567", Cashier.DS.ArticleDatastore.GetArticleEntry(article.DatastoreId).ForLegal);
        }

        [Fact]
        public void ArticleSettings_PriceEditedWithNoRateOffered_WorksOutThePriceWithTheDefaultRate()
        {
            // Gift cards are offered 0% only, so the article's 25% leaves no rate selected.
            ArticleEntry article = Cashier.DS.ArticleDatastore.GetArticleEntryList().Single(a => a.ArticleNumber == "1001");
            // The gift card type offers only 0%, so the article's rate has no matching item in the
            // list.
            article.ArticleType = ArticleTypeEnum.GiftCard;
            article.VatType = ArticleVatType.Vat3;
            Cashier.DS.ArticleDatastore.Store(article);
            ISUArticleSettingsControl settings = ArticleTab("1001");
            Assert.Null(Find<ComboBox>(settings, "listVat").SelectedItem);

            TextBox netPrice = Find<TextBox>(settings, "txtNetPrice");
            // 50 becomes 40 (50 / 1.25) when the default rate is 25%.
            netPrice.Text = "50";
            // Leaving the field raises its Leave event.
            typeof(Control).GetMethod("OnLeave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(netPrice, new object[] { EventArgs.Empty });
            // The format uses the current culture, like the box, so the decimal separator matches.
            Assert.Equal(String.Format("{0:0.00}", 40m), Find<TextBox>(settings, "txtGrossPrice").Text);
        }

        [Fact]
        public void ArticleSettings_EditCancelled_ShowsTheStoredArticleAndALaterSaveKeepsIt()
        {
            ISUArticleSettingsControl articles = ArticleTab("1001");

            // The name and connected articles are changed, then Cancel is pressed.
            Find<Button>(articles, "btnEdit").PerformClick();
            Find<TextBox>(articles, "txtName").Text = "Te";
            InDialog<EditConnectedArticlesDialog>(d =>
            {
                Find<TextBox>(d, "Articles").Text = "1002";
                Find<Button>(d, "btnOk").PerformClick();
            });
            Find<Button>(articles, "btnConnectedArticles").PerformClick();
            Find<Button>(articles, "btnCancel").PerformClick();
            // Cancel brings back the stored name and the empty connected-articles field.
            Assert.Equal(new[] { "Kaffe", "" }, new[] { Find<TextBox>(articles, "txtName").Text, Find<TextBox>(articles, "txtConnectedArticles").Text });

            // Saving after the cancel must store the article as it was, not the cancelled edit.
            Find<Button>(articles, "btnEdit").PerformClick();
            Find<Button>(articles, "btnSave").PerformClick();
            Assert.Equal("Kaffe", Cashier.DS.ArticleDatastore.GetArticleEntry("1001").Name);
            Assert.Empty(_messages);
        }

        [Fact]
        public void ArticleSettings_ConnectedArticlesDialogCancelled_KeepsTheConnectedArticles()
        {
            ISUArticleSettingsControl articles = ArticleTab("1001");

            Find<Button>(articles, "btnEdit").PerformClick();
            // The dialog's own Cancel must leave the connected-articles field as it was.
            InDialog<EditConnectedArticlesDialog>(d =>
            {
                Find<TextBox>(d, "Articles").Text = "1002";
                Find<Button>(d, "btnCancel").PerformClick();
            });
            Find<Button>(articles, "btnConnectedArticles").PerformClick();
            Assert.Equal("", Find<TextBox>(articles, "txtConnectedArticles").Text);
        }
    }
}
