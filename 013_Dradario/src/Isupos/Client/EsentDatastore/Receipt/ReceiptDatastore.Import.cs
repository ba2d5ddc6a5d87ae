/*
 * Copies report-number counters, receipts, invoices, their articles and parked receipts into the
 * ESENT database as new rows, one row per call. Every method follows the same path: a fresh
 * session attaches and opens the database file, the logical table and column names in _definition
 * are turned into ESENT column ids, and a single insert is prepared, filled and saved inside its
 * own transaction. The row Id is read from the pending insert and written back to the entry's
 * DatastoreId, so callers learn the stored key. Receipts and invoices must be imported before
 * their articles, because the article methods take the parent's DatastoreId as a parameter.
 */
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Reports;
using Microsoft.Isam.Esent.Interop;
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using static FenviFen.Support.Ext;

namespace Dradario.Isupos.Client.EsentDatastore.Receipt
{
    public partial class ReceiptDatastore : BaseDatastore, IReceiptDatastore, IDatastore<ReceiptEntry>
    {
        /// <summary>
        /// Inserts one counter row into the table mapped as NextProformaNumber, storing NextNumber
        /// and, when present, the Legal text, then sets entry.DatastoreId to the new row's Id.
        /// </summary>
        public void ImportNextProformaNumber(NextReportNumberEntry entry) {
            using (var session = new Session(Instance)) {
                // Each call uses its own Session, disposed at the end, so no cursor or transaction
                // is shared between imports; attaching and opening the database happen on every
                // call.
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                Api.JetOpenDatabase(session, DatabaseFullname, null, out JET_DBID dbid, OpenDatabaseGrbit.None);

                // _definition maps logical names to the physical table and column names; an
                // unknown key here or in the column lookups below throws before any transaction
                // starts.
                TableDefinition definition = _definition.Tables["NextProformaNumber"];

                using (var table = new Table(session, dbid, definition.Name, OpenTableGrbit.None)) {
                    // GetColumnDictionary is keyed by the physical column names, which is why each
                    // lookup first goes through definition.Columns to translate the logical name.
                    var columns = Api.GetColumnDictionary(session, table);
                    var columnIdColId = columns[definition.Columns["Id"].Name];
                    var columnIdNextId = columns[definition.Columns["NextId"].Name];
                    var columnIdLegal = columns[definition.Columns["Legal"].Name];

                    using (var transaction = new Transaction(session)) {
                        // JET_prep.Insert prepares a new record in the copy buffer; if the block
                        // is left before Save, disposing the Update cancels the insert, and
                        // disposing the Transaction without Commit rolls it back, so an exception
                        // leaves no partial row.
                        using (var updatePmt = new Update(session, table, JET_prep.Insert)) {
                            Api.SetColumn(session, table, columnIdNextId, entry.NextNumber);
                            // A null or empty Legal is skipped, so that column keeps whatever a
                            // new row gets by default instead of receiving an empty string.
                            if (!string.IsNullOrEmpty(entry.Legal))
                                Api.SetColumn(session, table, columnIdLegal, entry.Legal, Encoding.Unicode);

                            // RetrieveCopy reads the Id from the pending insert rather than from
                            // the current record, so the key is known before Save; if the copy
                            // buffer holds no value the nullable is empty and .Value throws,
                            // cancelling the insert.
                            int? datastoreId = Api.RetrieveColumnAsInt32(session, table, columnIdColId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = datastoreId.Value;

                            updatePmt.Save();
                        }

                        // DatastoreId was assigned before this point, so if the commit fails the
                        // entry still carries an Id whose row was rolled back.
                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as ImportNextProformaNumber, but against the table mapped as
        /// NextReceiptNumber; both tables use the same Id, NextId and Legal column names.
        /// </summary>
        public void ImportNextReceiptNumber(NextReportNumberEntry entry) {
            using (var session = new Session(Instance)) {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                Api.JetOpenDatabase(session, DatabaseFullname, null, out JET_DBID dbid, OpenDatabaseGrbit.None);

                TableDefinition definition = _definition.Tables["NextReceiptNumber"];

                using (var table = new Table(session, dbid, definition.Name, OpenTableGrbit.None)) {
                    var columns = Api.GetColumnDictionary(session, table);
                    var columnIdColId = columns[definition.Columns["Id"].Name];
                    var columnIdNextId = columns[definition.Columns["NextId"].Name];
                    var columnIdLegal = columns[definition.Columns["Legal"].Name];

                    using (var transaction = new Transaction(session)) {
                        using (var updatePmt = new Update(session, table, JET_prep.Insert)) {
                            Api.SetColumn(session, table, columnIdNextId, entry.NextNumber);
                            if (!string.IsNullOrEmpty(entry.Legal))
                                Api.SetColumn(session, table, columnIdLegal, entry.Legal, Encoding.Unicode);

                            int? datastoreId = Api.RetrieveColumnAsInt32(session, table, columnIdColId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = datastoreId.Value;

                            updatePmt.Save();
                        }

                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a receipt row with its number, completion time, Legal text and, in Data, a
        /// binary-serialized copy of the whole entry.
        /// </summary>
        public void ImportReceipt(ReceiptEntry entry) {
            using (var session = new Session(Instance)) {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                Api.JetOpenDatabase(session, DatabaseFullname, null, out JET_DBID dbid, OpenDatabaseGrbit.None);

                var definition = _definition.Tables["Receipt"];

                using (var table = new Table(session, dbid, definition.Name, OpenTableGrbit.None)) {
                    var columns = Api.GetColumnDictionary(session, table);
                    var columnIdColId = columns[definition.Columns["Id"].Name];
                    var columnIdReceiptNr = columns[definition.Columns["ReceiptNumber"].Name];
                    var columnIdTrans = columns[definition.Columns["TransactionTime"].Name];
                    var columnIdData = columns[definition.Columns["Data"].Name];
                    var columnIdLegal = columns[definition.Columns["Legal"].Name];

                    using (var transaction = new Transaction(session)) {
                        using (var updatePmt = new Update(session, table, JET_prep.Insert)) {
                            // The Id is taken before serialization so that the Data blob written
                            // below already contains the new DatastoreId; moving this after the
                            // serialize step would store the entry with its previous id.
                            int? datastoreId = Api.RetrieveColumnAsInt32(session, table, columnIdColId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = datastoreId.Value;

                            Api.SetColumn(session, table, columnIdReceiptNr, entry.ReceiptNumber);
                            // TransactionCompletedTime must be set: .Value throws on a null time,
                            // which aborts the insert through the enclosing using blocks.
                            Api.SetColumn(session, table, columnIdTrans, entry.TransactionCompletedTime.Value);
                            // Unlike the number imports, Legal is written here without an
                            // emptiness check.
                            Api.SetColumn(session, table, columnIdLegal, entry.Legal, Encoding.Unicode);

                            // BinaryFormatter writes the full object graph of the entry, so every
                            // type it reaches must be marked serializable or Serialize throws;
                            // ToArray copies the stream contents into the byte array stored in
                            // Data.
                            var bf = new BinaryFormatter();
                            using (var stream = new MemoryStream()) {
                                bf.Serialize(stream, entry);
                                Api.SetColumn(session, table, columnIdData, stream.ToArray());
                            }
                            updatePmt.Save();
                        }

                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one article row linked to a receipt: datastoreId is the parent's DatastoreId
        /// returned through ImportReceipt, and transTime is written as given rather than taken from
        /// the entry.
        /// </summary>
        public void ImportReceiptArticle(ReceiptArticleEntry entry, int datastoreId, DateTime transTime) {
            using (var session = new Session(Instance)) {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                Api.JetOpenDatabase(session, DatabaseFullname, null, out JET_DBID dbid, OpenDatabaseGrbit.None);

                var definition = _definition.Tables["Article"];

                using (var table = new Table(session, dbid, definition.Name, OpenTableGrbit.None)) {
                    var columns = Api.GetColumnDictionary(session, table);
                    var columnIdColId = columns[definition.Columns["Id"].Name];
                    var columnIdReceiptId = columns[definition.Columns["ReceiptId"].Name];
                    var columnIdData = columns[definition.Columns["Data"].Name];
                    var columnIdTrans = columns[definition.Columns["TransactionTime"].Name];

                    using (var transaction = new Transaction(session)) {
                        using (var updatePmt = new Update(session, table, JET_prep.Insert)) {
                            // Same pre-save Id read as in ImportReceipt; the article's own
                            // DatastoreId is set before serializing so that Data contains it.
                            int? datastoreIdArticle = Api.RetrieveColumnAsInt32(session, table, columnIdColId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = datastoreIdArticle.Value;

                            // The parent key goes into the ReceiptId column; nothing here checks
                            // that a receipt with that id exists.
                            Api.SetColumn(session, table, columnIdReceiptId, datastoreId);
                            Api.SetColumn(session, table, columnIdTrans, transTime);

                            var bf = new BinaryFormatter();
                            using (var stream = new MemoryStream()) {
                                bf.Serialize(stream, entry);
                                Api.SetColumn(session, table, columnIdData, stream.ToArray());
                            }
                            updatePmt.Save();
                        }

                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ImportReceipt but targets the Invoice table; entry.ReceiptNumber is written into
        /// the column mapped as InvoiceNumber, through the variable columnIdReceiptNr.
        /// </summary>
        public void ImportInvoice(ReceiptEntry entry) {
            using (var session = new Session(Instance)) {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                Api.JetOpenDatabase(session, DatabaseFullname, null, out JET_DBID dbid, OpenDatabaseGrbit.None);

                var definition = _definition.Tables["Invoice"];

                using (var table = new Table(session, dbid, definition.Name, OpenTableGrbit.None)) {
                    var columns = Api.GetColumnDictionary(session, table);
                    var columnIdColId = columns[definition.Columns["Id"].Name];
                    var columnIdReceiptNr = columns[definition.Columns["InvoiceNumber"].Name];
                    var columnIdTrans = columns[definition.Columns["TransactionTime"].Name];
                    var columnIdData = columns[definition.Columns["Data"].Name];
                    var columnIdLegal = columns[definition.Columns["Legal"].Name];

                    using (var transaction = new Transaction(session)) {
                        using (var updatePmt = new Update(session, table, JET_prep.Insert)) {
                            int? datastoreId = Api.RetrieveColumnAsInt32(session, table, columnIdColId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = datastoreId.Value;

                            Api.SetColumn(session, table, columnIdReceiptNr, entry.ReceiptNumber);
                            Api.SetColumn(session, table, columnIdTrans, entry.TransactionCompletedTime.Value);
                            Api.SetColumn(session, table, columnIdLegal, entry.Legal, Encoding.Unicode);

                            var bf = new BinaryFormatter();
                            using (var stream = new MemoryStream()) {
                                bf.Serialize(stream, entry);
                                Api.SetColumn(session, table, columnIdData, stream.ToArray());
                            }
                            updatePmt.Save();
                        }

                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ImportReceiptArticle for invoices: datastoreId is the parent invoice's
        /// DatastoreId from ImportInvoice and is stored in the InvoiceId column.
        /// </summary>
        public void ImportInvoiceArticle(ReceiptArticleEntry entry, int datastoreId, DateTime transTime) {
            using (var session = new Session(Instance)) {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                Api.JetOpenDatabase(session, DatabaseFullname, null, out JET_DBID dbid, OpenDatabaseGrbit.None);

                var definition = _definition.Tables["InvoiceArticle"];

                using (var table = new Table(session, dbid, definition.Name, OpenTableGrbit.None)) {
                    var columns = Api.GetColumnDictionary(session, table);
                    var columnIdColId = columns[definition.Columns["Id"].Name];
                    var columnIdReceiptId = columns[definition.Columns["InvoiceId"].Name];
                    var columnIdData = columns[definition.Columns["Data"].Name];
                    var columnIdTrans = columns[definition.Columns["TransactionTime"].Name];

                    using (var transaction = new Transaction(session)) {
                        using (var updatePmt = new Update(session, table, JET_prep.Insert)) {
                            int? datastoreIdArticle = Api.RetrieveColumnAsInt32(session, table, columnIdColId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = datastoreIdArticle.Value;

                            Api.SetColumn(session, table, columnIdReceiptId, datastoreId);
                            Api.SetColumn(session, table, columnIdTrans, transTime);

                            var bf = new BinaryFormatter();
                            using (var stream = new MemoryStream()) {
                                bf.Serialize(stream, entry);
                                Api.SetColumn(session, table, columnIdData, stream.ToArray());
                            }
                            updatePmt.Save();
                        }

                        // Each article is committed in its own transaction, separate from its
                        // parent's, so importing an invoice with three articles takes four
                        // sessions and four commits.
                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a parked receipt into the table mapped as PausedReceipt, recorded by the time it
        /// was paused instead of by a receipt number.
        /// </summary>
        public void ImportParkedReceipt(ReceiptEntry entry) {
            using (var session = new Session(Instance)) {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);

                Api.JetOpenDatabase(session, DatabaseFullname, null, out JET_DBID dbid, OpenDatabaseGrbit.None);

                var definition = _definition.Tables["PausedReceipt"];

                using (var table = new Table(session, dbid, definition.Name, OpenTableGrbit.None)) {
                    var columns = Api.GetColumnDictionary(session, table);
                    var columnIdColId = columns[definition.Columns["Id"].Name];
                    var columnIdPaused = columns[definition.Columns["PausedTime"].Name];
                    var columnIdData = columns[definition.Columns["Data"].Name];
                    var columnIdLegal = columns[definition.Columns["Legal"].Name];

                    using (var transaction = new Transaction(session)) {
                        using (var updatePmt = new Update(session, table, JET_prep.Insert)) {
                            int? datastoreId = Api.RetrieveColumnAsInt32(session, table, columnIdColId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = datastoreId.Value;

                            // PausedTime must be set, since a null time throws at .Value and
                            // cancels the insert; TransactionCompletedTime is not read here, so a
                            // parked entry need not have one.
                            Api.SetColumn(session, table, columnIdPaused, entry.PausedTime.Value);
                            Api.SetColumn(session, table, columnIdLegal, entry.Legal, Encoding.Unicode);

                            // The serialized entry again includes the DatastoreId assigned above,
                            // so an entry read back from Data carries its own key.
                            var bf = new BinaryFormatter();
                            using (var stream = new MemoryStream()) {
                                bf.Serialize(stream, entry);
                                Api.SetColumn(session, table, columnIdData, stream.ToArray());
                            }
                            updatePmt.Save();
                        }

                        transaction.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }
    }
}
