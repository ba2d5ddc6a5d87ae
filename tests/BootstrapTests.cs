/*
 * Runs the till's start modes under xUnit with the console redirected. Run swaps the console's
 * output and input for a StringWriter and the given text. MainOn seeds a new temporary data folder
 * through Cashier's static datastore, then hands that same datastore to a fresh Main. The tests
 * call the command-line program's Main by reflection, the who-am-I and console-till entry points,
 * and the UI start's steps up to data migration. Cashier.DS is shared static state, so reads open
 * and close its connection around their use.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using TeldeLorControlUnit;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start modes (parts 021/023): the command line's own line, and the console till and
    /// who-am-I the way the bootstrap joins them (Main with Fentelor's datastore on a data folder).
    /// </summary>
    public class BootstrapTests
    {
        /// <summary>
        /// Returns everything start wrote to the console. The input is fed as standard input, so
        /// the default empty string gives end of input on the first read.
        /// </summary>
        private static string Run(Action start, string input = "")
        {
            TextWriter savedOut = Console.Out;
            TextReader savedIn = Console.In;
            // The culture is saved too because start may change the thread's culture. The finally
            // block puts back all three even when start throws, so later tests see the real
            // console.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            var output = new StringWriter();
            try
            {
                Console.SetOut(output);
                Console.SetIn(new StringReader(input));
                start();
            }
            finally
            {
                Console.SetOut(savedOut);
                Console.SetIn(savedIn);
                Thread.CurrentThread.CurrentCulture = culture;
            }
            return output.ToString();
        }

        /// <summary>Main on the datastore of a new data folder, as the bootstrap sets it up; the seed runs on that datastore first.</summary>
        private static Main MainOn(Action seed)
        {
            // A Guid in "N" format makes the folder name unique per call, so repeated runs never
            // share data.
            string dataFolder = Path.Combine(Path.GetTempPath(), "p021-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            var datastore = new Fentelor.DbManager.Datastore(dataFolder);
            Cashier.DS = datastore;
            // The seed writes through Cashier's static datastore, so it must run between connect
            // and disconnect. Disconnecting afterwards leaves the folder to the Main built below.
            Cashier.ConnectToDatabase();
            seed();
            Cashier.DisconnectFromDatabase();

            var main = new Main();
            main.SetAppDataPath(dataFolder);
            main.SetAssembly(ModuleTypeEnum.DataStorage, datastore);
            return main;
        }

        [Fact]
        public void StatusPrintsItsLineAndFileModesWithoutAFileStartNothing()
        {
            // The Cli program's Main is non-public and static, hence the NonPublic | Static
            // lookup. Invoke passes the string array as its single argument.
            var main = Type.GetType("Cli.Program, Cli").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            Assert.Equal("I will have a hellest next week! Neither hell nor heller, just hellest" + Environment.NewLine,
                Run(() => main.Invoke(null, new object[] { new[] { "-status" } })));
            // -export with no file name after it is expected to print nothing.
            Assert.Equal("", Run(() => main.Invoke(null, new object[] { new[] { "-export" } })));
        }

        [Fact]
        public void WhoAmIPrintsTheTillsIdentityFromItsSettings()
        {
            Main main = MainOn(() =>
            {
                Cashier.SetSetting("CompanyName", "Hörnbutiken");
                Cashier.SetSetting("CashierNumber", 3);
            });

            string output = Run(main.StartWhoAmI);

            Assert.Contains("Company: Hörnbutiken", output);
            Assert.Contains("Cashier number: 3", output);
            Assert.Contains("Licence: none", output);
        }

        [Fact]
        public void ConsoleTillCompletesAReceiptOfTwoArticlesAndMovesCashThatTheDatastoreThenHolds()
        {
            // Runs the stub script with bash to set up the ReceiptPDF queue, waiting for it to
            // exit before the till prints.
            Process.Start(new ProcessStartInfo("bash", Path.Combine(FindRoot(), "stubs", "cups-pdf-printer.sh") + " ReceiptPDF") { UseShellExecute = false }).WaitForExit();
            using (var unit = new ControlUnitStandIn("pos", "secret"))
            {
                unit.Start();
                Main main = MainOn(() =>
                {
                    Cashier.SetSetting("CompanyOrgNr", "556000-1234");
                    Cashier.SetSetting("CleanCashConnectionString", unit.ConnectionString);
                    Cashier.SetSetting("ReceiptPrinterName", "ReceiptPDF");
                    Cashier.SetVatAndAccounts();
                    Cashier.DS.ArticleDatastore.Store(new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", GroupName = "", NetPrice = 25M, Vat = 25M });
                    Cashier.DS.ArticleDatastore.Store(new ArticleEntry { ArticleNumber = "1002", Name = "Bulle", GroupName = "", NetPrice = 15M, Vat = 25M });
                });

                // The first add comes before login and must be refused. Article 4711 is not
                // stored. The two articles total 25 + 15 = 40, so paying 50 in cash leaves 10.00
                // change. Cash in 500 then out 120 gives floats of 500 and 380.
                string output = Run(main.StartCLI, "add 1001\nlogin svc_superuser\nadd 1001\nadd 1002\nadd 4711\npay cash 50\ncomplete\ncashin 500\ncashout 120\nquit\n");

                Assert.Contains("Log in first", output);
                Assert.Contains("Unknown article 4711", output);
                Assert.Contains("Left to pay 0.00, change 10.00", output);
                Assert.Matches("Receipt 1 completed, control code [0-9A-F]{40}", output);
                Assert.Contains("Float 500.00" + Environment.NewLine + "Float 380.00", output);
                // Reopens the static connection to read what the till stored; receipt 1 is the
                // first in this fresh folder.
                Cashier.ConnectToDatabase();
                try
                {
                    var receipt = Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, "");
                    Assert.Equal(new[] { "1001", "1002" }, receipt.Articles.Select(a => a.ArticleNumber));
                    Assert.Equal(40M, receipt.TotalNetPrice);
                    // The "0" format with the invariant culture turns 500.00 into "500" on any
                    // machine.
                    Assert.Equal(new[] { "CashIn 500", "CashOut 120" }, Cashier.DS.CashExchangeDatastore.GetAllUnaccounted().Select(e => e.Type + " " + e.Amount.ToString("0", CultureInfo.InvariantCulture)));
                }
                finally
                {
                    Cashier.DisconnectFromDatabase();
                }
            }
        }

        [Fact]
        public void AFreshStartClosesItsMigrationDialogOnceMigratedAndTheNextStartShowsNone()
        {
            string dataFolder = Path.Combine(Path.GetTempPath(), "p007-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            // Both passes use the same folder: the first starts fresh, the second finds it already
            // migrated.
            foreach (bool fresh in new[] { true, false })
            {
                var main = new Main();
                main.SetAppDataPath(dataFolder);
                main.SetAssembly(ModuleTypeEnum.DataStorage, new Fentelor.DbManager.Datastore(dataFolder));
                // StartUI behind its gates (WPF, install check), up to its data migration.
                Run(() =>
                {
                    Till.Start(main, "Initialize");
                    Till.Start(main, "AttachDatabase");
                    Cashier.DS.RunDataMigration();
                });
                bool shown = false;
                // Polls 100 times, 20 ms apart (about 2 s), noting whether a migration dialog was
                // ever open; the sleep runs after each check.
                for (int i = 0; i < 100; i++, Thread.Sleep(20))
                    shown |= Application.OpenForms.OfType<Dradario.Isupos.Client.Base.Modules.DataMigrationDialog>().Any();
                Cashier.DisconnectFromDatabase();
                // No form is open: the till's window comes next (Application.Run); a start with nothing to migrate shows none.
                Assert.Empty(Application.OpenForms);
                // Only the second, non-fresh start must have shown no dialog; the fresh one may
                // show it or not.
                Assert.True(fresh || !shown);
            }
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binary's folder until it reaches the one holding
            // stubs/cups-pdf-printer.sh.
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "cups-pdf-printer.sh")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }
}
