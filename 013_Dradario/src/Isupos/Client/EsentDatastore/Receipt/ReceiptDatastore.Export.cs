/*
 * Reads the receipt, invoice and parked-receipt tables of an ESENT database and turns each row
 * into an exported entry, and inserts one next-invoice-number row. Each export method opens its
 * own session, attaches and opens the database, and opens one table by its physical name from
 * _definition. It then maps logical column names to column ids and walks every record in index
 * order. Most tables keep the entry in a Data blob that BinaryFormatter restores, after which the
 * row's Id is stamped on as DatastoreId. The exports are lazy iterators, so nothing touches the
 * database until enumeration starts, and the session stays open until the enumeration ends or its
 * enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.Receipt;

using log4net;

using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore.Receipt
{
    public partial class ReceiptDatastore : BaseDatastore, IReceiptDatastore
    {
        /// <summary>
        /// Yields one entry per row of the NextReceiptNumber table. There is no try/catch here, so
        /// a null Id or NextId ends the whole enumeration with an exception instead of skipping the
        /// row.
        /// </summary>
        public IEnumerable<NextReportNumberEntry> ExportNextReceiptNumbers()
        {
            // Because this is an iterator, the session and table are disposed only when the caller
            // finishes or disposes the enumeration; abandoning it half-read keeps them open until
            // then.
            using (Session s = new Session(Instance))
            {
                JET_DBID dbid;
                Api.JetAttachDatabase(s, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(s, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                // Tables and Columns take logical names and give back definitions whose Name is
                // the physical name in the database. The column dictionary indexer throws
                // KeyNotFoundException if that physical name is not in the table.
                TableDefinition t = _definition.Tables["NextReceiptNumber"];

                using (Table table = new Table(s, dbid, t.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(s, table);
                    JET_COLUMNID idId = columnDictionary[t.Columns["Id"].Name];
                    JET_COLUMNID nextnumId = columnDictionary[t.Columns["NextId"].Name];
                    JET_COLUMNID legalId = columnDictionary[t.Columns["Legal"].Name];
                    
                    // Positioning before the first record and then calling TryMoveNext visits each
                    // record exactly once in the current index order; on an empty table the first
                    // TryMoveNext returns false and nothing is yielded.
                    Api.MoveBeforeFirst(s, table);
                    while (Api.TryMoveNext(s, table))
                    {
                        // RetrieveColumnAsInt32 returns a nullable int, so .Value throws
                        // InvalidOperationException when the column is null.
                        int id = Api.RetrieveColumnAsInt32(s, table, idId).Value;
                        int next = Api.RetrieveColumnAsInt32(s, table, nextnumId).Value;
                        // Legal may be null when the column holds no value; it is passed through
                        // unchanged.
                        string l = Api.RetrieveColumnAsString(s, table, legalId);

                        // For a row with Id 3, NextId 1042 and Legal null, this yields DatastoreId
                        // 3, NextNumber 1042, Legal null.
                        yield return new NextReportNumberEntry { DatastoreId = id, Legal = l, NextNumber = next };
                    }
                }
            }
        }

        /// <summary>
        /// Yields the deserialized ReceiptEntry of each row in the Receipt table, skipping and
        /// logging any row that cannot be read.
        /// </summary>
        public IEnumerable<ReceiptEntry> ExportReceipts()
        {
            using (Session s = new Session(Instance))
            {
                JET_DBID dbid;
                Api.JetAttachDatabase(s, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(s, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition t = _definition.Tables["Receipt"];

                using (Table table = new Table(s, dbid, t.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(s, table);
                    JET_COLUMNID idId = columnDictionary[t.Columns["Id"].Name];
                    JET_COLUMNID dataId = columnDictionary[t.Columns["Data"].Name];

                    Api.MoveBeforeFirst(s, table);
                    while (Api.TryMoveNext(s, table))
                    {
                        // C# does not allow yield return inside a try block that has a catch
                        // clause, so the entry is built inside the try and yielded after it.
                        ReceiptEntry entry = null;
                        try
                        {
                            int id = Api.RetrieveColumnAsInt32(s, table, idId).Value;

                            // RetrieveColumn returns null for a null Data column, and the
                            // MemoryStream constructor then throws ArgumentNullException, which
                            // the catch turns into a skipped row.
                            using (var memoryStream = new MemoryStream(Api.RetrieveColumn(s, table, dataId)))
                            {
                                BinaryFormatter deserializer = new BinaryFormatter();
                                // The cast throws InvalidCastException if the blob holds a
                                // different type; that row is logged and skipped like any other
                                // failure.
                                entry = (ReceiptEntry)deserializer.Deserialize(memoryStream);

                                // The Id column overrides whatever DatastoreId was serialized in
                                // the blob, so the id always reflects the row the entry was read
                                // from.
                                entry.DatastoreId = id;
                            }
                        }
                        catch (Exception x) { log.Error(x); continue; }

                        // Failed rows reach continue before this line, so callers never receive a
                        // null entry.
                        yield return entry;
                    }
                }
            }
        }

        /// <summary>
        /// Yields each row of the Article table as its deserialized ReceiptArticleEntry, wrapped
        /// together with the row's ReceiptId and TransactionTime.
        /// </summary>
        public IEnumerable<ArticleExportEntry<ReceiptArticleEntry>> ExportReceiptArticles()
        {
            using (Session s = new Session(Instance))
            {
                JET_DBID dbid;
                Api.JetAttachDatabase(s, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(s, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition t = _definition.Tables["Article"];

                using (Table table = new Table(s, dbid, t.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(s, table);
                    JET_COLUMNID idId = columnDictionary[t.Columns["Id"].Name];
                    JET_COLUMNID recId = columnDictionary[t.Columns["ReceiptId"].Name];
                    JET_COLUMNID transId = columnDictionary[t.Columns["TransactionTime"].Name];
                    JET_COLUMNID dataId = columnDictionary[t.Columns["Data"].Name];

                    Api.MoveBeforeFirst(s, table);
                    while (Api.TryMoveNext(s, table))
                    {
                        ArticleExportEntry<ReceiptArticleEntry> exportEntry = null;
                        try
                        {
                            int id = Api.RetrieveColumnAsInt32(s, table, idId).Value;
                            int rec = Api.RetrieveColumnAsInt32(s, table, recId).Value;
                            // A null TransactionTime makes .Value throw; inside the try this only
                            // skips the row.
                            DateTime trans = Api.RetrieveColumnAsDateTime(s, table, transId).Value;

                            using (var memoryStream = new MemoryStream(Api.RetrieveColumn(s, table, dataId)))
                            {
                                BinaryFormatter deserializer = new BinaryFormatter();
                                var entry = (ReceiptArticleEntry)deserializer.Deserialize(memoryStream);

                                entry.DatastoreId = id;
                                // The article's own DatastoreId comes from the row Id, while
                                // ReceiptId links it to its parent receipt. For example, row Id 17
                                // with ReceiptId 5 gives Article.DatastoreId 17 and ReceiptId 5.
                                exportEntry = new ArticleExportEntry<ReceiptArticleEntry> { Article = entry, ReceiptId = rec, TransactionTime = trans };
                            }
                        }
                        catch (Exception x) { log.Error(x); continue; }

                        yield return exportEntry;
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as ExportReceipts, but reads the Invoice table; invoices deserialize
        /// to the same ReceiptEntry type.
        /// </summary>
        public IEnumerable<ReceiptEntry> ExportInvoices()
        {
            using (Session s = new Session(Instance))
            {
                JET_DBID dbid;
                Api.JetAttachDatabase(s, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(s, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition t = _definition.Tables["Invoice"];

                using (Table table = new Table(s, dbid, t.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(s, table);
                    JET_COLUMNID idId = columnDictionary[t.Columns["Id"].Name];
                    JET_COLUMNID dataId = columnDictionary[t.Columns["Data"].Name];

                    Api.MoveBeforeFirst(s, table);
                    while (Api.TryMoveNext(s, table))
                    {
                        ReceiptEntry entry = null;
                        try
                        {
                            int id = Api.RetrieveColumnAsInt32(s, table, idId).Value;

                            using (var memoryStream = new MemoryStream(Api.RetrieveColumn(s, table, dataId)))
                            {
                                BinaryFormatter deserializer = new BinaryFormatter();
                                entry = (ReceiptEntry)deserializer.Deserialize(memoryStream);

                                entry.DatastoreId = id;
                            }
                        }
                        catch (Exception x) { log.Error(x); continue; }

                        yield return entry;
                    }
                }
            }

        }

        /// <summary>
        /// Works the same way as ExportReceiptArticles, but reads the InvoiceArticle table, whose
        /// parent key column is InvoiceId.
        /// </summary>
        public IEnumerable<ArticleExportEntry<ReceiptArticleEntry>> ExportInvoiceArticles()
        {
            using (Session s = new Session(Instance))
            {
                JET_DBID dbid;
                Api.JetAttachDatabase(s, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(s, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition t = _definition.Tables["InvoiceArticle"];

                using (Table table = new Table(s, dbid, t.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(s, table);
                    JET_COLUMNID idId = columnDictionary[t.Columns["Id"].Name];
                    // The InvoiceId value is carried in the ReceiptId property of
                    // ArticleExportEntry, since that type has a single parent-id field.
                    JET_COLUMNID recId = columnDictionary[t.Columns["InvoiceId"].Name];
                    JET_COLUMNID transId = columnDictionary[t.Columns["TransactionTime"].Name];
                    JET_COLUMNID dataId = columnDictionary[t.Columns["Data"].Name];

                    Api.MoveBeforeFirst(s, table);
                    while (Api.TryMoveNext(s, table))
                    {
                        ArticleExportEntry<ReceiptArticleEntry> exportEntry = null;
                        try
                        {
                            int id = Api.RetrieveColumnAsInt32(s, table, idId).Value;
                            int rec = Api.RetrieveColumnAsInt32(s, table, recId).Value;
                            DateTime trans = Api.RetrieveColumnAsDateTime(s, table, transId).Value;

                            using (var memoryStream = new MemoryStream(Api.RetrieveColumn(s, table, dataId)))
                            {
                                BinaryFormatter deserializer = new BinaryFormatter();
                                var entry = (ReceiptArticleEntry)deserializer.Deserialize(memoryStream);

                                entry.DatastoreId = id;
                                exportEntry = new ArticleExportEntry<ReceiptArticleEntry> { Article = entry, ReceiptId = rec, TransactionTime = trans };
                            }
                        }
                        catch (Exception x) { log.Error(x); continue; }

                        yield return exportEntry;
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as ExportReceipts, but reads the PausedReceipt table.
        /// </summary>
        public IEnumerable<ReceiptEntry> ExportParkedReceipts()
        {
            using (Session s = new Session(Instance))
            {
                JET_DBID dbid;
                Api.JetAttachDatabase(s, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(s, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition t = _definition.Tables["PausedReceipt"];

                using (Table table = new Table(s, dbid, t.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(s, table);
                    JET_COLUMNID idId = columnDictionary[t.Columns["Id"].Name];
                    JET_COLUMNID dataId = columnDictionary[t.Columns["Data"].Name];

                    Api.MoveBeforeFirst(s, table);
                    while (Api.TryMoveNext(s, table))
                    {
                        ReceiptEntry entry = null;
                        try
                        {
                            int id = Api.RetrieveColumnAsInt32(s, table, idId).Value;

                            using (var memoryStream = new MemoryStream(Api.RetrieveColumn(s, table, dataId)))
                            {
                                BinaryFormatter deserializer = new BinaryFormatter();
                                entry = (ReceiptEntry)deserializer.Deserialize(memoryStream);

                                entry.DatastoreId = id;
                            }
                        }
                        catch (Exception x) { log.Error(x); continue; }

                        yield return entry;
                    }
                }
            }
        }

        /// <summary>
        /// Yields each row of the PausedArticle table with its ReceiptId. This table has no
        /// TransactionTime column, so that property keeps its default value.
        /// </summary>
        public IEnumerable<ArticleExportEntry<ReceiptArticleEntry>> ExportParkedReceiptArticles()
        {
            using (Session s = new Session(Instance))
            {
                JET_DBID dbid;
                Api.JetAttachDatabase(s, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(s, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition t = _definition.Tables["PausedArticle"];

                using (Table table = new Table(s, dbid, t.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(s, table);
                    JET_COLUMNID idId = columnDictionary[t.Columns["Id"].Name];
                    JET_COLUMNID recId = columnDictionary[t.Columns["ReceiptId"].Name];
                    JET_COLUMNID dataId = columnDictionary[t.Columns["Data"].Name];

                    Api.MoveBeforeFirst(s, table);
                    while (Api.TryMoveNext(s, table))
                    {
                        ArticleExportEntry<ReceiptArticleEntry> exportEntry = null;
                        try
                        {
                            int id = Api.RetrieveColumnAsInt32(s, table, idId).Value;
                            int rec = Api.RetrieveColumnAsInt32(s, table, recId).Value;

                            using (var memoryStream = new MemoryStream(Api.RetrieveColumn(s, table, dataId)))
                            {
                                BinaryFormatter deserializer = new BinaryFormatter();
                                var entry = (ReceiptArticleEntry)deserializer.Deserialize(memoryStream);

                                entry.DatastoreId = id;
                                // TransactionTime is not set here, so consumers see the DateTime
                                // default for parked articles.
                                exportEntry = new ArticleExportEntry<ReceiptArticleEntry> { Article = entry, ReceiptId = rec };
                            }
                        }
                        catch (Exception x) { log.Error(x); continue; }

                        yield return exportEntry;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one row into NextInvoiceNumber from entry and writes the id of the new record
        /// back into entry.DatastoreId.
        /// </summary>
        public void ImportNextInvoiceReportNumber(NextReportNumberEntry entry)
        {
            using (Session s = new Session(Instance))
            {
                JET_DBID dbid;
                Api.JetAttachDatabase(s, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(s, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

                TableDefinition t = _definition.Tables["NextInvoiceNumber"];

                using (Table table = new Table(s, dbid, t.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columnDictionary = Api.GetColumnDictionary(s, table);
                    JET_COLUMNID id = columnDictionary[t.Columns["Id"].Name];
                    JET_COLUMNID next = columnDictionary[t.Columns["NextId"].Name];
                    JET_COLUMNID leg = columnDictionary[t.Columns["Legal"].Name];

                    // If anything throws before Commit, disposing the Update cancels the pending
                    // insert and disposing the Transaction rolls it back, so no partial row
                    // remains.
                    using (Transaction transaction = new Transaction(s))
                    {
                        using (Update update = new Update(s, table, JET_prep.Insert))
                        {
                            // Id is never set by this code; only NextId and, when present, Legal
                            // are written.
                            Api.SetColumn(s, table, next, entry.NextNumber);

                            // Both null and empty Legal leave the column unset, so a later read of
                            // it returns null rather than an empty string.
                            if (!string.IsNullOrEmpty(entry.Legal))
                                Api.SetColumn(s, table, leg, entry.Legal, Encoding.Unicode);

                            // RetrieveCopy reads from the copy buffer of the pending insert, so
                            // this sees the Id the new record will have before Save. Reading
                            // without it would read the current record instead. If the value is
                            // null, .Value throws and the insert is abandoned.
                            int? newId = Api.RetrieveColumnAsInt32(s, table, id, RetrieveColumnGrbit.RetrieveCopy);
                            // The caller's entry is changed before Save, so if Save or Commit
                            // fails the entry still carries an id for a row that was never stored.
                            entry.DatastoreId = newId.Value;
                            update.Save();
                        }
                        // Commit makes the insert durable only when called after update.Save();
                        // saving without committing would be rolled back when the transaction is
                        // disposed.
                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        } 
    }
}
