/*
 * Tests reports, journal and exports against a datastore created for each test in a temp folder.
 * The constructor runs the program's preset settings by reflection, sets company and VAT settings,
 * and stores three receipts and a 500.00 cash-in through the static Cashier. Dispose disconnects
 * the datastore and removes the folder. Because Cashier is static, the class joins the xUnit
 * collection "Cashier", so it does not run in parallel with other classes in that collection. Most
 * expected figures come from one calculation: cash 125.00 − 25.00 = 100.00 at 25 %, giving 80.00 +
 * 20.00, and card 56.00 at 12 %, giving 50.00 + 6.00.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Journal;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.Modules.DataBackup;
using Dradario.Isupos.Client.Base.Modules.EOD;
using Dradario.Isupos.Client.Base.Modules.PrintGenerating;
using Dradario.Isupos.Client.Base.Modules.ReceiptSender;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using FenviFen.LicenseHandler;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Reports, journal and exports of part 007 behind the start gates: a datastore of their own
    /// (Fentelor's SQLite + ESENT stores in a temp folder) holding three receipts (cash 125.00 at
    /// 25 %, card 56.00 at 12 %, a refund of 25.00 at 25 % in cash) and a cash-in of 500.00.
    /// </summary>
    [Collection("Cashier")]
    public class ReportsTests : IDisposable
    {
        private readonly string dir;

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts from these same three
        /// receipts and this cash-in in a fresh folder.
        /// </summary>
        public ReportsTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "reports-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The new datastore and the data path are set on Cashier before the presets and
            // settings below.
            Cashier.DS = NewDatastore(dir);
            Cashier.CommonAppDataPath = dir;
            Cashier.LIC = new ISULicense("", "5566778899");

            // The program's own defaults (accounts, VAT rates, counters), as at start.
            typeof(Main).GetMethod("PresetSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // These private static methods of Main are reached with NonPublic | Static binding
            // flags and invoked with no target and no arguments.
            typeof(Main).GetMethod("PresetAccountSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Cashier.SetSetting("CompanyName", "Kaffebaren AB");
            Cashier.SetSetting("CompanyOrgNr", "5566778899");
            Cashier.SetSetting("CashierNumber", "1");
            Cashier.SetSetting("Vat1", 25M);
            Cashier.SetSetting("Vat2", 12M);
            Cashier.SetSetting("Vat3", 6M);
            // Runs after the Vat1 to Vat3 settings it may read. The static ArticleEntry VAT rates
            // are also set directly below, with 0 % as Vat0.
            Cashier.SetVatAndAccounts();
            ArticleEntry.Vat0 = 0M;
            ArticleEntry.Vat1 = 25M;
            ArticleEntry.Vat2 = 12M;
            ArticleEntry.Vat3 = 6M;
            ReceiptEntry.RoundingType = LocaleManager.RoundingType;
            // Both names point at the ReceiptPDF queue that the printing tests set up.
            Cashier.ReceiptPrinter.Name1 = "ReceiptPDF";
            Cashier.ReceiptPrinter.ReportPrinterName = "ReceiptPDF";
            Cashier.DS.CurrentUser = new UserEntry("anna") { Firstname = "Anna", Lastname = "Kassa" };
            Cashier.CB = new Dradario.Isupos.Client.ControlBox.NoneControlBox();

            // Stored in this order, so they become receipts 1 to 3, which the later tests look up
            // by number. The third is a return of 25.00 paid in cash.
            StoreReceipt(Article("1001", 125.00M, 25M), 1, false, ReceiptPaymentEnum.Cash);
            StoreReceipt(Article("2002", 56.00M, 12M), 1, false, ReceiptPaymentEnum.CreditCard);
            StoreReceipt(Article("1001", 25.00M, 25M), 1, true, ReceiptPaymentEnum.Cash);
            Cashier.RegisterCash(500.00M);
        }

        public void Dispose()
        {
            // Disconnects before deleting so the store's files are released first. An IOException
            // during the delete is swallowed and does not fail the test.
            Cashier.DS.Disconnect();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private static Datastore NewDatastore(string path)
        {
            // The datastore the bootstrap creates: Fentelor's (part 004: SQLite articles and cash
            // exchanges over the ESENT stores of part 013).
            var ds = new Fentelor.DbManager.Datastore(path);
            // Init comes before Connect; every test and import uses this same sequence.
            ds.Init();
            ds.Connect();
            return ds;
        }

        private static ArticleEntry Article(string number, decimal price, decimal vat)
        {
            return new ArticleEntry { ArticleNumber = number, Name = "Artikel " + number, NetPrice = price, Vat = vat };
        }

        /// <summary>
        /// Refresh runs after the article is added, so TotalNetPrice is current, and again after
        /// the payment is set. The receipt is paid exactly its total. For a card payment, Single
        /// throws unless exactly one credit card payment exists, and that payment gets account
        /// 1920.
        /// </summary>
        private static ReceiptEntry StoreReceipt(ArticleEntry article, decimal quantity, bool isReturn, ReceiptPaymentEnum payment)
        {
            // As a sale does: a new current receipt, filled, paid and stored (completed) with a
            // control code from the control unit.
            Cashier.DS.NewReceipt("", "5566778899");
            ReceiptEntry receipt = Cashier.DS.CurrentReceipt;
            receipt.AddArticle(article, quantity, isReturn);
            receipt.Refresh();
            decimal total = receipt.TotalNetPrice;
            if (payment == ReceiptPaymentEnum.Cash)
            {
                receipt.PaymentCashAmount = total;
            }
            else
            {
                // A card payment is booked on the card account (AccountPaymentCard) at completion.
                receipt.PaymentCreditCardAmount = total;
                receipt.Payments.Single(p => p.PaymentType == ReceiptPaymentEnum.CreditCard).BookkeepingAccount = 1920;
            }
            receipt.Refresh();
            Cashier.DS.ReceiptDatastore.Store(receipt);
            return receipt;
        }

        [Fact]
        public void XReportTotalsPerPaymentKindAndVatRate()
        {
            // Expects 3 receipts, 100.00 in cash, and 56.00 across all keys starting with
            // payment_card. The 25 % and 12 % figures are the ex-VAT and VAT parts of 100.00 and
            // 56.00, and float is the 500.00 cash-in.
            ReportEntry x = Cashier.GenerateNewXReport(true);

            Assert.Equal(3, x.ReceiptCount);
            Assert.Equal(100.00M, x.Items["payment_cash_tot"]);         // 125.00 - 25.00 refunded
            Assert.Equal(56.00M, x.Items.Where(i => i.Key.StartsWith("payment_card")).Sum(i => i.Value));
            Assert.Equal(80.00M, x.Items["25_gross"]);                   // (125 - 25) / 1.25
            Assert.Equal(20.00M, x.Items["25_vat"]);
            Assert.Equal(50.00M, x.Items["12_gross"]);
            Assert.Equal(6.00M, x.Items["12_vat"]);
            Assert.Equal(500.00M, x.Items["float"]);
            // Nothing is closed by an X report: the next one covers the same receipts.
            Assert.Equal(3, Cashier.GenerateNewXReport(true).ReceiptCount);
        }

        [Fact]
        public void CashInWhoseStoreFailsLeavesTheFloatAsItWas()
        {
            // Dropping the CashExchanges table makes storing the next cash-in fail. The test
            // requires the reported float to stay at the 500.00 registered earlier.
            using (var con = new System.Data.SQLite.SQLiteConnection(((Fentelor.DbManager.Datastore)Cashier.DS).DbPath))
            {
                con.Open();
                new System.Data.SQLite.SQLiteCommand("DROP TABLE CashExchanges", con).ExecuteNonQuery();
            }

            Assert.ThrowsAny<Exception>(() => Cashier.RegisterCash(300.00M));

            Assert.Equal(500.00M, Cashier.GenerateNewXReport(true).Items["float"]);
        }

        [Fact]
        public void ZReportClosesTheDayAndResetsTheCounters()
        {
            // The Z report must cover receipts 1 to 3 and carry the 500.00 cash-in as floatChange.
            // Afterwards the report is retrievable by its number, FloatChange and PayInSum are
            // back to 0, and a second Z report with no new receipts returns null.
            ReportEntry z = Cashier.GenerateNewZReport(false, true);

            Assert.True(z.ReportNumber > 0);
            Assert.Equal(1, z.FromReceipt);
            Assert.Equal(3, z.ToReceipt);
            Assert.Equal(100.00M, z.Items["payment_cash_tot"]);
            Assert.Equal(500.00M, z.Items["floatChange"]);
            // Stored under its number; the period counters start again, the grand totals do not.
            Assert.NotNull(Cashier.DS.ReportDatastore.GetZReport(Cashier.CurrentUserLegal ?? "", z.ReportNumber.Value));
            Assert.Equal(0M, Cashier.GetUserLegalSetting(UserLegalSettingNames.FloatChange, -1M));
            Assert.Equal(0M, Cashier.GetUserLegalSetting(UserLegalSettingNames.PayInSum, -1M));
            // With no new receipt there is nothing to close.
            Assert.Null(Cashier.GenerateNewZReport(false, true));
        }

        [Fact]
        public void XAndZReportsPrintTheirRows()
        {
            Till.ReceiptPrinterIsACupsQueue("Reports29PDF");
            // The PDF list is taken again before each report, so each PrintedPdfText call looks
            // only at the job just printed, identified by its heading.
            string[] before = CashierCoreTests.PdfsNow();

            Cashier.GenerateNewXReport(true);
            string x = CashierCoreTests.PrintedPdfText(before, "X-Dagrapport");
            before = CashierCoreTests.PdfsNow();
            Cashier.GenerateNewZReport(true, true);
            string z = CashierCoreTests.PrintedPdfText(before, "Z-Dagrapport");

            foreach (string report in new[] { x, z })
            {
                Assert.NotNull(report);
                Assert.Contains("5566778899", report);
                // Each VAT row reads rate, ex-VAT, VAT and total incl. VAT, e.g. 25 % gives 80.00,
                // 20.00 and 100.00.
                Assert.Contains("25% 80.00 20.00 100.00", report);
                Assert.Contains("12% 50.00 6.00 56.00", report);
                Assert.Contains("Kontant 100.00", report);
                Assert.Contains("Kort 56.00", report);
                Assert.Contains("Växelkassa 500.00", report);
            }
        }

        [Fact]
        public void SafTFileHoldsTheReceiptTransactions()
        {
            // In Norway (the SAF-T journal) each completed receipt is journalled as a signed
            // transaction and its event (EventManager.Log.SalesReceipt); signing needs the real key,
            // so the entries are stored here as that method stores them.
            for (int n = 1; n <= 3; n++)
            {
                // For each of receipts 1 to 3, a journal transaction is written and then an event
                // pointing at it. The event uses DatastoreId read after AddJournalTransaction.
                // Receipt 3, the return, is booked as a debit with a ReturnReceipt event.
                ReceiptEntry receipt = Cashier.DS.ReceiptDatastore.GetReceiptEntry(n, "");
                var transaction = new TransactionEntry
                {
                    ReceiptNumber = n,
                    Legal = "",
                    TransactionType = LorbeDorTransactionType.CashSale,
                    Username = "anna",
                    Timestamp = DateTime.Now,
                    AmountType = n == 3 ? TransactionAmountType.Debit : TransactionAmountType.Credit,
                    Signature = "signature" + n,
                    KeyVersion = "1",
                    TotalAmountIncludingVat = receipt.TotalNetPrice,
                    TotalAmountExcludingVat = receipt.TotalGrossPriceEx2,
                };
                Cashier.DS.ReportDatastore.AddJournalTransaction(transaction);
                Cashier.DS.ReportDatastore.AddJournalEvent(new EventEntry
                {
                    EventType = n == 3 ? LorbeDorEventType.ReturnReceipt : LorbeDorEventType.SalesReceipt,
                    Context = JournalContext.LegalEntity,
                    Timestamp = DateTime.Now,
                    Legal = "",
                    Username = "anna",
                    TransactionID = transaction.DatastoreId.ToString(),
                });
            }
            string file = Path.Combine(dir, "saft.xml");

            // The export window runs from today to tomorrow, which covers the entries written with
            // DateTime.Now.
            EventManager.Export.ToSafTFile(file, DateTime.Today, DateTime.Today.AddDays(1));

            XNamespace ns = "urn:StandardAuditFile-Taxation-CashRegister:NO";
            XDocument xml = XDocument.Load(file);
            var transactions = xml.Descendants(ns + "cashtransaction").ToList();
            Assert.Equal(3, transactions.Count);
            // The nr values are compared as strings after sorting, so their order in the file does
            // not matter.
            Assert.Equal(new[] { "1", "2", "3" }, transactions.Select(t => (string)t.Element(ns + "nr")).OrderBy(x => x));
        }

        [Fact]
        public void SieFileHoldsABalancedVoucher()
        {
            ReportEntry z = Cashier.GenerateNewZReport(false, true);
            string file = Path.Combine(dir, "z.se");

            Cashier.ExportSIE(z, file);

            string[] lines = File.ReadAllLines(file, System.Text.Encoding.GetEncoding("iso-8859-15"));
            Assert.Contains(lines, l => l.StartsWith("#VER"));
            // Each #TRANS amount is the first token after the object list's closing brace, e.g.
            // "#TRANS 1910 {} -100.00" gives -100.00. A balanced voucher sums to 0, and the stored
            // Z report must then be marked ExportedToSIE.
            decimal sum = lines.Where(l => l.TrimStart().StartsWith("#TRANS"))
                .Sum(l => decimal.Parse(l.Substring(l.IndexOf('}') + 1).Trim().Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(0M, sum);
            Assert.True(Cashier.DS.ReportDatastore.GetZReport(Cashier.CurrentUserLegal ?? "", z.ReportNumber.Value).ExportedToSIE);
        }

        [Fact]
        public void A4ReceiptLaysOutArticlesAndTotals()
        {
            ReceiptEntry receipt = Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, Cashier.CurrentLegal);

            // Receipt 1 is the 125.00 cash sale, looked up under the current legal entity.
            A4ReceiptPrinter printer = new A4ReceiptPrinter(receipt, "ReceiptPDF").Build(ReceiptTemplate.Normal);

            // The built document, as the printer would lay it out (its sections; libgdiplus does not
            // place text by the page unit, so the layout is read, not the pixels).
            var doc = (Dradario.Isupos.Client.ReceiptPrinting.v2.DocumentPrinter)typeof(A4ReceiptPrinter)
                .GetField("doc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(printer);
            // The private doc field is read by reflection, and its section tree is flattened into
            // text with Texts.
            string text = string.Join("\n", Texts(doc.Content));
            Assert.Contains("Artikel 1001", text);
            Assert.Contains("125", text);
        }

        [Fact]
        public void EndOfDayReportKeepsTheReceiptPartsOfItsDocument()
        {
            var document = Cashier.GetReportDocument(Cashier.GenerateNewXReport(true), true);
            document.IsLicenced = true;   // a licensed till's report

            // A licensed X report document is passed through AddReceipts, and the result must have
            // at least one receipt part.
            var eod = new EodReportGenerator(document).AddReceipts().EndOfDayReport;

            Assert.NotEmpty(eod.ReceiptsSection.ReceiptReportParts);
        }

        [Fact]
        public void MappedReceiptDoesNotGiveTheFaxAsTheMerchantsEmail()
        {
            // Sets a fax number so the test can check that the mapped merchant email still stays
            // empty.
            Cashier.SetSetting("CompanyFax", "08-555 12 34");

            var mapped = ReceiptMapper.GetReceipt(Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, ""));

            Assert.Equal("", mapped.Merchant.Email);
        }

        /// <summary>
        /// Depth-first and in order: text sections yield their text, while containers, rows and
        /// cells recurse into their children. The checks are separate if statements, so a section
        /// matching none yields nothing.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<string> Texts(IPrintSection section)
        {
            if (section is TextSection t) yield return t.Text;
            if (section is ContainerSection c)
                foreach (var s in c.PrintSections) foreach (var x in Texts(s)) yield return x;
            if (section is RowSection r)
                foreach (var s in r.Cells) foreach (var x in Texts(s)) yield return x;
            if (section is CellSection cell)
                foreach (var s in cell.PrintSections) foreach (var x in Texts(s)) yield return x;
        }

        /// <summary>
        /// The backup manager behind Main.StartDbExport/StartDbImport (internal to 007, and its
        /// callers sit behind the signing gate): Export with ExportPath set, or Import of a file.
        /// </summary>
        private static string Backup(string method, string path)
        {
            Type type = typeof(Main).Assembly.GetType("Dradario.Isupos.Client.Base.Modules.DataBackup.BackupManager");
            object manager = Activator.CreateInstance(type, true);
            try
            {
                if (method == "Export")
                {
                    type.GetProperty("ExportPath").SetValue(manager, path);
                    return (string)type.GetMethod("Export").Invoke(manager, null);
                }
                return (string)type.GetMethod("Import").Invoke(manager, new object[] { path });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void BackupRoundTripsIntoAnEmptyDatastoreAndRefusesATamperedRow()
        {
            string exportDir = Path.Combine(dir, "export");
            Directory.CreateDirectory(exportDir);
            // The export must write exactly one file into the empty folder and name it in its
            // returned message.
            string message = Backup("Export", exportDir);
            string file = Directory.GetFiles(exportDir).Single();
            Assert.Contains(Path.GetFileName(file), message);

            string empty = Path.Combine(dir, "empty");
            Directory.CreateDirectory(empty);
            // Cashier.DS is swapped to an empty store for the import and restored in finally, so
            // Dispose still disconnects the original.
            Datastore original = Cashier.DS;
            Cashier.DS = NewDatastore(empty);
            try
            {
                Backup("Import", file);
                for (int n = 1; n <= 3; n++)
                {
                    // Each of the three imported receipts must have the same total as in the
                    // original store.
                    Assert.Equal(original.ReceiptDatastore.GetReceiptEntry(n, "").TotalNetPrice,
                                 Cashier.DS.ReceiptDatastore.GetReceiptEntry(n, "").TotalNetPrice);
                }
            }
            finally
            {
                Cashier.DS.Disconnect();
                Cashier.DS = original;
            }

            // A receipt row changed after the export no longer matches its checksum and is left out.
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // The export file is read with BinaryFormatter, receipt 2's PaymentNote is changed,
            // and the data is written back. On import into another empty store, receipt 1 must
            // arrive and receipt 2 must be missing.
            ExportData data;
            using (Stream s = File.OpenRead(file)) data = (ExportData)formatter.Deserialize(s);
            data.Receipts.Single(r => r.Data.ReceiptNumber == 2).Data.PaymentNote = "changed";
            string tampered = Path.Combine(dir, "tampered.dat");
            using (Stream s = File.Create(tampered)) formatter.Serialize(s, data);
            string empty2 = Path.Combine(dir, "empty2");
            Directory.CreateDirectory(empty2);
            Cashier.DS = NewDatastore(empty2);
            try
            {
                Backup("Import", tampered);
                Assert.NotNull(Cashier.DS.ReceiptDatastore.GetReceiptEntry(1, ""));
                Assert.Null(Cashier.DS.ReceiptDatastore.GetReceiptEntry(2, ""));
            }
            finally
            {
                Cashier.DS.Disconnect();
                Cashier.DS = original;
            }
        }

        [Fact]
        public void SieVoucherStaysBalancedForACardTipOnAReceiptPaidPartlyInCash()
        {
            // The tip the card terminal reports (Gratuity) on a receipt paid in cash and by card.
            Cashier.DS.NewReceipt("", "5566778899");
            ReceiptEntry receipt = Cashier.DS.CurrentReceipt;
            // The 100.00 receipt is split into 40.00 cash and 60.00 card, with the card payment on
            // account 1920 and a 10.00 gratuity.
            receipt.AddArticle(Article("1001", 100.00M, 25M), 1, false);
            receipt.Refresh();
            receipt.PaymentCashAmount = 40.00M;
            receipt.PaymentCreditCardAmount = 60.00M;
            receipt.Payments.Single(p => p.PaymentType == ReceiptPaymentEnum.CreditCard).BookkeepingAccount = 1920;
            receipt.Gratuity = 10.00M;
            receipt.Refresh();
            Cashier.DS.ReceiptDatastore.Store(receipt);
            ReportEntry z = Cashier.GenerateNewZReport(false, true);
            string file = Path.Combine(dir, "tip.se");

            Cashier.ExportSIE(z, file);

            var trans = File.ReadAllLines(file, System.Text.Encoding.GetEncoding("iso-8859-15"))
                .Where(l => l.TrimStart().StartsWith("#TRANS")).ToList();
            // Amounts are parsed the same way as in SieFileHoldsABalancedVoucher. Account 1920
            // must total 56.00 + 60.00 + 10.00 = 126.00.
            Func<string, decimal> amount = l => decimal.Parse(l.Substring(l.IndexOf('}') + 1).Trim().Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(0M, trans.Sum(amount));
            // The card account takes the card payment with its tip (60.00 + 10.00) besides the
            // 56.00 card receipt; the tip is paid out of the cash.
            Assert.Equal(126.00M, trans.Where(l => l.TrimStart().StartsWith("#TRANS 1920 ")).Sum(amount));
        }

        [Fact]
        public void SieFileIsWrittenInThePc8CodePageItDeclares()
        {
            // The Å is a character whose encoding differs between code page 437 and ISO-8859-15,
            // so it shows which encoding the file was written in.
            Cashier.SetSetting("CompanyName", "Kaffebaren Åre AB");
            ReportEntry z = Cashier.GenerateNewZReport(false, true);
            string file = Path.Combine(dir, "z.se");

            Cashier.ExportSIE(z, file);

            // Reading with code page 437 has to return both the #FORMAT PC8 line and the company
            // name with Å intact.
            string[] lines = File.ReadAllLines(file, System.Text.Encoding.GetEncoding(437));
            Assert.Contains("#FORMAT PC8", lines);
            Assert.Contains("#FNAMN \"Kaffebaren Åre AB\"", lines);
        }
    }
}
