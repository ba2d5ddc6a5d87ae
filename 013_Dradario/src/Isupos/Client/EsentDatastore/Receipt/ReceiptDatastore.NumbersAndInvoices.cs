/*
 * Issues running numbers for each legal entity, and stores and finds invoices with their article
 * lines, in an ESENT database as one part of ReceiptDatastore. Counter tables keep one row per
 * legal entity, which is found through a Legal index. GetNextNumber reads and advances that row,
 * while PeekNextNumber only reads it. StoreInvoice inserts the invoice row with a newly drawn
 * invoice number, then writes its articles through StoreInvoiceArticles, all inside one
 * transaction. A lookup by number and legal entity intersects two index ranges to find matching
 * invoice rows.
 */
namespace Dradario.Isupos.Client.EsentDatastore.Receipt {
    #region Using directives

    using System;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.IO;
    using System.Text;
    using System.Security;

    using Microsoft.Isam.Esent.Interop;
    using log4net;
    using Dradario.Isupos.Client.Base.Data.Receipt;
    using Dradario.Isupos.Client.Base.Data.Common;

    #endregion

    /// <summary>
    /// Handles all ESENT related tasks 
    /// </summary>
    public partial class ReceiptDatastore : BaseDatastore, IDatastore<ReceiptEntry>, IReceiptDatastore {

        /// <summary>
        /// Returns the counter stored for the legal entity in the given counter table and advances
        /// it by one, creating the row when none exists. With a stored NextId of 5, the caller gets
        /// 5 and the row now holds 6. With no row, the caller gets 1 and a new row holding 2 is
        /// inserted. No transaction is opened here, so the read and the write only form one unit if
        /// the caller's session already has one open.
        /// </summary>
        private int GetNextNumber(Session session, JET_DBID databaseId, string Legal, TableDefinition tableDef) {
            int nextNumber = 0;
            using (var table = new Table(session, databaseId, tableDef.Name, OpenTableGrbit.None)) {
                var columnDictionary = Api.GetColumnDictionary(session, table);
                // Column ids are looked up by the names held in the table definition, so every
                // counter table passed in must define NextId and Legal columns and a Legal index.
                var nextIdColumnId = columnDictionary[tableDef.Columns["NextId"].Name];
                var legalColumnId = columnDictionary[tableDef.Columns["Legal"].Name];

                Api.JetSetCurrentIndex(session, table, tableDef.Indexes["Legal"].Name);
                // A null or empty Legal is keyed as null, so both values reach the same counter
                // row.
                Api.MakeKey(session, table, String.IsNullOrEmpty(Legal) ? null : Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                var success = Api.TrySeek(session, table, SeekGrbit.SeekEQ);


                if (success) {
                    // The cursor is on the matching row, so this reads its current NextId. If that
                    // column is unset, .Value throws and no update takes place.
                    nextNumber = Api.RetrieveColumnAsInt32(session, table, nextIdColumnId, RetrieveColumnGrbit.None).Value;
                    // Replace rewrites the row the seek landed on. The value just read is
                    // returned, and the stored value becomes the one the next call will hand out.
                    using (var update = new Update(session, table, JET_prep.Replace)) {
                        Api.SetColumn(session, table, nextIdColumnId, nextNumber +1);
                        update.Save();
                    }

                } else {
                    // The first number for a new legal entity is 1. The row is created already
                    // holding 2, so the following call continues from there.
                    nextNumber = 1;
                    using (var update = new Update(session, table, JET_prep.Insert)) {
                        Api.SetColumn(session, table, nextIdColumnId, nextNumber +1 );
                        // A null or empty legal entity gets a counter row with the Legal column
                        // left unset; the seek above uses the unset value for both, so later calls
                        // with a null or empty string find this row.
                        if (!String.IsNullOrEmpty(Legal)) {
                            Api.SetColumn(session, table, legalColumnId, Legal, Encoding.Unicode);
                        }
                        update.Save();
                    }
                }
            }

            return nextNumber;
        }

        /// <summary>
        /// Read-only version of GetNextNumber: it seeks the same row in the same way but writes
        /// nothing. It returns the number that a call to GetNextNumber made now would hand out.
        /// </summary>
        private int PeekNextNumber(Session session, JET_DBID databaseId, string Legal, TableDefinition tableDef) {
            int nextNumber = 0;
            using (var table = new Table(session, databaseId, tableDef.Name, OpenTableGrbit.None)) {
                var columnDictionary = Api.GetColumnDictionary(session, table);
                var nextIdColumnId = columnDictionary[tableDef.Columns["NextId"].Name];
                var legalColumnId = columnDictionary[tableDef.Columns["Legal"].Name];

                Api.JetSetCurrentIndex(session, table, tableDef.Indexes["Legal"].Name);
                // The key is built exactly as in GetNextNumber, so a null or empty Legal looks at
                // the same row that GetNextNumber would advance.
                Api.MakeKey(session, table, String.IsNullOrEmpty(Legal) ? null : Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                var success = Api.TrySeek(session, table, SeekGrbit.SeekEQ);


                if (success) {
                    nextNumber = Api.RetrieveColumnAsInt32(session, table, nextIdColumnId, RetrieveColumnGrbit.None).Value;

                } else {
                    // A missing row gives 1, the same value GetNextNumber would return when it
                    // creates that row.
                    nextNumber = 1;
                }
            }

            return nextNumber;
        }

        /// <summary>
        /// Get the next proforma number for this sale
        /// </summary>
        /// <returns></returns>
        public int GetNextProformaNumber(string Legal) {
            // Opens its own session and database handle and hands them to the session-taking
            // overload. The session is disposed on return, along with anything it holds open.
            int nextNumber = 0;

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);

                nextNumber = GetNextProformaNumber(session, databaseId, Legal);
            }

            return nextNumber;
        }

