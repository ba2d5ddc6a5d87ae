/*
 * Reads invoices and their article lines from an ESENT database, and exports the per-Legal
 * next-number counters. Every reader opens its own Session, attaches and opens the database on it,
 * and opens the table named in _definition. It then positions a cursor through an index and
 * deserializes the BinaryFormatter blob held in the Data column. Date-and-Legal queries intersect
 * two duplicated cursors, one ranged on the Legal index and one on TransactionTime. Invoices built
 * by LoadInvoiceData subscribe GetInvoiceArticleEntryList to LoadArticles, so their articles are
 * read later, in a separate session, by the invoice's DatastoreId.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Reports;
using Microsoft.Isam.Esent.Interop;
using System.Linq;

#endregion

namespace Dradario.Isupos.Client.EsentDatastore.Receipt
{
	public partial class ReceiptDatastore: BaseDatastore, IReceiptDatastore
	{

        /// <summary>
        /// Finds one invoice by exact match on the Id index and returns null when no row has that
        /// id.
        /// </summary>
        private ReceiptEntry _getInvoiceById(int id)
        {
            ReceiptEntry invoiceEntry = null;
            using (var session = new Session(Instance))
            {
                
                // The database id comes from opening on this session, so attaching and opening
                // must come before the table is opened with it.
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out var databaseId, OpenDatabaseGrbit.None);

                var receiptDef = _definition.Tables["Invoice"];
                using (var table = new Table(session, databaseId, receiptDef.Name, OpenTableGrbit.None))
                {

                    // MakeKey builds a key for the cursor's current index, so the Id index has to
                    // be selected before the key is made.
                    Api.JetSetCurrentIndex(session, table, receiptDef.Indexes["Id"].Name);

                    Api.MakeKey(session, table, id, MakeKeyGrbit.NewKey);
                    // SeekEQ succeeds only on an exact key match; on a miss invoiceEntry keeps its
                    // null value.
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        invoiceEntry = LoadInvoiceData(receiptDef, session, table);
                    }
                }
            }
            return invoiceEntry;
        }

        /// <summary>
        /// Hydrates the row the cursor already sits on, so callers must seek or go to a bookmark
        /// first; column ids are resolved by name from the table definition on every call.
        /// </summary>
        private ReceiptEntry LoadInvoiceData(TableDefinition receiptDef, Session session, Table table)
        {
            
            var idColumns = Api.GetColumnDictionary(session, table);

            var idColId = idColumns[receiptDef.Columns["Id"].Name];
            var invoiceNumberColId = idColumns[receiptDef.Columns["InvoiceNumber"].Name];
            var legalColId = idColumns[receiptDef.Columns["Legal"].Name];
            var dataColId = idColumns[receiptDef.Columns["Data"].Name];

            // RetrieveColumnAsInt32 returns a nullable int, so .Value throws when the Id column of
            // the row is null.
            var id = Api.RetrieveColumnAsInt32(session, table, idColId).Value;

            var datastream = Api.RetrieveColumn(session, table, dataColId);
            var strm = new MemoryStream(datastream);
            var formatter = new BinaryFormatter();
            // The Data column holds a serialized ReceiptEntry; the cast throws if the blob
            // deserializes to a different type.
            var invoiceEntry = (ReceiptEntry)formatter.Deserialize(strm);
            strm.Close();
                    
            // The row's Id is set after deserializing, so DatastoreId reflects the database row
            // rather than any value stored in the blob.
            invoiceEntry.DatastoreId = id;
            // Subscribes the article loader so articles are fetched on demand, keyed by the
            // DatastoreId set just above.
            invoiceEntry.LoadArticles += GetInvoiceArticleEntryList;
                    
            return invoiceEntry;

        }

        /// <summary>
        /// When Legal is empty, the rows stored under a null Legal key come first in the result,
        /// followed by the rows from the first query. Otherwise only the rows stored under Legal
        /// itself are returned.
        /// </summary>
        public List<ReceiptEntry> GetInvoiceEntryList(DateTime FromDate, DateTime ToDate, string Legal = null)
        {
            // Example: Legal "" queries the "" key, then the null key, and returns null-key rows
            // followed by ""-key rows; Legal null runs a single null-key query, because null does
            // not equal string.Empty.
            var invoicedList = _GetInvoiceEntryList(FromDate, ToDate, Legal);
            if (Legal == string.Empty)
            {
                var nullInvList = _GetInvoiceEntryList(FromDate, ToDate, null);
                nullInvList.AddRange(invoicedList);

                invoicedList = nullInvList;
            }
            
            return invoicedList;
        }

        /// <summary>
        /// Returns invoices whose Legal equals the given value and whose TransactionTime lies
        /// between FromDate and ToDate, both inclusive; an empty list when either range has no
        /// rows.
        /// </summary>
        private List<ReceiptEntry> _GetInvoiceEntryList(DateTime FromDate, DateTime ToDate, string Legal = null)
        {
            var invoices = new List<ReceiptEntry>();

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out var databaseId, OpenDatabaseGrbit.None);

                var receiptDef = _definition.Tables["Invoice"];
                using (var table = new Table(session, databaseId, receiptDef.Name, OpenTableGrbit.None))
                {

                    // Two duplicated cursors let each index keep its own range, while the original
                    // table cursor stays free for jumping to the intersected rows.
                    Api.JetDupCursor(session, table, out var legalIdx, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, legalIdx, receiptDef.Indexes["Legal"].Name);

                    Api.JetDupCursor(session, table, out var datetimeIdx, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, datetimeIdx, receiptDef.Indexes["TransactionTime"].Name);

                    // The seek positions legalIdx on the first row with this Legal value; if none
                    // exists the whole query returns empty.
                    Api.MakeKey(session, legalIdx, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, legalIdx, SeekGrbit.SeekEQ))
                    {
                        // A fresh key is made for the upper limit; with RangeInclusive the range
                        // ends at the last row sharing this Legal value, so legalIdx spans only
                        // matching rows.
                        Api.MakeKey(session, legalIdx, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, legalIdx, SetIndexRangeGrbit.RangeUpperLimit| SetIndexRangeGrbit.RangeInclusive);

                        // SeekGE lands on the first row at or after FromDate, which becomes the
                        // lower end of the date range.
                        Api.MakeKey(session, datetimeIdx, FromDate, MakeKeyGrbit.NewKey);
                        if (Api.TrySeek(session, datetimeIdx, SeekGrbit.SeekGE))
                        {
                            Api.MakeKey(session, datetimeIdx, ToDate, MakeKeyGrbit.NewKey);
                            // The inclusive upper limit keeps rows stamped exactly at ToDate;
                            // TrySetIndexRange returns false when the current row already lies
                            // past ToDate, leaving the list empty.
                            if (Api.TrySetIndexRange(session, datetimeIdx, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive))
                            {
                                // IntersectIndexes yields bookmarks of rows present in both
                                // ranges; each bookmark moves the main cursor onto that row before
                                // LoadInvoiceData reads it.
                                var bookmarks = Api.IntersectIndexes(session, new[]{legalIdx, datetimeIdx});
                                foreach (var bookmark in bookmarks)
                                {
                                    Api.JetGotoBookmark(session, table, bookmark, bookmark.Length);

                                    var invoiceEntry = LoadInvoiceData(receiptDef, session, table);
                                    invoices.Add(invoiceEntry);
                                }
                            }
                        }

                    }

                    // The duplicated cursors are raw handles not covered by the using around
                    // table, so they are closed explicitly here.
                    Api.JetCloseTable(session, legalIdx);
                    Api.JetCloseTable(session, datetimeIdx);

                }
            }

            return invoices;
        }

        /// <summary>
        /// Matches the LoadArticles subscription: reads every InvoiceArticle row whose InvoiceId
        /// equals the entry's DatastoreId, and returns an empty list when none match.
        /// </summary>
        public List<ReceiptArticleEntry> GetInvoiceArticleEntryList(ReceiptEntry ReceiptEntry)
        {
            var invoiceArtList = new List<ReceiptArticleEntry>();

            var invoiceArtDef = _definition.Tables["InvoiceArticle"];

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out var databaseId, OpenDatabaseGrbit.None);

                using (var table = new Table(session, databaseId, invoiceArtDef.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, invoiceArtDef.Indexes["InvoiceId"].Name);

                    Api.MakeKey(session, table, ReceiptEntry.DatastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        // The same key as an inclusive upper limit confines the cursor to rows of
                        // this invoice, so the loop stops at the last one.
                        Api.MakeKey(session, table, ReceiptEntry.DatastoreId, MakeKeyGrbit.NewKey);
                        if (Api.TrySetIndexRange(session, table, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit))
                        {
                            // A do-while is used because the seek already placed the cursor on the
                            // first match; TryMoveNext returns false at the end of the range.
                            do
                            {
                                // Column ids are resolved by name from the table definition before
                                // reading each row.
                                var idColumns = Api.GetColumnDictionary(session, table);

                                var idcolId = idColumns[invoiceArtDef.Columns["Id"].Name];
                                var dataColId = idColumns[invoiceArtDef.Columns["Data"].Name];

                                var id = Api.RetrieveColumnAsInt32(session, table, idcolId).Value;

                                var datastream = Api.RetrieveColumn(session, table, dataColId);
                                var strm = new MemoryStream(datastream);
                                var formatter = new BinaryFormatter();

                                var invoiceEntry = (ReceiptArticleEntry)formatter.Deserialize(strm);
                                strm.Close();

                                invoiceEntry.DatastoreId = id;
                                // Each article gets a reference back to the invoice it was loaded
                                // for.
                                invoiceEntry.ReceiptEntry = ReceiptEntry;

                                invoiceArtList.Add(invoiceEntry);

                            } while (Api.TryMoveNext(session, table));
                        }
                    }
                }
            }

            return invoiceArtList;
        }

        
        /// <summary>
        /// Merges rows the same way as GetInvoiceEntryList: when Legal is empty, the null-key rows
        /// are placed first.
        /// </summary>
        public List<ReceiptArticleEntry> GetInvoiceArticleEntryList(DateTime FromDate, DateTime ToDate, string Legal = null)
        {
            // Example: with Legal "" the null-key articles come first, followed by the ""-key
            // articles; any other value, including null, returns a single query's rows.
            var invoiceArticleList = _GetInvoiceArticleEntryList(FromDate, ToDate, Legal);
            if (Legal == string.Empty)
            {
                var nullInvList = _GetInvoiceArticleEntryList(FromDate, ToDate, null);
                nullInvList.AddRange(invoiceArticleList);

                invoiceArticleList = nullInvList;
            }

            return invoiceArticleList;
        }

        /// <summary>
        /// Follows the same intersection of Legal and TransactionTime ranges as
        /// _GetInvoiceEntryList, but on the InvoiceArticle table's own indexes.
        /// </summary>
        private List<ReceiptArticleEntry> _GetInvoiceArticleEntryList(DateTime FromDate, DateTime ToDate, string Legal = null)
        {
            var invoiceArtList = new List<ReceiptArticleEntry>();

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out var databaseId, OpenDatabaseGrbit.None);

                var invoiceDef = _definition.Tables["InvoiceArticle"];
                using (var table = new Table(session, databaseId, invoiceDef.Name, OpenTableGrbit.None))
                {

                    Api.JetDupCursor(session, table, out var legalIdx, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, legalIdx, invoiceDef.Indexes["Legal"].Name);

                    Api.JetDupCursor(session, table, out var datetimeIdx, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, datetimeIdx, invoiceDef.Indexes["TransactionTime"].Name);

                    Api.MakeKey(session, legalIdx, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, legalIdx, SeekGrbit.SeekEQ))
                    {
                        Api.MakeKey(session, legalIdx, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, legalIdx, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive);

                        Api.MakeKey(session, datetimeIdx, FromDate, MakeKeyGrbit.NewKey);
                        if (Api.TrySeek(session, datetimeIdx, SeekGrbit.SeekGE))
                        {
                            Api.MakeKey(session, datetimeIdx, ToDate, MakeKeyGrbit.NewKey);
                            if (Api.TrySetIndexRange(session, datetimeIdx, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive))
                            {
                                // Here the column ids are resolved once, before the loop, since
                                // every bookmark points into the same table.
                                var idColumns = Api.GetColumnDictionary(session, table);

                                var idcolId = idColumns[invoiceDef.Columns["Id"].Name];
                                var dataColId = idColumns[invoiceDef.Columns["Data"].Name];

                                var bookmarks = Api.IntersectIndexes(session, new[] { legalIdx, datetimeIdx });
                                foreach (var bookmark in bookmarks)
                                {
                                    Api.JetGotoBookmark(session, table, bookmark.ToArray(), bookmark.Length);

                                    // As with invoices, .Value throws if a row's Id column is
                                    // null.
                                    var id = Api.RetrieveColumnAsInt32(session, table, idcolId).Value;

                                    var articleData = Api.RetrieveColumn(session, table, dataColId);
                                    var strm = new MemoryStream(articleData);
                                    var formatter = new BinaryFormatter();
                                    var invoiceEntry = (ReceiptArticleEntry)formatter.Deserialize(strm);
                                    strm.Close();

                                    // ReceiptEntry is not set here, so articles from this query
                                    // carry no link to their invoice.
                                    invoiceEntry.DatastoreId = id;
                                    
                                    invoiceArtList.Add(invoiceEntry);
                                }
                            }
                        }

                    }

                    Api.JetCloseTable(session, legalIdx);
                    Api.JetCloseTable(session, datetimeIdx);

                }
            }

            return invoiceArtList;
        }

        /// <summary>
        /// Iterator method: nothing runs until enumeration starts, and the session and table stay
        /// open until enumeration ends or the enumerator is disposed. Each row of NextInvoiceNumber
        /// yields one entry with its Id, Legal and NextId values.
        /// </summary>
        public IEnumerable<NextReportNumberEntry> ExportNextInvoiceNumbers()
        {
            
            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out var databaseId, OpenDatabaseGrbit.None);

                var table1Def = _definition.Tables["NextInvoiceNumber"];
                using (var table = new Table(session, databaseId, table1Def.Name, OpenTableGrbit.None))
                {
                    var idColumns = Api.GetColumnDictionary(session, table);

                    var idId = idColumns[table1Def.Columns["Id"].Name];
                    var nextnumId = idColumns[table1Def.Columns["NextId"].Name];
                    var legalId = idColumns[table1Def.Columns["Legal"].Name];
                    
                    // Moving before the first row lets the first TryMoveNext land on row one, so
                    // every row is visited; an empty table yields nothing.
                    Api.MoveBeforeFirst(session, table);
                    while (Api.TryMoveNext(session, table))
                    {
                        var id = Api.RetrieveColumnAsInt32(session, table, idId).Value;
                        // NextId must be non-null, or .Value throws mid-enumeration.
                        var nextnum = Api.RetrieveColumnAsInt32(session, table, nextnumId).Value;
                        // RetrieveColumnAsString gives null for a null Legal column, so exported
                        // entries may carry a null Legal.
                        var legal = Api.RetrieveColumnAsString(session, table, legalId);

                        yield return new NextReportNumberEntry() { DatastoreId = id, Legal = legal, NextNumber = nextnum };
                    }
                }
            }
        }


        /// <summary>
        /// Same iteration as ExportNextInvoiceNumbers, over the NextProformaNumber table; the
        /// session likewise stays open while the caller enumerates.
        /// </summary>
        public IEnumerable<NextReportNumberEntry> ExportNextProformaNumbers()
        {

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out var databaseId, OpenDatabaseGrbit.None);

                var table1Def = _definition.Tables["NextProformaNumber"];
                using (var table = new Table(session, databaseId, table1Def.Name, OpenTableGrbit.None))
                {
                    var idColumns = Api.GetColumnDictionary(session, table);

                    var idId = idColumns[table1Def.Columns["Id"].Name];
                    var nextnumId = idColumns[table1Def.Columns["NextId"].Name];
                    var legalId = idColumns[table1Def.Columns["Legal"].Name];

                    Api.MoveBeforeFirst(session, table);
                    while (Api.TryMoveNext(session, table))
                    {
                        var id = Api.RetrieveColumnAsInt32(session, table, idId).Value;
                        var nextnum = Api.RetrieveColumnAsInt32(session, table, nextnumId).Value;
                        var legal = Api.RetrieveColumnAsString(session, table, legalId);

                        yield return new NextReportNumberEntry() { DatastoreId = id, Legal = legal, NextNumber = nextnum };
                    }
                }
            }
        }
    }
}
