/*
 * Keeps a local SQLite cache of articles, their barcodes and product files, and answers lookups,
 * lists, counts and upserts against it. Article deletes, connect and disconnect, and all customer
 * calls are passed on to LegacyDs. Every database method opens its own connection from DbPath and
 * builds a WHERE text with QueryPart and QueryBuilder. Rows are mapped back either to a full
 * ArticleEntry from the serialized Data blob or to a lighter ArticleListEntry from single columns.
 * Writes run through the private UpsertArticle overloads inside one transaction per public call:
 * the central-article overload reads the cached entry, maps it, and hands the result to the
 * ArticleEntry overload. Many read methods log failures and fall back to null, an empty list, zero
 * or false, while the store and upsert methods log and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Central;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.SQLTools;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using log4net;
using Newtonsoft.Json;
using System.Reflection;
using Fentelor.DbManager.Articles.SQL;

namespace Fentelor.DbManager.Articles
{
    /// <summary>
    /// Uses DbPath and LegacyDs from its base and keeps no open connection between calls, so each
    /// SQLite method below stands on its own.
    /// </summary>
    public class ArticleDatastore : SQLiteDatastore, IArticleDatastore
    {
        /// <summary>
        /// Supplies the user whose article access rights ApplyArticleRightsFilter applies. It is
        /// invoked on every filtered query, so a change of user takes effect at once; left null, or
        /// returning null, no rights clauses are added.
        /// </summary>
        public Func<UserEntry> CurrentUser;

        /// <summary>
        /// The string is passed unchanged to every SQLiteConnection this class creates, so it must
        /// be in the connection-string form SQLiteConnection expects.
        /// </summary>
        public ArticleDatastore(string dbPath)
        {
            DbPath = dbPath;
        }

        /// <summary>
        /// Forwarded to LegacyDs, with the cast selecting its IDatastore&lt;ArticleEntry&gt;
        /// member; none of the SQLite methods here depend on this call, as each opens its own
        /// connection.
        /// </summary>
        public void Connect()
        {
            ((IDatastore<ArticleEntry>)LegacyDs).Connect();
        }

        /// <summary>
        /// Deletion of an article is handled by LegacyDs rather than by a statement in this class.
        /// </summary>
        public void Delete(ArticleEntry entry)
        {
            ((IDatastore<ArticleEntry>)LegacyDs).Delete(entry);
        }

        /// <summary>
        /// Customer operations here and further down all go through LegacyDs, and this class adds
        /// no logic of its own to them.
        /// </summary>
        public void DeleteCustomer(CustomerEntry customer)
        {
            LegacyDs.DeleteCustomer(customer);
        }

        /// <summary>
        /// Removes the cached product file row with the given Guid. A null, empty or whitespace
        /// guid returns at once, and any database error is logged and swallowed, so the caller gets
        /// no signal that the delete failed.
        /// </summary>
        public void DeleteProductFile( string guid )
        {
            if ( string.IsNullOrWhiteSpace( guid ))
            {
                return;
            }

            try
            {
                using (var con = new SQLiteConnection(DbPath))
                {
                    con.Open(true);

                    using (var trans = con.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand(con))
                        {
                            // Build adds the guid to cmd.Parameters, so it is bound as a parameter
                            // rather than inserted into the SQL text.
                            cmd.CommandText = SQL.Delete.ImageFiles + new QueryBuilder(new QueryPart().And("Guid = @value", guid, true)).
                                Build(cmd.Parameters);

                            cmd.Prepare();
                            cmd.ExecuteNonQuery();
                        }

                        // Commit is reached only after ExecuteNonQuery succeeded; on an exception
                        // the transaction is disposed uncommitted and rolled back.
                        trans.Commit();
                    }
                }
            }
            catch (Exception x)
            {
                log.Fatal(x);
            }
        }

        public void Disconnect()
        {
            ((IDatastore<ArticleEntry>)LegacyDs).Disconnect();
        }

        /// <summary>
        /// Looks up one active article by number, case-insensitively: the input is upper-cased with
        /// the invariant culture and compared with the UpperArticleNumber column that UpsertArticle
        /// fills the same way. A null articleNumber throws NullReferenceException here.
        /// </summary>
        public ArticleEntry GetActiveArticleEntry(string articleNumber)
        {
            var queryPart = new QueryPart().And("IsActive = @value", true, true).And("UpperArticleNumber = @value", articleNumber.ToUpperInvariant(), true);
            // Adds the current user's exclusions, so an active article of a forbidden goods or
            // article type comes back as null, just like an unknown number.
            queryPart = ApplyArticleRightsFilter(queryPart);

            var builder = new QueryBuilder(queryPart);

            return GetArticle(builder);
        }

        /// <summary>
        /// Finds an active article through the Barcodes table. The barcode is upper-cased because
        /// UpsertArticle stores each barcode upper-cased there, so scanning "ab12" matches a stored
        /// "AB12".
        /// </summary>
        public ArticleEntry GetActiveArticleEntryFromBarcode(string barcode)
        {
            var queryPart = new QueryPart().And("IsActive = @value", true, true).And("UpperArticleNumber IN (SELECT ArticleNumber FROM Barcodes WHERE Barcode = @value)", barcode.ToUpperInvariant(), true);
            queryPart = ApplyArticleRightsFilter(queryPart);

            var builder = new QueryBuilder(queryPart);

            return GetArticle(builder);
        }

        /// <summary>
        /// Reads every SalesAccount value that Select.SalesACcounts returns. Errors are logged and
        /// the list is returned as filled so far, so a failure part way through yields a partial
        /// list rather than an exception.
        /// </summary>
        public List<int> GetAllSalesAccount()
        {
            var list = new List<int>();

            try
            {
                using (var con = new SQLiteConnection(DbPath))
                {
                    con.Open();

                    using (var myCommand = new SQLiteCommand(con))
                    {
                        myCommand.CommandText = Select.SalesACcounts;

                        using (var reader = myCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                list.Add(reader.GetInt32(reader.GetOrdinal("SalesAccount")));
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                log.Fatal(x);
            }

            return list;
        }

        [Obsolete("Get article directly from apps instead.")]
        public CentralArticleEntry GetAppsArticleEntry(string articleNumber)
        {
            throw new NotImplementedException("Gotta do this!");
        }

        /// <summary>
        /// Looks up by the integer row Id with no active or rights filter; an Id that is not
        /// present gives null.
        /// </summary>
        public ArticleEntry GetArticleEntry(int datastoreId)
        {
            var builder = new QueryBuilder(new QueryPart().And("Id = @value", datastoreId, true));

            return GetArticle(builder);
        }

        /// <summary>
        /// Case-insensitive lookup by number which, unlike GetActiveArticleEntry, also returns
        /// inactive articles and skips the rights filter.
        /// </summary>
        public ArticleEntry GetArticleEntry(string articleNumber)
        {
            var builder = new QueryBuilder(new QueryPart().And("UpperArticleNumber = @value", articleNumber.ToUpperInvariant(), true));

            return GetArticle(builder);
        }

        /// <summary>
        /// Matches active articles only, like GetActiveArticleEntryFromBarcode, but without the
        /// rights filter.
        /// </summary>
        public ArticleEntry GetArticleEntryFromBarcode(string barcode)
        {
            var builder = new QueryBuilder(new QueryPart().And("IsActive = @value", true, true).And("UpperArticleNumber IN (SELECT ArticleNumber FROM Barcodes WHERE Barcode = @value)", barcode.ToUpperInvariant(), true));

            return GetArticle(builder);
        }

        /// <summary>
        /// An empty QueryPart adds no condition, so every row with a readable Data blob is
        /// returned, ordered by UpperArticleNumber. The cast holds because GetArticleEntries builds
        /// a List, and connection errors propagate to the caller.
        /// </summary>
        public List<ArticleEntry> GetArticleEntryList()
        {
            return (List<ArticleEntry>)GetArticleEntries(new QueryBuilder(new QueryPart()));
        }

        /// <summary>
        /// Same query as GetArticleEntryList, but a failure of the connection or query is logged
        /// and an empty list is returned instead of an exception.
        /// </summary>
        public List<ArticleEntry> GetArticlesForExport()
        {
            try
            {
                return (List<ArticleEntry>)GetArticleEntries(new QueryBuilder(new QueryPart()));
            }
            catch (Exception x)
            {
                log.Fatal(x);
            }
            return new List<ArticleEntry>();
        }

        /// <summary>
        /// Returns a cached article. If the article is not found, null is returned.
        /// </summary>
        public ArticleListEntry GetCachedArticleEntry(string articleNumber)
        {
            // Returns the lighter list form, built from single columns without the Data blob, and
            // ignores both IsActive and the rights filter.
            var builder = new QueryBuilder(new QueryPart().And("UpperArticleNumber = @value", articleNumber.ToUpperInvariant(), true));

            return GetListArticle(builder);
        }

        /// <summary>
        /// Fetches a collection of ArticleListEntries for an ArticleType.
        /// </summary>
        public ICollection<ArticleListEntry> GetCachedArticleLisByArticleType(ArticleTypeEnum articleType, bool onlyActive)
        {
            // onlyActive is passed where other calls pass true, so it decides whether the IsActive
            // clause takes part; the ArticleType clause always does. No rights filter is added.
            var builder = new QueryBuilder(new QueryPart().And("IsActive = @value", true, onlyActive).And("ArticleType = @value", articleType, true));

            return GetArticleListEntries(builder);
        }

        /// <summary>
        /// Get all article list entries.
        /// </summary>
        public ICollection<ArticleListEntry> GetCachedArticleList(string filter, bool includeInactive, int? page = null, int? pageSize = null, bool applyArticleAccessRightsFilter = true)
        {
            // An upper-cased copy of the filter is matched against the Upper* columns; a null
            // filter stays null.
            string localFilter = null;
            if (filter != null)
            {
                localFilter = filter.ToUpperInvariant();
            }

            // Builds one OR group in which the filter, wrapped as %FILTER%, may appear anywhere in
            // the article number, name, group name or any barcode of the article. The group is
            // attached only when the filter is not blank, and the IsActive clause only when
            // includeInactive is false. For example, "cola" becomes "%COLA%" and matches the group
            // name "SOFT COLA"; a null filter would give "%%", but then the group is left out.
            var queryPart = new QueryPart().And(new QueryPart().
                Or("UpperArticleNumber like @value", "%" + localFilter + "%", true).
                Or("UpperName like @value", "%" + localFilter + "%", true).
                Or("UpperGroupName like @value", "%" + localFilter + "%", true).
                Or("UpperArticleNumber IN (SELECT ArticleNumber FROM Barcodes WHERE Barcode like @value)", "%" + localFilter + "%", true),
                !string.IsNullOrWhiteSpace(localFilter)).
                And("IsActive = @value", true, !includeInactive);

            // With applyArticleAccessRightsFilter false, the user's exclusions are skipped and all
            // matching articles are listed.
            if(applyArticleAccessRightsFilter)
            {
                queryPart = ApplyArticleRightsFilter( queryPart );
            }

            var builder = new QueryBuilder(queryPart);

            // page is zero-based, so page 2 with pageSize 20 reads rows 41 to 60. Unless both
            // values are given, every match is returned.
            return GetArticleListEntries(builder, page, pageSize);
        }

        /// <summary>
        /// Counts articles with the same filter rules as GetCachedArticleList but never applies the
        /// rights filter, so for a restricted user the count can exceed what the filtered list
        /// shows. Errors are logged and 0 is returned.
        /// </summary>
        public long ArticleCount(string filter, bool includeInactive = false)
        {
            long result = 0;

            try
            {
                using (var con = new SQLiteConnection(DbPath))
                {
                    con.Open(true);

                    using (var myCommand = new SQLiteCommand(con))
                    {
                        string localFilter = null;
                        if (filter != null)
                        {
                            localFilter = filter.ToUpperInvariant();
                        }

                        // Same filter construction as in GetCachedArticleList; the two must change
                        // together to keep counts and lists consistent.
                        var queryPart = new QueryPart().And(new QueryPart().
                            Or("UpperArticleNumber like @value", "%" + localFilter + "%", true).
                            Or("UpperName like @value", "%" + localFilter + "%", true).
                            Or("UpperGroupName like @value", "%" + localFilter + "%", true).
                            Or("UpperArticleNumber IN (SELECT ArticleNumber FROM Barcodes WHERE Barcode like @value)", "%" + localFilter + "%", true),
                            !string.IsNullOrWhiteSpace(localFilter) ).
                            And("IsActive = @value", true, !includeInactive);

                        var builder = new QueryBuilder(queryPart);
                        myCommand.CommandText = Select.ArticleCount + builder.Build(myCommand.Parameters);

                        myCommand.Prepare();
                        // The scalar is cast directly to long; any other runtime type throws
                        // InvalidCastException, which is logged and leaves result at 0.
                        result = (long)myCommand.ExecuteScalar();
                    }
                }
            }
            catch (Exception x)
            {
                log.Fatal(x);
            }

            return result;
        }

        /// <summary>
        /// Fetches a collection of ArticleListEntries for a Legal.
        /// </summary>
        public ICollection<ArticleListEntry> GetCachedArticleListForLegal(string legal)
        {
            // Lists active articles whose ConnectedCompany equals legal exactly; unlike the number
            // lookups, this comparison is not upper-cased, and no rights filter is applied.
            var builder = new QueryBuilder(new QueryPart().And("ConnectedCompany = @value", legal, true).And("IsActive = @value", true, true));

            return GetArticleListEntries(builder);
        }

        /// <summary>
        /// Fetches a collection of ArticleListEntries for quick button.
        /// </summary>
        public ICollection<ArticleListEntry> GetCachedArticleListQuickButton(string groupGuid)
        {
            // Quick-button articles of one group: active, flagged IsQuickButton and carrying the
            // given GroupGuid, then narrowed by the user's rights.
            var queryPart = new QueryPart().And("IsActive = @value", true, true).And("IsQuickButton = @value", true, true).And("GroupGuid = @value", groupGuid, true);
            var builder = new QueryBuilder( ApplyArticleRightsFilter(queryPart));

            return GetArticleListEntries(builder);
        }

        public CustomerEntry GetCustomerEntry(int datastoreId)
        {
            return LegacyDs.GetCustomerEntry(datastoreId);
        }

        public CustomerEntry GetCustomerEntry(string customerNumber)
        {
            return LegacyDs.GetCustomerEntry(customerNumber);
        }

        public List<CustomerEntry> GetCustomerEntryList()
        {
            return LegacyDs.GetCustomerEntryList();
        }

        /// <summary>
        /// Proposes the next article number: the highest stored number plus one, but never below
        /// minValue. With minValue 1000, a highest of "1500" gives "1501", while a highest of "500"
        /// gives 501, so "1000" is returned. If the scalar cannot be read as a string and converted
        /// to UInt64, or the query fails, the error is logged and minValue is returned.
        /// </summary>
        public string GetHigestArticleNumber(ulong minValue)
        {
            ulong minArticleNumber = minValue;

            try
            {
                using (var con = new SQLiteConnection(DbPath))
                {
                    con.Open(true);

                    using (var myCommand = new SQLiteCommand(con))
                    {
                        myCommand.CommandText = Select.HighestArticleNumber;
                        // Convert.ToUInt64 throws on text with letters and on values beyond
                        // UInt64. Adding 1 to UInt64.MaxValue wraps to 0 in the default unchecked
                        // context, which leaves minValue as the result.
                        ulong num = Convert.ToUInt64((string)myCommand.ExecuteScalar()) + 1;

                        if (num > minArticleNumber)
                        {
                            minArticleNumber = num;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                log.Fatal(x);
            }
            return minArticleNumber.ToString();
        }

        /// <summary>
        /// Reads one cached product file row by Guid. A null or empty guid returns null without a
        /// query, but a whitespace guid, unlike in DeleteProductFile, is still queried; errors are
        /// logged and give null.
        /// </summary>
        public ProductFile GetProductFile( string guid )
        {
            if ( string.IsNullOrEmpty( guid ))
            {
                return null;
            }

            ProductFile file = null;
            try
            {
                using (var con = new SQLiteConnection(DbPath))
                {
                    con.Open(true);
                    using (var myCommand = new SQLiteCommand(con))
                    {
                        // LIMIT 1 is appended with no space in front, so the text before it must
                        // end in whitespace for the SQL to be valid. The same holds wherever LIMIT
                        // 1 is appended further down.
                        myCommand.CommandText = Select.ImageFiles + new QueryBuilder( new QueryPart()
                            .And("Guid = @value", guid, true)).Build(myCommand.Parameters) + "LIMIT 1";

                        myCommand.Prepare();

                        using (var reader = myCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                file = GetProductFile( reader );
                                if ( log.IsDebugEnabled)
                                {
                                    log.DebugFormat("Found cache entry for product file: " + guid);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                log.Fatal(x);
            }

            return file;
        }

        /// <summary>
        /// Returns files whose LastDisplayedTime is strictly earlier than notUsedSince, so a file
        /// shown exactly at that moment is not included. Errors are logged and the rows read so far
        /// are returned.
        /// </summary>
        public ICollection<ProductFile> GetProductFilesByAge( DateTime notUsedSince )
        {
            var result = new List<ProductFile>();
            try
            {
                using (var con = new SQLiteConnection(DbPath))
                {
                    con.Open(true);

                    using (var myCommand = new SQLiteCommand(con))
                    {
                        myCommand.CommandText = Select.ImageFiles + new QueryBuilder(new QueryPart().
                            And("LastDisplayedTime < @value", notUsedSince, true)).Build(myCommand.Parameters);

                        myCommand.Prepare();

                        using (var reader = myCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                result.Add( GetProductFile( reader ));
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                log.Fatal(x);
            }

            return result;
        }

        /// <summary>
        /// True when the group holds at least one active article whose TicketType is
        /// ReservationRequired, with the enum bound as its int value. No rights filter is applied,
        /// and errors are logged and give false.
        /// </summary>
        public bool HasReservationRequired( string groupGuid )
        {
            long result = 0;

            try
            {
                using ( var con = new SQLiteConnection( DbPath ))
                {
                    con.Open(true);

                    using ( var myCommand = new SQLiteCommand( con ))
                    {
                        var queryPart = new QueryPart().And( "IsActive = @value", true, true ).
                            And( "TicketType = @value", ( int ) TicketTypeEnum.ReservationRequired, true ).
                            And( "GroupGuid = @value", groupGuid, true );

                        var builder = new QueryBuilder( queryPart );
                        myCommand.CommandText = Select.ArticleCount + builder.Build( myCommand.Parameters );

                        myCommand.Prepare();
                        result = ( long )myCommand.ExecuteScalar();
                    }
                }
            }
            catch ( Exception x )
            {
                log.Fatal( x );
            }

            return result > 0;
        }

        /// <summary>
        /// Like HasReservationRequired, but counts only articles that are also quick buttons. The
        /// column is written IsQuickbutton here, and since SQLite column names are not
        /// case-sensitive it matches IsQuickButton.
        /// </summary>
        public bool HasReservationRequiredOnly( string groupGuid )
        {
            long result = 0;

            try
            {
                using ( var con = new SQLiteConnection( DbPath ))
                {
                    con.Open(true);

                    using ( var myCommand = new SQLiteCommand( con ))
                    {
                        var queryPart = new QueryPart().And( "IsActive = @value", true, true ).
                            And( "TicketType = @value", ( int ) TicketTypeEnum.ReservationRequired, true ).
                            And( "IsQuickbutton = @value", true, true ).
                            And( "GroupGuid = @value", groupGuid, true );

                        var builder = new QueryBuilder( queryPart );
                        myCommand.CommandText = Select.ArticleCount + builder.Build( myCommand.Parameters );

                        myCommand.Prepare();
                        result = ( long )myCommand.ExecuteScalar();
                    }
                }
            }
            catch ( Exception x )
            {
                log.Fatal( x );
            }

            return result > 0;
        }

        /// <summary>
        /// A DatastoreId of 0 marks the entry as new: UpsertArticle reads last_insert_rowid for any
        /// DatastoreId of 0 or below and writes that id back into the entry.
        /// </summary>
        public ArticleEntry NewArticle()
        {
            var entry = new ArticleEntry();
            entry.DatastoreId = 0;

            return entry;
        }

        public CustomerEntry NewCustomerEntry()
        {
            return LegacyDs.NewCustomerEntry();
        }

        /// <summary>
        /// Writes one article and its barcodes in a single transaction. On failure nothing is
        /// committed and the error is logged and rethrown; after a successful store, a new entry
        /// carries its assigned DatastoreId.
        /// </summary>
        public void Store(ArticleEntry entry)
        {
            try
            {
                using (var con = new SQLiteConnection(DbPath))
                {
                    con.Open(true);

                    using (var myTransaction = con.BeginTransaction())
                    {
                        UpsertArticle(con, entry);

                        myTransaction.Commit();
                    }
                }
            }
            catch (Exception x)
            {
                log.Fatal(x);
                throw;
            }
        }

        public void StoreCustomer(CustomerEntry customer)
        {
            LegacyDs.StoreCustomer(customer);
        }

        /// <summary>
        /// Upserts the cache row for a product file; a null file is ignored. Unlike Store, a
        /// database error here is only logged, not rethrown.
        /// </summary>
        public void UpdateProductFile(ProductFile file)
        {
            if ( file == null )
            {
                return;
            }

            try
            {
                using (var con = new SQLiteConnection(DbPath))
                {
                    con.Open(true);

                    using (var trans = con.BeginTransaction())
                    {
                        using (var cmd = new SQLiteCommand(con))
                        {
                            // Upsert to database
                            cmd.CommandText = SQL.Upsert.ImageFiles;
                            // Each property is bound as its own parameter. LastDisplayedTime is
                            // the value that GetProductFilesByAge later compares with its cutoff.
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

                        trans.Commit();
                    }
                }

                if ( log.IsDebugEnabled )
                {
                    log.DebugFormat( string.Format( "Upserted cache entry for product file: {0}, Last shown: {1}", file.Guid, file.LastDisplayedTime ));
                }
            }
            catch (Exception x)
            {
                log.Fatal(x);
            }
        }

        /// <summary>
        /// Hands each central article to a BulkList whose Commit delegate is UpsertCentralArticles,
        /// then calls Flush once all are added. The collected entries are therefore written through
        /// UpsertCentralArticles, each call of which runs in its own transaction.
        /// </summary>
        public void UpsertBulk( ICollection<CentralArticleEntry> articles )
        {
            var bulkList = new BulkList<CentralArticleEntry> { Commit = UpsertCentralArticles };

            foreach ( var item in articles )
            {
                bulkList.Add( item );
            }

            bulkList.Flush();
        }

        /// <summary>
        /// Writes one central article through the mapping overload of UpsertArticle in its own
        /// transaction. Errors are logged and rethrown, while a null article only logs a warning.
        /// </summary>
        public void Upsert(CentralArticleEntry article )
        {
            try
            {
                using ( var con = new SQLiteConnection( DbPath ))
                {
                    con.Open(true);

                    using ( var myTransaction = con.BeginTransaction())
                    {
                        UpsertArticle(con, article);

                        myTransaction.Commit();
                    }
                }
            }
            catch ( Exception x )
            {
                log.Fatal( x );
                throw;
            }
        }

        /// <summary>
        /// All entries share one transaction: if any one of them throws, none is committed, and the
        /// error is logged and rethrown.
        /// </summary>
        public void UpsertArticles(ICollection<ArticleEntry> articles)
        {
            try
            {
                using (var con = new SQLiteConnection(DbPath))
                {
                    con.Open(true);

                    using (var myTransaction = con.BeginTransaction())
                    {
                        foreach (var entry in articles)
                        {
                            UpsertArticle(con, entry);
                        }

                        myTransaction.Commit();
                    }
                }
            }
            catch (Exception x)
            {
                log.Fatal(x);
                throw;
            }
        }

        /// <summary>
        /// Same all-or-nothing transaction for central articles. articles.Count is read for the
        /// debug log before the try, and the completion message is logged only after a successful
        /// commit.
        /// </summary>
        public void UpsertCentralArticles( ICollection<CentralArticleEntry> articles )
        {
            if ( log.IsDebugEnabled )
            {
                log.DebugFormat( string.Format( "Starting Upsert transaction with {0} articles", articles.Count ));
            }

            try
            {
                using ( var con = new SQLiteConnection( DbPath ))
                {
                    con.Open(true);

                    using ( var myTransaction = con.BeginTransaction())
                    {
                        foreach ( var entry in articles )
                        {
                            UpsertArticle( con, entry );
                        }

                        myTransaction.Commit();
                    }
                }
            }
            catch ( Exception x )
            {
                log.Fatal( x );
                throw;
            }

            if ( log.IsDebugEnabled )
            {
                log.DebugFormat( "Upsert transaction completed" );
            }
        }

        /// <summary>
        /// Writes one ArticleEntry on the caller's connection and transaction in three steps:
        /// upsert the article row, fetch the new row id for a new entry, and replace its barcode
        /// rows. ArticleNumber, Name and GroupName are upper-cased, so a null in any of them throws
        /// NullReferenceException; any exception propagates to the caller, whose transaction is
        /// then left uncommitted. updateTimeApps stays null unless the central-article overload
        /// passes InfoUpdateTime.
        /// </summary>
        private void UpsertArticle(SQLiteConnection con, ArticleEntry e, DateTime? updateTimeApps = null)
        {
            // Serialize to blob
            var serializer = new BinarySerializer();

            using (var myCommand = new SQLiteCommand(con))
            {
                using (var cmd2 = new SQLiteCommand(con))
                {
                    using (var cmd3 = new SQLiteCommand(con))
                    {
                        using (var cmd4 = new SQLiteCommand(con))
                        {
                            myCommand.CommandText = SQL.Upsert.ArticleEntry;
                            // The Upper* columns hold invariant upper-case copies, so every lookup
                            // above can compare them with an upper-cased input and match
                            // case-insensitively.
                            myCommand.Parameters.AddWithValue("@UpperArticleNumber", e.ArticleNumber.ToUpperInvariant());
                            myCommand.Parameters.AddWithValue("@UpperName", e.Name.ToUpperInvariant());
                            myCommand.Parameters.AddWithValue("@UpperGroupName", e.GroupName.ToUpperInvariant());

                            myCommand.Parameters.AddWithValue("@ArticleNumber", e.ArticleNumber);
                            myCommand.Parameters.AddWithValue("@Barcode", e.Barcode);
                            myCommand.Parameters.AddWithValue("@Name", e.Name);
                            myCommand.Parameters.AddWithValue("@GroupName", e.GroupName);
                            myCommand.Parameters.AddWithValue("@PriceIncVat", e.NetPrice);
                            myCommand.Parameters.AddWithValue("@Vat", e.Vat);
                            myCommand.Parameters.AddWithValue("@IsActive", e.Active);
                            myCommand.Parameters.AddWithValue("@IsOpenArticle", e.OpenArticle);
                            myCommand.Parameters.AddWithValue("@IsQuickButton", e.IsQuickButton);
                            myCommand.Parameters.AddWithValue("@ArticleType", e.ArticleType);
                            myCommand.Parameters.AddWithValue("@TicketType", e.TicketType);
                            myCommand.Parameters.AddWithValue("@AttributeCombo", e.Attributes);
                            myCommand.Parameters.AddWithValue("@ProductModel", e.ProductModel);
                            myCommand.Parameters.AddWithValue("@ConnectedCompany", e.ForLegal);
                            myCommand.Parameters.AddWithValue("@DisplayOrder", e.DisplayOrder);
                            myCommand.Parameters.AddWithValue("@Color", e.ButtonColor);
                            myCommand.Parameters.AddWithValue("@GroupGuid", e.GroupGuid);
                            // UpdatedTimeLocal is the machine's local time at the moment of the
                            // write, not UTC.
                            myCommand.Parameters.AddWithValue("@UpdatedTimeLocal", DateTime.Now);
                            myCommand.Parameters.AddWithValue("@UpdateTimeApps", updateTimeApps);
                            myCommand.Parameters.AddWithValue("@SalesAccount", e.AccountNumber);
                            myCommand.Parameters.AddWithValue("@GoodsType", e.GoodsType);
                            // Files holds the product file list as JSON, which GetArticleListEntry
                            // reads back for list entries without touching the Data blob.
                            myCommand.Parameters.AddWithValue("@Files", JsonConvert.SerializeObject(e.ProductFiles));

                            // Data holds the whole entry in serialized form and is what
                            // GetArticleEntry restores. It is serialized before a new DatastoreId
                            // is assigned below, so the blob keeps the old id, which
                            // GetArticleEntry overrides from the Id column on every read.
                            myCommand.Parameters.AddWithValue("@Data", serializer.Serialize(e));

                            myCommand.Prepare();
                            myCommand.ExecuteNonQuery();

                            // get new entry id
                            if (e.DatastoreId <= 0)
                            {
                                long rowId = 0;
                                // last_insert_rowid is kept per connection, so it has to run on
                                // this same connection right after the upsert. Its value is
                                // written into the entry so the caller learns the new key, and
                                // Convert.ToInt32 throws OverflowException if the row id exceeds
                                // Int32.MaxValue.
                                cmd2.CommandText = "SELECT last_insert_rowid()";

                                rowId = (long)cmd2.ExecuteScalar();
                                e.DatastoreId = Convert.ToInt32(rowId);
                            }

                            // Handle barcodes
                            cmd3.CommandText = SQL.Delete.Barcode + new QueryBuilder(new QueryPart().And("ArticleNumber = @value", e.ArticleNumber.ToUpperInvariant(), true)).Build(cmd3.Parameters);
                            // All barcode rows for the upper-cased article number are removed
                            // first, so barcodes dropped from BarcodeList disappear from the
                            // Barcodes table instead of still resolving to this article.
                            cmd3.Prepare();
                            cmd3.ExecuteNonQuery();

                            // Each barcode in BarcodeList is stored upper-cased under the
                            // upper-cased article number, the form searched by the barcode lookups
                            // and by the list filter's sub-select. e.Barcode goes only into the
                            // article row above.
                            foreach (var barcode in e.BarcodeList)
                            {
                                cmd4.CommandText = SQL.Upsert.Barcode;
                                cmd4.Parameters.AddWithValue("@ArticleNumber", e.ArticleNumber.ToUpperInvariant());
                                cmd4.Parameters.AddWithValue("@Barcode", barcode.ToUpperInvariant());

                                cmd4.Prepare();
                                cmd4.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Upsert the received article in the cache
        /// </summary>
        private void UpsertArticle(SQLiteConnection con, CentralArticleEntry e)
        {
            // A null central article is skipped with a warning rather than an exception, so one
            // null item does not abort a bulk transaction.
            if (e == null)
            {
                log.Warn("No upsert done, CentralArticleEntry was null.");
                return;
            }

            using (var myCommand = new SQLiteCommand(con))
            {
                ArticleEntry cachedArticleEntry = null;
                // Reads the currently cached entry for the same article number on the same
                // connection so the mapping below can start from it. It stays null when no row
                // exists or when the row's Data blob cannot be read.
                myCommand.CommandText = Select.ArticleEntry + new QueryBuilder(new QueryPart().And("UpperArticleNumber = @value",
                e.ArticleNumber.ToUpperInvariant(), true)).Build(myCommand.Parameters) + "LIMIT 1";

                myCommand.Prepare();

                using (var reader = myCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        cachedArticleEntry = GetArticleEntry(reader);
                    }
                }

                // The central entry's GetArticleEntry receives the cached entry, possibly null,
                // and returns the entry to store or null. On null nothing is written and only a
                // warning is logged, so any existing cache row stays as it is.
                var mappedArticleEntry = e.GetArticleEntry(cachedArticleEntry);
                if (mappedArticleEntry != null)
                {
                    // InfoUpdateTime is stored as UpdateTimeApps, which writes of an ArticleEntry
                    // through Store or UpsertArticles leave null.
                    UpsertArticle(con, mappedArticleEntry, e.InfoUpdateTime);
                }
                else
                {
                    log.Warn("Article " + (e?.ArticleNumber ?? "[n\u0007]") + " is ignored. Article type is [NotSet] in HUB");
                }
            }
        }

        /// <summary>
        /// Runs the built query against the list columns, ordered by UpperArticleNumber. A row
        /// whose mapping throws is logged and skipped, while errors in opening the connection or
        /// running the query are not caught and reach the caller.
        /// </summary>
        public ICollection<ArticleListEntry> GetArticleListEntries(QueryBuilder builder, int? page = null, int? pageSize = null)
        {
            var list = new List<ArticleListEntry>();

            using (var con = new SQLiteConnection(DbPath))
            {
                con.Open(true);

                using (var myCommand = new SQLiteCommand(con))
                {
                    myCommand.CommandText = Select.ArticleListEntry + builder.Build(myCommand.Parameters) + "ORDER BY UpperArticleNumber ";

                    if (page.HasValue && pageSize.HasValue)
                    {
                        // Uses LIMIT offset, count, where the offset is page times pageSize; page
                        // 3 with pageSize 25 gives LIMIT 75, 25. The numbers are formatted into
                        // the SQL text rather than bound as parameters.
                        myCommand.CommandText += string.Format("LIMIT {0}, {1} ", page.Value * pageSize.Value, pageSize);
                    }

                    myCommand.Prepare();

                    using (var reader = myCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                list.Add(GetArticleListEntry(reader));
                            }
                            catch (Exception x)
                            {
                                log.Fatal(x);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Same as GetArticleListEntries, but returns full entries from the Data blob. Rows whose
        /// blob is NULL or cannot be deserialized give null from GetArticleEntry and are left out.
        /// </summary>
        public ICollection<ArticleEntry> GetArticleEntries(QueryBuilder builder, int? page = null, int? pageSize = null)
        {
            var list = new List<ArticleEntry>();

            using (var con = new SQLiteConnection(DbPath))
            {
                con.Open(true);

                using (var myCommand = new SQLiteCommand(con))
                {
                    myCommand.CommandText = Select.ArticleEntry + builder.Build(myCommand.Parameters) + "ORDER BY UpperArticleNumber ";

                    if (page.HasValue && pageSize.HasValue)
                    {
                        myCommand.CommandText += string.Format("LIMIT {0}, {1} ", page.Value * pageSize.Value, pageSize);
                    }

                    myCommand.Prepare();

                    using (var reader = myCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                var ae = GetArticleEntry(reader);
                                if (ae != null)
                                {
                                    list.Add(ae);
                                }
                            }
                            catch (Exception x)
                            {
                                log.Fatal(x);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first matching full entry or null; because of LIMIT 1, the loop sees at most
        /// one row. Connection and query errors are not caught, so the public lookups built on this
        /// method throw them.
        /// </summary>
        private ArticleEntry GetArticle(QueryBuilder builder)
        {
            ArticleEntry item = null;

            using (var con = new SQLiteConnection(DbPath))
            {
                con.Open(true);

                using (var myCommand = new SQLiteCommand(con))
                {
                    myCommand.CommandText = Select.ArticleEntry + builder.Build(myCommand.Parameters) + "LIMIT 1";
                    myCommand.Prepare();

                    using (var reader = myCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                item = GetArticleEntry(reader);
                            }
                            catch (Exception x)
                            {
                                log.Fatal(x);
                            }
                        }
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// List-form counterpart of GetArticle, used by GetCachedArticleEntry.
        /// </summary>
        private ArticleListEntry GetListArticle(QueryBuilder builder)
        {
            ArticleListEntry item = null;

            using (var con = new SQLiteConnection(DbPath))
            {
                con.Open(true);

                using (var myCommand = new SQLiteCommand(con))
                {
                    myCommand.CommandText = Select.ArticleListEntry + builder.Build(myCommand.Parameters) + "LIMIT 1";
                    myCommand.Prepare();

                    using (var reader = myCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                item = GetArticleListEntry( reader);
                            }
                            catch (Exception x)
                            {
                                log.Fatal(x);
                            }
                        }
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Maps one row to an ArticleListEntry. Columns read with a null check may be NULL, but
        /// ArticleNumber, Id, PriceIncVat, Vat, ArticleType, GoodsType, IsActive, IsQuickButton,
        /// IsOpenArticle and SalesAccount are read directly, so a NULL in one of them throws and
        /// the calling loop skips the row.
        /// </summary>
        private ArticleListEntry GetArticleListEntry(SQLiteDataReader r)
        {
            var list_e = new ArticleListEntry();
            list_e.ArticleNumber = r.GetString(r.GetOrdinal("ArticleNumber"));
            list_e.Name = r.IsDBNull(r.GetOrdinal("Name")) ? null : r.GetString(r.GetOrdinal("Name"));
            list_e.DatastoreId = r.GetInt32(r.GetOrdinal("Id"));
            list_e.NetPrice = r.GetDecimal(r.GetOrdinal("PriceIncVat"));
            // Vat is shown with at most two decimals, no trailing zeros and the current culture's
            // decimal separator, so 25.00 becomes "25" and 12.50 becomes "12.5".
            list_e.VatText = r.GetDecimal(r.GetOrdinal("Vat")).ToString("0.##");
            list_e.Barcode = r.IsDBNull(r.GetOrdinal("Barcode")) ? null : r.GetString(r.GetOrdinal("Barcode"));
            list_e.AttributeCombo = r.IsDBNull(r.GetOrdinal("AttributeCombo")) ? null : r.GetString(r.GetOrdinal("AttributeCombo"));
            list_e.ProductModel = r.IsDBNull(r.GetOrdinal("ProductModel")) ? null : r.GetString(r.GetOrdinal("ProductModel"));
            list_e.ArticleType = (ArticleTypeEnum)r.GetInt32(r.GetOrdinal("ArticleType"));
            list_e.GoodsType = (ArticleGoodsType)r.GetInt32(r.GetOrdinal("GoodsType"));
            list_e.IsActive = r.GetBoolean(r.GetOrdinal("IsActive"));
            list_e.IsQuickButton = r.GetBoolean(r.GetOrdinal("IsQuickButton"));
            list_e.GroupGuid = r.IsDBNull( r.GetOrdinal( "GroupGuid" )) ? null : r.GetString( r.GetOrdinal( "GroupGuid" ));
            // A NULL TicketType maps to the enum value 0.
            list_e.TicketType = (TicketTypeEnum)( r.IsDBNull( r.GetOrdinal( "TicketType" )) ? 0 : r.GetInt32( r.GetOrdinal( "TicketType" )));
            list_e.ConnectedCompany = r.IsDBNull( r.GetOrdinal( "ConnectedCompany" )) ? null : r.GetString( r.GetOrdinal( "ConnectedCompany" ));
            list_e.DisplayOrder = r.IsDBNull( r.GetOrdinal( "DisplayOrder" )) ? ( int? ) null : r.GetInt32( r.GetOrdinal( "DisplayOrder" ));
            list_e.IsOpenArticle = r.GetBoolean(r.GetOrdinal("IsOpenArticle"));
            list_e.GroupName = r.IsDBNull(r.GetOrdinal("GroupName")) ? null : r.GetString(r.GetOrdinal("GroupName"));
            list_e.SalesAccount = r.GetInt32(r.GetOrdinal("SalesAccount"));
            list_e.Color = r.IsDBNull(r.GetOrdinal("Color")) ? null : r.GetString(r.GetOrdinal("Color"));
            // Files holds the JSON written by UpsertArticle; invalid JSON throws here, and the
            // caller then skips the row.
            list_e.Files = r.IsDBNull(r.GetOrdinal("Files")) ? null : JsonConvert.DeserializeObject<List<ProductFile>>(r.GetString(r.GetOrdinal("Files")));
            return list_e;
        }

        /// <summary>
        /// Rebuilds a full entry from the binary Data blob. A NULL blob gives null, and a failed
        /// deserialization is logged and also gives null; DatastoreId is always taken from the Id
        /// column, not from the blob.
        /// </summary>
        private ArticleEntry GetArticleEntry(SQLiteDataReader r)
        {
            ArticleEntry entry = null;

            if (!r.IsDBNull(r.GetOrdinal("Data")))
            {
                var s = new BinarySerializer();
                try
                {
                    var data = (byte[])r.GetValue(r.GetOrdinal("Data"));
                    entry = s.Deserialize<ArticleEntry>(data);
                    entry.DatastoreId = r.GetInt32(r.GetOrdinal("Id"));
                }
                catch (Exception x)
                {
                    log.Fatal(x);
                }
            }
            return entry;
        }

        /// <summary>
        /// Maps an ImageFiles row. CreatedTime, LastDisplayedTime, IsMainFile and IsDownloaded are
        /// read without a NULL check and must hold values.
        /// </summary>
        private ProductFile GetProductFile(SQLiteDataReader r)
        {
            return new ProductFile
            {
                Guid = r.IsDBNull( r.GetOrdinal( "Guid" )) ? null : r.GetString( r.GetOrdinal( "Guid" )),
                Name = r.IsDBNull( r.GetOrdinal( "Name" )) ? null : r.GetString( r.GetOrdinal( "Name" )),
                Description = r.IsDBNull( r.GetOrdinal( "Description" )) ? null : r.GetString( r.GetOrdinal( "Description" )),
                CreatedTime = r.GetDateTime( r.GetOrdinal( "CreatedTime" )),
                ContentType = r.IsDBNull( r.GetOrdinal( "ContentType" )) ? null : r.GetString( r.GetOrdinal( "ContentType" )),
                LastDisplayedTime = r.GetDateTime( r.GetOrdinal( "LastDisplayedTime" )),
                IsMainFile = r.GetBoolean( r.GetOrdinal( "IsMainFile" )),
                IsDownloaded = r.GetBoolean( r.GetOrdinal( "IsDownloaded" )),
                URL = r.IsDBNull( r.GetOrdinal( "URL" )) ? null : r.GetString( r.GetOrdinal( "URL" )),
                LocalFileName = r.IsDBNull( r.GetOrdinal( "LocalFileName" )) ? null : r.GetString( r.GetOrdinal( "LocalFileName" ))
            };
        }

        /// <summary>
        /// Narrows a query to what the current user may see. With no CurrentUser delegate, no user
        /// or no rights object, the query is returned unchanged; otherwise each right that is
        /// explicitly false adds one exclusion clause. For example, AllowAlcohol false and
        /// AllowGiftCard false add GoodsType != Alcohol and ArticleType != GiftCard.
        /// </summary>
        private QueryPart ApplyArticleRightsFilter(QueryPart queryPart )
        {
            if (CurrentUser != null)
            {
                var articleAccessRights = CurrentUser()?.GetArticleAccessRights();
                if (articleAccessRights == null)
                {
                    return queryPart;
                }

                // The result of And is not assigned here, so these clauses reach the query only
                // through queryPart itself, which is also the object returned.
                if (articleAccessRights.AllowAlcohol == false)
                {
                    queryPart.And("GoodsType != @value", ArticleGoodsType.Alcohol, true);
                }

                if (articleAccessRights.AllowTobacco == false)
                {
                    queryPart.And("GoodsType != @value", ArticleGoodsType.Tobacco, true);
                }

                if (articleAccessRights.AllowGambling == false)
                {
                    queryPart.And("GoodsType != @value", ArticleGoodsType.Gambling, true);
                }

                if (articleAccessRights.AllowHazardous == false)
                {
                    queryPart.And("GoodsType != @value", ArticleGoodsType.Hazardous, true);
                }

                if (articleAccessRights.AllowArticleSet == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.ArticleSet, true);
                }

                if (articleAccessRights.AllowBuyGoodsMarginProfit == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.BuyGoodsMarginProfit, true);
                }

                if (articleAccessRights.AllowCashRefundSlip == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.CashRefundSlip, true);
                }

                if (articleAccessRights.AllowCommissionSale == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.CommissionSale, true);
                }

                if (articleAccessRights.AllowCoupon == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.Coupon, true);
                }

                if (articleAccessRights.AllowDebit == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.Debit, true);
                }

                if (articleAccessRights.AllowGiftCard == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.GiftCard, true);
                }

                if (articleAccessRights.AllowGoods == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.Goods, true);
                }

                if (articleAccessRights.AllowGoodsMarginProfit == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.GoodsMarginProfit, true);
                }

                if (articleAccessRights.AllowPrepay == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.Prepay, true);
                }

                if (articleAccessRights.AllowService == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.Service, true);
                }

                if (articleAccessRights.AllowValueCard == false)
                {
                    queryPart.And("ArticleType != @value", ArticleTypeEnum.ValueCard, true);
                }

                // Open articles are excluded by requiring IsOpenArticle to be false rather than by
                // excluding a type.
                if (articleAccessRights.AllowOpenArticles == false)
                {
                    queryPart.And("IsOpenArticle = @value", false, true);
                }
            }

            return queryPart;
        }

        /// <summary>
        /// A single logger for the class, named after ArticleDatastore through reflection and
        /// shared by all instances.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
