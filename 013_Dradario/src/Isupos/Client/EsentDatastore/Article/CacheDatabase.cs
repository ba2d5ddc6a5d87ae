/*
 * Keeps a local SQLite cache of articles and product files in a file named artcache.db, inside the
 * folder given to the constructor, which first runs the schema migrations. Full article records
 * live in AppsArticles, with their alternative barcodes in AppsArticleBarcodes. List entries live
 * in ListCache with ListCacheBarcodes, product file metadata lives in ImageFiles, and CacheView is
 * read both for paged listings and for the next free article number. Each public member opens its
 * own connection, and every writer wraps its statements in a transaction, so a batch is stored in
 * full or not at all. Most members catch every exception, log it as fatal and return an empty or
 * default result, while the two reservation checks let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dradario.Isupos.Client.Base.Data.SQLTools;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.Base.Data.Central;
using Dradario.Isupos.Client.Base.Data.Article;
using FenviFen.Article;
using ArticleTypeEnum = Dradario.Isupos.Client.Base.Data.Article.ArticleTypeEnum;
using log4net;
using System.Data.SQLite;
using Newtonsoft.Json;
using System.Reflection;

namespace Dradario.Isupos.Client.EsentDatastore.Article
{
    /// <summary>
    /// Holds no open connection between calls. The only instance state is the folder path, so every
    /// member starts by opening a fresh connection from DbPath.
    /// </summary>
    public class CacheDatabase
    {
        /// <summary>
        /// One logger, shared by all instances and named after this class. Every exception caught
        /// in this class is written to it at Fatal level.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string FolderPath;
        /// <summary>
        /// Rebuilt on each access from FolderPath in the URI=file: connection-string form. The
        /// backslash joins the folder and file name in Windows style, so a folder data\pos gives
        /// URI=file:data\pos\artcache.db.
        /// </summary>
        private string DbPath => $"URI=file:{FolderPath}\\artcache.db";

        /// <summary>
        /// Stores the folder and brings the schema up to date before any other member can run, so
        /// later members can assume the tables exist. A failure in the migrations is not caught
        /// here and reaches the caller.
        /// </summary>
        public CacheDatabase(string path)
        {
            FolderPath = path;

            SetupDatabase();
        }

        private void SetupDatabase()
        {
            // The migration manager gets the same connection string as every other member, so it
            // works on exactly the file that the queries below use.
            new MigrationManager(DbPath).DoMigrations();
        }

        /// <summary>
        /// Writes full article records into AppsArticles and replaces each article's alternative
        /// barcodes in AppsArticleBarcodes, all in one transaction. If any statement throws, the
        /// transaction is disposed without Commit and rolled back, so nothing from the batch is
        /// kept and the error is only logged. An empty collection commits an empty transaction.
        /// </summary>
        public void UpsertBulk(ICollection<CentralArticleEntry> articles)
        {
            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                
                    // A single transaction for the whole batch keeps each article row and its
                    // barcode rows in step. It also spares SQLite a separate commit for every
                    // statement.
                    using (var transaction = connection.BeginTransaction())
                    {
                        // The three commands are created once and reused for every article. Each
                        // iteration sets CommandText again and adds its values before executing.
                        using (var dbCommand = new SQLiteCommand(connection))
                        using (var delCommand = new SQLiteCommand(connection))
                        using (var insCommand = new SQLiteCommand(connection))
                        {
                            // Each article goes through three steps in order: upsert the row,
                            // delete its old alternative barcodes, then insert the new ones. The
                            // delete has to come before the inserts, or the freshly written
                            // alternatives would be removed again.
                            foreach (var article in articles)
                            {
                                // The parameter names added below have to match the names used in
                                // the Upsert.AppsArticle SQL text.
                                dbCommand.CommandText = Upsert.AppsArticle;
                                dbCommand.Parameters.AddWithValue("@ArticleNumber", article.ArticleNumber);
                                dbCommand.Parameters.AddWithValue("@Name", article.Name);
                                dbCommand.Parameters.AddWithValue("@Description", article.Description);
                                dbCommand.Parameters.AddWithValue("@Unit", article.Unit);
                                dbCommand.Parameters.AddWithValue("@Vat", article.Vat);
                                dbCommand.Parameters.AddWithValue("@PriceIncVat", article.PriceIncVat);
                                dbCommand.Parameters.AddWithValue("@CostPrice", article.CostPrice);
                                dbCommand.Parameters.AddWithValue("@Barcode", article.Barcode);
                                dbCommand.Parameters.AddWithValue("@Active", article.Active);
                                dbCommand.Parameters.AddWithValue("@LastModified", article.LastModified);
                                dbCommand.Parameters.AddWithValue("@InfoUpdateTime", article.InfoUpdateTime);
                                dbCommand.Parameters.AddWithValue("@CreatedTime", article.CreatedTime);
                                dbCommand.Parameters.AddWithValue("@QuantityUpdateTime", article.QuantityUpdateTime);
                                dbCommand.Parameters.AddWithValue("@GroupName", article.GroupName);
                                dbCommand.Parameters.AddWithValue("@SubGroupName", article.SubGroupName);
                                dbCommand.Parameters.AddWithValue("@SalesAccount", article.SalesAccount);
                                dbCommand.Parameters.AddWithValue("@VatTakeAway", article.VatTakeAway);
                                dbCommand.Parameters.AddWithValue("@VatServiceRepair", article.VatServiceRepair);
                                dbCommand.Parameters.AddWithValue("@SalesAccountTakeAway", article.SalesAccountTakeAway);
                                dbCommand.Parameters.AddWithValue("@SalesAccountServiceRepair", article.SalesAccountServiceRepair);
                                dbCommand.Parameters.AddWithValue("@Quantity", article.Quantity);
                                dbCommand.Parameters.AddWithValue("@SerialNumber", article.SerialNumber);
                                dbCommand.Parameters.AddWithValue("@Location", article.Location);
                                dbCommand.Parameters.AddWithValue("@Brand", article.Brand);
                                dbCommand.Parameters.AddWithValue("@ProtocolVersion", article.ProtocolVersion);
                                dbCommand.Parameters.AddWithValue("@Supplier", article.Supplier);
                                dbCommand.Parameters.AddWithValue("@AttributeCombo", article.AttributeCombo);
                                dbCommand.Parameters.AddWithValue("@ProductModel", article.ProductModel);
                                dbCommand.Parameters.AddWithValue("@VatRateDec", article.VatRateDec);
                                dbCommand.Parameters.AddWithValue("@ArticleType", article.ArticleType);
                                dbCommand.Parameters.AddWithValue("@SubArticles", article.SubArticles);
                                dbCommand.Parameters.AddWithValue("@IsActive", article.IsActive);
                                dbCommand.Parameters.AddWithValue("@UseScale", article.UseScale);
                                dbCommand.Parameters.AddWithValue("@AskForSerial", article.AskForSerial);
                                dbCommand.Parameters.AddWithValue("@Ackumulative", article.Ackumulative);
                                dbCommand.Parameters.AddWithValue("@IsStockItem", article.IsStockItem);
                                dbCommand.Parameters.AddWithValue("@ConnectedCompany", article.ConnectedCompany);
                                dbCommand.Parameters.AddWithValue("@BongPrinter", article.BongPrinter);
                                dbCommand.Parameters.AddWithValue("@BongText", article.BongText);
                                dbCommand.Parameters.AddWithValue("@BongType", article.BongType);
                                dbCommand.Parameters.AddWithValue("@BongShowDialouge", article.BongShowDialouge);
                                dbCommand.Parameters.AddWithValue("@CommissionValue", article.CommissionValue);
                                dbCommand.Parameters.AddWithValue("@IsOpenArticle", article.IsOpenArticle);
                                dbCommand.Parameters.AddWithValue("@CostCenter", article.CostCenter);
                                dbCommand.Parameters.AddWithValue("@Project", article.Project);
                                dbCommand.Parameters.AddWithValue("@BongNumberOfCopies", article.BongNumberOfCopies);
                                // A null GroupGuid is stored as an empty string rather than NULL.
                                // Rows written by this method therefore never hold NULL in
                                // GroupGuid.
                                dbCommand.Parameters.AddWithValue("@GroupGuid", article.GroupGuid ?? "");
                                dbCommand.Parameters.AddWithValue("@IsQuickButton", article.IsQuickButton);
                                dbCommand.Parameters.AddWithValue("@Color", article.Color);
                                dbCommand.Parameters.AddWithValue("@TicketType", article.TicketType);
                                dbCommand.Parameters.AddWithValue("@BrandGuid", article.BrandGuid);
                                dbCommand.Parameters.AddWithValue("@LocationGuid", article.LocationGuid);
                                dbCommand.Parameters.AddWithValue("@SupplierGuid", article.SupplierGuid);
                                dbCommand.Parameters.AddWithValue("@ProductModelGuid", article.ProductModelGuid);
                                dbCommand.Parameters.AddWithValue("@AccountCodeGuid", article.AccountCodeGuid);
                                dbCommand.Parameters.AddWithValue("@HasFixedUnitSize", article.HasFixedUnitSize);
                                dbCommand.Parameters.AddWithValue("@UnitSize", article.UnitSize);
                                dbCommand.Parameters.AddWithValue("@RequiresIDCard", article.RequiresIDCard);
                                dbCommand.Parameters.AddWithValue("@AgeLimit", article.AgeLimit);
                                dbCommand.Parameters.AddWithValue("@Weight", article.Weight);
                                dbCommand.Parameters.AddWithValue("@WeightUnit", article.WeightUnit);
                                dbCommand.Parameters.AddWithValue("@Volume", article.Volume);
                                dbCommand.Parameters.AddWithValue("@VolumeUnit", article.VolumeUnit);
                                dbCommand.Parameters.AddWithValue("@ComparsionPriceUnit", article.ComparsionPriceUnit);
                                // A missing DisplayOrder is stored as 0, so reading the row back
                                // gives 0, not null.
                                dbCommand.Parameters.AddWithValue("@DisplayOrder", article.DisplayOrder ?? 0);
                                // The file list is kept as a JSON text column. Json.NET turns a
                                // null list into the text null, which parses back to a null list
                                // in GetCentralArticleEntry.
                                dbCommand.Parameters.AddWithValue("@Files", JsonConvert.SerializeObject(article.Files));

                                dbCommand.Prepare();
                                dbCommand.ExecuteNonQuery();

                                // Old alternative barcodes for this article are removed first, so
                                // the stored set ends up equal to the incoming list instead of
                                // growing with each sync.
                                delCommand.CommandText = Delete.AppsArticleBarcodes + new QueryBuilder(
                                    new QueryPart().And("ArticleNumber = @value", article.ArticleNumber, true)).Build(delCommand.Parameters);
                                delCommand.Prepare();
                                delCommand.ExecuteNonQuery();

                                // A null list leaves the article with no alternative barcodes,
                                // because the delete above has already run.
                                if (article.BarcodeAlternatives != null)
                                {
                                    foreach (var barcode in article.BarcodeAlternatives)
                                    {
                                        insCommand.CommandText = Upsert.AppsArticleBarcodes;
                                        insCommand.Parameters.AddWithValue("@ArticleNumber", article.ArticleNumber);
                                        insCommand.Parameters.AddWithValue("@Barcode", barcode.Barcode);

                                        insCommand.Prepare();
                                        insCommand.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        // Commit is reached only when every article and barcode statement in the
                        // batch has succeeded.
                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so the caller gets no sign that the batch
                // was rolled back.
                log.Fatal(e);
            }
        }
        /// <summary>
        /// Uses the same write pattern as UpsertBulk, but writes into ListCache and
        /// ListCacheBarcodes from ArticleEntry objects. Their property names are mapped onto the
        /// cache columns: Attributes to AttributeCombo, Active to IsActive, ForLegal to
        /// ConnectedCompany, OpenArticle to IsOpenArticle, AccountNumber to SalesAccount,
        /// ButtonColor to Color and ProductFiles to Files. All rows go into one transaction, which
        /// is rolled back in full on any error.
        /// </summary>
        public void UpsertCacheBulk(ICollection<ArticleEntry> articles)
        {
            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                
                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var dbCommand = new SQLiteCommand(connection))
                        using (var delCommand = new SQLiteCommand(connection))
                        using (var insCommand = new SQLiteCommand(connection))
                        {
                            // Per article the order is the same as in UpsertBulk: upsert the row,
                            // delete the old alternatives, then insert the new ones.
                            foreach (var article in articles)
                            {
                                dbCommand.CommandText = Upsert.ListCache;
                                dbCommand.Parameters.AddWithValue("@ArticleNumber", article.ArticleNumber);
                                dbCommand.Parameters.AddWithValue("@ArticleType", article.ArticleType);
                                dbCommand.Parameters.AddWithValue("@AttributeCombo", article.Attributes);
                                dbCommand.Parameters.AddWithValue("@Barcode", article.Barcode);
                                dbCommand.Parameters.AddWithValue("@DatastoreId", article.DatastoreId);
                                // InfoUpdateTime is written as null for every entry on this path.
                                // UpsertCache is the writer that stores a real value.
                                dbCommand.Parameters.AddWithValue("@InfoUpdateTime", null);
                                dbCommand.Parameters.AddWithValue("@IsActive", article.Active);
                                dbCommand.Parameters.AddWithValue("@Name", article.Name);
                                dbCommand.Parameters.AddWithValue("@NetPrice", article.NetPrice);
                                dbCommand.Parameters.AddWithValue("@ProductModel", article.ProductModel);
                                dbCommand.Parameters.AddWithValue("@IsQuickButton", article.IsQuickButton);
                                dbCommand.Parameters.AddWithValue("@GroupGuid", article.GroupGuid);
                                dbCommand.Parameters.AddWithValue("@ConnectedCompany", article.ForLegal);
                                dbCommand.Parameters.AddWithValue("@DisplayOrder", article.DisplayOrder ?? 0);
                                dbCommand.Parameters.AddWithValue("@IsOpenArticle", article.OpenArticle);
                                dbCommand.Parameters.AddWithValue("@TicketType", article.TicketType);
                                dbCommand.Parameters.AddWithValue("@GroupName", article.GroupName);
                                dbCommand.Parameters.AddWithValue("@SalesAccount", article.AccountNumber);
                                dbCommand.Parameters.AddWithValue("@Color", article.ButtonColor);
                                // ProductFiles is stored as JSON in the Files column, and
                                // GetArticleCacheEntry parses it back into a list.
                                dbCommand.Parameters.AddWithValue("@Files", JsonConvert.SerializeObject(article.ProductFiles));

                                // Gift cards get the fixed VatText n/a instead of the entry's own
                                // VatText. Every other article type keeps its VatText.
                                if (article.ArticleType == ArticleTypeEnum.GiftCard)
                                {
                                    dbCommand.Parameters.AddWithValue("@VatText", "n/a");
                                }
                                else
                                {
                                    dbCommand.Parameters.AddWithValue("@VatText", article.VatText);
                                }

                                dbCommand.Prepare();
                                dbCommand.ExecuteNonQuery();

                                delCommand.CommandText = Delete.ListCacheBarcodes + new QueryBuilder(
                                    new QueryPart().And("ArticleNumber = @value", article.ArticleNumber, true)).Build(delCommand.Parameters);
                                delCommand.Prepare();
                                delCommand.ExecuteNonQuery();

                                // Unlike UpsertBulk, there is no null check here. A null
                                // BarcodeAlternatives list throws, the transaction is not
                                // committed, and the whole batch is rolled back and only logged.
                                foreach (var barcode in article.BarcodeAlternatives)
                                {
                                    insCommand.CommandText = Upsert.ListCacheBarcodes;
                                    insCommand.Parameters.AddWithValue("@ArticleNumber", article.ArticleNumber);
                                    insCommand.Parameters.AddWithValue("@Barcode", barcode);

                                    insCommand.Prepare();
                                    insCommand.ExecuteNonQuery();
                                }
                            }
                        }
                        // Commit runs only after every article in the collection has been written
                        // with its barcodes.
                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
        }

        /// <summary>
        /// Runs Select.ListCache with the caller's filter appended and caps the result at
        /// ArticleDatastore.PageSize rows. For each row a second query fills in the alternative
        /// barcodes, so a page of N rows costs N+1 statements. On error, the rows read before the
        /// failure are returned, which may be none.
        /// </summary>
        public List<ArticleListEntry> QueryCache(QueryBuilder builder)
        {
            var entries = new List<ArticleListEntry>();
            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);

                    using (var cmd = new SQLiteCommand(connection))
                    using (var barcodeAltCommand = new SQLiteCommand(connection))
                    {
                        // The builder receives cmd.Parameters, so the filter's values are bound to
                        // the same command that runs the text.
                        cmd.CommandText = Select.ListCache + builder.Build(cmd.Parameters) + $"LIMIT {ArticleDatastore.PageSize}";
                        cmd.Prepare();

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var entry = GetArticleCacheEntry(reader);
                                // The barcode command runs on the same connection while the reader
                                // is still open. It is reused for every row, with its text rebuilt
                                // each time.
                                entry.BarcodeAlternatives = GetArticleCacheBarcodeAlternatives(entry.ArticleNumber, barcodeAltCommand);

                                entries.Add(entry);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
            return entries;
        }
        /// <summary>
        /// Counterpart of QueryCache for AppsArticles, with the same filter and PageSize cap. Rows
        /// are mapped to CentralArticleEntry and get their AppsArticleBarcodes rows attached as
        /// ArticleBarcode objects.
        /// </summary>
        public List<CentralArticleEntry> QueryArticles(QueryBuilder builder)
        {
            var entries = new List<CentralArticleEntry>();
            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);

                    using (var cmd = new SQLiteCommand(connection))
                    using (var barcodeAltCommand = new SQLiteCommand(connection))
                    {
                        // Built the same way as in QueryCache: the select text, then the caller's
                        // filter with its parameters bound to cmd, then the page cap.
                        cmd.CommandText = Select.AppsArticle + builder.Build(cmd.Parameters) + $"LIMIT {ArticleDatastore.PageSize}";
                        cmd.Prepare();

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var entry = GetCentralArticleEntry(reader);
                                entry.BarcodeAlternatives = GetCentralArticleBarcodeAlternatives(entry.ArticleNumber, barcodeAltCommand);

                                entries.Add(entry);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
            return entries;
        }
        /// <summary>
        /// Reads CacheView with the caller's filter, ordered by ArticleNumber and capped at
        /// PageSize. Rows are mapped with GetArticleCacheEntry, so the view must expose every
        /// column that method reads. Alternative barcodes come from ListCacheBarcodes.
        /// </summary>
        public List<ArticleListEntry> QueryCacheView(QueryBuilder builder)
        {
            var entries = new List<ArticleListEntry>();
            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);

                    using (var cmd = new SQLiteCommand(connection))
                    using (var barcodeAltCommand = new SQLiteCommand(connection))
                    {
                        // Ordering is applied before the limit, so the page holds the lowest
                        // matching article numbers, compared the way the column stores them.
                        cmd.CommandText = Select.CacheView + builder.Build(cmd.Parameters) + $"ORDER BY ArticleNumber LIMIT {ArticleDatastore.PageSize}";
                        cmd.Prepare();

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var entry = GetArticleCacheEntry(reader);
                                entry.BarcodeAlternatives = GetArticleCacheBarcodeAlternatives(entry.ArticleNumber, barcodeAltCommand);

                                entries.Add(entry);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
            return entries;
        }

        /// <summary>
        /// Returns the first AppsArticles row that matches value, with its alternatives attached.
        /// With FindBy.ArticleNumber the value is matched against the article number; with
        /// FindBy.Barcode it is matched against the main barcode or any alternative barcode. Null,
        /// empty or whitespace input returns null without opening the database, and no match or an
        /// error also returns null.
        /// </summary>
        public CentralArticleEntry FindArticle(string value, FindBy findBy = FindBy.ArticleNumber)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;

            CentralArticleEntry entry = null;

            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);

                    using (var cmd = new SQLiteCommand(connection))
                    using (var barcodeAltCommand = new SQLiteCommand(connection))
                    {
                        // The flag passed with each part is the findBy comparison, which ties the
                        // ArticleNumber test to FindBy.ArticleNumber and the grouped
                        // barcode-or-alternative test to FindBy.Barcode. The alternative test
                        // names AppsArticleBarcodes.Barcode, so the select text in front must
                        // bring that table into the query. LIMIT 1 keeps only the first row, so a
                        // barcode shared by two articles yields just one of them.
                        cmd.CommandText = Select.AppsArticle + new QueryBuilder(
                            new QueryPart().And("AppsArticles.ArticleNumber = @value", value, findBy == FindBy.ArticleNumber).And(
                            new QueryPart().And("AppsArticles.Barcode = @value", value, true).Or("AppsArticleBarcodes.Barcode = @value", value, true), findBy == FindBy.Barcode)).Build(cmd.Parameters) + " LIMIT 1";

                        cmd.Prepare();

                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                entry = GetCentralArticleEntry(reader);
                                entry.BarcodeAlternatives = GetCentralArticleBarcodeAlternatives(entry.ArticleNumber, barcodeAltCommand);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }

            return entry;
        }

        /// <summary>
        /// Performs the same lookup as FindArticle, against ListCache and ListCacheBarcodes, and
        /// returns an ArticleListEntry. Only null or empty input is turned away here, so a
        /// whitespace value still runs a query.
        /// </summary>
        public ArticleListEntry FindInCache(string value, FindBy findBy = FindBy.ArticleNumber)
        {
            if (string.IsNullOrEmpty(value))
                return null; 

            ArticleListEntry entry = null;

            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);

                    using (var cmd = new SQLiteCommand(connection))
                    using (var barcodeAltCommand = new SQLiteCommand(connection))
                    {
                        // The main-barcode test and the ListCacheBarcodes test are joined by Or
                        // inside one part. With FindBy.Barcode, a value matching either the main
                        // barcode or an alternative finds the article.
                        cmd.CommandText = Select.ListCache + new QueryBuilder(
                            new QueryPart().And("ListCache.ArticleNumber = @value", value, findBy == FindBy.ArticleNumber).And(
                            new QueryPart().And("ListCache.Barcode = @value", value, true).Or("ListCacheBarcodes.Barcode = @value", value, true), findBy == FindBy.Barcode)).Build(cmd.Parameters) + " LIMIT 1";
                        
                        cmd.Prepare();

                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                entry = GetArticleCacheEntry(reader);
                                entry.BarcodeAlternatives = GetArticleCacheBarcodeAlternatives(entry.ArticleNumber, barcodeAltCommand);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }

            return entry;
        }
        /// <summary>
        /// Looks only at ListCache and reports empty when no row comes back. On any error it
        /// returns false, so an unreadable database looks non-empty to the caller.
        /// </summary>
        public bool CacheIsEmpty
        {
            get
            {
                bool isEmpty = false;
                try
                {
                    using (var connection = new SQLiteConnection(DbPath))
                    {
                        connection.Open(true);
                        using (var cmd = new SQLiteCommand(connection))
                        {
                            // Only existence matters, so LIMIT 1 stops the scan at the first row.
                            cmd.CommandText = "SELECT ArticleNumber FROM ListCache LIMIT 1";
                            using(var reader = cmd.ExecuteReader())
                            {
                                isEmpty = !reader.Read();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Fatal(e);
                }
                return isEmpty;
            }
        }

        /// <summary>
        /// Runs the unfiltered Delete.ListCache statement inside a transaction. Only that statement
        /// runs, so rows in ListCacheBarcodes are left as they are; DeleteCache is the member that
        /// removes both.
        /// </summary>
        public void FlushCache()
        {
            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand(connection))
                        {
                            cmd.CommandText = Delete.ListCache;

                            cmd.Prepare();
                            cmd.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
        }

        /// <summary>
        /// Removes one article and its alternative barcodes from ListCache, inside a transaction.
        /// </summary>
        public void DeleteCache(string articleNumber)
        {
            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand(connection))
                        using (var delCmd = new SQLiteCommand(connection))
                        {
                            // Both deletes filter on the same article number, each building its
                            // filter into its own command's parameters.
                            cmd.CommandText = Delete.ListCache + new QueryBuilder(
                                new QueryPart().And("ArticleNumber = @value", articleNumber, true)).Build(cmd.Parameters);
                            cmd.Prepare();
                            cmd.ExecuteNonQuery();

                            // An error in this second delete rolls back the first one as well, so
                            // the article row never disappears while its barcodes stay behind.
                            delCmd.CommandText = Delete.ListCacheBarcodes + new QueryBuilder(
                                new QueryPart().And("ArticleNumber = @value", articleNumber, true)).Build(delCmd.Parameters);
                            delCmd.Prepare();
                            delCmd.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
        }

        /// <summary>
        /// Suggests the next article number: one more than the largest numeric ArticleNumber in
        /// CacheView, but never less than minValue. For example, with minValue 1000 and a largest
        /// number of 1499 the result is 1500. With a largest number of 500, the candidate 501 loses
        /// to 1000, so 1000 is returned. Any error returns minValue as text.
        /// </summary>
        public string HigestArticleNumber(ulong minValue)
        {
            // Starting from minValue makes it both the floor and the fallback when the query or
            // the conversion fails.
            ulong highest = minValue;

            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                    using (var cmd = new SQLiteCommand(connection))
                    {
                        // CAST makes the maximum numeric rather than textual, so 10 beats 9. Under
                        // SQLite's cast rules, a value without leading digits counts as 0.
                        // printf('%i') hands the result back as text, which the string cast below
                        // expects.
                        cmd.CommandText = "SELECT printf('%i', MAX(CAST(ArticleNumber AS INTEGER))) FROM CacheView;";
						// A negative maximum makes Convert.ToUInt64 throw OverflowException, which
						// is caught and leaves minValue in place.
						var dbVal = Convert.ToUInt64((string) cmd.ExecuteScalar()) + 1;

                        if (dbVal > highest)
                            highest = dbVal;
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }

            // Returned as text because article numbers are read and compared as strings everywhere
            // else in this class.
            return highest.ToString();
        }


        /// <summary>
        /// Collects the sales accounts used by active articles in AppsArticles and ListCache,
        /// merged and sorted in ascending order. UNION drops values found in both tables, so each
        /// account appears once. If a row cannot be read as an int, the error is logged and the
        /// accounts gathered so far are returned.
        /// </summary>
        public List<int> AllSalesAccount
        {
            get
            {
                var accounts = new List<int>();

                try
                {
                    using (var connection = new SQLiteConnection(DbPath))
                    {
                        connection.Open(true);
                        using (var cmd = new SQLiteCommand(connection))
                        {
                            // Only rows with IsActive = 1 are counted from either table, and ORDER
                            // BY applies to the combined result of the UNION.
                            cmd.CommandText = @"
SELECT DISTINCT(SalesAccount) FROM AppsArticles WHERE IsActive = 1
UNION
SELECT DISTINCT(SalesAccount) FROM ListCache WHERE IsActive = 1
ORDER BY SalesAccount
";
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    accounts.Add(reader.GetInt32(reader.GetOrdinal("SalesAccount")));
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Fatal(e);
                }
                return accounts;
            }
        }

        /// <summary>
        /// Writes one ArticleListEntry into ListCache and replaces its alternative barcodes, all in
        /// one transaction. Unlike UpsertCacheBulk, it stores the entry's own InfoUpdateTime,
        /// VatText and GoodsType, with no gift-card special case. A null BarcodeAlternatives list
        /// throws inside the transaction, so the row write is rolled back and the error is only
        /// logged.
        /// </summary>
        public void UpsertCache(ArticleListEntry entry)
        {
            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);

                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand(connection))
                        using (var delCmd = new SQLiteCommand(connection))
                        using (var insCmd = new SQLiteCommand(connection))
                        {
                            cmd.CommandText = Upsert.ListCache;
                            cmd.Parameters.AddWithValue("@ArticleNumber", entry.ArticleNumber);
                            cmd.Parameters.AddWithValue("@ArticleType", entry.ArticleType);
                            cmd.Parameters.AddWithValue("@AttributeCombo", entry.AttributeCombo);
                            cmd.Parameters.AddWithValue("@Barcode", entry.Barcode);
                            cmd.Parameters.AddWithValue("@DatastoreId", entry.DatastoreId);
                            cmd.Parameters.AddWithValue("@InfoUpdateTime", entry.InfoUpdateTime);
                            cmd.Parameters.AddWithValue("@IsActive", entry.IsActive);
                            cmd.Parameters.AddWithValue("@Name", entry.Name);
                            cmd.Parameters.AddWithValue("@NetPrice", entry.NetPrice);
                            cmd.Parameters.AddWithValue("@ProductModel", entry.ProductModel);
                            cmd.Parameters.AddWithValue("@VatText", entry.VatText);
                            cmd.Parameters.AddWithValue("@IsQuickButton", entry.IsQuickButton);
                            cmd.Parameters.AddWithValue("@GroupGuid", entry.GroupGuid);
                            cmd.Parameters.AddWithValue("@TicketType", entry.TicketType);
                            cmd.Parameters.AddWithValue("@ConnectedCompany", entry.ConnectedCompany);
                            // A null DisplayOrder is stored as 0, as in the bulk writers.
                            cmd.Parameters.AddWithValue("@Displayorder", entry.DisplayOrder ?? 0);
                            cmd.Parameters.AddWithValue("@IsOpenArticle", entry.IsOpenArticle);
                            cmd.Parameters.AddWithValue("@GroupName", entry.GroupName);
                            cmd.Parameters.AddWithValue("@SalesAccount", entry.SalesAccount);
                            cmd.Parameters.AddWithValue("@Files", JsonConvert.SerializeObject(entry.Files));
                            cmd.Parameters.AddWithValue("@Color", entry.Color);
                            cmd.Parameters.AddWithValue("@GoodsType", entry.GoodsType);

                            cmd.Prepare();
                            cmd.ExecuteNonQuery();

                            // Deleting before inserting makes the stored alternatives match
                            // entry.BarcodeAlternatives exactly; an empty list leaves none.
                            delCmd.CommandText = Delete.ListCacheBarcodes + new QueryBuilder(
                                new QueryPart().And("ArticleNumber = @value", entry.ArticleNumber, true)).Build(delCmd.Parameters);
                            delCmd.Prepare();
                            delCmd.ExecuteNonQuery();

                            foreach (var barcode in entry.BarcodeAlternatives)
                            {
                                insCmd.CommandText = Upsert.ListCacheBarcodes;
                                insCmd.Parameters.AddWithValue("@ArticleNumber", entry.ArticleNumber);
                                insCmd.Parameters.AddWithValue("@Barcode", barcode);

                                insCmd.Prepare();
                                insCmd.ExecuteNonQuery();
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
        }

        /// <summary>
        /// Maps the current row of a ListCache or CacheView query by column name, turning NULL text
        /// columns into null. ArticleNumber, DatastoreId, NetPrice, ArticleType, IsActive,
        /// IsQuickButton, IsOpenArticle and SalesAccount are read without a NULL check, so a NULL
        /// in any of them throws into the calling member's error handling. A NULL GoodsType becomes
        /// the value 0 rather than null, and a NULL TicketType becomes TicketTypeEnum 0.
        /// </summary>
        private ArticleListEntry GetArticleCacheEntry(SQLiteDataReader r)
        {
            return new ArticleListEntry
            {
                ArticleNumber = r.GetString(r.GetOrdinal("ArticleNumber")),
                Name = r.IsDBNull(r.GetOrdinal("Name")) ? null : r.GetString(r.GetOrdinal("Name")),
                DatastoreId = r.GetInt32(r.GetOrdinal("DatastoreId")),
                InfoUpdateTime = r.IsDBNull(r.GetOrdinal("InfoUpdateTime")) ? (DateTime?)null : r.GetDateTime(r.GetOrdinal("InfoUpdateTime")),
                NetPrice = r.GetDecimal(r.GetOrdinal("NetPrice")),
                VatText = r.IsDBNull(r.GetOrdinal("VatText")) ? null : r.GetString(r.GetOrdinal("VatText")),
                Barcode = r.IsDBNull(r.GetOrdinal("Barcode")) ? null : r.GetString(r.GetOrdinal("Barcode")),
                AttributeCombo = r.IsDBNull(r.GetOrdinal("AttributeCombo")) ? null : r.GetString(r.GetOrdinal("AttributeCombo")),
                ProductModel = r.IsDBNull(r.GetOrdinal("ProductModel")) ? null : r.GetString(r.GetOrdinal("ProductModel")),
                GoodsType = (ArticleGoodsType?)(r.IsDBNull(r.GetOrdinal("GoodsType")) ? 0 : r.GetInt32(r.GetOrdinal("GoodsType"))),                
                ArticleType = (ArticleTypeEnum)r.GetInt32(r.GetOrdinal("ArticleType")),
                IsActive = r.GetBoolean(r.GetOrdinal("IsActive")),
                IsQuickButton = r.GetBoolean(r.GetOrdinal("IsQuickButton")),
                GroupGuid = r.IsDBNull(r.GetOrdinal("GroupGuid")) ? null : r.GetString(r.GetOrdinal("GroupGuid")),
                TicketType = (TicketTypeEnum)(r.IsDBNull(r.GetOrdinal("TicketType")) ? 0 : r.GetInt32(r.GetOrdinal("TicketType"))),
                ConnectedCompany = r.IsDBNull(r.GetOrdinal("ConnectedCompany")) ? null : r.GetString(r.GetOrdinal("ConnectedCompany")),
                DisplayOrder = r.IsDBNull(r.GetOrdinal("DisplayOrder")) ? (int?)null : r.GetInt32(r.GetOrdinal("DisplayOrder")),
                IsOpenArticle = r.GetBoolean(r.GetOrdinal("IsOpenArticle")),
                GroupName = r.IsDBNull(r.GetOrdinal("GroupName")) ? null : r.GetString(r.GetOrdinal("GroupName")),
                SalesAccount = r.GetInt32(r.GetOrdinal("SalesAccount")),
                Color = r.IsDBNull(r.GetOrdinal("Color")) ? null : r.GetString(r.GetOrdinal("Color")),
                Files = r.IsDBNull(r.GetOrdinal("Files")) ? null : JsonConvert.DeserializeObject<List<ProductFile>>(r.GetString(r.GetOrdinal("Files"))),
            };
        }

        /// <summary>
        /// Maps an AppsArticles row to CentralArticleEntry by column name, turning optional columns
        /// into null. The four timestamps, Vat, the price and rate decimals, SalesAccount,
        /// ProtocolVersion, ArticleType, TicketType, BongPrinter, BongType and most flag columns
        /// are read without a NULL check, so they must hold values. Files holds the JSON written by
        /// UpsertBulk and is parsed back into a list of ProductFile. WeightUnit, VolumeUnit and
        /// ComparsionPriceUnit are read as integers and cast back to their enums.
        /// </summary>
        private CentralArticleEntry GetCentralArticleEntry(SQLiteDataReader r)
        {
            return new CentralArticleEntry
            {
                ArticleNumber = r.GetString(r.GetOrdinal("ArticleNumber")),
                Name = r.IsDBNull(r.GetOrdinal("Name")) ? null : r.GetString(r.GetOrdinal("Name")),
                Description = r.IsDBNull(r.GetOrdinal("Description")) ? null : r.GetString(r.GetOrdinal("Description")),
                Unit = r.IsDBNull(r.GetOrdinal("Unit")) ? null : r.GetString(r.GetOrdinal("Unit")),
                Vat = r.GetInt32(r.GetOrdinal("Vat")),
                PriceIncVat = r.GetDecimal(r.GetOrdinal("PriceIncVat")),
                CostPrice = r.GetDecimal(r.GetOrdinal("CostPrice")),
                Barcode = r.IsDBNull(r.GetOrdinal("Barcode")) ? null : r.GetString(r.GetOrdinal("Barcode")),
                Active = r.GetBoolean(r.GetOrdinal("Active")),
                LastModified = r.GetDateTime(r.GetOrdinal("LastModified")),
                InfoUpdateTime = r.GetDateTime(r.GetOrdinal("InfoUpdateTime")),
                CreatedTime = r.GetDateTime(r.GetOrdinal("CreatedTime")),
                QuantityUpdateTime = r.GetDateTime(r.GetOrdinal("QuantityUpdateTime")),
                GroupName = r.IsDBNull(r.GetOrdinal("GroupName")) ? null : r.GetString(r.GetOrdinal("GroupName")),
                SubGroupName = r.IsDBNull(r.GetOrdinal("SubGroupName")) ? null : r.GetString(r.GetOrdinal("SubGroupName")),
                SalesAccount = r.GetInt32(r.GetOrdinal("SalesAccount")),
                VatTakeAway = r.IsDBNull(r.GetOrdinal("VatTakeAway")) ? (int?)null : r.GetInt32(r.GetOrdinal("VatTakeAway")),
                VatServiceRepair = r.IsDBNull(r.GetOrdinal("VatServiceRepair")) ? (int?)null : r.GetInt32(r.GetOrdinal("VatServiceRepair")),
                SalesAccountTakeAway = r.IsDBNull(r.GetOrdinal("SalesAccountTakeAway")) ? (int?)null : r.GetInt32(r.GetOrdinal("SalesAccountTakeAway")),
                SalesAccountServiceRepair = r.IsDBNull(r.GetOrdinal("SalesAccountServiceRepair")) ? (int?)null : r.GetInt32(r.GetOrdinal("SalesAccountServiceRepair")),
                Quantity = r.IsDBNull(r.GetOrdinal("Quantity")) ? (decimal?)null : r.GetDecimal(r.GetOrdinal("Quantity")),
                SerialNumber = r.IsDBNull(r.GetOrdinal("SerialNumber")) ? null : r.GetString(r.GetOrdinal("SerialNumber")),
                Location = r.IsDBNull(r.GetOrdinal("Location")) ? null : r.GetString(r.GetOrdinal("Location")),
                Brand = r.IsDBNull(r.GetOrdinal("Brand")) ? null : r.GetString(r.GetOrdinal("Brand")),
                ProtocolVersion = r.GetInt32(r.GetOrdinal("ProtocolVersion")),
                Supplier = r.IsDBNull(r.GetOrdinal("Supplier")) ? null : r.GetString(r.GetOrdinal("Supplier")),
                AttributeCombo = r.IsDBNull(r.GetOrdinal("AttributeCombo")) ? null : r.GetString(r.GetOrdinal("AttributeCombo")),
                ProductModel = r.IsDBNull(r.GetOrdinal("ProductModel")) ? null : r.GetString(r.GetOrdinal("ProductModel")),
                VatRateDec = r.GetDecimal(r.GetOrdinal("VatRateDec")),
                ArticleType = r.GetInt32(r.GetOrdinal("ArticleType")),
                SubArticles = r.IsDBNull(r.GetOrdinal("SubArticles")) ? null : r.GetString(r.GetOrdinal("SubArticles")),
                IsActive = r.GetBoolean(r.GetOrdinal("IsActive")),
                UseScale = r.GetBoolean(r.GetOrdinal("UseScale")),
                AskForSerial = r.GetBoolean(r.GetOrdinal("AskForSerial")),
                Ackumulative = r.GetBoolean(r.GetOrdinal("Ackumulative")),
                IsStockItem = r.GetBoolean(r.GetOrdinal("IsStockItem")),
                ConnectedCompany = r.IsDBNull(r.GetOrdinal("ConnectedCompany")) ? null : r.GetString(r.GetOrdinal("ConnectedCompany")),
                BongPrinter = r.GetInt32(r.GetOrdinal("BongPrinter")),
                BongText = r.IsDBNull(r.GetOrdinal("BongText")) ? null : r.GetString(r.GetOrdinal("BongText")),
                BongType = r.GetInt32(r.GetOrdinal("BongType")),
                BongShowDialouge = r.GetBoolean(r.GetOrdinal("BongShowDialouge")),
                CommissionValue = r.GetDecimal(r.GetOrdinal("CommissionValue")),
                IsOpenArticle = r.GetBoolean(r.GetOrdinal("IsOpenArticle")),
                CostCenter = r.IsDBNull(r.GetOrdinal("CostCenter")) ? null : r.GetString(r.GetOrdinal("CostCenter")),
                Project = r.IsDBNull(r.GetOrdinal("Project")) ? null : r.GetString(r.GetOrdinal("Project")),
                BongNumberOfCopies = r.IsDBNull(r.GetOrdinal("BongNumberOfCopies")) ? (int?)null : r.GetInt32(r.GetOrdinal("BongNumberOfCopies")),
                GroupGuid = r.IsDBNull(r.GetOrdinal("GroupGuid")) ? null : r.GetString(r.GetOrdinal("GroupGuid")),
                IsQuickButton = r.GetBoolean(r.GetOrdinal("IsQuickButton")),
                Color = r.IsDBNull(r.GetOrdinal("Color")) ? null : r.GetString(r.GetOrdinal("Color")),
                TicketType = r.GetInt32(r.GetOrdinal("TicketType")),
                BrandGuid = r.IsDBNull(r.GetOrdinal("BrandGuid")) ? null : r.GetString(r.GetOrdinal("BrandGuid")),
                LocationGuid = r.IsDBNull(r.GetOrdinal("LocationGuid")) ? null : r.GetString(r.GetOrdinal("LocationGuid")),
                SupplierGuid = r.IsDBNull(r.GetOrdinal("SupplierGuid")) ? null : r.GetString(r.GetOrdinal("SupplierGuid")),
                ProductModelGuid = r.IsDBNull(r.GetOrdinal("ProductModelGuid")) ? null : r.GetString(r.GetOrdinal("ProductModelGuid")),
                AccountCodeGuid = r.IsDBNull(r.GetOrdinal("AccountCodeGuid")) ? null : r.GetString(r.GetOrdinal("AccountCodeGuid")),
                HasFixedUnitSize = r.IsDBNull(r.GetOrdinal("HasFixedUnitSize")) ? (bool?)null : r.GetBoolean(r.GetOrdinal("HasFixedUnitSize")),
                UnitSize = r.IsDBNull(r.GetOrdinal("UnitSize")) ? (decimal?)null : r.GetDecimal(r.GetOrdinal("UnitSize")),
                RequiresIDCard = r.IsDBNull(r.GetOrdinal("RequiresIDCard")) ? (bool?)null : r.GetBoolean(r.GetOrdinal("RequiresIDCard")),
                AgeLimit = r.IsDBNull(r.GetOrdinal("AgeLimit")) ? (int?)null : r.GetInt32(r.GetOrdinal("AgeLimit")),
                Weight = r.IsDBNull(r.GetOrdinal("Weight")) ? (decimal?)null : r.GetDecimal(r.GetOrdinal("Weight")),
                WeightUnit = r.IsDBNull(r.GetOrdinal("WeightUnit")) ? null : (WeightUnit?)r.GetInt32(r.GetOrdinal("WeightUnit")),
                Volume = r.IsDBNull(r.GetOrdinal("Volume")) ? (decimal?)null : r.GetDecimal(r.GetOrdinal("Volume")),
                VolumeUnit = r.IsDBNull(r.GetOrdinal("VolumeUnit")) ? null : (VolumeUnit?)r.GetInt32(r.GetOrdinal("VolumeUnit")),
                ComparsionPriceUnit = r.IsDBNull(r.GetOrdinal("ComparsionPriceUnit")) ? null : (ComparsionPriceUnit?)r.GetInt32(r.GetOrdinal("ComparsionPriceUnit")),
                DisplayOrder = r.IsDBNull(r.GetOrdinal("DisplayOrder")) ? (int?)null : r.GetInt32(r.GetOrdinal("DisplayOrder")),
                Files = r.IsDBNull(r.GetOrdinal("Files")) ? null : JsonConvert.DeserializeObject<List<ProductFile>>(r.GetString(r.GetOrdinal("Files"))),
            };
        }

        /// <summary>
        /// Reuses the caller's second command and replaces its text on each call, so it must not be
        /// the command whose reader is still open. Rows with a NULL Barcode are skipped. Exceptions
        /// are not caught here and go to the caller's handler.
        /// </summary>
        private List<ArticleBarcode> GetCentralArticleBarcodeAlternatives(string articleNumber, SQLiteCommand cmd)
        {
            List<ArticleBarcode> barcodes = new List<ArticleBarcode>();
            cmd.CommandText = Select.AppsArticleBarcodes + new QueryBuilder(
                new QueryPart().And("ArticleNumber = @value", articleNumber, true)).Build(cmd.Parameters);

            cmd.Prepare();
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    string barcode = reader.IsDBNull(reader.GetOrdinal("Barcode")) ? null : reader.GetString(reader.GetOrdinal("Barcode"));
                    if (barcode != null)
                        barcodes.Add(new ArticleBarcode { Barcode = barcode });
                }
            }

            return barcodes;
        }

        /// <summary>
        /// Does the same as the AppsArticles version, but reads ListCacheBarcodes and returns plain
        /// strings.
        /// </summary>
        private List<string> GetArticleCacheBarcodeAlternatives(string articleNumber, SQLiteCommand cmd)
        {
            List<string> barcodes = new List<string>();
            cmd.CommandText = Select.ListCacheBarcodes + new QueryBuilder(
                new QueryPart().And("ArticleNumber = @value", articleNumber, true)).Build(cmd.Parameters);

            cmd.Prepare();
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    string barcode = reader.IsDBNull(reader.GetOrdinal("Barcode")) ? null : reader.GetString(reader.GetOrdinal("Barcode"));
                    if (barcode != null)
                        barcodes.Add(barcode);
                }
            }

            return barcodes;
        }

        /// <summary>
        /// Tells whether the group has at least one active article with TicketType 2, adding the
        /// counts from AppsArticles and ListCache. Nothing here catches exceptions, so a database
        /// error reaches the caller. A null groupGuid compares as = NULL, which matches no row, so
        /// the result is false.
        /// </summary>
        public bool HasReservationRequired(string groupGuid)
        {
            long count = 0;

            using (var connection = new SQLiteConnection(DbPath))
            {
                connection.Open(true);

                using (var cmd = new SQLiteCommand(connection))
                {
                    // count() without GROUP BY yields exactly one row, so LIMIT 1 leaves the
                    // number unchanged. The (long) cast relies on the provider returning count()
                    // as a 64-bit integer.
                    cmd.CommandText = "SELECT count(ArticleNumber) from AppsArticles WHERE IsActive = 1 AND TicketType = 2 AND GroupGuid = @value LIMIT 1";
                    cmd.Parameters.AddWithValue("@value", groupGuid);
                    cmd.Prepare();

                    count += (long)cmd.ExecuteScalar();
                }
                using (var cmd = new SQLiteCommand(connection))
                {
                    cmd.CommandText = "SELECT count(ArticleNumber) from ListCache WHERE IsActive = 1 AND TicketType = 2 AND GroupGuid = @value LIMIT 1";
                    cmd.Parameters.AddWithValue("@value", groupGuid);
                    cmd.Prepare();

                    count += (long)cmd.ExecuteScalar();
                }
            }

            return count > 0;
        }

        /// <summary>
        /// Counts only active quick-button articles in the group, in both tables, split into
        /// TicketType 2 and every other ticket type. It returns true only when the TicketType 2
        /// count is above zero and the other count is zero. Errors are not caught here.
        /// </summary>
        public bool HasReservationRequiredOnly(string groupGuid)
        {
            long count = 0;
            long countOther = 0;

            using (var connection = new SQLiteConnection(DbPath))
            {
                connection.Open(true);

                using (var cmd = new SQLiteCommand(connection))
                {
                    cmd.CommandText = "SELECT count(ArticleNumber) from AppsArticles WHERE IsActive = 1 AND TicketType = 2 AND GroupGuid = @value AND IsQuickbutton = 1 LIMIT 1";
                    cmd.Parameters.AddWithValue("@value", groupGuid);
                    cmd.Prepare();

                    count += (long)cmd.ExecuteScalar();
                }
                using (var cmd = new SQLiteCommand(connection))
                {
                    cmd.CommandText = "SELECT count(ArticleNumber) from ListCache WHERE IsActive = 1 AND TicketType = 2 AND GroupGuid = @value AND IsQuickbutton = 1 LIMIT 1";
                    cmd.Parameters.AddWithValue("@value", groupGuid);
                    cmd.Prepare();
                    count += (long)cmd.ExecuteScalar();
                }
                using (var cmd = new SQLiteCommand(connection))
                {
                    // TicketType != 2 is never true when TicketType is NULL, so articles without a
                    // ticket type are not counted as other and do not block a true result.
                    cmd.CommandText = "SELECT count(ArticleNumber) from AppsArticles WHERE IsActive = 1 AND TicketType != 2 AND GroupGuid = @value AND IsQuickbutton = 1  LIMIT 1";
                    cmd.Parameters.AddWithValue("@value", groupGuid);
                    cmd.Prepare();

                    countOther += (long)cmd.ExecuteScalar();
                }
                using (var cmd = new SQLiteCommand(connection))
                {
                    cmd.CommandText = "SELECT count(ArticleNumber) from ListCache WHERE IsActive = 1 AND TicketType != 2 AND GroupGuid = @value AND IsQuickbutton = 1  LIMIT 1";
                    cmd.Parameters.AddWithValue("@value", groupGuid);
                    cmd.Prepare();
                    countOther += (long)cmd.ExecuteScalar();
                }
            }

            // For example, two TicketType 2 quick buttons and none of any other type give count 2
            // and countOther 0, so the result is true. Adding one TicketType 0 quick button makes
            // countOther 1 and the result false.
            return countOther == 0 && count > 0;
        }

        #region productfiles

        /// <summary>
        /// Looks up one ImageFiles row by Guid and maps it with GetProductFile. A null or empty
        /// guid, no match, or an error all return null, and a hit is logged at debug level.
        /// </summary>
        public ProductFile FindProductFile(string guid)
        {
            if (string.IsNullOrEmpty(guid))
                return null;

            ProductFile file = null;

            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);

                    using (var cmd = new SQLiteCommand(connection))
                    {
                        // LIMIT 1 returns a single row even if several rows share the Guid.
                        cmd.CommandText = Select.ImageFiles + new QueryBuilder(
                            new QueryPart().And("Guid = @value", guid, true)).Build(cmd.Parameters) + " LIMIT 1";

                        cmd.Prepare();

                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                file = GetProductFile(reader);
                                log.DebugFormat("Found cache entry for product file: " + guid);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }

            return file;
        }

        /// <summary>
        /// Removes the ImageFiles row with that Guid in its own transaction; a null, empty or
        /// whitespace guid does nothing. Only the metadata row is touched, and no file on disk is
        /// removed by this method.
        /// </summary>
        public void DeleteProductFile(string guid)
        {
            if (string.IsNullOrWhiteSpace(guid))
                return;

            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand(connection))
                        {
                            cmd.CommandText = Delete.ImageFiles + new QueryBuilder(
                                new QueryPart().And("Guid = @value", guid, true)).Build(cmd.Parameters);
                            cmd.Prepare();
                            cmd.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
        }

        /// <summary>
        /// Inserts or updates one ImageFiles row from all ten ProductFile fields through
        /// Upsert.ImageFiles. A null file is ignored.
        /// </summary>
        public void UpsertProductFile(ProductFile file)
        {
            if (file == null)
                return;

            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);

                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand(connection))
                        {
                            cmd.CommandText = Upsert.ImageFiles;
                            cmd.Parameters.AddWithValue("@Guid", file.Guid);
                            cmd.Parameters.AddWithValue("@Name", file.Name);
                            cmd.Parameters.AddWithValue("@Description", file.Description);
                            cmd.Parameters.AddWithValue("@CreatedTime", file.CreatedTime);
                            cmd.Parameters.AddWithValue("@ContentType", file.ContentType);
                            cmd.Parameters.AddWithValue("@LastDisplayedTime", file.LastDisplayedTime);
                            cmd.Parameters.AddWithValue("@IsMainFile", file.IsMainFile);
                            cmd.Parameters.AddWithValue("@IsDownloaded", file.IsDownloaded);
                            cmd.Parameters.AddWithValue("@URL", file.URL);
                            cmd.Parameters.AddWithValue("@LocalFileName", file.LocalFileName);


                            cmd.Prepare();
                            cmd.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                }

                // This line is logged only after Commit, so the debug message means the write was
                // stored.
                log.DebugFormat($"Upserted cache entry for product file: {file.Guid}, Last shown: {file.LastDisplayedTime}");
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
        }

        /// <summary>
        /// Returns ImageFiles rows matching the caller's filter, capped at
        /// ArticleDatastore.PageSize with no ORDER BY. When more rows match, SQLite decides which
        /// ones make the page.
        /// </summary>
        public List<ProductFile> QueryProductFiles(QueryBuilder builder)
        {
            var files = new List<ProductFile>();
            try
            {
                using (var connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);

                    using (var cmd = new SQLiteCommand(connection))
                    {
                        cmd.CommandText = Select.ImageFiles + builder.Build(cmd.Parameters) + $"LIMIT {ArticleDatastore.PageSize}";
                        cmd.Prepare();

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                files.Add(GetProductFile(reader));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
            return files;
        }

        /// <summary>
        /// CreatedTime, LastDisplayedTime, IsMainFile and IsDownloaded are read without a NULL
        /// check and must hold values. The text columns, Guid included, may be NULL and become
        /// null.
        /// </summary>
        private ProductFile GetProductFile(SQLiteDataReader r)
        {
            return new ProductFile
            {
                Guid = r.IsDBNull(r.GetOrdinal("Guid")) ? null : r.GetString(r.GetOrdinal("Guid")),
                Name = r.IsDBNull(r.GetOrdinal("Name")) ? null : r.GetString(r.GetOrdinal("Name")),
                Description = r.IsDBNull(r.GetOrdinal("Description")) ? null : r.GetString(r.GetOrdinal("Description")),
                CreatedTime = r.GetDateTime(r.GetOrdinal("CreatedTime")),
                ContentType = r.IsDBNull(r.GetOrdinal("ContentType")) ? null : r.GetString(r.GetOrdinal("ContentType")),
                LastDisplayedTime = r.GetDateTime(r.GetOrdinal("LastDisplayedTime")),
                IsMainFile = r.GetBoolean(r.GetOrdinal("IsMainFile")),
                IsDownloaded = r.GetBoolean(r.GetOrdinal("IsDownloaded")),
                URL = r.IsDBNull(r.GetOrdinal("URL")) ? null : r.GetString(r.GetOrdinal("URL")),
                LocalFileName = r.IsDBNull(r.GetOrdinal("LocalFileName")) ? null : r.GetString(r.GetOrdinal("LocalFileName"))
            };
        }

        #endregion


    }
}
