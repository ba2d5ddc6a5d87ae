/*
 * Writes and reads receipts in an ESENT database. Each public method opens its own session,
 * attaches and opens the database file, and opens a table by the name found in _definition. It
 * then inserts or replaces a row whose Data column holds the whole entry serialized with
 * BinaryFormatter, beside indexed columns used for lookups. Completed receipts and paused receipts
 * go to separate tables, and their article rows are written in the same transaction through
 * StoreArticles or StorePausedArticles. Changes to a stored receipt reload it through
 * GetReceiptEntry, modify it, and rewrite only the Data column of the row found by its
 * DatastoreId.
 */
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Microsoft.Isam.Esent.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Dradario.Isupos.Client.EsentDatastore.Receipt
{
    public partial class ReceiptDatastore : BaseDatastore, IReceiptDatastore
    {

        /// <summary>
        /// Returns article entries whose Legal equals the argument and whose transaction time lies
        /// in FromDate..ToDate, both ends inclusive. Two duplicate cursors on the Article table are
        /// each narrowed to one condition, and the engine intersects their index ranges into
        /// bookmarks of rows that meet both. A failed seek or an empty range leaves the list empty
        /// rather than throwing.
        /// </summary>
        private List<ReceiptArticleEntry> _GetArticleEntryList(DateTime FromDate, DateTime ToDate, string Legal)
        {

            List<ReceiptArticleEntry> list = new List<ReceiptArticleEntry>();
            // A fresh session is used per call, and the database is attached and opened on it
            // before any table is touched.
            using (Session session = new Session(Instance))
            {
                JET_DBID dbid1;
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid1, OpenDatabaseGrbit.None);
                var td = _definition.Tables["Article"];

                using (var articles = new Table(session, dbid1, td.Name, OpenTableGrbit.None))
                {
                    JET_TABLEID IndexTableLegal;
                    // Separate cursors are needed because each cursor carries only one current
                    // index and one index range; the base cursor 'articles' stays free for the
                    // bookmark jumps below.
                    Api.JetDupCursor(session, articles, out IndexTableLegal, DupCursorGrbit.None);

                    Api.JetSetCurrentIndex(session, IndexTableLegal, td.Indexes["Legal"].Name);
                    JET_TABLEID IndexTableDate;
                    Api.JetDupCursor(session, articles, out IndexTableDate, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, IndexTableDate, td.Indexes["TransactionTime"].Name);

                    Api.MakeKey(session, IndexTableLegal, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    // If no row has this Legal value, there is nothing to intersect and the empty
                    // list is returned.
                    if (Api.TrySeek(session, IndexTableLegal, SeekGrbit.SeekEQ))
                    {
                        // The key is built again because setting the range needs a fresh search
                        // key; with RangeUpperLimit and RangeInclusive the Legal cursor's range
                        // ends at the last row equal to Legal, so it covers only that value.
                        Api.MakeKey(session, IndexTableLegal, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, IndexTableLegal, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit);

                        Api.MakeKey(session, IndexTableDate, FromDate, MakeKeyGrbit.NewKey);
                        // SeekGE lands on the first row with a time at or after FromDate; if every
                        // row is earlier, nothing is returned.
                        if (Api.TrySeek(session, IndexTableDate, SeekGrbit.SeekGE))
                        {
                            Api.MakeKey(session, IndexTableDate, ToDate, MakeKeyGrbit.NewKey);
                            // This fails when the row found above already lies past ToDate, e.g.
                            // FromDate 10:00 and ToDate 11:00 with the first later row at 12:00,
                            // which yields an empty list.
                            if (Api.TrySetIndexRange(session, IndexTableDate, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit))
                            {
                                //Get columns
                                var cols = Api.GetColumnDictionary(session, articles);
                                var idColumn = cols[td.Columns["Id"].Name];
                                var dataColumn = cols[td.Columns["Data"].Name];

                                //Final index list
                                JET_TABLEID[] intersectIndexes = new JET_TABLEID[] { IndexTableLegal, IndexTableDate };

                                //Intersect index
                                foreach (var result in Api.IntersectIndexes(session, intersectIndexes))
                                {
                                    // Each intersection result is a bookmark; moving the base
                                    // cursor to it makes the Id and Data columns of the matched
                                    // row readable.
                                    Api.JetGotoBookmark(session, articles, result, result.Length);
                                    int id = Api.RetrieveColumnAsInt32(session, articles, idColumn).Value;
                                    //Read data
                                    var buffer = Api.RetrieveColumn(session, articles, dataColumn);
                                    var stream1 = new MemoryStream(buffer);
                                    var serializer = new BinaryFormatter();
                                    // Data holds the whole entry serialized, while Id is kept
                                    // outside it and copied onto DatastoreId after
                                    // deserialization.
                                    var e = (ReceiptArticleEntry)serializer.Deserialize(stream1);
                                    stream1.Close();

                                    e.DatastoreId = id;
                                    list.Add(e);
                                }
                            }
                        }
                    }

                    // The duplicate cursors are plain table ids rather than disposable wrappers,
                    // so they are closed by hand here.
                    Api.JetCloseTable(session, IndexTableLegal);
                    Api.JetCloseTable(session, IndexTableDate);
                }
            }
            return list;
        }



        /// <summary>
        /// Filters the result of the three-argument overload by exact, case-sensitive ArticleNumber
        /// equality, keeping the source order. A null ArticleNumber matches only entries whose
        /// ArticleNumber is null.
        /// </summary>
        public List<ReceiptArticleEntry> GetArticleEntryList(DateTime FromDate, DateTime ToDate, string ArticleNumber, string Legal)
        {

            List<ReceiptArticleEntry> l = GetArticleEntryList(FromDate, ToDate, Legal);
            List<ReceiptArticleEntry> r = new List<ReceiptArticleEntry>();

            foreach (ReceiptArticleEntry e in l)
            {
                if (e.ArticleNumber == ArticleNumber)
                {
                    r.Add(e);
                }
            }

            return r;
        }


        /// <summary>
        /// Stored receipts are never removed through this datastore; every call throws.
        /// </summary>
        public void Delete(ReceiptEntry ReceiptEntry)
        {
            throw new ReceiptDatastoreException("Cannot delete a stored receipt");
        }

        public void Store(ReceiptEntry ReceiptEntry)
        {
            // Invoices and debit purchases are stored by StoreInvoice instead, and this method
            // then returns without touching the Receipt table.
            if (ReceiptEntry.IsInvoice || ReceiptEntry.IsDebitPurchase)
            {
                StoreInvoice(ReceiptEntry);
                return;
            }

            using (Session session = new Session(Instance))
            {
                JET_DBID dbid1;

                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid1, OpenDatabaseGrbit.None);
                var td = _definition.Tables["Receipt"];
                using (var receipts = new Table(session, dbid1, td.Name, OpenTableGrbit.None))
                {
                    var cols = Api.GetColumnDictionary(session, receipts);
                    var idColumn = cols[td.Columns["Id"].Name];
                    var receiptNumberColumn = cols[td.Columns["ReceiptNumber"].Name];
                    var transactionTimeColumn = cols[td.Columns["TransactionTime"].Name];
                    var dataColumn = cols[td.Columns["Data"].Name];
                    var legalColumn = cols[td.Columns["Legal"].Name];
                    var publicIdColumn = cols[td.Columns["PublicId"].Name];

                    // The transaction spans both the receipt row and its article rows, so if
                    // anything throws before Commit, disposing the transaction rolls both back.
                    using (var tx = new Transaction(session))
                    {
                        using (var update = new Update(session, receipts, JET_prep.Insert))
                        {
                            // During an Insert prepare, RetrieveCopy reads from the copy buffer,
                            // so this gets the Id value staged for the new row before it is saved.
                            ReceiptEntry.DatastoreId = Api.RetrieveColumnAsInt32(session, receipts, idColumn, RetrieveColumnGrbit.RetrieveCopy).Value;

                            // Order matters: the receipt number is taken first because the public
                            // id and the control id are both derived from it.
                            ReceiptEntry.ReceiptNumber = GetNextReceiptNumber(session, dbid1, ReceiptEntry.Legal);
                            ReceiptEntry.PublicId = NewPublicId(ReceiptEntry.ReceiptNumber, ReceiptEntry.Legal);
                            // A control box failure is only logged here; the null check below
                            // turns it into InvalidControlCodeException, which leaves the update
                            // unsaved and the transaction uncommitted.
                            try
                            {
                                ReceiptEntry.ControlID = Cashier.GetControlID(ReceiptEntry.ReceiptNumber, Legal.CompanyOrgNr);
                            }
                            catch (Exception x)
                            {
                                log.Error(x);
                            }
                            if (ReceiptEntry.ControlID == null)
                            {
                                throw new InvalidControlCodeException("Cannot complete receipt. Invalid code from controlbox!");
                            }
                            ReceiptEntry.ControlBoxIdentity = Cashier.GetControlBoxIdentity(Legal.CompanyOrgNr);
                            ReceiptEntry.Status = ReceiptEntryStatus.TransactionComplete;

                            Api.SetColumn(session, receipts, receiptNumberColumn, ReceiptEntry.ReceiptNumber);
                            Api.SetColumn(session, receipts, publicIdColumn, ReceiptEntry.PublicId, Encoding.Unicode);

                            // TransactionCompletedTime must be set before Store is called, since
                            // .Value throws when it is null.
                            Api.SetColumn(session, receipts, transactionTimeColumn, ReceiptEntry.TransactionCompletedTime.Value);
                            Api.SetColumn(session, receipts, legalColumn, ReceiptEntry.Legal, Encoding.Unicode);

                            //Serialize and store
                            var formatter = new BinaryFormatter();

                            // The entry is serialized only after DatastoreId, ReceiptNumber,
                            // PublicId, ControlID and Status are set, so the stored blob carries
                            // them.
                            using (var stream = new MemoryStream())
                            {
                                formatter.Serialize(stream, ReceiptEntry);
                                Api.SetColumn(session, receipts, dataColumn, stream.ToArray());
                            }

                            update.Save();
                        }

                        // Articles are written after update.Save, so the receipt row is already
                        // inserted within the same transaction when they are added.
                        StoreArticles(session, dbid1, ReceiptEntry);

                        tx.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }



        /// <summary>
        /// Sets ReceiptId on a stored receipt. The receipt is loaded by number and legal, then its
        /// row is found by DatastoreId on the Id index, and only the Data blob is replaced while
        /// the indexed columns keep their values. If no row matches the DatastoreId, nothing is
        /// written and no error is raised.
        /// </summary>
        public void SetReceiptId(int receiptNumber, string legal, string receiptId)
        {
            // Null, empty or whitespace ids are rejected before any database work.
            if (string.IsNullOrWhiteSpace(receiptId))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(receiptId));
            }

            ReceiptEntry r = GetReceiptEntry(receiptNumber, legal);
            r.ReceiptId = receiptId;

            using (Session session = new Session(Instance))
            {
                JET_DBID dbid1;
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid1, OpenDatabaseGrbit.None);
                var td = _definition.Tables["Receipt"];
                using (var receipts = new Table(session, dbid1, td.Name, OpenTableGrbit.None))
                {
                    var cols = Api.GetColumnDictionary(session, receipts);
                    var idColumn = cols[td.Columns["Id"].Name];
                    var dataColumn = cols[td.Columns["Data"].Name];
                    Api.JetSetCurrentIndex(session, receipts, td.Indexes["Id"].Name);

                    Api.MakeKey(session, receipts, r.DatastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, receipts, SeekGrbit.SeekEQ))
                    {
                        using (var tx = new Transaction(session))
                        {
                            // A Replace update is built on the row the seek landed on, so the seek
                            // must succeed first.
                            using (var update = new Update(session, receipts, JET_prep.Replace))
                            {
                                var formatter = new BinaryFormatter();
                                using (var stream = new MemoryStream())
                                {
                                    formatter.Serialize(stream, r);
                                    Api.SetColumn(session, receipts, dataColumn, stream.ToArray());
                                }

                                update.Save();
                            }
                            tx.Commit(CommitTransactionGrbit.None);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Records a print copy. r.Print() runs on the loaded entry, and the entry, in whatever
        /// state that leaves it, is reserialized into the Data column of its row, found by
        /// DatastoreId as in SetReceiptId. A missing row is passed over silently.
        /// </summary>
        public void AddPrintCopy(int ReceiptNumber, string Legal)
        {
            ReceiptEntry r = GetReceiptEntry(ReceiptNumber, Legal);
            r.Print();
            using (Session session = new Session(Instance))
            {
                JET_DBID dbid1;

                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid1, OpenDatabaseGrbit.None);
                var td = _definition.Tables["Receipt"];
                using (var receipts = new Table(session, dbid1, td.Name, OpenTableGrbit.None))
                {
                    var cols = Api.GetColumnDictionary(session, receipts);
                    var idColumn = cols[td.Columns["Id"].Name];
                    var dataColumn = cols[td.Columns["Data"].Name];
                    Api.JetSetCurrentIndex(session, receipts, td.Indexes["Id"].Name);

                    Api.MakeKey(session, receipts, r.DatastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, receipts, SeekGrbit.SeekEQ))
                    {
                        using (var tx = new Transaction(session))
                        {
                            using (var update = new Update(session, receipts, JET_prep.Replace))
                            {
                                var formatter = new BinaryFormatter();
                                using (var stream = new MemoryStream())
                                {
                                    formatter.Serialize(stream, r);
                                    Api.SetColumn(session, receipts, dataColumn, stream.ToArray());
                                }

                                update.Save();
                            }
                            tx.Commit(CommitTransactionGrbit.None);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Builds an unsaved receipt for the current user, with payment alias labels read from the
        /// cashier settings. Subscribing CurrentUser to GetCurrentUserEntry lets the entry ask this
        /// datastore for the current user later, and Legal is assigned after construction.
        /// </summary>
        public ReceiptEntry NewReceiptEntry(string legal, string orgNum)
        {
            ReceiptEntry l = new ReceiptEntry(this.CurrentUser().Username)
            {
                PaymentCheckAlias = Cashier.GetSettingString("AccountPaymentCheckAlias"),
                PaymentOwn0Alias = Cashier.GetSettingString("AccountPaymentOwn0_Label"),
                PaymentOwn1Alias = Cashier.GetSettingString("AccountPaymentOwn1_Label"),
                PaymentOwn2Alias = Cashier.GetSettingString("AccountPaymentOwn2_Label"),
                PaymentOwn3Alias = Cashier.GetSettingString("AccountPaymentOwn3_Label")
            };

            l.GetCurrentUserEntry += CurrentUser;
            l.Legal = legal;
            return l;
        }

        /// <summary>
        /// Sets up a preview entry the same way as NewReceiptEntry, with the current user hook and
        /// Legal but without the payment aliases.
        /// </summary>
        public PreviewReceiptEntry NewPreviewReceiptEntry(string Legal)
        {
            PreviewReceiptEntry e = new PreviewReceiptEntry(CurrentUser().Username);
            e.GetCurrentUserEntry += CurrentUser;
            e.Legal = Legal;
            return e;
        }


        /// <summary>
        /// Parks an unfinished receipt in the PausedReceipt table with status Hold and the given
        /// note. The Legal column takes the parameter rather than ReceiptEntry.Legal, and
        /// PausedTime must already be set because .Value throws on null. The row and its paused
        /// articles commit together or not at all.
        /// </summary>
        public void PauseReceiptEntry(ReceiptEntry ReceiptEntry, string PauseNote, string Legal)
        {
            using (Session session = new Session(Instance))
            {
                JET_DBID dbid1;

                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid1, OpenDatabaseGrbit.None);

                //Open table
                var td = _definition.Tables["PausedReceipt"];

                using (var paused = new Table(session, dbid1, td.Name, OpenTableGrbit.None))
                {
                    var cols = Api.GetColumnDictionary(session, paused);
                    var idColumn = cols[td.Columns["Id"].Name];
                    var pausedTimeColumn = cols[td.Columns["PausedTime"].Name];
                    var dataColumn = cols[td.Columns["Data"].Name];
                    var legalColumn = cols[td.Columns["Legal"].Name];

                    using (var tx = new Transaction(session))
                    {
                        using (var update = new Update(session, paused, JET_prep.Insert))
                        {
                            // As in Store, the Id value staged for the new row is read from the
                            // copy buffer, so DatastoreId now refers to the PausedReceipt row.
                            ReceiptEntry.DatastoreId = Api.RetrieveColumnAsInt32(session, paused, idColumn, RetrieveColumnGrbit.RetrieveCopy).Value;

                            ReceiptEntry.Status = ReceiptEntryStatus.Hold;

                            ReceiptEntry.PauseNote = PauseNote;

                            Api.SetColumn(session, paused, pausedTimeColumn, ReceiptEntry.PausedTime.Value);
                            Api.SetColumn(session, paused, legalColumn, Legal, Encoding.Unicode);

                            //Serialize and store
                            var formatter = new BinaryFormatter();

                            using (var stream = new MemoryStream())
                            {
                                formatter.Serialize(stream, ReceiptEntry);
                                Api.SetColumn(session, paused, dataColumn, stream.ToArray());
                            }
                            update.Save();
                        }

                        StorePausedArticles(session, dbid1, ReceiptEntry);

                        tx.Commit(CommitTransactionGrbit.None);
                    }
                }
            }
        }

        public List<ReceiptEntry> GetPausedReceiptEntryList(DateTime FromDate, DateTime ToDate, string Legal)
        {
            // A null Legal is passed through unchanged and the merge below is skipped.
            List<ReceiptEntry> local = _GetPausedReceiptEntryList(FromDate, ToDate, Legal);

            // For an empty Legal, the entries stored under a null Legal are added in front
            // of the ones found for the given value.
            if (Legal != null && Legal.Length == 0)
            {
                List<ReceiptEntry> all = _GetPausedReceiptEntryList(FromDate, ToDate, null);
                all.AddRange(local);
                local = all;
            }

            return local;
        }
    }
}
