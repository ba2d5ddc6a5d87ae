/*
 * Tests the till's SOAP links against a local CentralWcfServer that plays both the central server
 * and the Visma service, so each assertion can read what the till sent straight from that server's
 * collections. Each test gets a freshly opened till logged in as cashier number 1 with one open
 * receipt. The server and the till folder are kept in fields and released in Dispose. Tests that
 * need WinForms controls host them in a shown form and pump messages with Application.DoEvents.
 * Tests that expect a dialog use a Timer whose ticks run on the UI thread while the dialog is
 * open.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Customer;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.CashierUI;
using Dradario.Isupos.Client.CashierUI.Controls;
using Dradario.Lagerkoll.CentralServiceLibrary;
using StandIns;
using Xunit;
using ArticleEntry = Dradario.Isupos.Client.Base.Data.Article.ArticleEntry;

namespace Tests
{
    /// <summary>
    /// The till's SOAP links, against the stand-in (stubs/CentralWcf): the central server's
    /// Isupos3Integration.svc (CentralServiceUrl) for member cards, articles and parked receipts,
    /// and the Visma service (VismaSericeHost/VismaServicePort). The real Cashier behind the start
    /// gates (Till), with the two service clients StartUI makes.
    /// </summary>
    [Collection("Cashier")]
    public class CentralWcfTests : IDisposable
    {
        /// <summary>
        /// Shared by every OpenTill call of one test, so the two tills in the parked-receipt test
        /// talk to the same server.
        /// </summary>
        private CentralWcfServer central;
        /// <summary>
        /// Folder of the currently open till; it is replaced when a test opens a second till, so
        /// Dispose closes whichever till is open last.
        /// </summary>
        private string dir;

        public CentralWcfTests()
        {
            // Mono's WCF HTTP client, called on a thread with the window's synchronization context, now
            // and then waits out its 60 s timeout (README): the till's calls run here without one.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            dir = OpenTill("1");
        }

        /// <summary>
        /// Opens a till holding the single article 1001 at a net price of 25.00 and points the
        /// central settings at the local server. It then creates new integration clients, logs in
        /// and starts a receipt, so tests can add articles at once. Returns the folder that
        /// Till.Close needs.
        /// </summary>
        private string OpenTill(string cashierNumber)
        {
            string path = Till.Open("wcf", new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", GroupName = "Fika", NetPrice = 25.00M, Vat = 25M });
            // Created only on the first call, so a reopened till keeps the parked receipts and
            // other data of the earlier one.
            central = central ?? new CentralWcfServer("kassa", "hemligt");
            Cashier.SetSetting("CashierNumber", cashierNumber);
            Cashier.SetSetting("CentralServiceActive", true);
            Cashier.SetSetting("CentralServiceUrl", central.Url);
            Cashier.SetSetting("CentralServiceUsername", "kassa");
            Cashier.SetSetting("CentralServicePassword", "hemligt");
            // The clients are made after the settings above are written, and each opened till gets
            // new ones.
            Cashier.VismaWcf = new VismaServiceIntegration();
            Cashier.CentralWcf = new CentralServiceIntegration();
            Cashier.Login("1", "1");
            Cashier.NewReceipt();
            return path;
        }

        /// <summary>
        /// Closes the till before stopping the server, then turns automatic install of the WinForms
        /// synchronization context back on for later tests in the collection.
        /// </summary>
        public void Dispose()
        {
            Till.Close(dir);
            central.Dispose();
            WindowsFormsSynchronizationContext.AutoInstall = true;
        }

        /// <summary>
        /// Searches the whole control tree by name; Single throws if no control or more than one
        /// control has that name, so a renamed control fails the test at once.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Docks the control into a 900×700 form and shows it. DoEvents lets the form process its
        /// pending messages before the test clicks anything. Callers dispose the returned form with
        /// using.
        /// </summary>
        private static Form Show(Control control)
        {
            var form = new Form { Width = 900, Height = 700 };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>The parked receipts' list loads from the central in the background.</summary>
        private static void WaitForTheList(ISUParkReceiptControl park)
        {
            // Pumps messages until the loading label hides or 20 s pass; a timeout does not fail
            // here, only the asserts that follow do.
            for (DateTime until = DateTime.Now.AddSeconds(20); Find<Label>(park, "loadingLabel").Visible && DateTime.Now < until;)
                Application.DoEvents();
        }

        [Fact]
        public void MemberCardsAtTheCentralAreListedInTheCustomerSyncAndTheTillsCustomersReachTheCentral()
        {
            // Both settings are needed before GetConnector so it returns a connector that works
            // against the central.
            Cashier.SetSetting("CustomerDatasource", CustomerDatasourceEnum.OfflineWithCentral.ToString());
            Cashier.SetSetting("EnableCentralCustomers", true);
            central.Central.MemberCards["M100"] = new MemberCardEntry { MemberNo = "M100", MemberCardType = MemberCardTypeEnum.Member, Company = "Bageriet AB", City = "Umeå", TimeUpdated = DateTime.Now };
            ICentralCustomerConnector connector = CustomerConnectorFactory.GetConnector();

            // The card's Company is expected to come back as the customer's Name, keyed by the
            // member number.
            Assert.Equal("Bageriet AB", connector.GetCustomerList()["M100"].Name);
            CustomerEntry found = connector.GetCustomer("M100");
            Assert.Equal("Umeå", found.Address.City);
            Assert.True(found.ExistsInCentral);

            CustomerEntry local = Cashier.DS.ArticleDatastore.NewCustomerEntry();
            local.CustomerNumber = "K7";
            local.Name = "Kiosken";
            local.Description = "";
            local.Address.Attention = "Eva Berg";
            // The Attention value "Eva Berg" is expected to reach the central split at the space
            // into first name "Eva" and last name "Berg".
            connector.StoreCustomer(local);
            MemberCardEntry card = central.Central.MemberCards["K7"];
            Assert.Equal(new[] { "Kiosken", "Eva", "Berg" }, new[] { card.Company, card.FirstName, card.LastName });
            // Storing through the connector also marks the till's own copy as known to the
            // central.
            Assert.True(Cashier.DS.ArticleDatastore.GetCustomerEntry("K7").ExistsInCentral);
        }

        [Fact]
        public void ANewArticleSavedInTheArticleSettingsReachesTheCentralAChangedPriceIsSentAsAnUpdateAndItsInformationIsFetched()
        {
            var settings = new ISUArticleSettingsControl();
            using (Show(settings))
            {
                Find<Button>(settings, "btnNew").PerformClick();
                Find<TextBox>(settings, "txtName").Text = "Bulle";
                Find<TextBox>(settings, "txtNetPrice").Text = 15.00M.ToString();
                Find<CheckBox>(settings, "chkSyncWithCentral").Checked = true;
                Find<Button>(settings, "btnSave").PerformClick();
                // The till holds only article 1001, so the saved article is expected to be
                // numbered 1002.
                var added = central.Central.Articles["1002"];
                // The price typed into the net-price box is expected back as the central's
                // PriceIncVat.
                Assert.Equal(new object[] { "Bulle", 15.00M }, new object[] { added.Name, added.PriceIncVat });

                Find<Button>(settings, "btnEdit").PerformClick();
                Find<TextBox>(settings, "txtNetPrice").Text = 18.00M.ToString();
                Find<Button>(settings, "btnSave").PerformClick();
                Assert.Equal(18.00M, central.Central.Articles["1002"].PriceIncVat);

                // The article information dialog fetches the saved article from the central.
                string shown = null;
                // Runs on the UI thread while the information dialog is open; it keeps the last
                // article name it read and closes the dialog once the name is filled or 20 s have
                // passed.
                var poll = new Timer { Interval = 200 };
                DateTime until = DateTime.Now.AddSeconds(20);
                poll.Tick += (sender, e) =>
                {
                    CentralInformationDialog info = Application.OpenForms.OfType<CentralInformationDialog>().SingleOrDefault();
                    shown = info == null ? null : Find<TextBox>(info, "txtArticleName").Text;
                    if (info != null && (shown != "" || DateTime.Now > until))
                    {
                        poll.Stop();
                        info.Close();
                    }
                };
                poll.Start();
                Find<Button>(settings, "btnCentralInfo").PerformClick();
                // If the dialog never opened, shown stays null and this assert fails.
                Assert.Equal("Bulle", shown);
            }
        }

        [Fact]
        public void AReceiptParkedAtTheCentralOnOneTillIsPickedUpOnAnother()
        {
            // Without this setting parking would not go through the central, and the second till
            // could not find the receipt.
            Cashier.SetSetting("CentralParkedReceiptWarehousing", true);
            Cashier.AddArticleToCurrentReceipt("1001", 2M, false);
            var park = new ISUParkReceiptControl();
            using (Show(park))
            {
                Find<Button>(park, "btnParkCurrent").PerformClick();
                WaitForTheList(park);
            }
            // Parking the two coffees leaves exactly one warehouse entry at the central.
            Assert.Single(central.Central.WarehouseEntries);

            // Reopens as cashier number 2 on the same server, so the parked receipt can come only
            // from the central.
            Till.Close(dir);
            dir = OpenTill("2");
            // Settings belong to the newly opened till, so the setting is written again.
            Cashier.SetSetting("CentralParkedReceiptWarehousing", true);
            park = new ISUParkReceiptControl();
            using (Show(park))
            {
                park.UpdateReceiptList();
                var grid = Find<DataGridView>(park, "parkedReceiptGrid");
                WaitForTheList(park);
                Assert.Equal(1, grid.Rows.Count);
                // The cashier clicks the row's "Aktivera" button (column 1).
                typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellEventArgs(1, 0) });
            }
            // Picking up restores the two coffees: 2 × 25.00 = 50.00.
            Assert.Equal("1001", Cashier.GetCurrentReceipt().Articles.Single().ArticleNumber);
            Assert.Equal(50.00M, Cashier.GetCurrentReceipt().TotalNetPrice);
        }

        [Fact]
        public void AWarehouseEntryHoldingSomethingElseThanAParkedReceiptIsNotReadBack()
        {
            var data = new System.IO.MemoryStream();
            // An ArrayList of one string, serialized with BinaryFormatter, is stored under the
            // parked-receipt row type. Reading it back is expected to throw instead of returning
            // it as a receipt.
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(data, new System.Collections.ArrayList { "Kaffe" });
            central.Central.WarehouseEntries[1] = new Isupos3Service.WarehouseEntry { RowType = (int)WarehouseEntryType.ParkedReceipt, Data = data.ToArray(), Tag = "", LastChangedBy = "" };
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Cashier.CentralWcf.GetWarehouseDataEntry(1));
        }

        [Fact]
        public void AWarehouseEntryTheCentralNoLongerHasReadsAsNothing()
        {
            // Another till picked up the parked receipt after the list was loaded: the central answers an error.
            Assert.Null(Cashier.CentralWcf.GetWarehouseDataEntry(99));
        }

        [Fact]
        public void AFullCustomerSyncThatTheCentralRefusesKeepsTheTillsCustomers()
        {
            // A wrong password, "fel", makes the central refuse the sync, so the connector's error
            // path runs.
            Cashier.SetSetting("CustomerDatasource", CustomerDatasourceEnum.OfflineWithCentral.ToString());
            Cashier.SetSetting("EnableCentralCustomers", true);
            Cashier.SetSetting("CentralServicePassword", "fel");
            CustomerEntry local = Cashier.DS.ArticleDatastore.NewCustomerEntry();
            local.CustomerNumber = "K9";
            local.Name = "Kiosken";
            Cashier.DS.ArticleDatastore.StoreCustomer(local);

            // The customer stored locally must still exist after the refused full sync.
            CustomerConnectorFactory.GetConnector().FullCustomerSync();
            Assert.NotNull(Cashier.DS.ArticleDatastore.GetCustomerEntry("K9"));
        }

        [Fact]
        public void TheButtonMatrixChecksAPersonInAndOutAtTheCentral()
        {
            // One matrix button is stored for each of the two functions; BuildButtomMatrix later
            // loads them.
            foreach (var function in new[] { MatrixButtonFunctionEnum.CentralCheckin, MatrixButtonFunctionEnum.CentralCheckout })
            {
                MatrixButtonEntry entry = Cashier.DS.MatrixButtonDatastore.NewMatrixButtonEntry();
                entry.Name = function.ToString();
                entry.Function = function;
                Cashier.DS.MatrixButtonDatastore.Store(entry);
            }
            var matrix = new ISUButtonMatrixControl();
            // The cashier types the personal number and confirms; the answer's message box is closed.
            var poll = new Timer { Interval = 200 };
            poll.Tick += (sender, e) =>
            {
                // Copied with ToList because closing a form changes Application.OpenForms while it
                // is being enumerated.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                    if (open is TextKeyboardDialog ask)
                    {
                        ask.FilterText = "19800101-1234";
                        Find<Button>(ask, "btnOk").PerformClick();
                    }
                    else if (open.Modal)
                        open.Close();
            };
            poll.Start();
            using (Show(matrix))
            {
                matrix.BuildButtomMatrix("");
                // The buttons are ordered by their function, so the click order does not depend on
                // how the panel lays them out.
                foreach (MatrixButton button in Find<Control>(matrix, "buttonPanel").Controls.OfType<MatrixButton>().OrderBy(b => b.Function).ToList())
                    button.PerformClick();
            }
            poll.Stop();
            // The central records each event as the personal number paired with Checkin or
            // Checkout.
            Assert.Equal(new[] { "19800101-1234 Checkin", "19800101-1234 Checkout" }, central.Central.PersonnelEvents.Select(p => p.Item1 + " " + p.Item2));
        }

        [Fact]
        public void TheCentralTabShowsTheServicesRefusalOfTheLicenceInfo()
        {
            var page = new ISUCentralIntegrationControl();
            page.LoadServiceInformation();
            // The service refuses the licence information, and the tab is expected to show the
            // text "Ingen licens".
            Assert.Equal("Ingen licens", Find<Label>(page, "ServiceInformation").Text);
        }

        [Fact]
        public void WithTheVismaServiceSavedOnTheIntegrationsTabAReceiptIsAddedToVismaAsAnOrderAndTheTillStillStoresAfterIt()
        {
            // Prepares the receipt printer so that completing the receipt below can run.
            Till.ReceiptPrinterIsACupsQueue();
            var tab = new ISUIntegrationControl();
            using (Show(tab))
            {
                // The Visma settings are entered in the integrations tab and saved with its own
                // button, so the test also covers how the tab stores them.
                Find<CheckBox>(tab, "VismaServiceActive").Checked = true;
                Find<TextBox>(tab, "VismaSericeHost").Text = "127.0.0.1";
                Find<TextBox>(tab, "VismaServicePort").Text = central.VismaPort.ToString();
                Find<TextBox>(tab, "VismaDefaultCustomer").Text = "K1";
                Find<Button>(tab, "btnSave").PerformClick();
            }
            Cashier.AddArticleToCurrentReceipt("1001", 2M, false);
            // Pays exactly the total, 2 × 25.00 = 50.00, so the receipt can complete.
            Cashier.GetCurrentReceipt().PaymentCashAmount = 50M;
            Assert.True(Cashier.CompleteCurrentReceipt(""));
            // Completing the receipt sends exactly one order, for customer K1 with one row of two
            // 1001s.
            var order = central.Visma.Orders.Values.Single();
            Assert.Equal(new object[] { "K1", "1:1", "1001", 2M }, new object[] { order.CustomerNumber, order.YourReference, order.Rows.Single().ArticleNumber, order.Rows.Single().Quantity });
            // The till still stores after the Visma call (Mono's net.tcp channel would have left it in a transaction).
            Cashier.DS.ArticleDatastore.Store(new ArticleEntry { ArticleNumber = "1002", Name = "Bulle", GroupName = "Fika", NetPrice = 15.00M, Vat = 25M });
        }
    }
}
