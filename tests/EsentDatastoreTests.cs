/*
 * Tests two datastore implementations through the real Cashier. EsentDatastoreTests opens
 * Dradario.Isupos.Client.EsentDatastore stores in new temp folders and checks receipt numbering,
 * control codes, settings and articles, including after reopening a store. FentelorDatastoreTests
 * opens Fentelor.DbManager stores, checks the SQLite schema their migrations create, and reads
 * rows back. Each class saves Cashier's global datastore, and the ESENT class also saves the
 * control unit, then puts them back in Dispose so later tests in the Cashier collection see them
 * unchanged.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.CashExchange;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.ControlBox;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 013's ESENT datastore (over the ManagedEsent stand-in) with the real Cashier as its hub:
    /// the receipt's control code comes from Cashier.GetControlID and part 010's none-control-unit,
    /// which answers org number, receipt number and total.
    /// </summary>
    [Collection("Cashier")]
    public class EsentDatastoreTests : IDisposable
    {
        private const string OrgNo = "5566778899";
        /// <summary>
        /// Captured when xUnit constructs the class, before any test replaces Cashier.DS, so
        /// Dispose can put the saved value back.
        /// </summary>
        private readonly Datastore previousDs = Cashier.DS;
        private readonly IControlBox previousCb = Cashier.CB;

        public void Dispose()
        {
            Cashier.DS = previousDs;
            Cashier.CB = previousCb;
        }

        /// <summary>
        /// Each call gives a new, empty folder named with a GUID, so tests never share a database.
        /// The path ends with "/".
        /// </summary>
        private static string NewDataPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "esentds" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Creates, initialises and connects a store, then sets a current user and installs it as
        /// Cashier.DS. The org number is written only after that, so it is written through Cashier
        /// to the store just opened.
        /// </summary>
        private static Dradario.Isupos.Client.EsentDatastore.Datastore Open(string path)
        {
            var ds = new Dradario.Isupos.Client.EsentDatastore.Datastore(path);
            ds.Init();
            ds.Connect();
            ds.CurrentUser = new UserEntry("kassa1");
            Cashier.DS = ds;
            Cashier.SetSetting("CompanyOrgNr", OrgNo);
            return ds;
        }

        [Fact]
        public void StoredReceiptsAreReadBackByNumberAfterReopening()
        {
            string path = NewDataPath();
            var ds = Open(path);
            // Gives GetControlID a control unit to answer, so storing succeeds.
            Cashier.CB = new NoneControlBox();
            foreach (var n in new[] { 1, 2 })
            {
                ds.NewReceipt("", OrgNo);
                ds.ReceiptDatastore.Store(ds.CurrentReceipt);
                // Numbers are drawn in order, one per stored receipt, starting at 1.
                Assert.Equal(n, ds.CurrentReceipt.ReceiptNumber);
            }
            ds.Disconnect();

            // Reopens the same folder, so the reads below come from what the first connection left
            // on disk.
            ds = Open(path);
            Assert.Equal(1, ds.ReceiptDatastore.GetReceiptEntry(1, "").ReceiptNumber);
            // The control code joins org number, receipt number and total: receipt 2 holds no
            // articles, so its code is 5566778899-2-0.
            Assert.Equal(OrgNo + "-2-0", ds.ReceiptDatastore.GetReceiptEntry(2, "").ControlID);
            // A number never stored reads as null, not as an error.
            Assert.Null(ds.ReceiptDatastore.GetReceiptEntry(3, ""));
            ds.Disconnect();
        }

        [Fact]
        public void ReceiptWithoutControlCodeIsRefusedAndDrawsNoNumber()
        {
            var ds = Open(NewDataPath());
            // No control unit answers: Cashier.GetControlID fails and the receipt gets no code.
            Cashier.CB = null;
            ds.NewReceipt("", OrgNo);
            Assert.Throws<InvalidControlCodeException>(() => ds.ReceiptDatastore.Store(ds.CurrentReceipt));
            Assert.Null(ds.ReceiptDatastore.GetReceiptEntry(1, ""));
            // The refused store must not use up a number: the next one is still 1.
            Assert.Equal(1, ds.ReceiptDatastore.PeekNextReceiptNumber(""));
            ds.Disconnect();
        }

        [Fact]
        public void SettingWrittenIsReadBackAfterRestart()
        {
            string path = NewDataPath();
            var ds = Open(path);
            Cashier.SetSetting("CompanyName", "Butik AB");
            ds.Disconnect();

            // Open installs the new store as Cashier.DS, so the read below goes to the reopened
            // folder.
            Open(path);
            Assert.Equal("Butik AB", Cashier.GetSettingString("CompanyName"));
            Cashier.DS.Disconnect();
        }

        [Fact]
        public void ADeletedArticleIsGoneFromTheArticleList()
        {
            // The article datastore is one per process; it is made anew on this test's folder.
            typeof(Dradario.Isupos.Client.EsentDatastore.Article.ArticleDatastore)
                .GetField("singeltonArticleDatastore", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var ds = Open(NewDataPath());
            ArticleEntry article = ds.ArticleDatastore.NewArticle();
            article.ArticleNumber = "2001";
            article.Name = "Te";
            article.GroupName = "";
            article.NetPrice = 20m;
            article.Active = true;
            ds.ArticleDatastore.Store(article);
            // The null-conditional turns a missing article into a failed equality check rather
            // than a NullReferenceException.
            Assert.Equal("Te", ds.ArticleDatastore.GetCachedArticleEntry("2001")?.Name);

            ds.ArticleDatastore.Delete(article);
            // After Delete, the cached lookup must no longer find the article.
            Assert.Null(ds.ArticleDatastore.GetCachedArticleEntry("2001"));
            ds.Disconnect();
        }
    }

    [Collection("Cashier")]
    public class FentelorDatastoreTests : IDisposable
    {
        private readonly Datastore previousDs = Cashier.DS;

        public void Dispose()
        {
            Cashier.DS = previousDs;
        }

        [Fact]
        public void MigrationsBringEmptyDatabaseToCurrentSchemaAndArticlesAndCashExchangesGoIntoIt()
        {
            string path = Path.Combine(Path.GetTempPath(), "fentelor" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(path);
            // Sets a static flag that stays on for the rest of the test run.
            Dradario.Isupos.Client.Base.Data.Article.ArticleEntry.UseAccountCodesOnArticles = true;
            var ds = new Fentelor.DbManager.Datastore(path);
            ds.Init();
            ds.Connect();
            ds.CurrentUser = new UserEntry("kassa1") { Legal = "556677-8899" };
            Cashier.DS = ds;

            // Opens the database file on its own connection to read the Migrations table next to
            // the store.
            using (var cn = new SQLiteConnection(ds.DbPath))
            {
                cn.Open();
                using (var cmd = new SQLiteCommand("SELECT COUNT(*) FROM Migrations", cn))
                {
                    // The test expects four migration rows in a database that started empty.
                    Assert.Equal(4L, (long)cmd.ExecuteScalar());
                }
            }

            var article = ds.ArticleDatastore.NewArticle();
            article.ArticleNumber = "1001";
            article.Name = "Kaffe";
            article.GroupName = "Dryck";
            article.NetPrice = 25m;
            article.Active = true;
            article.Barcode = "7310000000001";
            ds.ArticleDatastore.Store(article);
            // Finding the article by its barcode shows the barcode was stored with the article.
            Assert.Equal("Kaffe", ds.ArticleDatastore.GetArticleEntryFromBarcode("7310000000001").Name);

            ds.CashExchangeDatastore.Store(new CashExchangeEntry { Amount = 500m, DateOfTransactionUtc = DateTime.UtcNow, Legal = "556677-8899" });
            // Assert.Single fails unless exactly one unaccounted cash exchange comes back.
            Assert.Equal(500m, Assert.Single(ds.CashExchangeDatastore.GetAllUnaccounted()).Amount);
            ds.Disconnect();
        }

        /// <summary>
        /// Its static Built flag is set only by the OnDeserialized callback, so Built stays false
        /// unless a full deserialization of this type finished.
        /// </summary>
        [Serializable]
        public class OtherBlob
        {
            public static bool Built;
            [OnDeserialized] private void Done(StreamingContext context) { Built = true; }
        }

        [Fact]
        public void CashExchangeRowWhoseBlobHoldsAnotherTypeIsRefusedBeforeThatTypeIsBuilt()
        {
            string path = Path.Combine(Path.GetTempPath(), "fentelor" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(path);
            var ds = new Fentelor.DbManager.Datastore(path);
            ds.Init();
            Cashier.DS = ds;
            // Stores one real row, so the UPDATE below has a row to overwrite.
            ds.CashExchangeDatastore.Store(new CashExchangeEntry { Amount = 500m, DateOfTransactionUtc = DateTime.UtcNow, Legal = "" });
            // The UPDATE has no WHERE clause and rewrites the Data column of every row with a
            // serialized OtherBlob.
            using (var cn = new SQLiteConnection(ds.DbPath))
            using (var cmd = new SQLiteCommand("UPDATE CashExchanges SET Data = @Data", cn))
            using (var blob = new MemoryStream())
            {
                new BinaryFormatter().Serialize(blob, new OtherBlob());
                cmd.Parameters.AddWithValue("@Data", blob.ToArray());
                cn.Open();
                cmd.ExecuteNonQuery();
            }

            // Reading the rows must throw, and the OtherBlob callback must never have run.
            Assert.Throws<SerializationException>(() => ds.CashExchangeDatastore.GetAllUnaccounted());
            Assert.False(OtherBlob.Built);
        }
    }
}
