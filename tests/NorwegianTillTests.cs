/*
 * Tests that a till set up for Norway completes receipts without a control unit and writes a SAF-T
 * file with the day's events, and that a Swedish till refuses a receipt when its control unit
 * gives no valid code. The Norwegian work runs once, lazily, in its own application domain. There
 * WorkADay drives the console till with scripted input, makes the reports and the export, and
 * leaves its results as domain data that the two Norwegian facts read back. MainOn builds a fresh
 * data folder and datastore for both countries. ReceiptPrinterIsACupsQueue must run before either
 * country's till so the ReceiptPDF queue exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using TeldeLorControlUnit;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The till by country (LocaleManager.Legal, the program's appSetting "Legal"). A Norwegian till
    /// runs in an application domain whose configuration carries Legal=NO, as the program's
    /// .exe.config does: the console till (Main.StartCLI on the datastore the bootstrap creates, as the bootstrap
    /// joins it) sells, then the day's X and Z reports and the SAF-T export are made.
    /// </summary>
    [Collection("Cashier")]
    public class NorwegianTillTests
    {
        /// <summary>
        /// Lazy makes the domain and the day's work happen only once, on the first Value access by
        /// whichever Norwegian fact runs first, so both facts check the same run.
        /// </summary>
        private static readonly Lazy<AppDomain> Norway = new Lazy<AppDomain>(() =>
        {
            ReceiptPrinterIsACupsQueue();
            // A unique temp file name keeps repeated runs from reusing or overwriting another
            // run's config.
            string config = Path.Combine(Path.GetTempPath(), "legal-no-" + Guid.NewGuid().ToString("N") + ".config");
            XDocument xml = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.dll.config"));
            // Appends an appSettings element holding Legal=NO to a copy of the test config, so
            // only the new domain sees it.
            xml.Root.Add(new XElement("appSettings", new XElement("add", new XAttribute("key", "Legal"), new XAttribute("value", "NO"))));
            xml.Save(config);
            // The same ApplicationBase lets the domain load the test's assemblies, and
            // ConfigurationFile makes it read the patched config instead of Tests.dll.config.
            AppDomain domain = AppDomain.CreateDomain("NO", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            // DoCallBack runs WorkADay inside the new domain, so the statics it touches (Cashier,
            // LocaleManager, Console) are that domain's copies and not the test domain's.
            domain.DoCallBack(WorkADay);
            return domain;
        });

        /// <summary>Runs in the Norwegian domain; what the checks need is left in its data.</summary>
        private static void WorkADay()
        {
            string dataFolder = Path.Combine(Path.GetTempPath(), "till-no-" + Guid.NewGuid().ToString("N"));
            // An empty control unit connection string is passed, unlike the Swedish fact, which
            // passes a running unit's string.
            Main main = MainOn(dataFolder, "987654321", "");
            Console.SetOut(new StringWriter());
            // The script first fails a login with a wrong password, then sells 1001 and 1002 for
            // cash, then sells 1001 by card. The expected event list in the SAF-T fact depends on
            // this order.
            Console.SetIn(new StringReader("login nobody wrong\nlogin svc_superuser\nadd 1001\nadd 1002\npay cash 50\ncomplete\nnew\nadd 1001\npay card 25\ncomplete\nquit\n"));
            main.StartCLI();

            Cashier.ConnectToDatabase();
            // Results go back through SetData as a string, a string array and a path, which can
            // cross from this domain to the test domain.
            AppDomain.CurrentDomain.SetData("Legal", LocaleManager.Legal);
            // Receipts 1 and 2 are the two completed sales. If one is missing, ?. leaves null in
            // the array, so the "" comparison in the fact fails.
            AppDomain.CurrentDomain.SetData("ControlCodes", new[] { 1, 2 }.Select(n => Cashier.DS.ReceiptDatastore.GetReceiptEntry(n, "")?.ControlID).ToArray());
            // This second login gives the second UserLogin event that the SAF-T fact expects
            // before the reports.
            Cashier.Login("svc_superuser", "");
            Cashier.GenerateNewXReport(true);
            Cashier.GenerateNewZReport(true, true);
            string saft = Path.Combine(dataFolder, "saft.xml");
            // The window from today to tomorrow covers every event made in this run.
            EventManager.Export.ToSafTFile(saft, DateTime.Today, DateTime.Today.AddDays(1));
            AppDomain.CurrentDomain.SetData("SafT", saft);
            Cashier.Logout();
            Cashier.DisconnectFromDatabase();
        }

        /// <summary>Main on the datastore the bootstrap creates of a new data folder with two articles, as the bootstrap sets it up.</summary>
        private static Main MainOn(string dataFolder, string orgNumber, string controlUnit)
        {
            Directory.CreateDirectory(dataFolder);
            var datastore = new Fentelor.DbManager.Datastore(dataFolder);
            // Cashier.DS is static and must be set before ConnectToDatabase, which works on it.
            Cashier.DS = datastore;
            Cashier.ConnectToDatabase();
            Cashier.SetSetting("CompanyName", "Hjørnebutikken");
            Cashier.SetSetting("CompanyOrgNr", orgNumber);
            Cashier.SetSetting("CleanCashConnectionString", controlUnit);
            Cashier.SetSetting("ReceiptPrinterName", "ReceiptPDF");
            Cashier.SetVatAndAccounts();
            // Net prices 25 and 15 give the 40 and 25 receipt totals that the Z report check adds
            // up to 65.
            Cashier.DS.ArticleDatastore.Store(new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", GroupName = "", NetPrice = 25M, Vat = 25M });
            Cashier.DS.ArticleDatastore.Store(new ArticleEntry { ArticleNumber = "1002", Name = "Bolle", GroupName = "", NetPrice = 15M, Vat = 25M });
            // The connection is closed before Main takes over the same datastore.
            Cashier.DisconnectFromDatabase();
            var main = new Main();
            main.SetAppDataPath(dataFolder);
            main.SetAssembly(ModuleTypeEnum.DataStorage, datastore);
            return main;
        }

        /// <summary>
        /// Walks up from the base directory until a folder holds stubs/cups-pdf-printer.sh. If no
        /// ancestor holds it, root becomes null and the loop throws a NullReferenceException.
        /// </summary>
        private static void ReceiptPrinterIsACupsQueue()
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "stubs", "cups-pdf-printer.sh")))
                root = root.Parent;
            // Waits for the script to exit so the ReceiptPDF queue exists before a till prints to
            // it.
            Process.Start(new ProcessStartInfo("bash", Path.Combine(root.FullName, "stubs", "cups-pdf-printer.sh") + " ReceiptPDF") { UseShellExecute = false }).WaitForExit();
        }

        [Fact]
        public void NorwegianTillCompletesReceiptsWithNoControlUnit()
        {
            // The first Value access here or in the SAF-T fact creates the domain and runs the
            // whole day.
            Assert.Equal("NO", Norway.Value.GetData("Legal"));
            // Main disables the control box in Norway: both receipts are stored, with no control code.
            Assert.Equal(new[] { "", "" }, (string[])Norway.Value.GetData("ControlCodes"));
        }

        [Fact]
        public void NorwegianSafTFileHoldsTheLoginsAndTheDaysReports()
        {
            XNamespace ns = "urn:StandardAuditFile-Taxation-CashRegister:NO";
            XDocument saft = XDocument.Load((string)Norway.Value.GetData("SafT"));

            var events = saft.Descendants(ns + "event").ToList();
            // Events are compared in document order, so any change to the login or report sequence
            // in WorkADay changes this list.
            Assert.Equal(new[] { "FailedLogin", "UserLogin", "UserLogout", "UserLogin", "XReport", "ZReport" }, events.Select(e => (string)e.Element(ns + "eventType")));
            // The Z report closes the day's two receipts (40,00 and 25,00).
            Assert.Equal(65.0M, (decimal)events.Last().Element(ns + "eventReport").Element(ns + "reportTotalCashSales").Element(ns + "totalCashSaleAmnt"));
        }

        [Fact]
        public void SwedishTillRefusesAReceiptItsControlUnitGivesNoCodeFor()
        {
            // Called here too, because this fact may run before any Norwegian fact has set up the
            // printer.
            ReceiptPrinterIsACupsQueue();
            // MainStatus is set before Start; the assertions below expect the till to be refused a
            // valid code by this unit.
            using (var unit = new ControlUnitStandIn("pos", "secret") { MainStatus = 4 })
            {
                unit.Start();
                Main main = MainOn(Path.Combine(Path.GetTempPath(), "till-se-" + Guid.NewGuid().ToString("N")), "556000-1234", unit.ConnectionString);
                // The console streams and culture are saved because this run happens in the test's
                // own domain, and the finally block restores them for later tests.
                TextWriter savedOut = Console.Out;
                TextReader savedIn = Console.In;
                var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                var output = new StringWriter();
                try
                {
                    Console.SetOut(output);
                    Console.SetIn(new StringReader("login svc_superuser\nadd 1001\npay cash 25\ncomplete\nquit\n"));
                    main.StartCLI();
                }
                finally
                {
                    Console.SetOut(savedOut);
                    Console.SetIn(savedIn);
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }

                // Checks that this domain's LocaleManager.Legal is SE, so the control unit check
                // applies.
                Assert.Equal("SE", LocaleManager.Legal);
                Assert.Contains("Error: Cannot complete receipt. Invalid code from controlbox!", output.ToString());
                Cashier.ConnectToDatabase();
                try
                {
                    // Receipt 1 must not exist, so the refused sale was never stored.
                    Assert.Null(Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, ""));
                }
                finally
                {
                    Cashier.DisconnectFromDatabase();
                }
            }
        }
    }
}
