/*
 * Reads receipts and their article lines back out of an ESENT database: each record stores a
 * binary-serialized entry in its Data column, keyed by indexes on Id, PublicId, Legal,
 * ReceiptNumber and TransactionTime. Every public lookup opens its own Session on Instance,
 * attaches and opens DatabaseFullname, and resolves table, index and column names through
 * _definition, so calls share no cursor state. Multi-key lookups seek separate duplicated cursors,
 * narrow each to an index range and intersect them into bookmarks, which are then visited on the
 * main table cursor. LoadRecetiptData rebuilds each entry and wires its LoadArticles event to
 * GetArticleEntryList, so article lines are fetched lazily.
 */
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Microsoft.Isam.Esent.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Dradario.Isupos.Client.EsentDatastore.Receipt
{
    /// <summary>
    /// A ReceiptDatastore is a renewed datastore implementation using ESENT.
    /// </summary>
    public partial class ReceiptDatastore : BaseDatastore, IReceiptDatastore
    {
        /// <summary>
        /// Initializes the receipt datastore with the definition.
        /// </summary>
        /// <param name="Definition">The definition of the database, such as table and column names and connection info.</param>
        public ReceiptDatastore(DatabaseDefinition Definition)
            : base(Definition)
        {
        }

        /// <summary>
        /// Looks up a receipt by number within a Legal value; when Legal is null or empty and
        /// nothing is found, a second lookup is made with a null Legal key, so receipts stored
        /// under either key are reachable.
        /// </summary>
        public ReceiptEntry GetReceiptEntry(int ReceiptNumber, string Legal)
        {
            ReceiptEntry r = _GetReceiptEntry(ReceiptNumber, Legal);
            if (String.IsNullOrEmpty(Legal))
            {
                if (r == null)
                {
                    r = _GetReceiptEntry(ReceiptNumber, null);
                }
            }
            return r;
        }

        public ReceiptEntry GetReceiptEntry(int id)
        {
            ReceiptEntry entry = null;

            // The session is disposed at the end of the block, which also releases the table
            // opened inside it.
            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                var receiptDef = _definition.Tables["Receipt"];

                using (Table table = new Table(session, dbid, receiptDef.Name, OpenTableGrbit.None))
                {
                    // Id is a unique key here, so an equality seek lands on at most one record; if
                    // none matches, null is returned.
                    Api.JetSetCurrentIndex(session, table, receiptDef.Indexes["Id"].Name);
                    Api.MakeKey(session, table, id, MakeKeyGrbit.NewKey);

                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        entry = LoadRecetiptData(receiptDef, session, table);
                    }
                }
            }
            return entry;
        }

        public ReceiptEntry GetReceiptEntry(string publicId)
        {
            ReceiptEntry entry = null;

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                var receiptDef = _definition.Tables["Receipt"];

                using (Table table = new Table(session, dbid, receiptDef.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, receiptDef.Indexes["PublicId"].Name);
                    // The string key is built as UTF-16 (Encoding.Unicode), which must match how
                    // the PublicId column was indexed for the equality seek to hit.
                    Api.MakeKey(session, table, publicId, Encoding.Unicode, MakeKeyGrbit.NewKey);

                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        entry = LoadRecetiptData(receiptDef, session, table);
                    }
                }
            }
            return entry;
        }

        /// <summary>
        /// Finds the receipt matching both Legal and ReceiptNumber by intersecting two index
        /// ranges; returns null when either key has no match.
        /// </summary>
        public ReceiptEntry _GetReceiptEntry(int ReceiptNumber, string Legal)
        {
            ReceiptEntry returnEntry = null;

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                var receiptDef = _definition.Tables["Receipt"];

                using (Table receiptTable = new Table(session, dbid, receiptDef.Name, OpenTableGrbit.None))
                {
                    JET_TABLEID legalJetTabledId;
                    // Two duplicate cursors over the same table let each one sit on a different
                    // index while receiptTable stays free for bookmark navigation.
                    Api.JetDupCursor(session, receiptTable, out legalJetTabledId, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, legalJetTabledId, receiptDef.Indexes["Legal"].Name);
                    JET_TABLEID receiptNumberTabledId;
                    Api.JetDupCursor(session, receiptTable, out receiptNumberTabledId, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, receiptNumberTabledId, receiptDef.Indexes["ReceiptNumber"].Name);
                    Api.MakeKey(session, legalJetTabledId, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);

                    if (Api.TrySeek(session, legalJetTabledId, SeekGrbit.SeekEQ))
                    {
                        // After a successful seek the key is built again and set as an inclusive
                        // upper limit, so the cursor's range covers exactly the records equal to
                        // Legal.
                        Api.MakeKey(session, legalJetTabledId, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, legalJetTabledId, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive);

                        Api.MakeKey(session, receiptNumberTabledId, ReceiptNumber, MakeKeyGrbit.NewKey);
                        if (Api.TrySeek(session, receiptNumberTabledId, SeekGrbit.SeekEQ))
                        {
                            Api.MakeKey(session, receiptNumberTabledId, ReceiptNumber, MakeKeyGrbit.NewKey);
                            Api.JetSetIndexRange(session, receiptNumberTabledId, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive);

                            // IntersectIndexes yields bookmarks of records lying in both ranges,
                            // that is, rows where Legal and ReceiptNumber both match.
                            var bookmarks = Api.IntersectIndexes(session, new JET_TABLEID[] { legalJetTabledId, receiptNumberTabledId });

                            // Each bookmark overwrites returnEntry, so when several records match,
                            // the entry from the last bookmark is returned.
                            foreach (var bookmark in bookmarks)
                            {
                                Api.JetGotoBookmark(session, receiptTable, bookmark, bookmark.Length);
                                returnEntry = LoadRecetiptData(receiptDef, session, receiptTable);
                            }
                        }
                    }

                    // The duplicated cursors are closed explicitly because only receiptTable is
                    // covered by the using block.
                    Api.JetCloseTable(session, legalJetTabledId);
                    Api.JetCloseTable(session, receiptNumberTabledId);
                }
            }
            return returnEntry;
        }



        /// <summary>
        /// Builds a ReceiptEntry from the record under the cursor of table: the Data column holds a
        /// BinaryFormatter payload that becomes the entry, and the Id column becomes its
        /// DatastoreId.
        /// </summary>
        private ReceiptEntry LoadRecetiptData(TableDefinition receiptDef, Session session, Table table)
        {
            // The column dictionary maps physical column names to JET_COLUMNIDs; the definition
            // supplies the physical name for each logical column key.
            var columnDictionary = Api.GetColumnDictionary(session, table);
            JET_COLUMNID idColumn = columnDictionary[receiptDef.Columns["Id"].Name];
            JET_COLUMNID receiptNumberColumn = columnDictionary[receiptDef.Columns["ReceiptNumber"].Name];
            JET_COLUMNID legalColumn = columnDictionary[receiptDef.Columns["Legal"].Name];
            JET_COLUMNID dataColumn = columnDictionary[receiptDef.Columns["Data"].Name];

            string legal = Api.RetrieveColumnAsString(session, table, legalColumn, Encoding.Unicode);
            // .Value on the nullable result throws if the Id column is null on this record.
            int id = Api.RetrieveColumnAsInt32(session, table, idColumn).Value;
            int receiptNumber = Api.RetrieveColumnAsInt32(session, table, receiptNumberColumn).Value;

            MemoryStream entryDataStream = new MemoryStream(Api.RetrieveColumn(session, table, dataColumn));
            ReceiptEntry foundEntry = (ReceiptEntry)new BinaryFormatter().Deserialize(entryDataStream);
            entryDataStream.Close();

            ((DataEntry)foundEntry).DatastoreId = id;
            // Subscribing GetArticleEntryList defers article loading until the entry raises
            // LoadArticles, which then runs in a fresh session rather than this one.
            foundEntry.LoadArticles += GetArticleEntryList;

            return foundEntry;
        }

        /// <summary>
        /// Returns receipts in the time window for Legal; only when Legal is exactly String.Empty
        /// (not null) is a second query with a null key run, and its results are placed ahead of
        /// the empty-key results.
        /// </summary>
        public List<ReceiptEntry> GetReceiptEntryList(DateTime FromDate, DateTime ToDate, string Legal)
        {
            List<ReceiptEntry> rl = _GetReceiptEntryList(FromDate, ToDate, Legal);
            if (Legal == String.Empty)
            {
                List<ReceiptEntry> rln = _GetReceiptEntryList(FromDate, ToDate, null);

                rln.AddRange(rl);
                rl = rln;
            }
            return rl;
        }
        /// <summary>
        /// Collects every receipt whose Legal equals the given key and whose TransactionTime lies
        /// between FromDate and ToDate inclusive; returns an empty list, never null, when nothing
        /// matches.
        /// </summary>
        private List<ReceiptEntry> _GetReceiptEntryList(DateTime FromDate, DateTime ToDate, string Legal = "")
        {
            List<ReceiptEntry> returnEntryList = new List<ReceiptEntry>();

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                var receiptDef = _definition.Tables["Receipt"];

                using (Table receiptTable = new Table(session, dbid, receiptDef.Name, OpenTableGrbit.None))
                {
                    JET_TABLEID legalJetTabledId;
                    Api.JetDupCursor(session, receiptTable, out legalJetTabledId, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, legalJetTabledId, receiptDef.Indexes["Legal"].Name);
                    JET_TABLEID transactionTimeJetTabledId;
                    Api.JetDupCursor(session, receiptTable, out transactionTimeJetTabledId, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, transactionTimeJetTabledId, receiptDef.Indexes["TransactionTime"].Name);
                    Api.MakeKey(session, legalJetTabledId, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);

                    if (Api.TrySeek(session, legalJetTabledId, SeekGrbit.SeekEQ))
                    {
                        Api.MakeKey(session, legalJetTabledId, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, legalJetTabledId, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive);

                        // SeekGE positions on the first entry at or after FromDate; if every entry
                        // is earlier, the seek fails and the list stays empty.
                        Api.MakeKey(session, transactionTimeJetTabledId, FromDate, MakeKeyGrbit.NewKey);
                        if (Api.TrySeek(session, transactionTimeJetTabledId, SeekGrbit.SeekGE))
                        {
                            Api.MakeKey(session, transactionTimeJetTabledId, ToDate, MakeKeyGrbit.NewKey);
                            // Setting ToDate as the inclusive upper bound fails when the current
                            // entry is already past ToDate, for example when FromDate is later
                            // than ToDate or no time falls between them, in which case no
                            // intersection is made.
                            if (Api.TrySetIndexRange(session, transactionTimeJetTabledId, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive))
                            {
                                // The bookmarks come from records present in both the Legal range
                                // and the time range, so each row is loaded once per match in
                                // bookmark order.
                                var bookmarks = Api.IntersectIndexes(session, new JET_TABLEID[] { legalJetTabledId, transactionTimeJetTabledId });

                                foreach (var bookmark in bookmarks)
                                {
                                    Api.JetGotoBookmark(session, receiptTable, bookmark, bookmark.Length);
                                    var returnEntry = LoadRecetiptData(receiptDef, session, receiptTable);

                                    returnEntryList.Add(returnEntry);
                                }
                            }
                        }
                    }
                    Api.JetCloseTable(session, legalJetTabledId);
                    Api.JetCloseTable(session, transactionTimeJetTabledId);
                }
            }
            return returnEntryList;
        }

        /// <summary>
        /// Loads every article row whose ReceiptId equals the receipt's DatastoreId, so the receipt
        /// must already carry the Id set by LoadRecetiptData; an unmatched id gives an empty list.
        /// </summary>
        public List<ReceiptArticleEntry> GetArticleEntryList(ReceiptEntry ReceiptEntry)
        {
            List<ReceiptArticleEntry> foundEntryList = new List<ReceiptArticleEntry>();
            var articleDef = _definition.Tables["Article"];
            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
                using (Table table = new Table(session, dbid, articleDef.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, articleDef.Indexes["ReceiptId"].Name);
                    // The key is the receipt's DatastoreId cast through DataEntry, the same value
                    // LoadRecetiptData copied from the receipt's Id column.
                    Api.MakeKey(session, table, ((DataEntry)ReceiptEntry).DatastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        Api.MakeKey(session, table, ((DataEntry)ReceiptEntry).DatastoreId, MakeKeyGrbit.NewKey);
                        // The inclusive upper limit on the same key makes TryMoveNext stop after
                        // the last article of this receipt instead of walking into the next
                        // receipt's rows.
                        if (Api.TrySetIndexRange(session, table, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive))
                        {
                            // A do-while is used because the successful seek already sits on the
                            // first matching row, which must be read before moving.
                            do
                            {
                                var columnDictionary = Api.GetColumnDictionary(session, table);
                                JET_COLUMNID idColumn = columnDictionary[articleDef.Columns["Id"].Name];
                                JET_COLUMNID dataColumn = columnDictionary[articleDef.Columns["Data"].Name];

                                int id = Api.RetrieveColumnAsInt32(session, table, idColumn).Value;

                                MemoryStream entryDataStream = new MemoryStream(Api.RetrieveColumn(session, table, dataColumn));
                                ReceiptArticleEntry foundEntry = (ReceiptArticleEntry)new BinaryFormatter().Deserialize(entryDataStream);
                                entryDataStream.Close();

                                ((DataEntry)foundEntry).DatastoreId = id;
                                // Each article gets a back-reference to the receipt passed in, not
                                // a fresh copy from the database.
                                foundEntry.ReceiptEntry = ReceiptEntry;
                                foundEntryList.Add(foundEntry);
                            } while (Api.TryMoveNext(session, table));
                        }
                    }
                }
            }
            return foundEntryList;
        }


        /// <summary>
        /// Returns article lines in the time window for Legal; as with receipts, an exactly empty
        /// Legal also pulls the null-key results, which are placed first in the combined list.
        /// </summary>
        public List<ReceiptArticleEntry> GetArticleEntryList(DateTime FromDate, DateTime ToDate, string Legal)
        {
            List<ReceiptArticleEntry> returnEntryList = _GetArticleEntryList(FromDate, ToDate, Legal);

            if (Legal == String.Empty)
            {
                List<ReceiptArticleEntry> returnEntryListn = _GetArticleEntryList(FromDate, ToDate, null);
                returnEntryListn.AddRange(returnEntryList);
                returnEntryList = returnEntryListn;
            }
            return returnEntryList;
        }
    }
}
