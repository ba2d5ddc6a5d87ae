using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Central;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.ServiceOrder;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.AggregatedOrder;
using Dradario.Isupos.Client.Base.Modules.ArticleSet;
using Dradario.Isupos.Client.Base.Modules.QuickButtons;
using Dradario.Isupos.Client.CashierUI.Controls;
using Dradario.Isupos.Client.CashierUI.Dialogs;
using Newtonsoft.Json.Linq;
using StandIns;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The central server's orders, parked orders, cash cards, article sets and groups, through the
    /// till's own callers (the order dialog, the parked-order manager, the gift-card dialog, the
    /// managers Main starts), against the central stand-in: the real Cashier behind its start gates
    /// on a fresh datastore, with the central settings pointing at the stand-in.
    /// </summary>
    [Collection("Cashier")]
    public class CentralOrdersTests : IDisposable
    {
        private readonly CentralServer central = new CentralServer();
        private readonly string dir;

        public CentralOrdersTests()
        {
            // Article 1001 is the one later tests ring up. The returned folder is kept so Dispose
            // can close that same datastore.
            dir = Till.Open("centralorders", new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", GroupName = "Fika", NetPrice = 25.00M, Vat = 12M, Active = true });
            Cashier.Login("1", "1");
            Cashier.SetSetting("CentralServiceActive", true);
            Cashier.SetSetting("CentralServiceUrl", central.Url);
            Cashier.SetSetting("CentralServiceUsername", "till");
            Cashier.SetSetting("CentralServicePassword", "secret");
            // The four central settings are written before the central API and the links are
            // started.
            Cashier.StartCentralAPI();
            Till.Start("StartCentralLinks");
        }

        public void Dispose()
        {
            Dradario.Isupos.Client.Base.Modules.ArticleUpdater.ArticleSynchronizer.Stop();
            Cashier.Central?.ClearQueue();
            Cashier.Central?.Stop();
            Cashier.Central = null;
            central.Dispose();
            Till.Close(dir);
        }

        /// <summary>
        /// Polls the condition every 50 ms until the deadline, calling Application.DoEvents so form
        /// handlers and grid bindings on the UI thread can run. The final check after the loop
        /// still counts a condition met during the last sleep. For example, 20 seconds allows
        /// roughly 400 polls.
        /// </summary>
        private static bool WaitFor(Func<bool> done, int seconds)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(50))
            {
                Application.DoEvents();
                if (done())
                    return true;
            }
            return done();
        }

        /// <summary>
        /// Searches all nested child controls. First() throws if no control has that name, which
        /// fails the test at once.
        /// </summary>
        private static Control Find(Control parent, string name) => parent.Controls.Find(name, true).First();

        /// <summary>
        /// Returns -1 when the grid's DataSource is not an IList, such as before it is bound. This
        /// keeps "not loaded yet" apart from a loaded empty list (0).
        /// </summary>
        private static int Listed(Control dialog, string grid) => (((DataGridView)Find(dialog, grid)).DataSource as IList)?.Count ?? -1;

        /// <summary>
        /// Builds a type-2 order for customer K1 with the given status and article rows. Tests
        /// change single fields of the result afterwards.
        /// </summary>
        private static JObject Order(int number, int status, params JObject[] rows) => new JObject
        {
            ["OrderNumber"] = number, ["Type"] = 2, ["Status"] = status, ["MemberNo"] = "K1", ["CustomerName"] = "Anna Andersson",
            ["Articles"] = new JArray(rows),
        };

        [Fact]
        public void OrderDialogListsTheOpenOrdersAndTheReceiptMadeFromAnOrderClosesItAtTheServer()
        {
            // Server-side article 2001, which the order rows refer to by number.
            central.Articles["2001"] = new JObject
            {
                ["ArticleNumber"] = "2001", ["Name"] = "Klippning", ["GroupName"] = "Frisör", ["PriceIncVat"] = 300M, ["Vat"] = 25,
                ["Active"] = true, ["IsActive"] = true, ["InfoUpdateTime"] = DateTime.Now, ["BarcodeAlternatives"] = new JArray(),
            };
            // Order 7 with status 9 is the one expected in the order grid; it holds two 2001 rows
            // priced at 300.
            central.Orders["7"] = Order(7, 9, new JObject { ["ArticleNumber"] = "2001", ["ArticleName"] = "Klippning", ["Quantity"] = 2, ["RetailPrice"] = 300M });
            central.Orders["6"] = Order(6, 6);                  // closed: not listed
            central.ServiceOrders["8"] = Order(8, 2);
            central.ServiceOrders["9"] = Order(9, 10);          // shipped, with a booked time: a booking
            central.ServiceOrders["9"]["Type"] = 3;
            central.ServiceOrders["9"]["BookingStartTime"] = DateTime.Today.AddHours(10);
            // A local customer whose number matches the orders' MemberNo K1.
            Cashier.DS.ArticleDatastore.StoreCustomer(new CustomerEntry { CustomerNumber = "K1", Name = "Anna Andersson" });
            Cashier.SetSetting("EnableCentralOrder", true);
            Cashier.SetSetting("EnableCentralServiceOrder", true);
            Cashier.NewReceipt();

            // As the menu's Orders key opens it (CashUI.ShowOrders).
            using (var dialog = new CentralOrderDialog())
            {
                dialog.Show();
                // One order is expected (7, since 6 is excluded) and two service orders (8 and 9).
                Assert.True(WaitFor(() => Listed(dialog, "orderDataGrid") == 1 && Listed(dialog, "serviceOrderDataGrid") == 2, 20));
                var tabs = (TabControl)Find(dialog, "orderTypesTabs");
                // Changing the tab to the booking page is what the test relies on to fill the
                // booking grid. Only order 9 qualifies.
                tabs.SelectedTab = tabs.TabPages["bookingTab"];
                Assert.True(WaitFor(() => Listed(dialog, "bookingDataGrid") == 1, 20));
                Assert.Equal(9, ((ServiceOrderInfoEntry)((IList)((DataGridView)Find(dialog, "bookingDataGrid")).DataSource)[0]).OrderNumber);

                tabs.SelectedTab = tabs.TabPages["orderTab"];
                var orders = (DataGridView)Find(dialog, "orderDataGrid");
                Assert.True(WaitFor(() => orders.Rows.Count == 1, 20));
                // The row must be selected before the click, since the button acts on the selected
                // order. DialogResult OK marks that the dialog finished.
                orders.Rows[0].Selected = true;
                ((Button)Find(dialog, "CreateReceiptFromOrder")).PerformClick();
                Assert.True(WaitFor(() => dialog.DialogResult == DialogResult.OK, 30));
            }
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            // The receipt carries order 7's single row: article 2001, quantity 2.
            Assert.Equal(("2001", 2M), (receipt.Articles.Single().ArticleNumber, receipt.Articles.Single().Quantity));
            // Creating the receipt alone leaves the server status at 9.
            Assert.Equal(9, (int)central.Orders["7"]["Status"]);

            // Completing the receipt runs the action the order left on it.
            receipt.V3OrderReceiptCompleteAction(receipt);
            // Running the complete action moves order 7 to status 5 and marks its payment PAID at
            // the server.
            Assert.True(WaitFor(() => (int)central.Orders["7"]["Status"] == 5, 10));
            Assert.Equal(FenviFen.OrderPayment.PaymentStatus.PAID, central.Orders["7"]["PaymentStatus"].ToObject<FenviFen.OrderPayment.PaymentStatus>());
        }

        [Fact]
        public void ReceiptParkedOnOneTillIsListedAndPickedUpOnAnother()
        {
            // The data folder's cache, as the start leaves it for the order locks.
            Directory.CreateDirectory(Path.Combine(dir, "cache"));
            Cashier.NewReceipt();
            Cashier.AddArticleToCurrentReceipt("1001", 2M, false);
            Cashier.GetCurrentReceipt().Articles[0].Text = "Bryggkaffe";
            // Parking the receipt creates the order at the server in the Idle state. Its Guid is
            // used for all later look-ups.
            var parked = AggregatedOrderManager.CheckInNewOrderFromReceipt(Cashier.GetCurrentReceipt());
            Assert.Equal("Idle", (string)central.AggregatedOrders[parked.Guid]["AggregatedOrderState"]);

            // Till 2 polls the parked orders, as its start has it do, and picks the order up.
            Cashier.SetSetting("CashierNumber", "2");
            // Setting CashierNumber to 2 before Start makes the manager act as the second till.
            AggregatedOrderManager.Start();
            try
            {
                // The manager's polling, not a direct call, has to bring the parked order into
                // OpenOrders.
                Assert.True(WaitFor(() => AggregatedOrderManager.OpenOrders.Any(o => o.Guid == parked.Guid), 20));
                var picked = AggregatedOrderManager.CheckoutOrder(parked.Guid);
                Assert.Equal("1001", picked.AggregatedOrderArticles.Single().ArticleNumber);
                // The lock names the holder, ending in the cashier number 2 in parentheses.
                Assert.EndsWith("2)", (string)central.AggregatedOrders[parked.Guid]["LockedBy"]);
                // While one till holds it, no other can take it.
                Assert.Null(AggregatedOrderManager.CheckoutOrder(parked.Guid));

                // The changed order is saved and given back.
                picked.Note = "Bord 4";
                // Checking the picked order back in writes its Note and releases it to Idle.
                Assert.NotNull(AggregatedOrderManager.CheckInOrder(picked));
                Assert.Equal("Bord 4", (string)central.AggregatedOrders[parked.Guid]["Note"]);
                Assert.Equal("Idle", (string)central.AggregatedOrders[parked.Guid]["AggregatedOrderState"]);
            }
            finally
            {
                // Stopped in finally so polling does not run on into later tests.
                AggregatedOrderManager.Stop();
            }
        }

        /// <summary>The sale view's gift-card dialog, opened on a card number for the look-up only.</summary>
        private static string Shown(string cardNumber)
        {
            // The card number is set before Show, and the text is read straight after Show with no
            // wait, so the look-up has finished by then.
            using (var dialog = new GiftCardInformation())
            {
                dialog.SearchCardNumber.Text = cardNumber;
                dialog.DisablePurchase();
                dialog.Show();
                return Find(dialog, "CardInfo").Text;
            }
        }

        [Fact]
        public void CashCardMadeOnTheServerShowsItsBalanceAndAnIncreaseRaisesIt()
        {
            // A gift card with a 500 credit limit, valid for a year.
            var card = new CashCardEntry
            {
                MemberNo = "9001", FirstName = "Eva", LastName = "Ek", MemberCardType = MemberCardTypeEnum.Gift,
                CreditLimitEnabled = true, CreditLimitAmount = 500M, DateValid = DateTime.Today.AddYears(1),
            };
            Assert.True(AppsApi.CreateCashCard(card).Success);
            // A second create with the same MemberNo 9001 must fail.
            Assert.False(AppsApi.CreateCashCard(card).Success);      // the number is taken
            // The balance appears formatted as currency in the current culture.
            Assert.Contains(500M.ToString("C"), Shown("9001"));

            // Increasing by 200 raises the credit left from 500 to 700.
            Assert.Equal(700M, AppsApi.IncreaseAmount("9001", 200M, 25M, DateTime.Today.AddYears(2)).Card.CreditLeft);
            Assert.Contains(700M.ToString("C"), Shown("9001"));
            // An unknown number shows exactly the translated not-found text.
            Assert.Equal(Dradario.Bribera.Translation.Manager.Tr("Kortet finns inte"), Shown("9999"));
        }

        [Fact]
        public void ArticleSetsAndGroupsOnTheServerReachTheTillAtStart()
        {
            // Set 5001 consists of two of article 1001 at 25.
            central.ArticleSets["5001"] = new JObject
            {
                ["ArticleNumber"] = "5001", ["UpdatedTime"] = DateTime.Now,
                ["ArticleSetParts"] = new JArray(new JObject { ["ArticleNumbers"] = new JArray("1001"), ["Quantity"] = 2, ["Price"] = 25M }),
            };
            // A quick-button group whose name matches article 1001's group.
            central.Groups["g1"] = new JObject { ["Id"] = "g1", ["Name"] = "Fika", ["IsQuickButton"] = true, ["DisplayOrder"] = 1 };

            // As Main's start does.
            Cashier.ArticleSetManager = new ArticleSetManager();
            Cashier.ArticleSetManager.Enable();
            QuickButtonManager.Init();
            try
            {
                // The set's view data arrives asynchronously, so both checks poll.
                Assert.True(WaitFor(() => Cashier.ArticleSetManager.GetArticleInfoViewData("5001").Count == 1, 20));
                Assert.True(WaitFor(() => QuickButtonManager.GetQuickButtons("").Any(b => b.Name == "Fika"), 20));
            }
            finally
            {
                // Only the set manager is disabled here; QuickButtonManager has no matching stop
                // call.
                Cashier.ArticleSetManager.Disable();
            }
        }

        [Fact]
        public void ReceiptLineWithoutTextIsParkedAsAnOrderLine()
        {
            // No Text is set on the row, unlike the parked-order test above, which set it to
            // Bryggkaffe.
            Cashier.NewReceipt();
            Cashier.AddArticleToCurrentReceipt("1001", 2M, false);

            // The order the till parks on the server for the receipt (CheckInNewOrderFromReceipt).
            // It is built here without the parked-order manager, whose lock store stays in the
            // data folder of the first test that uses it.
            var line = AggregatedOrderMapper.ToAggregatedOrder(Cashier.GetCurrentReceipt()).AggregatedOrderArticles.Single();
            Assert.Equal(("1001", 2M), (line.ArticleNumber, line.Quantity));
            // Without receipt text, the order line carries no text rows.
            Assert.Empty(line.TextRows);
        }

        [Fact]
        public void NationalHealthCardOnAParkedLineComesBackWithTheOrder()
        {
            Cashier.NewReceipt();
            Cashier.AddArticleToCurrentReceipt("1001", 1M, false);
            ReceiptArticleEntry row = Cashier.GetCurrentReceipt().Articles.Single();
            // Card type, number and amount must survive the round trip from receipt to parked
            // order and back.
            row.CardType = CardTypeEnum.NationalHealth;
            row.CardNumber = "FK-4711";
            row.CardAmount = 120M;

            var back = AggregatedOrderMapper.ToRecetiptEntry(AggregatedOrderMapper.ToAggregatedOrder(Cashier.GetCurrentReceipt())).Articles.Single();
            Assert.Equal((CardTypeEnum.NationalHealth, "FK-4711", 120M), (back.CardType, back.CardNumber, back.CardAmount));
        }

        [Fact]
        public void CashCardLookUpWithTheServerDownSaysSoRatherThanThatTheCardIsMissing()
        {
            // The central address points at a port nothing listens on.
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // Binding to port 0 lets the OS pick a free port. Once it is read and the listener
            // stopped, nothing listens there.
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Only the URL changes; the credentials and the active flag stay as the constructor
            // set them.
            Cashier.SetSetting("CentralServiceUrl", "http://127.0.0.1:" + port);

            // A refused connection must produce the connection message, not the card-missing one.
            Assert.StartsWith(Dradario.Bribera.Translation.Manager.Tr("Kan inte ansluta till Apps"), Shown("9001"));
        }

        [Fact]
        public void ServiceOrderLoadedOntoAReceiptWithARowGivesItsDiscountOnceToItsOwnRow()
        {
            central.Articles["2001"] = new JObject
            {
                ["ArticleNumber"] = "2001", ["Name"] = "Klippning", ["GroupName"] = "Frisör", ["PriceIncVat"] = 300M, ["Vat"] = 25,
                ["Active"] = true, ["IsActive"] = true, ["InfoUpdateTime"] = DateTime.Now, ["BarcodeAlternatives"] = new JArray(),
            };
            // Row sum 720 = 2.5 × 300 − 30, so the 30 is the row's own discount.
            central.ServiceOrders["8"] = Order(8, 2, new JObject
            {
                ["ArticleNumber"] = "2001", ["ArticleName"] = "Klippning", ["Quantity"] = 2.5M, ["RetailPrice"] = 300M, ["Discount"] = 30M, ["RowSum"] = 720M,
            });
            central.ServiceOrders["8"]["MemberNo"] = "K8";
            Cashier.DS.ArticleDatastore.StoreCustomer(new CustomerEntry { CustomerNumber = "K8", Name = "Anna Andersson" });
            Cashier.SetSetting("EnableCentralServiceOrder", true);
            Cashier.NewReceipt();
            // Coffee 1001 is rung up before the order loads, so the receipt has a row that does
            // not belong to the order.
            Cashier.AddArticleToCurrentReceipt("1001", 1M, false);

            using (var dialog = new CentralOrderDialog())
            {
                dialog.Show();
                var tabs = (TabControl)Find(dialog, "orderTypesTabs");
                // The service tab is reached by a tab change from the booking page.
                tabs.SelectedTab = tabs.TabPages["bookingTab"];
                tabs.SelectedTab = tabs.TabPages["serviceOrderTab"];
                var orders = (DataGridView)Find(dialog, "serviceOrderDataGrid");
                Assert.True(WaitFor(() => orders.Rows.Count == 1, 20));
                orders.Rows[0].Selected = true;
                ((Button)Find(dialog, "CreateReceiptFromServiceOrder")).PerformClick();
                Assert.True(WaitFor(() => dialog.DialogResult == DialogResult.OK, 30));
            }
            // The order's discount of 30 is given once, to the haircuts' row, not to the coffee rung up before.
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            // A total of 30 means the discount was applied once, not once per row or twice.
            Assert.Equal(30M, receipt.TotalDiscount);
            // Every article discount must point at the 2001 row, never at the coffee row.
            Assert.All(receipt.Discount.OfType<ArticleDiscountEntry>(), d => Assert.Equal("2001", receipt.Articles.Single(a => a.ArticleGuid == d.ArticleRef).ArticleNumber));
        }
    }
}