        /// <summary>
        /// Peek the next invoice number for this sale
        /// </summary>
        /// <returns></returns>
        public int PeekNextInvoiceNumber(string Legal) {
            // Reports the next invoice number without using it up, by reading the
            // NextInvoiceNumber counter table through PeekNextNumber. Another caller may draw that
            // number before this caller does.
            int nextNumber = 0;

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition tableDef = _definition.Tables["NextInvoiceNumber"];
                nextNumber = PeekNextNumber(session, databaseId, Legal, tableDef);
            }

            return nextNumber;
        }

        /// <summary>
        /// Peek the next receipt number for this sale
        /// </summary>
        /// <returns></returns>
        public int PeekNextReceiptNumber(string Legal)
        {
            // Same as PeekNextInvoiceNumber, but reads the NextReceiptNumber counter table.
            int nextNumber = 0;

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition tableDef = _definition.Tables["NextReceiptNumber"];
                nextNumber = PeekNextNumber(session, databaseId, Legal, tableDef);
            }

            return nextNumber;
        }

        /// <summary>
        /// Store Receipt articles id datastore
        /// </summary>
        /// <param name="ReceiptEntry">Entry to store</param>
        protected void StoreArticles(Session session, JET_DBID databaseId, ReceiptEntry ReceiptEntry) {

            // Writes one Article row per entry in ReceiptEntry.Articles. An empty list writes
            // nothing. The receipt's DatastoreId must already be set, because it becomes each
            // row's ReceiptId. No transaction is opened here, so the rows join whatever the
            // session has open.
            var tableDef = _definition.Tables[TableTypeEnum.Article.ToString()];
            using (var table = new Table(session, databaseId, tableDef.Name, OpenTableGrbit.None)) {
                var columnDictionary = Api.GetColumnDictionary(session, table);

                // Get the column id for the element that has to be updated.
                var idColumnId = columnDictionary[tableDef.Columns["Id"].Name];
                var receiptIdColumnId = columnDictionary[tableDef.Columns["ReceiptId"].Name];
                var dataColumnId = columnDictionary[tableDef.Columns["Data"].Name];
                var transactionTimeColumnId = columnDictionary[tableDef.Columns["TransactionTime"].Name];

                foreach (var articleEntry in ReceiptEntry.Articles) {
                    using (var update = new Update(session, table, JET_prep.Insert)) {

                        // Retrieve auto-increment Id
                        int? id = Api.RetrieveColumnAsInt32(session, table, idColumnId, RetrieveColumnGrbit.RetrieveCopy);
                        // While an insert is prepared, ESENT has already assigned the
                        // auto-increment value in the copy buffer, so RetrieveCopy reads it before
                        // Save. The article object is given its row id this way.
                        articleEntry.DatastoreId = id.Value;

                        // update record
                        Api.SetColumn(session, table, receiptIdColumnId, ReceiptEntry.DatastoreId);
                        // TransactionCompletedTime must have a value; a null throws before the row
                        // is saved.
                        Api.SetColumn(session, table, transactionTimeColumnId, ReceiptEntry.TransactionCompletedTime.Value);
                        BinaryFormatter serializer = new BinaryFormatter();

                        using (MemoryStream stream = new MemoryStream()) {
                            // The whole article object is stored as one binary blob in the Data
                            // column. Only the receipt id and time are kept as separate columns.
                            serializer.Serialize(stream, articleEntry);
                            Api.SetColumn(session, table, dataColumnId, stream.ToArray());
                        }

                        update.Save();
                    }
                }


            }
        }

        /// <summary>
        /// Store Receipt paused articles in datastore
        /// </summary>
        /// <param name="ReceiptEntry">Entry to store</param>
        protected void StorePausedArticles(Session session, JET_DBID databaseId, ReceiptEntry ReceiptEntry) {

            // Like StoreArticles, but it writes to the PausedArticle table and stores no
            // transaction time.
            var tableDef = _definition.Tables[TableTypeEnum.PausedArticle.ToString()];
            using (var table = new Table(session, databaseId, tableDef.Name, OpenTableGrbit.None)) {
                var columnDictionary = Api.GetColumnDictionary(session, table);

                // Get the column id for the element that has to be updated.
                var idColumnId = columnDictionary[tableDef.Columns["Id"].Name];
                var receiptIdColumnId = columnDictionary[tableDef.Columns["ReceiptId"].Name];
                var dataColumnId = columnDictionary[tableDef.Columns["Data"].Name];

                foreach (var articleEntry in ReceiptEntry.Articles) {
                    using (var update = new Update(session, table, JET_prep.Insert)) {

                        // Retrieve auto-increment Id
                        int? id = Api.RetrieveColumnAsInt32(session, table, idColumnId, RetrieveColumnGrbit.RetrieveCopy);
                        articleEntry.DatastoreId = id.Value;

                        // update record
                        Api.SetColumn(session, table, receiptIdColumnId, ReceiptEntry.DatastoreId);
                        BinaryFormatter serializer = new BinaryFormatter();

                        using (MemoryStream stream = new MemoryStream()) {
                            serializer.Serialize(stream, articleEntry);
                            Api.SetColumn(session, table, dataColumnId, stream.ToArray());
                        }

                        update.Save();
                    }
                }


            }
        }

        /// <summary>
        /// Store Invoice in datastore
        /// </summary>
        /// <param name="InvoiceEntry">Entry to store</param>
        public void StoreInvoice(ReceiptEntry InvoiceEntry) {

            // Inserts the invoice and its articles in one ESENT transaction. If any step throws
            // before Commit, disposing the Transaction rolls back the invoice row, its articles,
            // and the counter update made on the same session.
            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);

                var tableDef = _definition.Tables[TableTypeEnum.Invoice.ToString()];
                using (var table = new Table(session, databaseId, tableDef.Name, OpenTableGrbit.None)) {
                    var columnDictionary = Api.GetColumnDictionary(session, table);

                    // Get the column id for the element that has to be updated.
                    var idColumnId = columnDictionary[tableDef.Columns["Id"].Name];
                    // This variable holds the InvoiceNumber column id, despite its name.
                    var receiptNumberColumnId = columnDictionary[tableDef.Columns["InvoiceNumber"].Name];
                    var transactionTimeColumnId = columnDictionary[tableDef.Columns["TransactionTime"].Name];
                    var dataColumnId = columnDictionary[tableDef.Columns["Data"].Name];
                    var legalColumnId = columnDictionary[tableDef.Columns["Legal"].Name];

                    using (var transaction = new Transaction(session))
                    {
                        using (var update = new Update(session, table, JET_prep.Insert))
                        {

                            // update record
                            // Retrieve auto-increment Id
                            int? id = Api.RetrieveColumnAsInt32(session, table, idColumnId, RetrieveColumnGrbit.RetrieveCopy);
                            // The auto-increment id is taken from the prepared insert, so it is
                            // known before Save. StoreInvoiceArticles later writes it to each
                            // article as InvoiceId.
                            InvoiceEntry.DatastoreId = id.Value;
                            // The invoice number is drawn on this same session inside the open
                            // transaction. A rollback therefore also undoes the counter increment.
                            // The number is written into ReceiptNumber, and a copy of it goes to
                            // the InvoiceNumber column.
                            InvoiceEntry.ReceiptNumber = GetNextInvoiceNumber(session, databaseId, InvoiceEntry.Legal);
                            // Status and number are set before serialization, so the stored blob
                            // already carries them.
                            InvoiceEntry.Status = ReceiptEntryStatus.TransactionComplete;
                            Api.SetColumn(session, table, receiptNumberColumnId, InvoiceEntry.ReceiptNumber);
                            Api.SetColumn(session, table, transactionTimeColumnId, InvoiceEntry.TransactionCompletedTime.Value);
                            // Legal is written as given, including null or empty, which the lookup
                            // by legal entity depends on.
                            Api.SetColumn(session, table, legalColumnId, InvoiceEntry.Legal, Encoding.Unicode);
                            BinaryFormatter serializer = new BinaryFormatter();

                            using (MemoryStream stream = new MemoryStream())
                            {
                                serializer.Serialize(stream, InvoiceEntry);
                                Api.SetColumn(session, table, dataColumnId, stream.ToArray());
                            }

                            // The invoice row must be saved before the articles are written,
                            // because they refer to InvoiceEntry.DatastoreId.
                            update.Save();
                        }

                        // Store Articles.
                        StoreInvoiceArticles(session, databaseId, InvoiceEntry);

                    // Commit makes the invoice row, its articles and the new counter value visible
                    // together.
                    transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }

        /// <summary>
        /// Store Invoice articles in datastore
        /// </summary>
        /// <param name="ReceiptEntry">Entry to store</param>
        protected void StoreInvoiceArticles(Session session, JET_DBID databaseId, ReceiptEntry ReceiptEntry) {

            // Writes one InvoiceArticle row per article, linked through the InvoiceId column to
            // the invoice's DatastoreId. It runs inside StoreInvoice's transaction through the
            // shared session.
            var tableDef = _definition.Tables[TableTypeEnum.InvoiceArticle.ToString()];
            using (var table = new Table(session, databaseId, tableDef.Name, OpenTableGrbit.None)) {
                var columnDictionary = Api.GetColumnDictionary(session, table);

                // Get the column id for the element that has to be updated.
                var idColumnId = columnDictionary[tableDef.Columns["Id"].Name];
                var receiptIdColumnId = columnDictionary[tableDef.Columns["InvoiceId"].Name];
                var dataColumnId = columnDictionary[tableDef.Columns["Data"].Name];
                var transactionTimeColumnId = columnDictionary[tableDef.Columns["TransactionTime"].Name];

                foreach (var articleEntry in ReceiptEntry.Articles) {
                    using (var update = new Update(session, table, JET_prep.Insert)) {

                        // Retrieve auto-increment Id
                        int? id = Api.RetrieveColumnAsInt32(session, table, idColumnId, RetrieveColumnGrbit.RetrieveCopy);
                        articleEntry.DatastoreId = id.Value;

                        // update record
                        Api.SetColumn(session, table, receiptIdColumnId, ReceiptEntry.DatastoreId);
                        Api.SetColumn(session, table, transactionTimeColumnId, ReceiptEntry.TransactionCompletedTime.Value);
                        BinaryFormatter serializer = new BinaryFormatter();

                        using (MemoryStream stream = new MemoryStream()) {
                            serializer.Serialize(stream, articleEntry);
                            Api.SetColumn(session, table, dataColumnId, stream.ToArray());
                        }

                        update.Save();
                    }
                }


            }
        }

        /// <summary>
        /// Get the invoice Entry with the specified id
        /// </summary>
        /// <param name="datastoreId"></param>
        /// <returns>The ReceiptEntry</returns>
        public ReceiptEntry GetInvoiceEntry(int datastoreId) {
            // Lookup by row id, handed to _getInvoiceById.
            return _getInvoiceById(datastoreId);
        }


        /// <summary>
        /// Get the invoice Entry by number and legal
        /// </summary>
        /// <param name="ReceiptNumber"></param>
        /// <param name="Legal">The legal for the receipt to query</param>
        /// <returns>The ReceiptEntry</returns>
        public ReceiptEntry GetInvoiceEntry(int ReceiptNumber, string Legal) {
            // First check if an invoice with that number and legal exists
            ReceiptEntry receiptEntry = _getInvoiceEntry(ReceiptNumber, Legal);

            // Else, check if an invoice with that number EXISTS (but pass no Legal).
            if (String.IsNullOrEmpty(Legal) && receiptEntry == null) {
                // The retry only happens when Legal is null or empty. An empty string is first
                // searched as given, then searched again as null. With a named legal entity, a
                // miss returns null straight away.
                receiptEntry = _getInvoiceEntry(ReceiptNumber, null);
            }

            return receiptEntry;
        }

        /// <summary>
        /// Get the invoice Entry by number
        /// </summary>
        /// <param name="ReceiptNumber"></param>
        /// <returns>The ReceiptEntry</returns>
        private ReceiptEntry _getInvoiceEntry(int ReceiptNumber, string Legal) {
            // Returns the invoice row whose Legal and InvoiceNumber both match, or null. If
            // several rows match, each is loaded in turn and the last one is returned.
            ReceiptEntry receiptEntry = null;

            using (var session = new Session(Instance)) {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);

                var tableDef = _definition.Tables[TableTypeEnum.Invoice.ToString()];
                using (var table = new Table(session, databaseId, tableDef.Name, OpenTableGrbit.None)) {

                    // Use moving index range
                    // https://stackoverflow.com/questions/3174455/how-to-searching-between-several-index-in-a-esent-database
                    JET_TABLEID tableid1;
                    // Two extra cursors on the same table are needed, because each cursor can only
                    // follow one index at a time. The main cursor is kept free for moving to the
                    // matched rows.
                    Api.JetDupCursor(session, table, out tableid1, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, tableid1, tableDef.Indexes["Legal"].Name);

                    JET_TABLEID tableid2;
                    Api.JetDupCursor(session, table, out tableid2, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, tableid2, tableDef.Indexes["InvoiceNumber"].Name);

                    // Unlike the counter methods, Legal is keyed exactly as passed, so null and
                    // empty string are searched separately.
                    Api.MakeKey(session, tableid1, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    var success1 = Api.TrySeek(session, tableid1, SeekGrbit.SeekEQ);

                    if (success1) {
                        // The range limit needs its own key, so the same key is built again. With
                        // RangeUpperLimit and RangeInclusive, the cursor can then only move over
                        // rows whose Legal equals it.
                        Api.MakeKey(session, tableid1, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, tableid1, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive);

                        // The same seek and range steps on the number index restrict the second
                        // cursor to rows with this invoice number.
                        Api.MakeKey(session, tableid2, ReceiptNumber, MakeKeyGrbit.NewKey);
                        var success2 = Api.TrySeek(session, tableid2, SeekGrbit.SeekEQ);

                        if (success2) {
                            Api.MakeKey(session, tableid2, ReceiptNumber, MakeKeyGrbit.NewKey);
                            Api.JetSetIndexRange(session, tableid2, SetIndexRangeGrbit.RangeUpperLimit | SetIndexRangeGrbit.RangeInclusive);

                            // IntersectIndexes returns bookmarks of the rows that lie in both
                            // ranges, meaning rows matching both the legal entity and the number.
                            var intersection = Api.IntersectIndexes(session, new[] { tableid1, tableid2 });
                            foreach (var bookmark in intersection) {
                                // The main cursor is moved onto each matched row so that
                                // LoadInvoiceData reads from it.
                                Api.JetGotoBookmark(session, table, bookmark, bookmark.Length);
                                receiptEntry = LoadInvoiceData(tableDef, session, table);
                            }
                        }
                    }

                    // The duplicated cursors are closed here on the normal path, before the main
                    // table and the session are disposed.
                    Api.JetCloseTable(session, tableid1);
                    Api.JetCloseTable(session, tableid2);
                }
            }

            return receiptEntry;
        }

    }
}
