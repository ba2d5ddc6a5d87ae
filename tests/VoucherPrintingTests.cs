/*
 * Tests the voucher printing program through its shared singletons. The static constructor sets
 * ApplicationSettings' private _dataPath to a fresh temp folder, creates the VoucherPDF print
 * queue, and saves settings aimed at the AppsOrderApi object before any test runs. The first test
 * places two orders and runs MainForm on its own STA thread. It then polls the grid, the printed
 * PDFs and a newly created Database until the orders show up, print and persist. The second test
 * points the loader at a closed port and listens on MessageBus for the error and stop messages.
 * The third holds the lock file and checks that a second process exits with code 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LorbeDor.Apps.Vouhcer.Printing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The voucher printing program (028): its main form fetches orders from the Apps order API
    /// stand-in, keeps them in SQLite and prints their vouchers to the CUPS-PDF printer stand-in
    /// (stubs/cups-pdf-printer.sh). The program's data folder is a temporary one.
    /// </summary>
    public class VoucherPrintingTests
    {
        /// <summary>
        /// The upper bound for every poll and wait here; WaitFor returns its last value when time
        /// runs out, so the assertion that follows reports the failure.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
        private static readonly string Root = FindRoot();
        /// <summary>
        /// This field is static, so all tests share one order API with these credentials, and the
        /// static constructor writes them into the settings.
        /// </summary>
        private static readonly StandIns.AppsOrderApi Api = new StandIns.AppsOrderApi("voucher", "secret");

        /// <summary>
        /// Runs once, before the first test. _dataPath is set by reflection before
        /// ApplicationSettings.Instance is read below.
        /// </summary>
        static VoucherPrintingTests()
        {
            var dataPath = Path.Combine(Path.GetTempPath(), "p028-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            typeof(ApplicationSettings).GetField("_dataPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dataPath);
            Run("bash", Path.Combine(Root, "stubs", "cups-pdf-printer.sh") + " VoucherPDF");

            var settings = ApplicationSettings.Instance;
            settings.Apps.Url = Api.Url;
            settings.Apps.Username = "voucher";
            settings.Apps.Password = "secret";
            // The first printer name must match the queue the script call above creates.
            settings.PrinterNames[0] = "VoucherPDF";
            settings.AutomaticPrint = true;
            settings.ShowPrintedOrders = true;
            settings.Save();
        }

        /// <summary>
        /// Walks up from the test binaries' folder until it reaches the folder that holds
        /// stubs/cups-pdf-printer.sh, which is the root for every stubs path here.
        /// </summary>
        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "cups-pdf-printer.sh")))
                dir = dir.Parent;
            return dir.FullName;
        }

        private static string Run(string file, string arguments)
        {
            // All standard output is read before WaitForExit, so a long output cannot fill the
            // pipe and leave the child blocked.
            var p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        /// <summary>
        /// Stop only asks the loader to stop; this polls every 100 ms until RunState is Stopped or
        /// Wait has passed.
        /// </summary>
        private static void StopLoader()
        {
            DataLoader.Instance.Stop();
            var until = DateTime.Now + Wait;
            while (DataLoader.Instance.CurrentRunState != DataLoader.RunState.Stopped && DateTime.Now < until)
                Thread.Sleep(100);
        }

        /// <summary>
        /// Reads once before checking, so a value that is already done returns without sleeping;
        /// otherwise it re-reads every 250 ms until done or out of time.
        /// </summary>
        private static T WaitFor<T>(Func<T> read, Func<T, bool> done)
        {
            var until = DateTime.Now + Wait;
            T value = read();
            while (!done(value) && DateTime.Now < until)
            {
                Thread.Sleep(250);
                value = read();
            }
            return value;
        }

        [Fact]
        public void MainFormFetchesTwoOrdersShowsThemPrintsTheirVouchersAndKeepsThem()
        {
            // This is one second back, so PDFs written in the same second the test starts still
            // pass the write-time filter below.
            var started = DateTime.Now.AddSeconds(-1);
            // The orders arrive after the program's first sync.
            Assert.NotNull(Database.Instance.LastModifiedDate);
            foreach (var number in new[] { 1001, 1002 })
                Api.Place(JObject.Parse(File.ReadAllText(Path.Combine(Root, "stubs", "AppsOrderApi", "orders", number + ".json"))));

            // The form lives on its own UI thread to the end of the run, as in the program.
            MainForm form = null;
            var shown = new ManualResetEventSlim();
            // The thread is a background one, so the message loop that Application.Run keeps going
            // does not hold the test process open.
            var ui = new Thread(() =>
            {
                form = new MainForm(new NotifyIcon());
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            }) { IsBackground = true };
            // Windows Forms needs a single-threaded apartment, and this must be set before the
            // thread starts.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.Wait(Wait), "main form not shown");

            try
            {
                // Controls belong to the UI thread, so every read of the grid goes through
                // form.Invoke.
                var grid = (DataGridView)form.Invoke(new Func<DataGridView>(() => form.Controls.OfType<DataGridView>().Single()));
                // Each row becomes "number|name|flag", where the flag is True when the fifth cell
                // has a value; for example "1001|<name>|True". The wait holds until both rows are
                // flagged.
                Func<string[]> rows = () => (string[])form.Invoke(new Func<string[]>(() =>
                    grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "|" + r.Cells[2].Value + "|" + (r.Cells[4].Value != null)).ToArray()));
                var shownRows = WaitFor(rows, r => r.Length == 2 && r.All(x => x.EndsWith("|True")));
                // The newest order comes first: 1002 above 1001.
                Assert.Equal(new[] { "1002|Erik Lind|True", "1001|Anna Berg|True" }, shownRows);

                // The printer stand-in keeps each voucher as a PDF.
                var pdfDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
                // Only PDFs written since the test started count, so files from earlier runs in
                // the same folder cannot satisfy the wait; pdftotext writes each one's text to
                // standard output.
                Func<string> printed = () => string.Join("\n", Directory.Exists(pdfDir)
                    ? Directory.GetFiles(pdfDir, "*.pdf").Where(f => File.GetLastWriteTime(f) >= started).Select(f => Run("pdftotext", "\"" + f + "\" -"))
                    : new string[0]);
                var text = WaitFor(printed, t => t.Contains("Order #1001") && t.Contains("Order #1002"));
                Assert.Contains("Order #1001", text);
                Assert.Contains("2 x Pizza Capricciosa", text);
                Assert.Contains("Order #1002", text);
                Assert.Contains("1 x Sallad Chèvre", text);
                // An article without a ticket destination is on no voucher.
                Assert.DoesNotContain("Ramlösa", text);

                // After a restart the orders are read back from the SQLite file.
                var reopened = (Database)Activator.CreateInstance(typeof(Database), true);
                // The printed orders come back newest first, the same order the grid shows.
                Assert.Equal(new[] { 1002, 1001 }, reopened.AllOrders.Where(o => o.Printed).Select(o => o.OrderNumber).ToArray());
            }
            finally
            {
                // The loader is stopped in finally, so it is stopped even when an assertion fails.
                StopLoader();
            }
        }

        [Fact]
        public void OrderApiThatIsDownIsReportedAsNoContact()
        {
            var settings = ApplicationSettings.Instance;
            var url = settings.Apps.Url;
            var errors = new System.Collections.Concurrent.BlockingCollection<ErrorMessage>();
            var stopped = new ManualResetEventSlim();
            // errors is a BlockingCollection, so TryTake below can wait up to Wait for the first
            // ErrorMessage to arrive from the loader's thread.
            MessageBus.Instance.Subscribe(new Subscriber { MessageType = typeof(ErrorMessage), Action = o => errors.Add((ErrorMessage)o) });
            MessageBus.Instance.Subscribe(new Subscriber { MessageType = typeof(DataLoaderStoppedMessage), Action = o => stopped.Set() });

            // A port nothing listens on.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            // Binding to port 0 lets the OS choose a free port; stopping the listener right after
            // leaves a port where the loader's request is refused.
            settings.Apps.Url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            try
            {
                // The loader is stopped first, so the run started next is the one that meets the
                // closed port.
                StopLoader();
                DataLoader.Instance.Start();
                Assert.True(errors.TryTake(out var error, Wait), "no error reported");
                Assert.Equal("Kommunikationsproblem med HUB", error.Title);
                Assert.StartsWith("Det gick inte att hämta data ifrån HUB.", error.Text);
                // After reporting the error, the loader stops and publishes
                // DataLoaderStoppedMessage.
                Assert.True(stopped.Wait(Wait), "no DataLoaderStoppedMessage");
            }
            finally
            {
                StopLoader();
                // The URL is restored so later use of the shared settings reaches the order API
                // again.
                settings.Apps.Url = url;
            }
        }

        [Fact]
        public void SecondCopyOfTheProgramExitsWhileOneRuns()
        {
            // The lock file the running copy holds in the program's machine-wide data folder.
            var dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeDor", "AppsOrderVoucherPrint");
            Directory.CreateDirectory(dataPath);
            using (var running = new FileStream(Path.Combine(dataPath, "LorbeDor.Apps.Vouhcer.Printing.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                // The first byte stays locked for the whole using block, while the second copy
                // starts and runs into the lock.
                running.Lock(0, 1);
                var start = new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\"") { UseShellExecute = false };
                // MONO_IOMAP=all makes Mono ignore differences in path case and separators.
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (var second = Process.Start(start))
                {
                    // Waits up to 20 s; a copy still running then is killed so it does not outlive
                    // the test, and the assertion reports it.
                    bool exited = second.WaitForExit(20000);
                    if (!exited)
                        second.Kill();
                    Assert.True(exited, "the second copy kept running");
                    // Exit code 0 means the second copy left normally instead of failing.
                    Assert.Equal(0, second.ExitCode);
                }
            }
        }
    }
}
