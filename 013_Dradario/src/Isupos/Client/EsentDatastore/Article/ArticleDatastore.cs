/*
 * Stores articles and customers as serialized blobs in ESENT tables, and keeps a separate static
 * CacheDatabase that holds a list view of articles plus central article records written in bulk.
 * Lookups by article number or barcode first ask the cache database for both the central record
 * and the list entry. The result is then read from the local ESENT row by id, rebuilt from a newer
 * central record and written back, or found by an ESENT index seek that also seeds the list cache.
 * Every ESENT method opens its own Session on the base Instance and attaches and opens the
 * database before touching a table. Article writes commit in a transaction and then refresh the
 * list cache, while customers live in a static in-memory list loaded lazily from the Customer
 * table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using log4net;

using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.SQLTools;
using Dradario.Isupos.Client.Base.Data.WebAPI;

using Microsoft.Isam.Esent;
using Microsoft.Isam.Esent.Interop;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Central;

namespace Dradario.Isupos.Client.EsentDatastore.Article
{
    public class ArticleDatastore : BaseDatastore, IArticleDatastore, IDatastore<ArticleEntry>
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set to false in the constructor; nothing else in this class reads or changes it.
        /// </summary>
        protected bool articleCacheLoaded;

        /// <summary>
        /// Shared by all instances: the constructor replaces it with an empty list, and
        /// LoadCustomersIntoCache replaces it with the sorted table contents.
        /// </summary>
        protected static List<CustomerEntry> customerCache;
        /// <summary>
        /// Set only by LoadCustomersIntoCache; while false, the customer getters reload the whole
        /// Customer table before searching.
        /// </summary>
        protected static bool customerCacheLoaded;

        public static int PageSize { get; set; } = 10000;

        /// <summary>
        /// Created together with the single instance in GetArticleDatastore. The constructor is
        /// private, so cacheDb is set whenever an instance exists.
        /// </summary>
        private static CacheDatabase cacheDb;
        private static ArticleDatastore singeltonArticleDatastore = null;

        /// <summary>
        /// Batch size used by BulkUpdate: while VerifyArticleCache fills an empty list cache, rows
        /// are pushed once this many have been collected.
        /// </summary>
        private int BulkSize { get; set; } = 10000;

        /// <summary>
        /// Only the first call creates the instance, ensures the CacheDbPath directory exists and
        /// opens the cache database there. On later calls the definition argument is ignored and
        /// the same instance is returned.
        /// </summary>
        public static ArticleDatastore GetArticleDatastore(ArticleDatabaseDefinition definition)
        {
            if (singeltonArticleDatastore == null)
            {
                // Runs the constructor, which resets the static customer cache and its loaded
                // flag.
                singeltonArticleDatastore = new ArticleDatastore(definition, true);
                // Directory.CreateDirectory does nothing if the folder already exists, so
                // CacheDatabase always finds its folder.
                Directory.CreateDirectory(definition.CacheDbPath);
                cacheDb = new CacheDatabase(definition.CacheDbPath);
            }
            return singeltonArticleDatastore;
        }

        public override void Disconnect()
        {
            base.Disconnect();
        }

        /// <summary>
        /// useDCache is not read here; the base class receives the definition and supplies
        /// Instance, DatabaseFullname and _definition.
        /// </summary>
        private ArticleDatastore(DatabaseDefinition Definition, bool useDCache) : base(Definition)
        {
            customerCache = new List<CustomerEntry>();
            articleCacheLoaded = false;
            customerCacheLoaded = false;
        }

        #region Data Access

        /// <summary>
        /// Reads the row under the cursor that the caller has positioned, by seek or by
        /// TryMoveNext. It reads only the Id and Data columns and turns the Data bytes back into an
        /// ArticleEntry with BinaryFormatter. The stored DatastoreId inside the blob is then
        /// overwritten with the row's Id column, so the id always matches the row.
        /// </summary>
        private ArticleEntry LoadData(TableDefinition tableDef, Session session, Table table)
        {
            IDictionary<string, JET_COLUMNID> columnids = Api.GetColumnDictionary(session, table);
            JET_COLUMNID idColumnid = columnids[tableDef.Columns["Id"].Name];
            JET_COLUMNID dataColumnid = columnids[tableDef.Columns["Data"].Name];

            // RetrieveColumnAsInt32 returns int?; .Value throws InvalidOperationException if the
            // Id column is null.
            int DataStoreId = Api.RetrieveColumnAsInt32(session, table, idColumnid).Value;

            MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataColumnid));
            ArticleEntry articel = (ArticleEntry)new BinaryFormatter().Deserialize(stream);
            stream.Close();
            articel.DatastoreId = DataStoreId;

            return articel;
        }

        /// <summary>
        /// Lock object for VerifyArticleCache, so two callers cannot scan and bulk-load the list
        /// cache at the same time.
        /// </summary>
        private object DavyJonesLocker = new object();

        public void UpsertBulk(ICollection<CentralArticleEntry> articles)
        {
            log.DebugFormat("Starting Upsert transaction with {0} articles", articles.Count);
            // The write of central articles is done entirely by the cache database; the ESENT
            // article table is not touched here.
            cacheDb.UpsertBulk(articles);
            log.DebugFormat("Upsert transaction completed");
        }

        [Obsolete("Don't use this mehod, its not implemented!")]
        public void Upsert(CentralArticleEntry article)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Searches the list cache view. The filter text is matched as a substring, with %filter%
        /// on both sides, against the lowercased article number, barcode, name and group name. The
        /// last argument of each And appears to decide whether the clause is added: the OR group
        /// only when filter has text, and IsActive = true only when includeInactive is false. An
        /// empty filter with includeInactive true therefore adds no condition at all.
        /// </summary>
        public ICollection<ArticleListEntry> GetCachedArticleList(string filter, bool includeInactive, int? page = null, int? pageSize = null, bool applyRightsFilter = true)
        {
            var qb = new QueryBuilder(new QueryPart()
                    .And(new QueryPart()
                        .Or(@"UTF8TOLOWER(ArticleNumber) like @value", $"%{filter}%", true)
                        .Or(@"UTF8TOLOWER(Barcode) like @value", $"%{filter}%", true)
                        .Or(@"UTF8TOLOWER(Name) like @value", $"%{filter}%", true)
                        .Or(@"UTF8TOLOWER(GroupName) like @value", $"%{filter}%", true)
                    , !string.IsNullOrWhiteSpace(filter))
                .And(@"IsActive = @value", true, !includeInactive));
            return cacheDb.QueryCacheView(qb);
        }

        /// <summary>
        /// Returns the active list entries whose ConnectedCompany equals legal exactly.
        /// </summary>
        public ICollection<ArticleListEntry> GetCachedArticleListForLegal(string legal)
        {
            var qb = new QueryBuilder(new QueryPart()
                    .And(@"ConnectedCompany = @value", legal, true)
                    .And(@"IsActive = @value", true, true));
            return cacheDb.QueryCacheView(qb);
        }

        /// <summary>
        /// Returns the active quick-button entries of one group, matched by exact GroupGuid.
        /// </summary>
        public ICollection<ArticleListEntry> GetCachedArticleListQuickButton(string groupGuid)
        {
            var qb = new QueryBuilder(new QueryPart()
                    .And(@"IsActive = @value", true, true)
                    .And(@"IsQuickButton = @value", true, true)
                    .And(@"GroupGuid = @value", groupGuid, true));
            return cacheDb.QueryCacheView(qb);
        }

        /// <summary>
        /// The IsActive clause is added only when onlyActive is true; the ArticleType clause is
        /// always added.
        /// </summary>
        public ICollection<ArticleListEntry> GetCachedArticleLisByArticleType(ArticleTypeEnum articleType, bool onlyActive)
        {
            var qb = new QueryBuilder(new QueryPart()
                    .And(@"IsActive = @value", true, onlyActive)
                    .And(@"ArticleType = @value", articleType, true));
            return cacheDb.QueryCacheView(qb);
        }

        /// <summary>
        /// Compares both sides lowercased, so "AB12" finds a row stored as "ab12". Only active rows
        /// count, and the first match is returned, or null if none. A null articleNumber throws at
        /// ToLower.
        /// </summary>
        public ArticleListEntry GetCachedArticleEntry(string articleNumber)
        {
            var qb = new QueryBuilder(new QueryPart()
                    .And(@"UTF8TOLOWER(ArticleNumber) = @value", articleNumber.ToLower(), true)
                    .And(@"IsActive = @value", true, true));
            return cacheDb.QueryCacheView(qb).FirstOrDefault();
        }

        /// <summary>
        /// Reads the central record straight from the cache database, with no merge with the local
        /// ESENT row.
        /// </summary>
        public CentralArticleEntry GetAppsArticleEntry(string articleNumber)
        {
            return cacheDb.FindArticle(articleNumber);
        }

        public bool HasReservationRequired(string groupGuid)
        {
            return cacheDb.HasReservationRequired(groupGuid);
        }

        public bool HasReservationRequiredOnly(string groupGuid)
        {
            return cacheDb.HasReservationRequiredOnly(groupGuid);
        }

        /// <summary>
        /// Passes minValue through to the cache database, which builds the result.
        /// </summary>
        public string GetHigestArticleNumber(ulong minValue)
        {
            return cacheDb.HigestArticleNumber(minValue);
        }

        public List<int> GetAllSalesAccount()
        {
            // Returns the cache database's list object as is, not a new list built here.
            return cacheDb.AllSalesAccount;
        }

        public ProductFile GetProductFile(string guid)
        {
            return cacheDb.FindProductFile(guid);
        }

        public void DeleteProductFile(string guid)
        {
            cacheDb.DeleteProductFile(guid);
        }

        public void UpdateProductFile(ProductFile file)
        {
            cacheDb.UpsertProductFile(file);
        }

        /// <summary>
        /// Returns product files whose LastDisplayedTime is earlier than notUsedSince, strictly
        /// less than.
        /// </summary>
        public ICollection<ProductFile> GetProductFilesByAge(DateTime notUsedSince)
        {
            var qb = new QueryBuilder(new QueryPart().And(@"LastDisplayedTime < @value", notUsedSince, true));
            return cacheDb.QueryProductFiles(qb);
        }

        /// <summary>
        /// Reads the ESENT row directly by id, without consulting or updating any cache.
        /// </summary>
        public ArticleEntry GetArticleEntry(int datastoreId)
        {
            return _getById(datastoreId);
        }

        /// <summary>
        /// Looks the number up in both the central records and the list cache, with no active
        /// filter. If both miss, it seeks the ESENT ArticleNumber index and, on a hit, adds that
        /// row's list entry to the cache so the next lookup finds it there. Otherwise the private
        /// GetArticleEntry overload decides between the local row and the central record. The
        /// result is null when nothing is found anywhere.
        /// </summary>
        public ArticleEntry GetArticleEntry(string articleNumber)
        {
            ArticleEntry res = null;
            CentralArticleEntry cArt = cacheDb.FindArticle(articleNumber);
            ArticleListEntry lArt = cacheDb.FindInCache(articleNumber);
            if (lArt == null && cArt == null)
            {
                res = _getByArticleNumber(articleNumber);
                if (res != null)
                {
                    cacheDb.UpsertCache(res.GetCacheEntry());
                }
            }
            else
            {
                res = GetArticleEntry(cArt, lArt);
            }
            return res;
        }

        /// <summary>
        /// Same flow as GetArticleEntry(string), but both cache queries only match active rows,
        /// with an exact, non-lowercased article number. The ESENT fallback seeks by article number
        /// with no active check, so it can return an inactive local article when neither cache has
        /// an active one.
        /// </summary>
        public ArticleEntry GetActiveArticleEntry(string articleNumber)
        {
            ArticleEntry res = null;
            // FirstOrDefault keeps only the first central match; null if none is active.
            var cachArticle = cacheDb.QueryArticles(new QueryBuilder(
                new QueryPart()
                .And(@"AppsArticles.Active = @value", true, true)
                .And(@"AppsArticles.ArticleNumber = @value", articleNumber, true)
                )).FirstOrDefault();
            var cachListArticle = cacheDb.QueryCache(new QueryBuilder(
                new QueryPart()
                .And(@"ListCache.IsActive = @value", true, true)
                .And(@"ListCache.ArticleNumber = @value", articleNumber, true)
                )).FirstOrDefault();
            if (cachListArticle == null && cachArticle == null)
            {
                res = _getByArticleNumber(articleNumber);
                if (res != null)
                {
                    cacheDb.UpsertCache(res.GetCacheEntry());
                }
            }
            else
            {
                res = GetArticleEntry(cachArticle, cachListArticle);
            }
            return res;
        }

        /// <summary>
        /// Barcode version of GetArticleEntry(string): both cache lookups use FindBy.Barcode, and
        /// the fallback seeks the ESENT Barcode index.
        /// </summary>
        public ArticleEntry GetArticleEntryFromBarcode(string barcode)
        {
            ArticleEntry res = null;
            CentralArticleEntry cArt = cacheDb.FindArticle(barcode, FindBy.Barcode);
            ArticleListEntry lArt = cacheDb.FindInCache(barcode, FindBy.Barcode);
            if (lArt == null && cArt == null)
            {
                res = _getByBarcode(barcode);
                if (res != null)
                {
                    cacheDb.UpsertCache(res.GetCacheEntry());
                }
            }
            else
            {
                res = GetArticleEntry(cArt, lArt);
            }
            return res;
        }

        /// <summary>
        /// Active-only barcode lookup. A row matches if the barcode equals the main barcode or any
        /// extra barcode in the AppsArticleBarcodes and ListCacheBarcodes tables. The inner
        /// QueryPart forms that OR, which is then ANDed with the active clause.
        /// </summary>
        public ArticleEntry GetActiveArticleEntryFromBarcode(string barcode)
        {
            ArticleEntry res = null;
            var cachArticle = cacheDb.QueryArticles(new QueryBuilder(
                new QueryPart()
                .And(@"AppsArticles.Active = @value", true, true)
                .And(new QueryPart().And(@"AppsArticles.Barcode = @value", barcode, true).Or(@"AppsArticleBarcodes.Barcode = @value", barcode, true), true)
                )).FirstOrDefault();
            var cachListArticle = cacheDb.QueryCache(new QueryBuilder(
                new QueryPart()
                .And(@"ListCache.IsActive = @value", true, true)
                .And(new QueryPart().And(@"ListCache.Barcode = @value", barcode, true).Or(@"ListCacheBarcodes.Barcode = @value", barcode, true), true)
                )).FirstOrDefault();
            if (cachListArticle == null && cachArticle == null)
            {
                res = _getByBarcode(barcode);
                if (res != null)
                {
                    cacheDb.UpsertCache(res.GetCacheEntry());
                }
            }
            else
            {
                res = GetArticleEntry(cachArticle, cachListArticle);
            }
            return res;
        }

        /// <summary>
        /// Picks the source of truth when at least one cache knows the article. If both are present
        /// and the list entry's InfoUpdateTime is missing or older than the central one, the
        /// article is rebuilt from the central record. For example, list 10:00 and central 10:05
        /// leads to a rebuild, while list 10:05 and central 10:05 reads the local row by id. With
        /// only a list entry, the local row is read by id; with only a central record, it is
        /// rebuilt. With neither, the result is null.
        /// </summary>
        private ArticleEntry GetArticleEntry(CentralArticleEntry cArt,ArticleListEntry lArt)
        {
            ArticleEntry res = null;
            if (lArt != null && cArt != null)
            {
                // A null InfoUpdateTime counts as stale, so a list entry that was never stamped is
                // always refreshed from the central record.
                if (lArt.InfoUpdateTime == null || lArt.InfoUpdateTime.Value < cArt.InfoUpdateTime)
                {
                    res = _updateFromCache(cArt, lArt);
                }
                else
                {
                    res = _getById(lArt.DatastoreId);
                }
            }
            else if (lArt != null && cArt == null)
            {
                res = _getById(lArt.DatastoreId);
            }
            else if (lArt == null && cArt != null)
            {
                res = _updateFromCache(cArt, lArt);
            }
            return res;
        }

        /// <summary>
        /// Loads the existing local article, by the list entry's id or else by the central article
        /// number; it may be null. cArt.GetArticleEntry then builds the entry to store from it. A
        /// positive DatastoreId means the row exists and is replaced; otherwise a new row is
        /// inserted and receives its id. Returns null if no entry could be built.
        /// </summary>
        private ArticleEntry _updateFromCache(CentralArticleEntry cArt, ArticleListEntry lArt)
        {
            ArticleEntry res = null;

            if(lArt != null)
            {
                res = _getById(lArt.DatastoreId);
            } else
            {
                res = _getByArticleNumber(cArt.ArticleNumber);
            }

            // assuming the article is in ESENT cache, the update will happen in Update method, otherwise ADD new entry in ESENT
            ArticleEntry upgrArticle = cArt.GetArticleEntry(res);
            if (upgrArticle != null)
            {
                if (upgrArticle.DatastoreId > 0)
                {
                    // UpdateEntry and AddEntry each refresh the list cache themselves; the stamp
                    // below is applied after that.
                    UpdateEntry(upgrArticle);
                }
                else
                {
                    AddEntry(upgrArticle);
                }
            }
            if (upgrArticle == null)
            {
                return null;
            }
            // update infor in ListCache
            var cArticle = upgrArticle.GetCacheEntry();
            // Stamping the list entry with the central InfoUpdateTime makes the two times equal.
            // The next lookup then reads the local row by id instead of rebuilding it again.
            cArticle.InfoUpdateTime = cArt.InfoUpdateTime;
            cacheDb.UpsertCache(cArticle);
            return upgrArticle;
        }

        /// <summary>
        /// Its effect is VerifyArticleCache, which fills or flushes the list cache; the list it
        /// returns is newly created and empty.
        /// </summary>
        public List<ArticleEntry> GetArticleEntryList()
        {
            VerifyArticleCache();

            return new List<ArticleEntry>();
        }


        /// <summary>
        /// Each read opens its own session, attaches and opens the database, seeks the Id index
        /// with an exact match and loads the row. Returns null when no row has that id.
        /// </summary>
        private ArticleEntry _getById(int id)
        {
            ArticleEntry article = null;
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition articleTableDef = this._definition.Tables["Article"];

                using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, articleTableDef.Indexes["Id"].Name);
                    Api.MakeKey(session, table, id, MakeKeyGrbit.NewKey);
                    bool seekWasSuccesful = Api.TrySeek(session, table, SeekGrbit.SeekEQ);
                    if (seekWasSuccesful)
                    {
                        article = LoadData(articleTableDef, session, table);
                    }
                }
            }
            return article;
        }

        /// <summary>
        /// The key is built from artNum exactly as passed. UpdateEntry and AddEntry write this
        /// column lowercased, with Unicode encoding as used here.
        /// </summary>
        private ArticleEntry _getByArticleNumber(string artNum)
        {
            ArticleEntry article = null;
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition articleTableDef = this._definition.Tables["Article"];

                using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, articleTableDef.Indexes["ArticleNumber"].Name);
                    // The encoding passed to MakeKey must match the one used by SetColumn for the
                    // key to equal the stored value.
                    Api.MakeKey(session, table, artNum, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    bool seekWasSuccesful = Api.TrySeek(session, table, SeekGrbit.SeekEQ);
                    if (seekWasSuccesful)
                    {
                        article = LoadData(articleTableDef, session, table);
                    }
                }
            }
            return article;
        }

        /// <summary>
        /// Same seek as _getByArticleNumber on the Barcode index. Stored barcodes are lowercased,
        /// and a null barcode is stored as an empty string.
        /// </summary>
        private ArticleEntry _getByBarcode(string barcode)
        {
            ArticleEntry article = null;
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition articleTableDef = this._definition.Tables["Article"];

                using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, articleTableDef.Indexes["Barcode"].Name);
                    Api.MakeKey(session, table, barcode, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    bool seekWasSuccesful = Api.TrySeek(session, table, SeekGrbit.SeekEQ);
                    if (seekWasSuccesful)
                    {
                        article = LoadData(articleTableDef, session, table);
                    }
                }
            }

            return article;
        }

        #endregion Data Access

        /// <summary>
        /// Runs under DavyJonesLocker. When the list cache is empty, every ESENT article row is
        /// loaded and written to the cache in batches of BulkSize. For example, 25,000 rows are
        /// sent as 10,000, 10,000, and then the remaining 5,000 after the loop. When the cache is
        /// not empty, the table is scanned only until one row loads; if no row loads and the cache
        /// still has entries, the cache is flushed so it does not list articles the table no longer
        /// holds.
        /// </summary>
        protected void VerifyArticleCache()
        {
            lock (DavyJonesLocker)
            {
                if (cacheDb.CacheIsEmpty)
                {
                    log.Debug("Loading cache with existing articles");
                    List<ArticleEntry> Data = new List<ArticleEntry>();
                    using (Session session = new Session(this.Instance))
                    {
                        Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                        JET_DBID dbid;
                        Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                        TableDefinition articleTableDef = this._definition.Tables["Article"];

                        using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                        {
                            Api.MoveBeforeFirst(session, table);
                            while (Api.TryMoveNext(session, table))
                            {
                                ArticleEntry artl = LoadData(articleTableDef, session, table);

                                if (artl != null)
                                {
                                    Data.Add(artl);
                                }
                                else
                                {
                                    log.Warn("NULL value article found! That cannot be right!");
                                }


                                // BulkUpdate has already sent the batch when it returns true, so a
                                // fresh list is started to avoid sending those rows again.
                                if (BulkUpdate(Data))
                                {
                                    Data = new List<ArticleEntry>();
                                }
                            }
                            // Sends the last partial batch; with an empty table this is an empty
                            // list.
                            cacheDb.UpsertCacheBulk(Data);
                        }
                    }
                    log.Debug("Done loading Articles into Cache");
                }
                else
                {
                    bool found = false;
                    using (Session session = new Session(this.Instance))
                    {
                        Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                        JET_DBID dbid;
                        Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                        TableDefinition articleTableDef = this._definition.Tables["Article"];

                        using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                        {
                            Api.MoveBeforeFirst(session, table);
                            while (Api.TryMoveNext(session, table))
                            {
                                // Stops at the first row that loads, since one row is enough to
                                // show the table is not empty.
                                if (LoadData(articleTableDef, session, table) != null)
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!found && !cacheDb.CacheIsEmpty)
                    {
                        log.Warn("Flushing ListCache since all articles has been purged.");
                        cacheDb.FlushCache();
                    }
                }
            }
        }

        /// <summary>
        /// Reads every article row into a new list. Any exception is logged as fatal and not
        /// thrown, so the caller gets the rows read before the failure, possibly none.
        /// </summary>
        public List<ArticleEntry> GetArticlesForExport()
        {
            List<ArticleEntry> Data = new List<ArticleEntry>();
            try
            {
                using (Session session = new Session(this.Instance))
                {
                    Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                    JET_DBID dbid;
                    Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                    TableDefinition articleTableDef = this._definition.Tables["Article"];

                    using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                    {
                        Api.MoveBeforeFirst(session, table);
                        while (Api.TryMoveNext(session, table))
                        {
                            ArticleEntry artl = LoadData(articleTableDef, session, table);

                            if (artl != null)
                            {
                                Data.Add(artl);
                            }
                            else
                            {
                                log.Warn("NULL value article found! That cannot be right!");
                            }

                        }
                    }
                }
            }
            catch (Exception E)
            {
                log.Fatal(E);
            }

            return Data;
        }



        /// <summary>
        /// Sends the batch to the cache only once it holds BulkSize rows or more. It returns true
        /// when it did, telling the caller to start a new list; with 9,999 rows it returns false
        /// and keeps collecting.
        /// </summary>
        private bool BulkUpdate(List<ArticleEntry> data)
        {
            if (data.Count >= BulkSize)
            {
                cacheDb.UpsertCacheBulk(data);
                return true;
            }
            return false;
        }

        /// <summary>
        /// DatastoreId 0 marks the entry as new, so Store will insert it rather than replace.
        /// </summary>
        public ArticleEntry NewArticle()
        {
            ArticleEntry newArticle = new ArticleEntry();
            newArticle.DatastoreId = 0;
            return newArticle;
        }

        public long ArticleCount(string filter, bool includeInactive = false)
        {
            return 0;
        }

        /// <summary>
        /// Sends entries with a positive DatastoreId to UpdateEntry and all others to AddEntry;
        /// both log errors instead of throwing.
        /// </summary>
        public void Store(ArticleEntry entry)
        {
            if (entry.DatastoreId > 0)
            {
                if (log.IsDebugEnabled) log.Debug("Going to update entry in cache and database");
                UpdateEntry(entry);
            }
            else
            {
                if (log.IsDebugEnabled) log.Debug("Going to create entry in cache and database");
                AddEntry(entry);
            }
        }

        /// <summary>
        /// Writes the entry's list-cache form. If the central records hold the same article number,
        /// their InfoUpdateTime is copied in. This keeps a local save from looking older than the
        /// central record, which would make the next lookup overwrite it from central data.
        /// </summary>
        private void _internalListCacheUpdate(ArticleEntry entry)
        {
            var cArticle = entry.GetCacheEntry();
            CentralArticleEntry cacheArticle = cacheDb.FindArticle(entry.ArticleNumber);            
            if (cacheArticle != null)
            {                
                cArticle.InfoUpdateTime = cacheArticle.InfoUpdateTime;
            }
            cacheDb.UpsertCache(cArticle);
        }

        #region Implementation of IArticleDatastore
        /// <summary>
        /// Seeks the row by DatastoreId and, if found, replaces its article number, barcode and
        /// serialized data in one transaction. The list cache is refreshed afterwards even when no
        /// row had that id. Any exception, such as a null ArticleNumber failing at ToLower, is
        /// logged and not thrown.
        /// </summary>
        public void UpdateEntry(ArticleEntry entry)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Updating article [{0}] in database.", entry.ArticleNumber ?? "n/a");
            try
            {
                using (Session session = new Session(this.Instance))
                {
                    Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                    JET_DBID dbid;
                    Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                    TableDefinition articleTableDef = this._definition.Tables["Article"];

                    using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                    {
                        IDictionary<string, JET_COLUMNID> columnids = Api.GetColumnDictionary(session, table);
                        JET_COLUMNID idColumnid = columnids[articleTableDef.Columns["Id"].Name];
                        JET_COLUMNID articleNumberColumnid = columnids[articleTableDef.Columns["ArticleNumber"].Name];
                        JET_COLUMNID barcodeColumnid = columnids[articleTableDef.Columns["Barcode"].Name];
                        JET_COLUMNID dataColumnid = columnids[articleTableDef.Columns["Data"].Name];

                        Api.JetSetCurrentIndex(session, table, articleTableDef.Indexes["Id"].Name);
                        Api.MakeKey(session, table, entry.DatastoreId, MakeKeyGrbit.NewKey);
                        bool seekWasSuccesful = Api.TrySeek(session, table, SeekGrbit.SeekEQ);
                        if (seekWasSuccesful)
                        {
                            using (Transaction transaction = new Transaction(session))
                            {
                                using (Update update = new Update(session, table, JET_prep.Replace))
                                {

                                    // The indexed key columns are stored lowercased; the
                                    // serialized blob keeps the entry's original casing.
                                    Api.SetColumn(session, table, articleNumberColumnid, entry.ArticleNumber.ToLower(), Encoding.Unicode);
                                    // A null barcode is stored as an empty string so the column
                                    // always gets a value.
                                    Api.SetColumn(session, table, barcodeColumnid, (entry.Barcode ?? "").ToLower(), Encoding.Unicode);
                                    BinaryFormatter bf = new BinaryFormatter();
                                    using (MemoryStream ms = new MemoryStream())
                                    {
                                        bf.Serialize(ms, entry);
                                        Api.SetColumn(session, table, dataColumnid, ms.ToArray());
                                    }
                                    // Save must come before Commit; disposing the Update without
                                    // Save would discard the changes.
                                    update.Save();
                                }
                                transaction.Commit(CommitTransactionGrbit.None);
                            }
                        }
                    }
                }
                if (log.IsDebugEnabled) log.Debug("Article updated in database");
                // Runs only after the transaction committed, so the list cache is not updated when
                // the ESENT write threw.
                _internalListCacheUpdate(entry);
            }
            catch (Exception E)
            {
                log.ErrorFormat("The article [{0}] could not be updated in the database", entry.ArticleNumber ?? "n/a");
                log.Error(E);
            }
        }

        /// <summary>
        /// Inserts a new row in one transaction and writes the row's Id into entry.DatastoreId. If
        /// anything fails, the error is logged and DatastoreId is reset to 0, so a later Store
        /// tries an insert again.
        /// </summary>
        public void AddEntry(ArticleEntry entry)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Creating article [{0}] in database.", entry.ArticleNumber ?? "n/a");
            try
            {
                using (Session session = new Session(this.Instance))
                {
                    Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                    JET_DBID dbid;
                    Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                    TableDefinition articleTableDef = this._definition.Tables["Article"];

                    using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                    {
                        IDictionary<string, JET_COLUMNID> columnids = Api.GetColumnDictionary(session, table);
                        JET_COLUMNID idColumnid = columnids[articleTableDef.Columns["Id"].Name];
                        JET_COLUMNID articleNumberColumnid = columnids[articleTableDef.Columns["ArticleNumber"].Name];
                        JET_COLUMNID barcodeColumnid = columnids[articleTableDef.Columns["Barcode"].Name];
                        JET_COLUMNID dataColumnid = columnids[articleTableDef.Columns["Data"].Name];

                        using (Transaction transaction = new Transaction(session))
                        {
                            using (Update update = new Update(session, table, JET_prep.Insert))
                            {
                                // With JET_prep.Insert, reading the Id column with RetrieveCopy
                                // yields the value ESENT has prepared for the new row before Save.
                                // The id is therefore known early enough to be part of the
                                // serialized blob.
                                entry.DatastoreId = Api.RetrieveColumnAsInt32(session, table, idColumnid, RetrieveColumnGrbit.RetrieveCopy).Value;
                                Api.SetColumn(session, table, articleNumberColumnid, entry.ArticleNumber.ToLower(), Encoding.Unicode);
                                Api.SetColumn(session, table, barcodeColumnid, (entry.Barcode ?? "").ToLower(), Encoding.Unicode);
                                BinaryFormatter bf = new BinaryFormatter();
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    bf.Serialize(ms, entry);
                                    Api.SetColumn(session, table, dataColumnid, ms.ToArray());
                                }
                                update.Save();
                            }
                            transaction.Commit(CommitTransactionGrbit.None);
                        }
                    }
                }
                if (log.IsDebugEnabled) log.Debug("Article created in database.");
                _internalListCacheUpdate(entry);
            }
            catch (Exception E)
            {
                log.ErrorFormat("The article [{0}] could not be created in the database", entry.ArticleNumber ?? "n/a");
                log.Error(E);
                entry.DatastoreId = 0;
            }
        }

        /// <summary>
        /// Removes the row with the entry's DatastoreId, and the article from the list cache. If no
        /// row has that id, nothing happens.
        /// Errors are logged, not thrown.
        /// </summary>
        public void Delete(ArticleEntry entry)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Going to delete article [{0}] from database", entry.ArticleNumber ?? "n/a");
            try
            {
                using (Session session = new Session(this.Instance))
                {
                    Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                    JET_DBID dbid;
                    Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                    TableDefinition articleTableDef = this._definition.Tables["Article"];

                    using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                    {
                        Api.JetSetCurrentIndex(session, table, articleTableDef.Indexes["Id"].Name);
                        Api.MakeKey(session, table, entry.DatastoreId, MakeKeyGrbit.NewKey);
                        bool seekWasSuccesful = Api.TrySeek(session, table, SeekGrbit.SeekEQ);
                        if (seekWasSuccesful)
                        {
                            Api.JetDelete(session, table);
                            // The list cache is keyed by article number, not by the row id.
                            cacheDb.DeleteCache(entry.ArticleNumber);
                        }
                    }
                }
                if (log.IsDebugEnabled) log.Debug("Article deleted");
            }
            catch (Exception E)
            {
                log.ErrorFormat("The article [{0}] could not be deleted in the database", entry.ArticleNumber ?? "n/a");
                log.Error(E);
            }
        }

        /// <summary>
        /// Builds a one-line summary, for example "ID: [5], ArticleNumber: [ab12] , Barcode: [NULL]
        /// , Name: [NULL] , ArticleType: [..] ". Null article numbers show as "n/a", and null
        /// barcodes and names as "NULL".
        /// </summary>
        private string DescribeArticle(ArticleEntry e)
        {
            var res = new System.Text.StringBuilder();
            res.AppendFormat("ID: [{0}]", e.DatastoreId);
            res.AppendFormat(", ArticleNumber: [{0}] ", e.ArticleNumber ?? "n/a");
            res.AppendFormat(", Barcode: [{0}] ", e.Barcode ?? "NULL");
            res.AppendFormat(", Name: [{0}] ", e.Name ?? "NULL");
            res.AppendFormat(", ArticleType: [{0}] ", e.ArticleType);
            return res.ToString();
        }
        #endregion


        #region Data Accsess
        /// <summary>
        /// Customer version of LoadData: it reads the row under the cursor, deserializes the Data
        /// column and overwrites DatastoreId with the row's Id.
        /// </summary>
        private CustomerEntry LoadCustomerData(TableDefinition tableDef, Session session, Table table)
        {
            IDictionary<string, JET_COLUMNID> columnids = Api.GetColumnDictionary(session, table);
            JET_COLUMNID idColumnid = columnids[tableDef.Columns["Id"].Name];
            JET_COLUMNID dataColumnid = columnids[tableDef.Columns["Data"].Name];

            int DataStoreId = Api.RetrieveColumnAsInt32(session, table, idColumnid).Value;

            MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataColumnid));
            CustomerEntry customer = (CustomerEntry)new BinaryFormatter().Deserialize(stream);
            stream.Close();
            customer.DatastoreId = DataStoreId;

            return customer;
        }

        /// <summary>
        /// Loads the whole Customer table on first use, then does a linear search of the in-memory
        /// list; returns null if no customer has that id.
        /// </summary>
        public CustomerEntry GetCustomerEntry(int datastoreId)
        {
            if (!customerCacheLoaded)
            {
                LoadCustomersIntoCache();
            }

            return customerCache.Find(x => x.DatastoreId == datastoreId);
        }

        /// <summary>
        /// A null number returns null before any load. The comparison lowercases both sides, so
        /// "K100" matches a stored "k100"; the first match wins.
        /// </summary>
        public CustomerEntry GetCustomerEntry(string customerNumber)
        {
            if (customerNumber == null)
            {
                return null;
            }

            if (!customerCacheLoaded)
            {
                LoadCustomersIntoCache();
            }

            return customerCache.Find(x => x.CustomerNumber.ToLower() == customerNumber.ToLower());
        }

        /// <summary>
        /// Returns the shared static list itself, so changes a caller makes to it also change the
        /// cache.
        /// </summary>
        public List<CustomerEntry> GetCustomerEntryList()
        {
            if (!customerCacheLoaded)
            {
                LoadCustomersIntoCache();
            }

            return customerCache;
        }

        /// <summary>
        /// Replaces the static cache with every row of the Customer table, sorted by
        /// CustomerNumber, and marks it loaded. Any exception propagates and leaves the loaded flag
        /// unchanged, so the next getter call loads again.
        /// </summary>
        protected void LoadCustomersIntoCache()
        {
            customerCache = new List<CustomerEntry>();
            using (Session session = new Session(this.Instance))
            {
                Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition articleTableDef = this._definition.Tables["Customer"];

                using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                {
                    Api.MoveBeforeFirst(session, table);
                    while (Api.TryMoveNext(session, table))
                    {
                        CustomerEntry cause = LoadCustomerData(articleTableDef, session, table);
                        customerCache.Add(cause);
                    }
                }
            }
            // Sorting uses the default string comparison; StoreCustomer later appends new
            // customers at the end, so that order is not kept for them.
            customerCache = customerCache.OrderBy(x => x.CustomerNumber).ToList();
            customerCacheLoaded = true;
        }

        public CustomerEntry NewCustomerEntry()
        {
            CustomerEntry newEntry = new CustomerEntry();
            newEntry.DatastoreId = 0;
            return newEntry;
        }

        /// <summary>
        /// Writes the customer to the table first, then mirrors the change in the in-memory list.
        /// An update replaces the cached item with the same DatastoreId if present. A new customer
        /// gets its id from AddCustomerEntry and is appended. Exceptions from the table write are
        /// not caught here.
        /// </summary>
        public void StoreCustomer(CustomerEntry customer)
        {
            if (customer == null)
            {
                return;
            }

            if (customer.DatastoreId > 0)
            {
                UpdateCustomerEntry(customer);
                int index = customerCache.FindIndex(x => x.DatastoreId == customer.DatastoreId);
                if (index >= 0)
                {
                    // Swaps in the caller's object, so the cache holds that exact instance from
                    // then on.
                    customerCache[index] = customer;
                }
            }
            else
            {
                AddCustomerEntry(customer);
                customerCache.Add(customer);
            }
        }
        #endregion

        #region Implementation of ICustomerDatastore
        /// <summary>
        /// Deletes the row with the customer's DatastoreId if it exists, then removes the matching
        /// cache item whether or not a row was found. Unlike the article methods, errors are thrown
        /// to the caller.
        /// </summary>
        public void DeleteCustomer(CustomerEntry customer)
        {
            using (Session session = new Session(this.Instance))
            {
                Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition artTableDef = this._definition.Tables["Customer"];

                using (Table table = new Table(session, dbid, artTableDef.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, artTableDef.Indexes["Id"].Name);
                    Api.MakeKey(session, table, customer.DatastoreId, MakeKeyGrbit.NewKey);
                    bool seekWasSuccesful = Api.TrySeek(session, table, SeekGrbit.SeekEQ);
                    if (seekWasSuccesful)
                    {
                        Api.JetDelete(session, table);
                    }
                }
            }

            int index = customerCache.FindIndex(x => x.DatastoreId == customer.DatastoreId);
            if (index >= 0)
            {
                customerCache.RemoveAt(index);
            }
        }

        /// <summary>
        /// Replaces CustomerNumber, stored lowercased, and the serialized data of the row with
        /// entry.DatastoreId in one transaction. Nothing is written if no row has that id, and the
        /// in-memory cache is not touched here.
        /// </summary>
        public void UpdateCustomerEntry(CustomerEntry entry)
        {
            using (Session session = new Session(this.Instance))
            {
                Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition articleTableDef = this._definition.Tables["Customer"];

                using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnids = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID idColumnid = columnids[articleTableDef.Columns["Id"].Name];
                    JET_COLUMNID customerNumberColumnid = columnids[articleTableDef.Columns["CustomerNumber"].Name];
                    JET_COLUMNID dataColumnid = columnids[articleTableDef.Columns["Data"].Name];

                    Api.JetSetCurrentIndex(session, table, articleTableDef.Indexes["Id"].Name);
                    Api.MakeKey(session, table, entry.DatastoreId, MakeKeyGrbit.NewKey);
                    bool seekWasSuccesful = Api.TrySeek(session, table, SeekGrbit.SeekEQ);
                    if (seekWasSuccesful)
                    {
                        using (Transaction transaction = new Transaction(session))
                        {
                            using (Update update = new Update(session, table, JET_prep.Replace))
                            {
                                Api.SetColumn(session, table, customerNumberColumnid, entry.CustomerNumber.ToLower(), Encoding.Unicode);
                                BinaryFormatter bf = new BinaryFormatter();
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    bf.Serialize(ms, entry);
                                    Api.SetColumn(session, table, dataColumnid, ms.ToArray());
                                }
                                update.Save();
                            }
                            transaction.Commit(CommitTransactionGrbit.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a new Customer row and sets entry.DatastoreId from the id ESENT prepares during
        /// the insert, read with RetrieveCopy as in AddEntry. Errors are not caught, and the
        /// in-memory cache is updated only by StoreCustomer.
        /// </summary>
        public void AddCustomerEntry(CustomerEntry entry)
        {
            using (Session session = new Session(this.Instance))
            {
                Api.JetAttachDatabase(session, this.DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, this.DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition articleTableDef = this._definition.Tables["Customer"];

                using (Table table = new Table(session, dbid, articleTableDef.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnids = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID idColumnid = columnids[articleTableDef.Columns["Id"].Name];
                    JET_COLUMNID customerNumberColumnid = columnids[articleTableDef.Columns["CustomerNumber"].Name];
                    JET_COLUMNID dataColumnid = columnids[articleTableDef.Columns["Data"].Name];

                    using (Transaction transaction = new Transaction(session))
                    {
                        using (Update update = new Update(session, table, JET_prep.Insert))
                        {
                            entry.DatastoreId = Api.RetrieveColumnAsInt32(session, table, idColumnid, RetrieveColumnGrbit.RetrieveCopy).Value;
                            Api.SetColumn(session, table, customerNumberColumnid, entry.CustomerNumber.ToLower(), Encoding.Unicode);
                            BinaryFormatter bf = new BinaryFormatter();
                            using (MemoryStream ms = new MemoryStream())
                            {
                                bf.Serialize(ms, entry);
                                Api.SetColumn(session, table, dataColumnid, ms.ToArray());
                            }
                            update.Save();
                        }
                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }
        #endregion
    }
}
