/*
 * Tests call the static Cashier API on a datastore that Till.Open creates for each test with two
 * articles, and Dispose removes it through Till.Close. Because Cashier state is static, the
 * "Cashier" collection stops xunit from running these tests in parallel with each other. Most
 * tests log in as "1"/"1", open a receipt, add articles by number and set a cash payment. They
 * then check totals and StillToPay, and read back stored receipts, journal events and counter
 * settings through Cashier.DS and GetSetting. Printing tests send the receipt printer to a CUPS
 * PDF queue and compare the ~/PDF file list from before printing to find the new PDF. They read
 * its text with pdftotext.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Modules.Discount;
using FenviFen.LicenseHandler;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The sale of part 007 behind the start gates: the real Cashier on a fresh datastore
    /// (Fentelor's SQLite + ESENT stores in a temp folder), its default administrator "1"/"1",
    /// two articles (coffee 25.00 at 25 %, cake 40.00 at 25 %) and part 010's none-control-unit,
    /// which answers a control code made of org number, receipt number and total.
    /// </summary>
    [Collection("Cashier")]
    public class CashierCoreTests : IDisposable
    {
        /// <summary>
        /// The datastore folder returned by Till.Open, kept so Dispose can pass it to Till.Close.
        /// </summary>
        private readonly string dir;

        public CashierCoreTests()
        {
            // Runs for every test, so each test starts with an empty store whose receipts are
            // numbered from 1; GetReceipt(1) and GetReceipt(2) rely on this.
            dir = Till.Open("cashier",
                new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", GroupName = "Fika", NetPrice = 25.00M, Vat = 25M },
                new ArticleEntry { ArticleNumber = "2002", Name = "Kaka", GroupName = "Fika", NetPrice = 40.00M, Vat = 25M });
        }

        public void Dispose() => Till.Close(dir);

        /// <summary>
        /// Leaves the default user logged in with an empty current receipt to add rows to.
        /// </summary>
        private static void LoginAndNewReceipt()
        {
            Cashier.Login("1", "1");
            Cashier.NewReceipt();
        }

        [Fact]
        public void LogsInWithTheRightPasswordOnlyAndLogsOut()
        {
            // A wrong password leaves no current user instead of throwing.
            Cashier.Login("1", "fel");
            Assert.Null(Cashier.DS.CurrentUser);

            Cashier.Login("1", "1");
            Assert.Equal("1", Cashier.DS.CurrentUser.Username);

            Cashier.Logout();
            Assert.Null(Cashier.DS.CurrentUser);
        }

        [Fact]
        public void RingsUpArticlesWithADiscountAndTakesCashWithChange()
        {
            LoginAndNewReceipt();
            // 2 × 25.00 + 1 × 40.00 = 90.00. The coffee's quantity goes on one row, so two
            // articles give two rows.
            Cashier.AddArticleToCurrentReceipt("1001", 2M, false);
            Cashier.AddArticleToCurrentReceipt("2002", 1M, false);
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            // The discount entry is applied by RecalculateDiscount and then Refresh, in that
            // order, before the totals are read.
            receipt.Discount.Add(new ReceiptDiscountEntry { DiscountType = DiscountType.Percent, Value = 10M, Name = "Rabatt 10 %", Note = "" });
            new DiscountManager().RecalculateDiscount(receipt);
            receipt.Refresh();

            Assert.Equal(2, receipt.Articles.Count);
            // 10 % off 90.00 is 81.00. Prices include the 25 % VAT, so VAT is 81.00 − 81.00 / 1.25
            // = 81.00 − 64.80 = 16.20.
            Assert.Equal(81.00M, receipt.TotalNetPrice);
            Assert.Equal(16.20M, receipt.TotalVATSum);
            Assert.Equal(81.00M, Cashier.StillToPay(false));

            // Paying 100 in cash against 81.00 leaves nothing to pay and gives 100 − 81.00 = 19.00
            // in change.
            receipt.PaymentCashAmount = 100M;
            Assert.Equal(0M, Cashier.StillToPay(false));
            Assert.Equal(19.00M, receipt.Exchange);

            // An amount off the receipt takes that amount, VAT included.
            receipt.Discount.Clear();
            receipt.Discount.Add(new ReceiptDiscountEntry { DiscountType = DiscountType.Amount, Value = 10M, Name = "Rabatt 10 kr", Note = "" });
            new DiscountManager().RecalculateDiscount(receipt);
            receipt.Refresh();
            // 90.00 − 10 = 80.00, and its VAT is 80.00 − 80.00 / 1.25 = 16.00.
            Assert.Equal(80.00M, receipt.TotalNetPrice);
            Assert.Equal(16.00M, receipt.TotalVATSum);
        }

        [Fact]
        public void AnUnknownArticleNumberAddsNothing()
        {
            LoginAndNewReceipt();

            // An unknown number returns null instead of throwing.
            Assert.Null(Cashier.AddArticleToCurrentReceipt("9999", 1M, false));
            Assert.Empty(Cashier.GetCurrentReceipt().Articles);
        }

        [Fact]
        public void APaymentShortOfTheTotalLeavesTheRestToPay()
        {
            LoginAndNewReceipt();
            Cashier.AddArticleToCurrentReceipt("2002", 1M, false);
            // 40.00 − 30 leaves 10.00 to pay.
            Cashier.GetCurrentReceipt().PaymentCashAmount = 30M;

            Assert.Equal(10.00M, Cashier.StillToPay(false));
        }

        [Fact]
        public void ACompletedReceiptIsStoredWithItsControlCodeJournalledCountedAndPrinted()
        {
            // Completing a receipt prints it, and without a printer completion throws, as
            // WithoutAReceiptPrinterTheReceiptStaysOpenAndUnstored shows.
            Till.ReceiptPrinterIsACupsQueue();
            LoginAndNewReceipt();
            Cashier.AddArticleToCurrentReceipt("1001", 2M, false);
            Cashier.AddArticleToCurrentReceipt("2002", 1M, false);
            Cashier.GetCurrentReceipt().PaymentCashAmount = 100M;

            Assert.True(Cashier.CompleteCurrentReceipt(""));

            // The store is new, so the first completed receipt is number 1.
            ReceiptEntry stored = Cashier.GetReceipt(1);
            Assert.Equal(90.00M, stored.TotalNetPrice);
            // Org number, receipt number 1 and total 90 joined by hyphens.
            Assert.Equal("5566778899-1-90", stored.ControlID);
            // The window runs from the start of today to a minute from now, which covers entries
            // written during the test; Single requires exactly one sale event.
            JournalEntry line = Cashier.DS.ReportDatastore.GetJournalList(DateTime.Today, DateTime.Now.AddMinutes(1), Cashier.CurrentLegal).Single(j => j.Event == "FÖRSÄLJNING");
            Assert.Contains("Kvitto=1 ", line.Information);
            Assert.Contains("Kontrollkod=5566778899-1-90", line.Information);
            // The grand sales counter of a new store holds exactly this receipt's 90.00.
            Assert.Equal(90.00M, Cashier.GetSetting<decimal>("__grandSales"));
        }

        /// <summary>The text of the new PDF in ~/PDF (the CUPS-PDF queue's folder) that shows the given text.</summary>
        internal static string PrintedPdfText(string[] before, string shows)
        {
            var pdfDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // Polls every 250 ms for up to 30 s, since the PDF appears in the folder some time
            // after the print call returns.
            for (var until = DateTime.Now.AddSeconds(30); DateTime.Now < until; System.Threading.Thread.Sleep(250))
                foreach (var file in Directory.GetFiles(pdfDir, "*.pdf").Except(before))
                {
                    // With "-" as the output, pdftotext writes the text to standard output;
                    // -layout keeps each printed line's columns together on one line.
                    var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "-layout \"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
                    // (the PDF's text has the font's "ff" ligature)
                    string text = p.StandardOutput.ReadToEnd().Replace("\ufb00", "ff");
                    // Standard output is read to the end before waiting, so a full pipe cannot
                    // block the child process.
                    p.WaitForExit();
                    // Returns the first new PDF that shows the text, with runs of spaces and tabs
                    // collapsed so that assertions like "Kaffe 50.00" match whatever the column
                    // padding.
                    if (text.Contains(shows))
                        return System.Text.RegularExpressions.Regex.Replace(text, @"[ \t]+", " ");
                }
            // Returns null when no matching PDF appears within 30 s; callers assert NotNull.
            return null;
        }

        internal static string[] PdfsNow()
        {
            var pdfDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // If ~/PDF does not exist yet the list is empty, so every PDF written later counts as
            // new.
            return Directory.Exists(pdfDir) ? Directory.GetFiles(pdfDir, "*.pdf") : new string[0];
        }

        [Fact]
        public void TheOpenReceiptPrintsAsANotAReceiptSlipJournalledAndACompletedOneAsASignatureCopy()
        {
            Till.ReceiptPrinterIsACupsQueue();
            Cashier.CashDrawerWatchdog = new Dradario.Isupos.Client.Base.Modules.DrawerWatchdog.DrawerHandler();
            LoginAndNewReceipt();
            Cashier.AddArticleToCurrentReceipt("1001", 2M, false);
            // This snapshot limits PrintedPdfText to PDFs written by the print below.
            string[] before = PdfsNow();

            // Printing the open receipt writes the row details to the journal and raises
            // __proforma_count from 0 to 1. No control code appears on the slip.
            Cashier.PrintOngoingReceipt(Cashier.GetCurrentReceipt());

            JournalEntry line = Cashier.DS.ReportDatastore.GetJournalList(DateTime.Today, DateTime.Now.AddMinutes(1), Cashier.CurrentLegal).Single(j => j.Event == "UTSKRIFT NOTA");
            Assert.Contains("[ArtNr=1001 ArtNamn=Kaffe Antal=2 ", line.Information);
            Assert.Equal(1M, Cashier.GetSetting<decimal>("__proforma_count"));
            string slip = PrintedPdfText(before, "EJ KVITTO");
            Assert.NotNull(slip);
            Assert.Contains("Kaffe 50.00", slip);
            // 2 × 25.00 = 50.00.
            Assert.Contains("Att betala 50.00", slip);
            Assert.DoesNotContain("Kontrollkod", slip);

            Cashier.GetCurrentReceipt().PaymentCashAmount = 50M;
            Assert.True(Cashier.CompleteCurrentReceipt(""));
            before = PdfsNow();
            // Receipt 1 is the one just completed; its printout is found by the signature line's
            // text.
            Cashier.PrintReceiptStoreSign(1, true, null);
            string copy = PrintedPdfText(before, "Kundens underskrift");
            Assert.NotNull(copy);
            Assert.Contains("Kaffe 50.00", copy);
        }

        [Fact]
        public void ACopyOfAReceiptPrintsMarkedCountsIsJournalledAndGetsTheControlUnitsCopyCode()
        {
            // Main runs the till under the country's number formats (sv-SE), as the control unit's amounts expect.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The old culture is saved first and restored in finally, so later code on this thread
            // keeps its own culture; under sv-SE amounts print with a decimal comma, as in "Kaka
            // 40,00".
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("sv-SE");
            try
            {
                // The using block disposes the unit when the test ends, even if an assertion
                // fails.
                using (var unit = new TeldeLorControlUnit.ControlUnitStandIn("pos", "secret"))
                {
                    unit.Start();
                    // The control unit the program connects at start, from its settings.
                    Cashier.SetSetting("CleanCashConnectionString", unit.ConnectionString);
                    // Reflection calls Main's non-public CreateAndInitControlBox on a new Main,
                    // which builds the control box after the connection string setting above has
                    // been written.
                    Cashier.CB = (Dradario.Isupos.Client.ControlBox.IControlBox)typeof(Main)
                        .GetMethod("CreateAndInitControlBox", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new Main(), null);
                    Till.ReceiptPrinterIsACupsQueue("Receipts29PDF");
                    LoginAndNewReceipt();
                    Cashier.AddArticleToCurrentReceipt("1001", 1M, false);
                    Cashier.GetCurrentReceipt().PaymentCashAmount = 25M;
                    Assert.True(Cashier.CompleteCurrentReceipt(""));
                    Cashier.NewReceipt();
                    Cashier.AddArticleToCurrentReceipt("2002", 1M, false);
                    Cashier.GetCurrentReceipt().PaymentCashAmount = 40M;
                    Assert.True(Cashier.CompleteCurrentReceipt(""));
                    // Completing receipt 2 printed it once, so its count starts at 1.
                    Assert.Equal(1, Cashier.GetReceipt(2).PrintedCopies);
                    string[] before = PdfsNow();

                    // The close-day view's copy button.
                    Cashier.PrintReceipt(2, false);

                    // The copy raises the count to 2.
                    Assert.Equal(2, Cashier.GetReceipt(2).PrintedCopies);
                    JournalEntry line = Cashier.DS.ReportDatastore.GetJournalList(DateTime.Today, DateTime.Now.AddMinutes(1), Cashier.CurrentLegal).Single(j => j.Event == "KVITTOKOPIA");
                    // Takes the 40 uppercase hex digits after Kontrollkod in receipt 2's copy
                    // entry; with no match, Value is empty and the next assertion fails.
                    string code = System.Text.RegularExpressions.Regex.Match(line.Information, "Kvitto=2 .*Kontrollkod=([0-9A-F]{40})").Groups[1].Value;
                    Assert.NotEqual("", code);
                    // The copy gets its own code from the control unit, which differs from the
                    // receipt's stored ControlID; the printed copy shows the new code and not the
                    // old one.
                    Assert.NotEqual(Cashier.GetReceipt(2).ControlID, code);
                    string copy = PrintedPdfText(before, code);
                    Assert.NotNull(copy);
                    Assert.Contains("KOPIA", copy);
                    Assert.Contains("Kaka 40,00", copy);
                    Assert.DoesNotContain(Cashier.GetReceipt(2).ControlID, copy);
                }
            }
            finally
            {
                // Restored even when the test fails, so other tests on this thread do not run
                // under sv-SE.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AReceiptWithACustomerPrintsTheCustomersNameAndNumber()
        {
            Till.ReceiptPrinterIsACupsQueue("Receipts29PDF");
            // The customer lines are printed only with this set.
            Cashier.ReceiptPrinter.PrintCustomerName = true;
            LoginAndNewReceipt();
            Cashier.AddArticleToCurrentReceipt("1001", 1M, false);
            // As the order dialog puts the order's customer on the receipt.
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            receipt.CustomerName = "Eva Svensson";
            receipt.CustomerNumber = "K-1042";
            receipt.PaymentCashAmount = 25M;
            string[] before = PdfsNow();

            Assert.True(Cashier.CompleteCurrentReceipt(""));

            string printed = PrintedPdfText(before, "Eva Svensson");
            Assert.NotNull(printed);
            Assert.Contains("Kund Eva Svensson", printed);
            Assert.Contains("Kundnr K-1042", printed);
        }

        [Fact]
        public void WithoutAReceiptPrinterTheReceiptStaysOpenAndUnstored()
        {
            LoginAndNewReceipt();
            Cashier.AddArticleToCurrentReceipt("1001", 1M, false);
            Cashier.GetCurrentReceipt().PaymentCashAmount = 25M;

            // Without a printer, completion throws a plain Exception. The receipt keeps number 0
            // and nothing is stored, so GetReceipt(1) is null.
            Exception ex = Assert.Throws<Exception>(() => Cashier.CompleteCurrentReceipt(""));

            Assert.StartsWith("Ingen kontakt med kvittoskrivaren!", ex.Message);
            Assert.Equal(0, Cashier.GetCurrentReceipt().ReceiptNumber);
            Assert.Null(Cashier.GetReceipt(1));
        }

        [Fact]
        public void AParkedReceiptIsKeptAndResumedWithItsRows()
        {
            LoginAndNewReceipt();
            Cashier.AddArticleToCurrentReceipt("1001", 2M, false);

            // Parking and taking up again as the park view (part 009) does.
            Cashier.DS.ReceiptDatastore.PauseReceiptEntry(Cashier.DS.CurrentReceipt, "Bord 4", Cashier.CurrentLegal);
            // The journal entry is written by this separate call after the datastore call; the
            // event check at the end expects both park and resume entries.
            Cashier.WriteReceiptPausedInJournal();
            Cashier.NewReceipt();
            Assert.Empty(Cashier.GetCurrentReceipt().Articles);
            // Looks from a year back to tomorrow; Single requires exactly this one parked receipt.
            ReceiptEntry parked = Cashier.DS.ReceiptDatastore.GetPausedReceiptEntryList(DateTime.Today.AddDays(-365), DateTime.Today.AddDays(1), Cashier.CurrentLegal).Single();
            Assert.Equal("Bord 4", parked.PauseNote);

            // The activated receipt becomes current again, and the parked list is empty
            // afterwards.
            Cashier.DS.CurrentReceipt = Cashier.DS.ReceiptDatastore.ActivateReceiptEntry(parked.DatastoreId);
            Cashier.WriteReceiptResumedInJournal();

            Assert.Equal("1001", Cashier.GetCurrentReceipt().Articles.Single().ArticleNumber);
            Assert.Equal(50.00M, Cashier.GetCurrentReceipt().TotalNetPrice);
            Assert.Empty(Cashier.DS.ReceiptDatastore.GetPausedReceiptEntryList(DateTime.Today.AddDays(-365), DateTime.Today.AddDays(1), Cashier.CurrentLegal));
            var events = Cashier.DS.ReportDatastore.GetJournalList(DateTime.Today, DateTime.Now.AddMinutes(1), Cashier.CurrentLegal).Select(j => j.Event);
            // Only events containing "KVITTO" are compared, and they must appear in this order:
            // park, then resume.
            Assert.Equal(new[] { "PARKERA KVITTO", "HÄMTA KVITTO" }, events.Where(e => e.Contains("KVITTO")));
        }

        [Fact]
        public void ARefundedArticleLeavesAnAmountToPayBack()
        {
            LoginAndNewReceipt();
            // With the last argument true the row counts as negative, so StillToPay(true) gives
            // −25.00 to pay back, while StillToPay(false) reports 0.
            Cashier.AddArticleToCurrentReceipt("1001", 1M, true);

            Assert.Equal(-25.00M, Cashier.StillToPay(true));
            Assert.Equal(0M, Cashier.StillToPay(false));
        }

        [Fact]
        public void TheArticleListTheWindowShowsHoldsTheStoredArticles()
        {
            // Sorted first, since the order of GetArticleList is not asserted.
            Assert.Equal(new[] { "1001", "2002" }, Cashier.GetArticleList().Select(a => a.ArticleNumber).OrderBy(n => n));
        }
    }
}
