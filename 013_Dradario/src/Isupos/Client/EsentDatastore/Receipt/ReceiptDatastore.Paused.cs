/*
 * Stores and reads back paused receipts in an ESE database through ManagedEsent. Each paused
 * receipt is a row in the PausedReceipt table holding an Id and a BinaryFormatter-serialized
 * ReceiptEntry, and its articles are rows in PausedArticle, found through a ReceiptId index. Every
 * public method opens its own Session, attaches and opens the database, and finds tables, indexes
 * and columns through _definition. Reading a receipt back depends on setting DatastoreId to the
 * paused row's Id before GetPausedArticleEntryList runs, because that id is the article lookup
 * key. The last helpers choose a number-counter table per document kind and build a public receipt
 * id string.
 */
using Dradario.Isupos.Client.Base;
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
    public partial class ReceiptDatastore: BaseDatastore, IReceiptDatastore
    {
        /// <summary>
        /// Returns the paused receipts for one Legal value whose PausedTime lies in
        /// FromDate..ToDate, both ends inclusive. The list comes back empty if either seek or the
        /// time range finds nothing. Articles are not read here; each entry gets them later through
        /// its LoadArticles handler.
        /// </summary>
        private List<ReceiptEntry> _GetPausedReceiptEntryList(DateTime FromDate, DateTime ToDate, string Legal)
        {
            List<ReceiptEntry> Result = new List<ReceiptEntry>();
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);

                TableDefinition def = _definition.Tables["PausedReceipt"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    JET_TABLEID legalTableId;
                    // Two duplicate cursors, one per index, let the Legal match and the time range
                    // be narrowed on their own and then intersected. The main cursor is kept free
                    // for reading the matching rows.
                    Api.JetDupCursor(session, table, out legalTableId, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, legalTableId, def.Indexes["Legal"].Name);

                    JET_TABLEID timeQueryTableId;
                    Api.JetDupCursor(session, table, out timeQueryTableId, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, timeQueryTableId, def.Indexes["PausedTime"].Name);

                    Api.MakeKey(session, legalTableId, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, legalTableId, SeekGrbit.SeekEQ))
                    {
                        // The seek used up the key built above, so the same key has to be built
                        // again to act as the inclusive upper limit. The result is a range that
                        // holds only rows with exactly this Legal value.
                        Api.MakeKey(session, legalTableId, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, legalTableId, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive);
                        
                        Api.MakeKey(session, timeQueryTableId, FromDate, MakeKeyGrbit.NewKey);
                        if (Api.TrySeek(session, timeQueryTableId, SeekGrbit.SeekGE))
                        {
                            // With the cursor already at the first row at or after FromDate, this
                            // key caps the range at ToDate, inclusive.
                            Api.MakeKey(session, timeQueryTableId, ToDate, MakeKeyGrbit.NewKey);
                            if (Api.TrySetIndexRange(session, timeQueryTableId, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive))
                            {
                                IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(session, table);
                                JET_COLUMNID idColumnId = columnDictionary[def.Columns["Id"].Name];
                                JET_COLUMNID dataColumnId = columnDictionary[def.Columns["Data"].Name];

                                // IntersectIndexes yields a bookmark for each row that lies in
                                // both index ranges. The bookmark moves the main cursor onto that
                                // row so its columns can be read.
                                foreach (var bookmark in Api.IntersectIndexes(session, new JET_TABLEID[] { legalTableId, timeQueryTableId }))
                                {
                                    Api.JetGotoBookmark(session, table, bookmark, bookmark.Length);
                                    ReceiptEntry entry = null;

                                    int id = Api.RetrieveColumnAsInt32(session, table, idColumnId).Value;
                                    MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataColumnId));
                                    entry = (ReceiptEntry)new BinaryFormatter().Deserialize(stream);
                                    stream.Close();
                                    // The row's Id is copied onto the entry because
                                    // GetPausedArticleEntryList uses DatastoreId as the key for
                                    // finding this receipt's articles.
                                    entry.DatastoreId = id;
                                    Result.Add(entry);

                                    entry.LoadArticles += new ReceiptEntry.LoadArticlesHandler(GetPausedArticleEntryList);
                                }
                            }
                        }
                    }

                    // The duplicate cursors are bare JET_TABLEIDs and are not disposed with the
                    // Table wrapper, so they are closed here by hand.
                    Api.JetCloseTable(session, legalTableId);
                    Api.JetCloseTable(session, timeQueryTableId);
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns the PausedArticle rows whose ReceiptId equals ReceiptEntry.DatastoreId, so
        /// callers must set that field to the paused receipt's Id first. Each article gets a back
        /// reference to ReceiptEntry. The list is empty when no row matches.
        /// </summary>
        public List<ReceiptArticleEntry> GetPausedArticleEntryList(ReceiptEntry ReceiptEntry)
        {
            List<ReceiptArticleEntry> Result = new List<ReceiptArticleEntry>();
            TableDefinition def = _definition.Tables["PausedArticle"];
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);

                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, def.Indexes["ReceiptId"].Name);
                    Api.MakeKey(session, table, ReceiptEntry.DatastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        // The key is built again for the inclusive upper limit, which restricts
                        // the walk below to rows with this exact ReceiptId.
                        Api.MakeKey(session, table, ReceiptEntry.DatastoreId, MakeKeyGrbit.NewKey);
                        if (Api.TrySetIndexRange(session, table, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive))
                        {
                            // A do/while is used because the seek already sits on the first match;
                            // TryMoveNext returns false at the end of the range.
                            do
                            {
                                IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(session, table);
                                JET_COLUMNID idColumnId = columnDictionary[def.Columns["Id"].Name];
                                JET_COLUMNID dataColumnId = columnDictionary[def.Columns["Data"].Name];

                                int id = Api.RetrieveColumnAsInt32(session, table, idColumnId).Value;
                                MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataColumnId));
                                ReceiptArticleEntry entry = (ReceiptArticleEntry)new BinaryFormatter().Deserialize(stream);
                                stream.Close();
                                entry.DatastoreId = id;
                                entry.ReceiptEntry = ReceiptEntry;

                                Result.Add(entry);
                            }
                            while (Api.TryMoveNext(session, table));
                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Loads a paused receipt together with its articles, deletes the paused copy, and hands
        /// the receipt back as a working receipt with DatastoreId reset to 0.
        /// </summary>
        public ReceiptEntry ActivateReceiptEntry(int PausedReceiptId)
        {
            ReceiptEntry Result = null;
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);

                TableDefinition def = _definition.Tables["PausedReceipt"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, def.Indexes["Id"].Name);
                    Api.MakeKey(session, table, PausedReceiptId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(session, table);
                        JET_COLUMNID idColumnId = columnDictionary[def.Columns["Id"].Name];
                        JET_COLUMNID dataColumnId = columnDictionary[def.Columns["Data"].Name];

                        int id = Api.RetrieveColumnAsInt32(session, table, idColumnId).Value;
                        MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataColumnId));
                        Result = (ReceiptEntry)new BinaryFormatter().Deserialize(stream);
                        stream.Close();
                        Result.GetCurrentUserEntry += new ReceiptEntry.GetCurrentUserEntryHandler(CurrentUser);
                    }
                }
            }
            // The paused Id must be in DatastoreId while articles are loaded. The load must also
            // finish before the delete on the next line, or there would be no article rows left to
            // read.
            Result.DatastoreId = PausedReceiptId;
            Result.Articles = GetPausedArticleEntryList(Result);
            DeletePausedReceiptEntry(PausedReceiptId);
            Result.DatastoreId = 0;
            Result.Status = ReceiptEntryStatus.Working;
            Result.ReconnectAmmountChangedEventSubscribers();
            return Result;
        }

        /// <summary>
        /// Like ActivateReceiptEntry, but it leaves the paused rows in place. The copy it returns
        /// has status New and DatastoreId 0. An unknown Id gives null.
        /// </summary>
        public ReceiptEntry GetPausedReceiptEntry(int PausedReceiptId)
        {
            ReceiptEntry Result = null;
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);

                TableDefinition def = _definition.Tables["PausedReceipt"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, def.Indexes["Id"].Name);
                    Api.MakeKey(session, table, PausedReceiptId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(session, table);
                        JET_COLUMNID idColumnId = columnDictionary[def.Columns["Id"].Name];
                        JET_COLUMNID dataColumnId = columnDictionary[def.Columns["Data"].Name];

                        int id = Api.RetrieveColumnAsInt32(session, table, idColumnId).Value;
                        MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataColumnId));
                        Result = (ReceiptEntry)new BinaryFormatter().Deserialize(stream);
                        stream.Close();
                        Result.GetCurrentUserEntry += new ReceiptEntry.GetCurrentUserEntryHandler(CurrentUser);
                    }
                }
            }
            if (Result == null)
                return null;
            Result.DatastoreId = PausedReceiptId;
            Result.Articles = GetPausedArticleEntryList(Result);
            Result.DatastoreId = 0;
            Result.Status = ReceiptEntryStatus.New;
            Result.ReconnectAmmountChangedEventSubscribers();
            return Result;
        }

        /// <summary>
        /// Deletes the paused receipt row and its article rows inside one transaction on one
        /// session, so both commit together. If the Id is not found, nothing is committed and the
        /// articles are left as they are.
        /// </summary>
        public void DeletePausedReceiptEntry(int datastoreId)
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);

                TableDefinition def = _definition.Tables["PausedReceipt"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                using (Transaction transaction = new Transaction(session))
                {
                    Api.JetSetCurrentIndex(session, table, def.Indexes["Id"].Name);
                    Api.MakeKey(session, table, datastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        Api.JetDelete(session, table);
                        // The caller's session and databaseId are passed on so that the article
                        // deletes join this open transaction instead of running on a session of
                        // their own.
                        DeletePausedArticleEntries(session, databaseId, datastoreId);
                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every PausedArticle row for one receipt Id. It has no transaction of its own and
        /// depends on the caller's session.
        /// </summary>
        protected void DeletePausedArticleEntries(Session session, JET_DBID databaseId, int receiptDatastoreId)
        {
            TableDefinition def = _definition.Tables["PausedArticle"];
            using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
            {
                Api.JetSetCurrentIndex(session, table, def.Indexes["ReceiptId"].Name);
                Api.MakeKey(session, table, receiptDatastoreId, MakeKeyGrbit.NewKey);
                if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                {
                    Api.MakeKey(session, table, receiptDatastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySetIndexRange(session, table, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive))
                    {
                        do
                        {
                            // After JetDelete the cursor still points at the deleted position.
                            // TryMoveNext then steps to the next row inside the ReceiptId range
                            // and returns false once the range ends.
                            Api.JetDelete(session, table);
                        }
                        while (Api.TryMoveNext(session, table));
                    }
                }
            }
        }

        /// <summary>
        /// An empty Legal is passed on as null, so null and "" select the same counter. The next
        /// two methods do the same with their own tables.
        /// </summary>
        protected int GetNextReceiptNumber(Session session, JET_DBID databaseId, string Legal)
        {
            var def = _definition.Tables["NextReceiptNumber"];
            if (String.IsNullOrEmpty(Legal))
                return GetNextNumber(session, databaseId, null, def);
            return GetNextNumber(session, databaseId, Legal, def);
        }
        protected int GetNextInvoiceNumber(Session session, JET_DBID databaseId, string Legal)
        {
            var def = _definition.Tables["NextInvoiceNumber"];
            if (string.IsNullOrEmpty(Legal))
                return GetNextNumber(session, databaseId, null, def);
            return GetNextNumber(session, databaseId, Legal, def);
        }
        protected int GetNextProformaNumber(Session session, JET_DBID databaseId, string Legal)
        {
            var def = _definition.Tables["NextProformaNumber"];
            if (string.IsNullOrEmpty(Legal))
                return GetNextNumber(session, databaseId, null, def);
            return GetNextNumber(session, databaseId, Legal, def);
        }

        /// <summary>
        /// Builds the public id by joining four parts: orgNo with dashes removed and left-padded to
        /// 10 digits, the license number as at least 4 digits, the receipt number as at least 8
        /// digits, and a suffix from GenerateRandomPublicIdSuffix. For example, org "123456-7890",
        /// license 12 and receipt 345 give "1234567890", "0012" and "00000345", with the suffix
        /// added at the end.
        /// </summary>
        private string NewPublicId(int receiptNumber, string receiptOrgNo)
        {
            string orgNo;

            // A blank receiptOrgNo falls back to the cashier license's org number, and then to ""
            // when there is no license. An empty orgNo still pads out to ten zeros.
            if (!string.IsNullOrWhiteSpace(receiptOrgNo))
                orgNo = receiptOrgNo;
            else
                orgNo = Cashier.LIC?.OrgNum ?? "";

            orgNo = orgNo.Replace("-", "").PadLeft(10, '0');
            // If Cashier.LIC is null, licenseNum is null and adds nothing to the interpolated
            // string.
            string licenseNum = Cashier.LIC?.LicenseNum.ToString("D4");

            string receiptNum = receiptNumber.ToString("D8");
            int suffix = Cashier.GenerateRandomPublicIdSuffix(1000, 9999);
            return $"{orgNo}{licenseNum}{receiptNum}{suffix}";
        }
    }
}
