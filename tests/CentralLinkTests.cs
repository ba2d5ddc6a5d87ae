/*
 * Tests the till's links to a central server against a local CentralServer instance that records
 * the calls it gets and holds articles, receipts, customers and booking orders in dictionaries the
 * tests fill and read. Every test gets a new server, and the constructor points the static Cashier
 * at it. The datastore is built from RealProxy objects that answer calls by method name, with
 * settings and articles kept in two ConcurrentDictionary fields. Cashier, ArticleSynchronizer,
 * ReceiptSenderManager and ReceiptQueueList.Instance are static and shared, so Dispose stops the
 * workers and clears the central client before the next test. WaitFor polls a condition while
 * pumping Windows messages, and the registration test runs in a separate AppDomain.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Central;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.ArticleUpdater;
using Dradario.Isupos.Client.Base.Modules.Orders;
using Dradario.Isupos.Client.Base.Modules.ReceiptSender;
using FenviFen.LicenseHandler;
using Newtonsoft.Json.Linq;
using StandIns;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The till's links to the central server, against the central stand-in: article sync, receipt
    /// sending, a booking order turned into a receipt and closed, a customer found by number and the
    /// refused client registration. The cashier runs behind its start gates on a datastore kept in
    /// memory (settings, articles, users).
    /// </summary>
    [Collection("WinForms")]
    public class CentralLinkTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test has its own server; its
        /// Url becomes CentralServiceUrl, and Dispose shuts the server down.
        /// </summary>
        private readonly CentralServer central = new CentralServer();
        /// <summary>
        /// Backs the GetSetting and SetSetting answers of the proxied IMatrixButtonDatastore, so
        /// tests read and write settings directly. The concurrent type lets test-thread reads run
        /// beside writes from other threads.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> settings = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// Filled by the Upsert and UpsertBulk answers and keyed by ArticleNumber, so a later
        /// upsert of the same number replaces the entry; that is how a changed price becomes
        /// visible.
        /// </summary>
        private readonly ConcurrentDictionary<string, CentralArticleEntry> articles = new ConcurrentDictionary<string, CentralArticleEntry>();
        /// <summary>
        /// A folder name unique to each instance: the "N" format gives the Guid's 32 hex digits
        /// without dashes. It is used as Cashier.CommonAppDataPath.
        /// </summary>
        private readonly string dataPath = Path.Combine(Path.GetTempPath(), "central-" + Guid.NewGuid().ToString("N"));

        public CentralLinkTests()
        {
            // Runs before every test, so each test starts with fresh dictionaries, a new datastore
            // and a client pointed at this instance's server.
            SetUpCashier(settings, articles, dataPath, central.Url);
        }

        /// <summary>
        /// The cashier behind its start gates: VAT and rounding as the program sets them at start,
        /// a datastore kept in memory, a till without licence key, and the central settings
        /// pointing at the stand-in.
        /// </summary>
        private static void SetUpCashier(ConcurrentDictionary<string, object> settings, ConcurrentDictionary<string, CentralArticleEntry> articles, string dataPath, string url)
        {
            // These globals are static and outlive a test, so every setup sets them again: account
            // codes on, VAT rates 0, 25 and 12, and rounding type 1.
            ArticleEntry.UseAccountCodesOnArticles = true;
            ArticleEntry.Vat0 = 0M;
            ArticleEntry.Vat1 = 25M;
            ArticleEntry.Vat2 = 12M;
            ReceiptEntry.RoundingType = 1;
            // CreateDirectory does not fail if the folder exists, so a repeated setup on the same
            // path is harmless.
            Directory.CreateDirectory(dataPath);
            var ds = new Datastore
            {
                MatrixButtonDatastore = InMemory<IMatrixButtonDatastore>.Create((name, args) =>
                {
                    // An unknown key answers null rather than an entry with an empty value, so the
                    // caller sees the setting as absent.
                    if (name == "GetSetting")
                        return settings.TryGetValue((string)args[0], out var value) ? new SettingsEntry { Key = (string)args[0], Value = value } : null;
                    // Stores the entry's value under its key and falls through to return null,
                    // which is fine for a void method.
                    if (name == "SetSetting")
                        settings[((SettingsEntry)args[0]).Key] = ((SettingsEntry)args[0]).Value;
                    return null;
                }),
                ArticleDatastore = InMemory<IArticleDatastore>.Create((name, args) =>
                {
                    // args[0] is cast to ICollection<CentralArticleEntry>, and each article
                    // overwrites any earlier one with the same number.
                    if (name == "UpsertBulk")
                        foreach (CentralArticleEntry a in (ICollection<CentralArticleEntry>)args[0])
                            articles[a.ArticleNumber] = a;
                    if (name == "Upsert")
                        articles[((CentralArticleEntry)args[0]).ArticleNumber] = (CentralArticleEntry)args[0];
                    // The type pattern skips a null or non-string argument. A stored article is
                    // copied into a new ArticleEntry, with PriceIncVat carried into NetPrice.
                    if (name == "GetArticleEntry" && args[0] is string number && articles.TryGetValue(number, out var stored))
                        return new ArticleEntry { ArticleNumber = stored.ArticleNumber, Name = stored.Name, NetPrice = stored.PriceIncVat, Vat = stored.Vat };
                    return null;
                }),
                UserDatastore = InMemory<IUserDatastore>.Create((name, args) => null),
                ReceiptDatastore = InMemory<IReceiptDatastore>.Create((name, args) =>
                {
                    // Only NewReceiptEntry is answered; args[0] becomes the receipt's Legal text.
                    if (name != "NewReceiptEntry")
                        return null;
                    var receipt = new ReceiptEntry(Cashier.DS.CurrentUser.Username) { Legal = (string)args[0] };
                    // The handler reads the current user each time it is raised, not once here.
                    receipt.GetCurrentUserEntry += () => Cashier.DS.CurrentUser;
                    return receipt;
                }),
                CurrentUser = new UserEntry("kassa") { Firstname = "Kim", Lastname = "Kassa", Guid = Guid.NewGuid().ToString() },
            };
            // Cashier.DS is static, so this replaces the datastore of any earlier test.
            Cashier.DS = ds;
            Cashier.LIC = new ISULicense("", "");   // no key: a demo till, as behind the start gate
            Cashier.CommonAppDataPath = dataPath;
            // Written straight into the dictionary before StartCentralAPI runs, so the first
            // settings read sees them. CashierNumber "1" is the Origin the receipt test later
            // expects.
            settings["CentralServiceActive"] = true;
            settings["CentralServiceUrl"] = url;
            settings["CentralServiceUsername"] = "till";
            settings["CentralServicePassword"] = "secret";
            settings["EnableCentralCustomers"] = true;
            settings["CashierNumber"] = "1";
            settings["CompanyName"] = "Butiken AB";
            // Cleared so no client left by an earlier test is present when StartCentralAPI runs.
            Cashier.Central = null;
            Cashier.StartCentralAPI();
        }

        public void Dispose()
        {
            // The synchronizer is stopped first, then the client's queue is emptied and the client
            // stopped. The null checks cover tests that end with no client.
            ArticleSynchronizer.Stop();
            Cashier.Central?.ClearQueue();
            Cashier.Central?.Stop();
            Cashier.Central = null;
            central.Dispose();
        }

        /// <summary>
        /// Builds an article in the JSON shape the server sends: group "Fika", VAT 25, both active
        /// flags true, InfoUpdateTime set to now and an empty BarcodeAlternatives array.
        /// </summary>
        private static JObject CentralArticle(string number, string name, decimal price) => new JObject
        {
            ["ArticleNumber"] = number, ["Name"] = name, ["GroupName"] = "Fika", ["PriceIncVat"] = price, ["Vat"] = 25,
            ["Active"] = true, ["IsActive"] = true, ["InfoUpdateTime"] = DateTime.Now, ["BarcodeAlternatives"] = new JArray(),
        };

        private static bool WaitFor(Func<bool> done, int seconds)
        {
            // Checks about every 100 ms until the deadline. For 40 seconds that is roughly 400
            // polls, each one pumping messages first.
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
            {
                // Pumps the calling thread's message queue, so work queued to this thread, such as
                // timer ticks or invoked delegates, can run while the test waits.
                Application.DoEvents();
                if (done())
                    return true;
            }
            // One last check after the deadline, so a condition that came true during the final
            // sleep still counts.
            return done();
        }

        [Fact]
        public void ArticleSyncStartedByTheProgramBringsTheServersArticlesAndAChangedPrice()
        {
            central.Articles["1001"] = CentralArticle("1001", "Kaffe", 25M);
            central.Articles["1002"] = CentralArticle("1002", "Bulle", 18M);

            // Till.Start is given the name "StartCentralLinks"; Dispose later stops
            // ArticleSynchronizer whichever test started it.
            Till.Start("StartCentralLinks");
            Assert.True(WaitFor(() => articles.Count >= 2, 40));
            // The wait above accepts two or more; the exact key list here fails if any extra
            // article arrived.
            Assert.Equal(new[] { "1001", "1002" }, articles.Keys.OrderBy(k => k));
            Assert.Equal("Bulle", articles["1002"].Name);
            // The next sync asks only for what changed after the newest article it got.
            Assert.True((DateTime)settings[ArticleLoader.LAST_UPDATED_SETTING] > DateTime.MinValue);

            // A price changed on the server comes with the next round, a minute later.
            central.Articles["1002"] = CentralArticle("1002", "Bulle", 20M);
            // The 90-second limit leaves room past the next round for the request itself.
            Assert.True(WaitFor(() => articles["1002"].PriceIncVat == 20M, 90));
        }

        [Fact]
        public void OneArticleFromTheServerIsStoredInTheProgramsDatastore()
        {
            central.Articles["3003"] = CentralArticle("3003", "Te", 22M);
            // Till.Open returns a folder that Till.Close takes back in the finally block.
            string dir = Till.Open("central-one");
            try
            {
                // Written through Cashier.SetSetting, not the dictionary, so the settings land in
                // the datastore Cashier.DS holds after Till.Open.
                Cashier.SetSetting("CentralServiceActive", true);
                Cashier.SetSetting("CentralServiceUrl", central.Url);
                Cashier.SetSetting("CentralServiceUsername", "till");
                Cashier.SetSetting("CentralServicePassword", "secret");

                Cashier.UpdateOneArticleFromCentral("3003");

                // The ?. turns a missing article into a failed comparison with null rather than an
                // exception.
                Assert.Equal("Te", Cashier.DS.ArticleDatastore.GetArticleEntry("3003")?.Name);
            }
            finally
            {
                Till.Close(dir);
            }
        }

        [Fact]
        public void ArticleOnTheOpenReceiptIsHeldBackFromTheSync()
        {
            // The server offers 1001 at 27 while the open receipt holds it at 25, so it is the
            // article that should be held back.
            central.Articles["1001"] = CentralArticle("1001", "Kaffe", 27M);
            central.Articles["1002"] = CentralArticle("1002", "Bulle", 18M);
            Cashier.DS.CurrentReceipt = new ReceiptEntry("kassa");
            Cashier.DS.CurrentReceipt.AddArticle(new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", NetPrice = 25M, Vat = 25M }, 1);

            Till.Start("StartCentralLinks");
            Assert.True(WaitFor(() => articles.ContainsKey("1002"), 40));
            // 1001 waits in a file of its own until the receipt is done.
            Assert.True(WaitFor(() => DatabaseUpdater.PendingCount == 1, 5));
            ArticleSynchronizer.Stop();
            Cashier.DS.CurrentReceipt = null;
            Assert.False(articles.ContainsKey("1001"));
        }

        /// <summary>A completed receipt of two coffees paid in cash, as Cashier.CompleteCurrentReceipt queues it for the server.</summary>
        private static Dradario.Isupos.Client.Base.Data.WebAPI.Receipts.Receipt Completed(int number)
        {
            var receipt = new ReceiptEntry("kassa");
            receipt.AddArticle(new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", NetPrice = 25M, Vat = 25M }, 2);
            receipt.PaymentCashAmount = 50M;
            receipt.ReceiptNumber = number;
            // Refresh runs after the article, payment and number are set, and before the status is
            // set and the receipt is mapped. The amounts are 2 × 25 = 50, paid with 50 in cash.
            receipt.Refresh();
            receipt.GetCurrentUserEntry += () => Cashier.DS.CurrentUser;
            receipt.Status = ReceiptEntryStatus.TransactionComplete;
            // ReceiptMapper.GetReceipt turns the entry into the WebAPI receipt that
            // ReceiptSenderManager.SendReceipt takes.
            return ReceiptMapper.GetReceipt(receipt);
        }

        [Fact]
        public void CompletedReceiptsReachTheServerAndWhileItIsDownWaitUntilItIsBack()
        {
            Till.Start("StartCentralLinks");
            // The send worker is started here and stopped in finally, so it never runs into the
            // next test.
            ReceiptSenderManager.Start();
            try
            {
                ReceiptSenderManager.SendReceipt(Completed(17));
                Assert.True(WaitFor(() => central.Receipts.Any(), 20));
                // The receipt leaves the send queue once the server took it (the worker must still
                // run then: Stop aborts it, maybe between the upload and the removal).
                Assert.True(WaitFor(() => ReceiptQueueList.Instance.Queue.Count == 0, 5));
                JObject sent = central.Receipts.Single();
                Assert.Equal(17, (int)sent["ReceiptNumber"]);
                // "1" is the CashierNumber that SetUpCashier stored.
                Assert.Equal("1", (string)sent["Origin"]);

                // The server stops; the program's 30-second timer finds it gone.
                int port = new Uri(central.Url).Port;
                central.Dispose();
                // The tick handler is called by name with a null sender and empty event args,
                // instead of waiting for its timer.
                Till.Start("sendCacheTimer_Tick", null, EventArgs.Empty);
                ReceiptSenderManager.SendReceipt(Completed(18));
                ReceiptSenderManager.SendReceipt(Completed(19));
                // Both queued receipts having a NextRetry means each failed once while the server
                // was gone.
                Assert.True(WaitFor(() => ReceiptQueueList.Instance.Queue.Count(q => q.NextRetry != null) == 2, 20));

                // Back on its port: the timer finds it, and the queued receipts go at their retry, a minute later.
                using (var back = new CentralServer(port))
                {
                    Till.Start("sendCacheTimer_Tick", null, EventArgs.Empty);
                    Assert.True(WaitFor(() => back.Receipts.Count == 2, 120));
                    // The receipts may arrive in either order, so they are sorted before
                    // comparing.
                    Assert.Equal(new[] { 18, 19 }, back.Receipts.Select(r => (int)r["ReceiptNumber"]).OrderBy(n => n));
                    Assert.True(WaitFor(() => ReceiptQueueList.Instance.Queue.Count == 0, 5));
                }
            }
            finally
            {
                ReceiptSenderManager.Stop();
            }
        }

        [Fact]
        public void ReceiptTheServerRefusesStaysQueuedForALaterRetry()
        {
            // With this flag set, the server records the call but keeps no receipt, so Receipts
            // stays empty.
            central.RefuseReceipts = true;
            var receipt = new ReceiptEntry("kassa");
            receipt.AddArticle(new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", NetPrice = 25M, Vat = 25M }, 1);
            receipt.PaymentCashAmount = 25M;
            receipt.ReceiptNumber = 18;
            receipt.Refresh();
            receipt.GetCurrentUserEntry += () => Cashier.DS.CurrentUser;
            receipt.Status = ReceiptEntryStatus.TransactionComplete;

            Till.Start("StartCentralLinks");
            ReceiptSenderManager.Start();
            try
            {
                ReceiptSenderManager.SendReceipt(ReceiptMapper.GetReceipt(receipt));
                // Waits both for the server to record the POST and for the first queued item to
                // get a NextRetry. Queue?. covers a queue that does not exist yet.
                Assert.True(WaitFor(() => central.Calls.Contains("POST /api/receipt") && ReceiptQueueList.Instance.Queue?.FirstOrDefault()?.NextRetry != null, 20));
            }
            finally
            {
                // The worker stops before the checks, so no retry can run while they are made.
                ReceiptSenderManager.Stop();
            }
            Assert.Empty(central.Receipts);
            // The first retry waits a minute.
            Assert.True(ReceiptQueueList.Instance.Queue.Single().NextRetry > DateTime.Now.AddSeconds(30));
        }

        [Fact]
        public void CustomerLookupWithCentralCustomersOffAsksNothing()
        {
            central.Customers["5501"] = new JObject { ["CustomerNumber"] = "5501", ["Name"] = "Anna Andersson" };
            // Written straight into the dictionary after setup, so the connector reads the flag as
            // off.
            settings["EnableCentralCustomers"] = false;

            CustomerEntry entry = new CentralOnlineCustomerConnector().GetCustomer("5501");

            // The connector gives back an entry with an empty number, not null, and Calls shows no
            // customer request was made.
            Assert.Equal("", entry.CustomerNumber);
            Assert.DoesNotContain(central.Calls, c => c.Contains("customers"));
        }

        [Fact]
        public void BookingOrderBecomesTheReceiptAndIsClosedWhenTheReceiptIsDone()
        {
            central.Articles["2001"] = CentralArticle("2001", "Klippning", 300M);
            string guid = Guid.NewGuid().ToString();
            // State 2, payment status 1 and one row of 1 × 240 excluding VAT. At 25 % VAT that is
            // 240 × 1.25 = 300 including VAT, which matches the row's totals.
            central.BookingOrders[guid] = new JObject
            {
                ["Guid"] = guid, ["OrderNumber"] = 41, ["State"] = 2, ["PaymentStatus"] = 1,
                ["Rows"] = new JArray(new JObject
                {
                    ["ArticleNumber"] = "2001", ["ArticleName"] = "Klippning", ["Quantity"] = 1,
                    ["UnitAmountExclVatExclDiscount"] = 240M, ["UnitAmountInclVatExclDiscount"] = 300M,
                    ["TotalAmountInclVatInclDiscount"] = 300M, ["TotalDiscountAmount"] = 0M,
                }),
            };
            // These static managers are set before NewReceipt; only UI is disposed and cleared in
            // finally.
            Cashier.UI = new CashUI();
            Cashier.DiscountManager = new Dradario.Isupos.Client.Base.Modules.Discount.DiscountManager();
            Cashier.CampaignManager = new Dradario.Isupos.Client.Base.Modules.Discount.CampaignManager();
            Cashier.ArticleSetManager = new Dradario.Isupos.Client.Base.Modules.ArticleSet.ArticleSetManager();
            Cashier.NewReceipt();
            try
            {
                // Started on the screen's thread, as the order dialog does; the screen keeps pumping.
                var closing = BookingOrderManager.CloseOrder(guid);
                Assert.True(WaitFor(() => closing.IsCompleted, 30));
                // A true result means the order was accepted; the following lines check that it
                // became the receipt's article and order.
                Assert.True(closing.Result);

                ReceiptEntry receipt = Cashier.GetCurrentReceipt();
                Assert.Equal("2001", receipt.Articles.Single().ArticleNumber);
                Assert.Equal(41, ((Dradario.Isupos.Client.Base.Data.WebAPI.BookingOrderEntry)receipt.V3Orders.Single()).OrderNumber);
                // The order's state is still 2 here: closing it on the server waits until the
                // receipt is completed.
                Assert.Equal(2, (int)central.BookingOrders[guid]["State"]);

                // Completing the receipt runs the action the order left on it.
                receipt.V3OrderReceiptCompleteAction(receipt);
                // The completion action sends the close, and the server's order moves to state 3.
                Assert.True(WaitFor(() => (int)central.BookingOrders[guid]["State"] == 3, 10));
            }
            finally
            {
                Cashier.UI.Dispose();
                Cashier.UI = null;
            }
        }

        [Fact]
        public void AnOrderWhoseCloseFailsWithoutAnAnswerIsNamedInTheWarning()
        {
            central.Dispose();      // the server is down: the close request fails with no answer
            Cashier.UI = new CashUI();
            string shown = null;
            var poll = new System.Windows.Forms.Timer { Interval = 200 };
            poll.Tick += (sender, e) =>
            {
                var box = Application.OpenForms.OfType<FocusedAutoCloseMessageBox>().FirstOrDefault(f => f.Modal);
                // Keeps the last text seen; the ?? stops a tick with no box open from wiping it.
                shown = box?.Information.Text ?? shown;
                box?.Close();
            };
            poll.Start();
            try
            {
                // Order "55" goes to a server that is down, so the warning should name that
                // number.
                new OrderV2Manager().CloseCentralV2Orders(new List<string> { "55" }, "kassa", "Kim Kassa", "1", DateTime.Now, false);
            }
            finally
            {
                poll.Stop();
                Cashier.UI.Dispose();
                Cashier.UI = null;
            }
            Assert.Contains("Order 55 kunde inte kvitteras", shown);
        }

        [Fact]
        public void CustomerIsFoundByNumberOnTheServer()
        {
            central.Customers["5501"] = new JObject { ["CustomerNumber"] = "5501", ["Name"] = "Anna Andersson", ["City"] = "Umeå" };

            CustomerEntry found = new CentralOnlineCustomerConnector().GetCustomer("5501");
            // A number the server does not know gives an empty, disabled entry rather than null.
            CustomerEntry missing = new CentralOnlineCustomerConnector().GetCustomer("5502");

            Assert.Equal("5501", found.CustomerNumber);
            Assert.Equal("Anna Andersson", found.Name);
            Assert.Equal("", missing.CustomerNumber);
            Assert.False(missing.Enable);
        }

        [Fact]
        public void RefusedRegistrationLocksTheTillAndTellsTheCashier()
        {
            // The refusal ends the application (Application.Exit), so it runs in its own domain.
            AppDomain domain = AppDomain.CreateDomain("registration", null, AppDomain.CurrentDomain.SetupInformation);
            // Declared outside try so the answer can still be read after the domain is unloaded.
            string[] result;
            try
            {
                // RegistrationRun derives from MarshalByRefObject, so this is a proxy and Register
                // runs in the new domain, with its own copies of Cashier's static fields.
                var run = (RegistrationRun)domain.CreateInstanceAndUnwrap(typeof(RegistrationRun).Assembly.FullName, typeof(RegistrationRun).FullName);
                // The string array that comes back is serialized into this domain, so it stays
                // readable after unloading.
                result = run.Register(central.Url, dataPath);
            }
            finally
            {
                // Unloads the domain even if Register throws, so no state from it is left behind.
                AppDomain.Unload(domain);
            }

            Assert.Equal("True", result[0]);            // __isLockedDown
            Assert.Equal("Kassan är låst!", result[1]); // the message the code shows
            Assert.Equal("False", result[2]);           // EnableFortnoxOrder: that authority is refused too
            // The authority request must have reached the server for the refusal to come from it.
            Assert.Contains("GET /api/authority", central.Calls);
        }

        /// <summary>Main.RegisterClient against the stand-in, in the domain it is made in.</summary>
        public class RegistrationRun : MarshalByRefObject
        {
            public string[] Register(string url, string dataPath)
            {
                var settings = new ConcurrentDictionary<string, object>();
                // Sets up a Cashier of its own in this domain, with a fresh settings dictionary
                // that this method then reads.
                SetUpCashier(settings, new ConcurrentDictionary<string, CentralArticleEntry>(), dataPath, url);
                // Stops the client that setup started, so only the client RegisterClient returns
                // is live.
                Cashier.Central?.Stop();
                string shown = null;
                // The box blocks the thread that shows it, so a background thread watches for it
                // for up to 20 seconds and closes it.
                var closer = new Thread(() =>
                {
                    // The message box the code shows is found and closed, as a cashier would.
                    WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "Kassan är låst!"), 20);
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Kassan är låst!");
                    if (box != null)
                    {
                        shown = box.Text;
                        // Close is sent through Invoke because a form must be closed on the thread
                        // that owns it.
                        box.Invoke(new MethodInvoker(box.Close));
                    }
                }) { IsBackground = true };
                closer.Start();

                // GetUninitializedObject makes a Main without running its constructor.
                // RegisterClient is then found by reflection as a non-public instance method and
                // called with no arguments.
                var main = (Dradario.Isupos.Client.Base.Main)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Dradario.Isupos.Client.Base.Main));
                var registered = (Dradario.Isupos.CentralAPI.Central)typeof(Dradario.Isupos.Client.Base.Main)
                    .GetMethod("RegisterClient", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
                try
                {
                    // Waits for the lock flag, gives the closer thread up to 20 seconds to finish,
                    // then waits for the second setting to be written.
                    WaitFor(() => settings.ContainsKey("__isLockedDown"), 20);
                    closer.Join(20000);
                    WaitFor(() => settings.ContainsKey("EnableFortnoxOrder"), 10);
                }
                finally
                {
                    // Emptied and stopped as Dispose does for the main client, even if a wait
                    // above threw.
                    registered.ClearQueue();
                    registered.Stop();
                }
                object locked, fortnox;
                settings.TryGetValue("__isLockedDown", out locked);
                settings.TryGetValue("EnableFortnoxOrder", out fortnox);
                // Convert.ToString gives "" for a key that was never written, and shown stays null
                // if no box appeared.
                return new[] { Convert.ToString(locked), shown, Convert.ToString(fortnox) };
            }
        }

        /// <summary>An interface answered by one function of (method name, arguments); unknown calls give the default.</summary>
        private class InMemory<T> : RealProxy
        {
            /// <summary>
            /// Gets the method name and argument array of every call on the proxy and returns the
            /// call's result.
            /// </summary>
            private readonly Func<string, object[], object> answer;

            private InMemory(Func<string, object[], object> answer) : base(typeof(T))
            {
                this.answer = answer;
            }

            /// <summary>
            /// RealProxy needs T to be an interface or a MarshalByRefObject type; the transparent
            /// proxy is cast to T for the datastore fields.
            /// </summary>
            public static T Create(Func<string, object[], object> answer) => (T)new InMemory<T>(answer).GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                object result = answer(method.Name, call.Args);
                // A null answer for a value-type return is replaced by that type's default, so an
                // unknown int method gives 0 and a bool method gives false. Void methods keep
                // null.
                if (result == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                    result = Activator.CreateInstance(method.ReturnType);
                // The ReturnMessage carries no out arguments (null, 0), so ref and out parameters
                // are not written back.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void AnArticleFromTheServerWithoutAlternativeBarcodesIsStored()
        {
            var article = CentralArticle("3004", "Saft", 15M);
            // The key is removed entirely, so the JSON has no BarcodeAlternatives at all, unlike
            // the empty array in CentralArticle.
            article.Remove("BarcodeAlternatives");
            central.Articles["3004"] = article;
            string dir = Till.Open("central-nobarcodes");
            try
            {
                Cashier.SetSetting("CentralServiceActive", true);
                Cashier.SetSetting("CentralServiceUrl", central.Url);
                Cashier.SetSetting("CentralServiceUsername", "till");
                Cashier.SetSetting("CentralServicePassword", "secret");

                Cashier.UpdateOneArticleFromCentral("3004");

                Assert.Equal("Saft", Cashier.DS.ArticleDatastore.GetArticleEntry("3004")?.Name);
            }
            finally
            {
                Till.Close(dir);
            }
        }

        [Fact]
        public void BookingOrderTheServerDoesNotKnowIsRefusedAndTheReceiptStaysEmpty()
        {
            Cashier.UI = new CashUI();
            Cashier.NewReceipt();
            try
            {
                // A new Guid that is not in BookingOrders, so the server does not know the order.
                var closing = BookingOrderManager.CloseOrder(Guid.NewGuid().ToString());
                Assert.True(WaitFor(() => closing.IsCompleted, 30));
                Assert.False(closing.Result);
                // A refused order adds nothing to the receipt NewReceipt opened.
                Assert.Empty(Cashier.GetCurrentReceipt().Articles);
            }
            finally
            {
                Cashier.UI.Dispose();
                Cashier.UI = null;
            }
        }
    }
}
