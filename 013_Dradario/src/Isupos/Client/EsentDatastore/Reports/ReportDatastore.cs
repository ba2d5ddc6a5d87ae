/*
 * Persists Z reports, journal entries, journal events and journal transactions in an ESENT
 * database and reads them back, using the ManagedEsent interop API. Each public method opens its
 * own Session on the inherited Instance, attaches and opens DatabaseFullname, and opens the table
 * named in _definition; these handles are disposed when the method, or for the Export iterators
 * the enumeration, ends. A record is a BinaryFormatter-serialized Data column plus a few plain
 * columns (Id, Legal, ReportNumber, times) that serve as index keys. Reads seek or intersect those
 * indexes, deserialize Data and copy the row's Id into DatastoreId. Report numbers come from the
 * NextReportNumber table, which holds one counter row per legal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;
using Microsoft.Isam.Esent.Interop;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.Journal;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


namespace Dradario.Isupos.Client.EsentDatastore.Reports
{
    /// <summary>
    /// Adds no instance fields of its own; every method works only from the Instance,
    /// DatabaseFullname and _definition it inherits, plus the static logger.
    /// </summary>
    public class ReportDatastore : BaseDatastore, IReportDatastore, IDatastore<ReportEntry>
    {
        /// <summary>
        /// The logger is keyed to this class through reflection; GetJournalList and
        /// ExportEventEntries write their read failures to it.
        /// </summary>
        private static readonly ILog log = 
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The definition goes to the base class, and every method in this class looks up its
        /// table, column and index names in it through _definition, so a name missing there fails
        /// at the first call that uses it.
        /// </summary>
        public ReportDatastore(DatabaseDefinition Definition)
            :
            base(Definition)
        {

        } // ReportDatastore

        #region Private methods for getting report from DB

        /// <summary>
        /// Load a report from the DB
        /// </summary>
        private ReportEntry LoadData(TableDefinition tableDef,
            Session session,
            Table table)
        {
            // The caller must already have placed the table cursor on a row, through a seek or a
            // bookmark; this method moves nothing and reads that current row only.
            IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
            // tableDef.Columns maps the logical column key to the physical column name, which is
            // then turned into the engine's column id through the dictionary read above.
            JET_COLUMNID IdId = columns[tableDef.Columns["Id"].Name];
            JET_COLUMNID dataId = columns[tableDef.Columns["Data"].Name];

            // Value throws if the Id column of the current row is null; the insert methods fill Id
            // from the engine when the row is created, so stored rows are expected to carry it.
            int datastoreId = Api.RetrieveColumnAsInt32(session, table, IdId).Value;
            MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataId));
            BinaryFormatter formatter = new BinaryFormatter();
            
            // The cast requires Data to hold a serialized ReportEntry; any other type throws
            // InvalidCastException.
            ReportEntry entry = (ReportEntry)formatter.Deserialize(stream);
            stream.Close();

            // The row's Id takes precedence over whatever DatastoreId was serialized, so the
            // returned entry always points at the row it came from.
            entry.DatastoreId = datastoreId;

            return entry;
        } // LoadData 


        #endregion

        #region IReportDatastore Members

        /// <summary>
        /// Searches first by legal and report number. Only when Legal is null or empty and nothing
        /// matched is ReportNumber used as the row Id, matching rows without a ReportNumber column,
        /// whose Id stands in as their number in _GetZreportList. Example: Legal "" and
        /// ReportNumber 7 with no match return the row whose Id is 7, or null.
        /// </summary>
        public ReportEntry GetZReport(string Legal, int ReportNumber)
        {
            ReportEntry entry = GetZReportByReportNumber(Legal, ReportNumber);

            if (string.IsNullOrEmpty(Legal) && entry == null)
            {
                entry = GetZReportById(ReportNumber);
            } // if

            return entry;
        } // GetZReport


        /// <summary>
        /// Intersects two index ranges over the Report table: rows whose Legal equals Legal and
        /// rows whose ReportNumber equals ReportNumber. If several rows match, each is loaded in
        /// turn and the last one is returned; with no match the result is null.
        /// </summary>
        private ReportEntry GetZReportByReportNumber(string Legal, int ReportNumber)
        {
            ReportEntry result = null;

            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Report"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    JET_TABLEID first;
                    // Duplicate cursors let each one carry its own current index and range, while
                    // the main table cursor stays free to jump to the bookmarks the intersection
                    // returns.
                    Api.JetDupCursor(session, table, out first, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, first, def.Indexes["Legal"].Name);
                    JET_TABLEID second;
                    Api.JetDupCursor(session, table, out second, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, second, def.Indexes["ReportNumber"].Name);
                    // The key is built on the cursor named first, which uses the Legal index;
                    // MakeKey with a null string keys the rows whose Legal column is null, which
                    // is a different key from an empty string.
                    Api.MakeKey(session, first, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    // SeekEQ fails when no row has this legal, and the method then returns null
                    // without building the second range.
                    if (Api.TrySeek(session, first, SeekGrbit.SeekEQ))
                    {
                        // A new key is built for the range limit. RangeUpperLimit with
                        // RangeInclusive stops the cursor after the last entry equal to Legal, so
                        // the range covers exactly the rows with this legal.
                        Api.MakeKey(session, first, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, first, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit);
                        // The same seek-then-range steps on the ReportNumber index limit the
                        // cursor named second to rows with this report number.
                        Api.MakeKey(session, second, ReportNumber, MakeKeyGrbit.NewKey);
                        if (Api.TrySeek(session, second, SeekGrbit.SeekEQ))
                        {
                            Api.MakeKey(session, second, ReportNumber, MakeKeyGrbit.NewKey);
                            Api.JetSetIndexRange(session, second, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit);
                            // IntersectIndexes needs an index range on each cursor, which the two
                            // JetSetIndexRange calls above provide, and yields bookmarks of the
                            // rows that lie in both ranges.
                            foreach (byte[] bookmark in Api.IntersectIndexes(session, new JET_TABLEID[] { first, second }))
                            {
                                // The main cursor is moved to the matched row, because LoadData
                                // reads its columns from the main table cursor, not from the
                                // duplicate cursors.
                                Api.JetGotoBookmark(session, table, bookmark, bookmark.Length);
                                result = LoadData(def, session, table);
                            } // foreach
                        } // if
                    } // if
                    // The duplicate cursors are not wrapped in using blocks, so they are closed
                    // here by hand; disposing the Table closes only the main cursor.
                    Api.JetCloseTable(session, first);
                    Api.JetCloseTable(session, second);
                } // using
            } // using

            return result;
        } // GetZReportByReportNumber

        /// <summary>
        /// Seeks the Id index for an exact match on the row id and loads that row; it returns null
        /// when no row has that Id.
        /// </summary>
        private ReportEntry GetZReportById(int ReportId)
        {
            ReportEntry result = null;

            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Report"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(session, table, def.Indexes["Id"].Name);
                    Api.MakeKey(session, table, ReportId, MakeKeyGrbit.NewKey);

                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        result = LoadData(def, session, table);
                    } // if
                }
            } // using

            return result;
        } // GetZReportById

        /// <summary>
        /// Builds an unsaved Z report; nothing is written until Store is called. The receipt and
        /// invoice ranges start one past the last numbers saved in the user-legal settings, or at 1
        /// when a setting is absent. Example: __ZReportLastReceipt set to 41 gives FromReceipt 42.
        /// </summary>
        public ReportEntry NewZReport(string legal)
        {
            // The second constructor argument is the only difference from NewXReport, which passes
            // true.
            ReportEntry entry = new ReportEntry(legal, false);

            SetCompanyFields(entry);

            int fromReceipt = 1;
            int fromInvoice = 1;
            object o = Cashier.GetUserLegalSetting("__ZReportLastReceipt");
            if (o!=null)
            {
                // The setting has to hold a boxed int; a value of any other type makes this
                // unboxing cast throw InvalidCastException.
                fromReceipt = (int)o + 1;
            } // if

            o = Cashier.GetUserLegalSetting("__ZReportLastInvoice");
            if (o!=null)
            {
                fromInvoice = (int)o + 1;
            } // if

            entry.FromReceipt = fromReceipt;
            entry.FromInvoice = fromInvoice;
            return entry;
        } // NewZReport


        /// <summary>
        /// Stamps company name, organization number, cashier number and register license onto the
        /// entry, with ReportTime set to the current local time.
        /// </summary>
        private void SetCompanyFields(ReportEntry e)
        {
            e.CompanyName = UserLegal.CompanyName;
            e.OrganizationNumber = UserLegal.CompanyOrgNr;
            e.CashierId = Cashier.GetSettingString("CashierNumber");
            e.ReportTime = DateTime.Now;
            e.RegisterId = Cashier.LIC.LicenseNumberString;
        } // SetCompanyFields

        /// <summary>
        /// Uses the same Z-report settings keys as NewZReport, so an X report covers the same range
        /// as the next Z report would. Store returns without writing when IsXReport is set, so X
        /// reports are not persisted.
        /// </summary>
        public ReportEntry NewXReport(string legal)
        {
            ReportEntry entry = new ReportEntry(legal, true);

            SetCompanyFields(entry);

            int fromReceipt = 1;
            int fromInvoice = 1;
            object o = Cashier.GetUserLegalSetting("__ZReportLastReceipt");
            if (o != null)
            {
                fromReceipt = (int)o + 1;
            }

            o = Cashier.GetUserLegalSetting("__ZReportLastInvoice");
            if (o != null)
            {
                fromInvoice = (int)o + 1;
            } // if

            entry.FromReceipt = fromReceipt;
            entry.FromInvoice = fromInvoice;
            return entry;
        } // NewXReport

        /// <summary>
        /// Returns report number to report time for one legal. For a null or empty Legal, rows with
        /// a null legal column are merged in, and on a duplicate number the first query's entry is
        /// kept. Example: "" gives {3: t3} and null gives {1: t1, 3: tx}, so the result is {1: t1,
        /// 3: t3}.
        /// </summary>
        public Dictionary<int, DateTime> GetZreportList(string Legal)
        {
            SortedDictionary<int, DateTime> newResult = _GetZreportList(Legal);

            // Also check for legal null. It might be that we have moved from old database with no legal info.
            if (string.IsNullOrEmpty(Legal))
            {
                foreach (KeyValuePair<int,DateTime> kvp in _GetZreportList(null))
                {
                    if (!newResult.ContainsKey(kvp.Key))
                    {
                        newResult.Add(kvp.Key, kvp.Value);
                    } // if
                } // foreach
            } // if


            // The sorted result is copied into a plain Dictionary to match the declared return
            // type.
            return new Dictionary<int, DateTime>(newResult);
        } // GetZreportList

        /// <summary>
        /// Walks every Report row whose Legal equals Legal and maps each row's report number to its
        /// ReportTime. An empty SortedDictionary comes back when no row has that legal.
        /// </summary>
        private SortedDictionary<int, DateTime> _GetZreportList(string Legal)
        {
            SortedDictionary<int, DateTime> result = 
                new SortedDictionary<int, DateTime>();

            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Report"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID IdId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID reportNrId = columns[def.Columns["ReportNumber"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];
                    Api.JetSetCurrentIndex(session, table, def.Indexes["Legal"].Name);
                    // A null Legal keys the rows whose Legal column is null, which GetZreportList
                    // relies on for its second pass.
                    Api.MakeKey(session, table, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                            Api.MakeKey(session, table, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                            if (Api.TrySetIndexRange(session,
                                                     table,
                                                     SetIndexRangeGrbit.RangeInclusive |
                                                     SetIndexRangeGrbit.RangeUpperLimit))
                            {
                                // The do-while reads the row the seek already landed on before
                                // moving, so the first matching row is not skipped.
                                do
                                {
                                    ReportEntry entry = null;
                                    int datastoreId = Api.RetrieveColumnAsInt32(session, table, IdId).Value;
                                    // ReportNumber is kept nullable because rows without that
                                    // column are expected; the Id is used for them below.
                                    int? reportNumber = Api.RetrieveColumnAsInt32(session, table, reportNrId);
                                    MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataId));
                                    BinaryFormatter formatter = new BinaryFormatter();

                                    entry = (ReportEntry)formatter.Deserialize(stream);
                                    stream.Close();

                                    // Example: a row with Id 5 and no ReportNumber is listed as
                                    // report 5, while a row with ReportNumber 8 is listed as 8
                                    // whatever its Id.
                                    int reportNumberToUse = reportNumber.HasValue ? reportNumber.Value : datastoreId;

                                    if (!entry.ReportTime.HasValue)
                                    {
                                        // A report without a time is still listed, with
                                        // DateTime.MinValue as its time.
                                        result.Add(reportNumberToUse, DateTime.MinValue);
                                    }
                                    else
                                    {
                                        // Add throws ArgumentException if two rows of the same
                                        // legal map to one number, for example an Id equal to
                                        // another row's ReportNumber.
                                        result.Add(reportNumberToUse, entry.ReportTime.Value);
                                    } // if

                                } while (Api.TryMoveNext(session, table));
                            } // if
                    }
                }
            } // using


            return result;
        } // _GetZreportList

        /// <summary>
        /// Chooses between update and insert by DatastoreId: a positive id means the row already
        /// exists and only its Data is replaced; zero or negative inserts a new row with a new Id
        /// and report number.
        /// </summary>
        public void Store(ReportEntry entry)
        {
            if (entry.IsXReport)
            {
                // X reports return here before any database work, so they never reach the Report
                // table.
                return;
            } // if

            if (entry.DatastoreId > 0)
            {
                UpdateEntry(entry);
            }
            else
            {
                AddEntry(entry);
            } // else
        } // Store

        /// <summary>
        /// Erasing a report is not allowed.
        /// </summary>
        /// <param name="entry">The reportentry to erase.</param>
        public void Delete(ReportEntry entry)
        {
            throw new NotSupportedException("Erasing a report is not allowed.");
        } // Delete

        /// <summary>
        /// Rewrites only the Data column of the row with entry.DatastoreId. ReportNumber and Legal
        /// keep their first stored values, so index lookups go by those values even if the entry
        /// has changed them since. When no row has that Id, nothing is written and no error is
        /// raised.
        /// </summary>
        private void UpdateEntry(ReportEntry entry)
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Report"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID IdId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];

                    Api.JetSetCurrentIndex(session, table, def.Indexes["Id"].Name);
                    Api.MakeKey(session, table, entry.DatastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        // If Save or Commit is not reached, disposing the Update cancels the
                        // pending change and disposing the Transaction rolls back, so a failed
                        // serialization leaves the row as it was.
                        using (Transaction transaction = new Transaction(session))
                        {
                            using (Update update = new Update(session, table, JET_prep.Replace))
                            {
                                BinaryFormatter formatter = new BinaryFormatter();
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    formatter.Serialize(stream, entry);
                                    // This sets the data from a MemoryStream
                                    Api.SetColumn(session, table, dataId, stream.ToArray());
                                } // using
                                update.Save();
                            } // using
                            transaction.Commit(CommitTransactionGrbit.None);
                        } // using
                    } // if
                }
            } // using

        } // UpdateEntry

        /// <summary>
        /// Inserts a new Report row. The engine supplies the Id, the report number comes from the
        /// NextReportNumber counter for the entry's legal, and Legal and the serialized entry are
        /// written beside it. DatastoreId and ReportNumber are set on the entry before
        /// serialization, so the stored Data carries both.
        /// </summary>
        private void AddEntry(ReportEntry entry)
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Report"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID IdId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID reportNrId = columns[def.Columns["ReportNumber"].Name];
                    JET_COLUMNID legalId = columns[def.Columns["Legal"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];

                    using (Transaction transaction = new Transaction(session))
                    {
                        using (Update update = new Update(session, table, JET_prep.Insert))
                        {

                            // RetrieveCopy reads from the insert's copy buffer, where the engine
                            // has already placed the new row's Id before any column is set; Value
                            // throws if no Id is there.
                            int? Id = Api.RetrieveColumnAsInt32(session, table, IdId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = Id.Value;

                            // GetNextReportNumber opens its own session and writes the counter
                            // outside this transaction, so the counter stays advanced even if this
                            // insert is later rolled back.
                            entry.ReportNumber = GetNextReportNumber(entry.Legal);

                            // This sets the report number
                            Api.SetColumn(session, table, reportNrId, (int)entry.ReportNumber);

                            // This sets the legal
                            Api.SetColumn(session, table, legalId, entry.Legal, Encoding.Unicode);

                            BinaryFormatter formatter = new BinaryFormatter();
                            using (MemoryStream stream = new MemoryStream())
                            {
                                formatter.Serialize(stream, entry);
                                // This sets the data from a MemoryStream
                                Api.SetColumn(session, table, dataId, stream.ToArray());
                            } // using
                            // Save writes the prepared row and Commit makes it durable; the order
                            // matters because an Update saved outside an open transaction would
                            // commit on its own.
                            update.Save();
                        } // using
                        transaction.Commit(CommitTransactionGrbit.None);
                    } // using
                }
            } // using
        } // AddEntry

        /// <summary>
        /// Returns journal entries of one legal between the two times, sorted by EntryTime. For an
        /// empty Legal, entries with a null legal column are added too.
        /// </summary>
        public List<JournalEntry> GetJournalList(DateTime FromDate, DateTime ToDate, string Legal)
        {
            List<JournalEntry> result = new List<JournalEntry>();
            try
            {
                // Any exception from the per-legal query is logged. With an empty Legal the list
                // is left empty; otherwise it is passed on to the caller.
                result = _GetJournalList(FromDate, ToDate, Legal);
            }
            catch (Exception ex)
            {
                log.Error("Unable to read journal entries", ex);
                // A null Legal is not equal to string.Empty, so with null the error is rethrown
                // and the null-legal merge below is skipped.
                if (Legal != string.Empty)
                {
                    throw;
                } // if
            }

            // Also check for legal null. It might be that we have moved from old database with no legal info.
            if (Legal == string.Empty)
            {
                // This second query has no try block, so an error from it reaches the caller even
                // though the first one was swallowed.
                List<JournalEntry> resultLegalNull = _GetJournalList(FromDate, ToDate, null);
                // The null-legal entries come first, and OrderBy is a stable sort, so among
                // entries with equal EntryTime they stay ahead of the per-legal ones.
                resultLegalNull.AddRange(result);
                result = resultLegalNull;
            }


            result = result.OrderBy(x => x.EntryTime).ToList();

            return result;
        } // GetJournalList

        /// <summary>
        /// Intersects the Legal index, limited to rows equal to Legal, with the JournalTime index,
        /// limited to FromDate through ToDate inclusive, and deserializes each matching row. The
        /// list is in intersection order, not time order, which is why GetJournalList sorts it.
        /// </summary>
        private List<JournalEntry> _GetJournalList(DateTime FromDate, DateTime ToDate, string Legal)
        {
            List<JournalEntry> result = new List<JournalEntry>();
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Journal"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    JET_TABLEID first;
                    Api.JetDupCursor(session, table, out first, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, first, def.Indexes["Legal"].Name);

                    JET_TABLEID second;
                    Api.JetDupCursor(session, table, out second, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, second, def.Indexes["JournalTime"].Name);
                    Api.MakeKey(session, first, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);

                    if (Api.TrySeek(session, first, SeekGrbit.SeekEQ))
                    {

                        Api.MakeKey(session, first, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, first, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit);

                        // The time keys are exact DateTime values, so a ToDate at midnight leaves
                        // out entries later that same day.
                        Api.MakeKey(session, second, FromDate, MakeKeyGrbit.NewKey);

                        // SeekGE lands on the first entry at or after FromDate; if none exists the
                        // result stays empty without the upper limit being set.
                        if (Api.TrySeek(session, second, SeekGrbit.SeekGE))
                        {
                            Api.MakeKey(session, second, ToDate, MakeKeyGrbit.NewKey);

                            Api.JetSetIndexRange(session, second, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit);

                            // Column ids are read once before the loop and reused for every
                            // bookmark, since all the rows come from the same table.
                            IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                            JET_COLUMNID idId = columns[def.Columns["Id"].Name];
                            JET_COLUMNID dataId = columns[def.Columns["Data"].Name];

                            foreach (byte[] bookmark in Api.IntersectIndexes(session, new JET_TABLEID[] { first, second }))
                            {
                                // As in the report lookup, the main cursor follows each bookmark,
                                // and the columns are read from that cursor.
                                Api.JetGotoBookmark(session, table, bookmark, bookmark.Length);

                                JournalEntry entry = null;
                                int datastoreId = Api.RetrieveColumnAsInt32(session, table, idId).Value;
                                MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataId));
                                BinaryFormatter formatter = new BinaryFormatter();

                                entry = (JournalEntry)formatter.Deserialize(stream);
                                stream.Close();

                                // Rows store Data serialized before their Id was known, so the id
                                // is always taken from the Id column here.
                                entry.DatastoreId = datastoreId;

                                result.Add(entry);
                            } // foreach
                        } // if
                    }
                    Api.JetCloseTable(session, first);
                    Api.JetCloseTable(session, second);
                }
            } // using

            return result;

        } // _GetJournalList

        /// <summary>
        /// A lazy iterator: nothing runs until the first MoveNext, and the session and table stay
        /// open until the enumeration finishes or the enumerator is disposed, so callers should
        /// enumerate inside a foreach or a using block. Rows come in the table's primary index
        /// order, not sorted by time.
        /// </summary>
        public IEnumerable<JournalEntry> ExportJournal()
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Journal"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID idId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];

                    // Placing the cursor before the first row lets the loop start with
                    // TryMoveNext, so an empty table yields nothing.
                    Api.MoveBeforeFirst(session, table);
                    while (Api.TryMoveNext(session, table))
                    {
                        JournalEntry entry = null;
                        int datastoreId = Api.RetrieveColumnAsInt32(session, table, idId).Value;
                        MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataId));
                        BinaryFormatter formatter = new BinaryFormatter();

                        entry = (JournalEntry)formatter.Deserialize(stream);
                        stream.Close();

                        entry.DatastoreId = datastoreId;
                        yield return entry;
                    } // while
                } // using
            } // using
        } // ExportJournal

        /// <summary>
        /// Builds an entry stamped with the current local time and stores it at once, as a new row,
        /// through StoreJournalEntry.
        /// </summary>
        public void NewJournalEntry(string eventString, string information, string Legal)
        {
            JournalEntry entry = new JournalEntry();
            entry.Legal = Legal;
            entry.EntryTime = DateTime.Now;
            entry.Event = eventString;
            entry.Information = information;

            StoreJournalEntry(entry);
        } // NewJournalEntry

        /// <summary>
        /// Inserts one journal row: EntryTime goes into the JournalTime column that _GetJournalList
        /// ranges over, Legal into the Legal index column and the whole entry into Data.
        /// DatastoreId is set only after serialization, so the stored Data keeps the value the
        /// caller passed, usually 0; readers replace it with the Id column.
        /// </summary>
        public void StoreJournalEntry(JournalEntry entry)
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Journal"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID IdId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID JournalTime = columns[def.Columns["JournalTime"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];
                    JET_COLUMNID legalId = columns[def.Columns["Legal"].Name];

                    using (Transaction transaction = new Transaction(session))
                    {
                        using (Update update = new Update(session, table, JET_prep.Insert))
                        {
                            // The Id is kept nullable here and is copied to the entry only if the
                            // engine supplied one.
                            int? Id = Api.RetrieveColumnAsInt32(session, table, IdId, RetrieveColumnGrbit.RetrieveCopy);

                            // This sets the date
                            Api.SetColumn(session, table, JournalTime, entry.EntryTime);

                            // This sets the legal
                            Api.SetColumn(session, table, legalId, entry.Legal, Encoding.Unicode);

                            BinaryFormatter formatter = new BinaryFormatter();
                            using (MemoryStream stream = new MemoryStream())
                            {
                                formatter.Serialize(stream, entry);
                                // This sets the data from a MemoryStream
                                Api.SetColumn(session, table, dataId, stream.ToArray());
                            } // using

                            if (Id.HasValue)
                            {
                                entry.DatastoreId = (int)Id;
                            } // if

                            // Save must come after all SetColumn calls; disposing the Update
                            // without Save would drop the row.
                            update.Save();
                        } // using
                        transaction.Commit(CommitTransactionGrbit.None);
                    } // using
                }
            } // using
        } // StoreJournalEntry 

        /// <summary>
        /// Get the next report number from the datastore
        /// </summary>
        /// <param name="Legal">NULL if the caller does not want to reset for new Legal</param>
        private int GetNextReportNumber(string Legal)
        {
            int result = 0;

            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);

                if (string.IsNullOrEmpty(Legal))
                {
                    result = GetNextNumber(session, databaseId, null);
                }
                else
                {
                    result = GetNextNumber(session, databaseId, Legal);
                } // else
            } // using

            return result;
        } // GetNextReportNumber

        /// <summary>
        /// Returns the number to use now and stores the one after it. With a counter row holding
        /// 12, 12 is returned and the row becomes 13. With no row, the number is the highest report
        /// number for this legal plus one: highest 9 returns 10 and a new row holding 11 is
        /// inserted.
        /// </summary>
        private int GetNextNumber(Session session, JET_DBID databaseId, string Legal)
        {
            TableDefinition def = _definition.Tables["NextReportNumber"];
            int NextNumber = 0;
            using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
            {
                IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                JET_COLUMNID nextId = columns[def.Columns["NextNumber"].Name];
                JET_COLUMNID legalId = columns[def.Columns["Legal"].Name];

                Api.JetSetCurrentIndex(session, table, def.Indexes["Legal"].Name);
                // Legal is null for the empty-legal case, and that null key matches the inserted
                // row below, which sets no Legal column.
                Api.MakeKey(session, table, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);


                if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                {
                    // The cast unwraps the nullable value and throws if the NextNumber column is
                    // empty.
                    NextNumber = (int)Api.RetrieveColumnAsInt32(session, table, nextId, RetrieveColumnGrbit.None);

                    // This Replace runs in the caller's session without an explicit transaction,
                    // so the engine commits it on its own as soon as Save returns.
                    using (Update update = new Update(session, table, JET_prep.Replace))
                    {
                        Api.SetColumn(session, table, nextId, NextNumber + 1);
                        update.Save();
                    } // using
                }
                else
                {
                    // Didn't find any number for this legal
                    // This is an upgrade from an old version, that didn't have
                    // a legal setting.
                    // Then we use the highest number in the report table summed
                    // with one.
                    NextNumber = GetLastReportNumber(Legal) + 1;
                    // GetLastReportNumber above ran in a separate session; this insert then stores
                    // the following number for the next call.
                    using (Update update = new Update(session, table, JET_prep.Insert))
                    {
                        Api.SetColumn(session, table, nextId, (int)NextNumber + 1);
                        // An empty legal leaves the Legal column null, so the next call's null key
                        // finds this row.
                        if (!string.IsNullOrEmpty(Legal))
                        {
                            Api.SetColumn(session, table, legalId, Legal, Encoding.Unicode);
                        } // if

                        update.Save();
                    } // using
                } // if
            } // using

            return NextNumber;
        }

        /// <summary>
        /// Returns the highest report number among Report rows with this legal, using Id for rows
        /// without a ReportNumber, or 0 when there are none. Example: rows (no number, Id 4) and
        /// (number 7, Id 2) give 7; a single row (no number, Id 4) gives 4.
        /// </summary>
        private int GetLastReportNumber(string Legal)
        {
            int result = 0;
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Report"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID idId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID reportNumberId = columns[def.Columns["ReportNumber"].Name];
                    JET_COLUMNID legalId = columns[def.Columns["Legal"].Name];

                    Api.JetSetCurrentIndex(session, table, def.Indexes["Legal"].Name);
                    Api.MakeKey(session, table, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        Api.MakeKey(session, table, Legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        if (Api.TrySetIndexRange(session,
                                                 table,
                                                 SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit))
                        {
                            do
                            {
                                int? ReportNumber = Api.RetrieveColumnAsInt32(session, table, reportNumberId);
                                // The cast throws if a row in the range has a null Id.
                                int DatastoreId = (int)Api.RetrieveColumnAsInt32(session, table, idId);
                                
                                // Rows without a report number compete through their Id, matching
                                // the fallback _GetZreportList applies when it lists them.
                                if (ReportNumber==null)
                                {
                                    if (result<DatastoreId)
                                    {
                                        result = DatastoreId;
                                    } // if
                                } else if (result<ReportNumber)
                                {
                                    result = (int)ReportNumber;
                                } // if

                            } while (Api.TryMoveNext(session, table));
                        } // if
                    }
                }
            } // using

            return result;
        }
        #endregion



        #region User event journal

        /// <summary>
        /// Inserts an event row into JournalV2Event. The engine supplies the Id, Context is stored
        /// as its int value, EventType as its name string, and Legal and Timestamp as given.
        /// DatastoreId is set before serialization, so Data carries the new Id.
        /// </summary>
        public void AddJournalEvent(EventEntry entry)
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["JournalV2Event"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID IdId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID legalId = columns[def.Columns["Legal"].Name];
                    JET_COLUMNID contextId = columns[def.Columns["Context"].Name];
                    JET_COLUMNID timestampId = columns[def.Columns["Timestamp"].Name];
                    JET_COLUMNID eventNameId = columns[def.Columns["EventName"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];

                    using (Transaction transaction = new Transaction(session))
                    {
                        using (Update update = new Update(session, table, JET_prep.Insert))
                        {
                            int? Id = Api.RetrieveColumnAsInt32(session, table, IdId, RetrieveColumnGrbit.RetrieveCopy);
                            // The cast throws if the engine supplied no Id in the copy buffer.
                            entry.DatastoreId = (int)Id;

                            // This sets the legal
                            Api.SetColumn(session, table, legalId, entry.Legal, Encoding.Unicode);

                            // This sets the context
                            Api.SetColumn(session, table, contextId, (int)entry.Context);

                            // This sets the date
                            Api.SetColumn(session, table, timestampId, entry.Timestamp);

                            // The event type is stored by name, so renaming an enum member changes
                            // what is stored for new rows.
                            Api.SetColumn(session, table, eventNameId, entry.EventType.ToString(), Encoding.Unicode);

                            BinaryFormatter formatter = new BinaryFormatter();
                            using (MemoryStream stream = new MemoryStream())
                            {
                                formatter.Serialize(stream, entry);
                                // This sets the data from a MemoryStream
                                Api.SetColumn(session, table, dataId, stream.ToArray());
                            } // using
                            update.Save();
                        } // using
                        transaction.Commit(CommitTransactionGrbit.None);
                    } // using
                }
            } // using
        } // AddJournalEvent

        /// <summary>
        /// Inserts a transaction row into JournalV2Transaction with Legal, Timestamp, the type
        /// name, ReceiptNumber, Signature and KeyVersion in their own columns and the whole entry
        /// in Data. As in AddJournalEvent, DatastoreId is set from the engine-supplied Id before
        /// serialization.
        /// </summary>
        public void AddJournalTransaction(TransactionEntry entry)
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["JournalV2Transaction"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID IdId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID legalId = columns[def.Columns["Legal"].Name];
                    JET_COLUMNID receiptNumberId = columns[def.Columns["ReceiptNumber"].Name];
                    JET_COLUMNID timestampId = columns[def.Columns["Timestamp"].Name];
                    JET_COLUMNID transactionTypeId = columns[def.Columns["TransactionType"].Name];
                    JET_COLUMNID signatureId = columns[def.Columns["Signature"].Name];
                    JET_COLUMNID keyVersionId = columns[def.Columns["KeyVersion"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];

                    using (Transaction transaction = new Transaction(session))
                    {
                        using (Update update = new Update(session, table, JET_prep.Insert))
                        {
                            int? Id = Api.RetrieveColumnAsInt32(session, table, IdId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = (int)Id;

                            // This sets the legal
                            Api.SetColumn(session, table, legalId, entry.Legal, Encoding.Unicode);

                            // This sets the date
                            Api.SetColumn(session, table, timestampId, entry.Timestamp);

                            Api.SetColumn(session, table, transactionTypeId, entry.TransactionType.ToString(), Encoding.Unicode);

                            // ReceiptNumber gets its own column because GetSignature intersects
                            // its index with the Legal index.
                            Api.SetColumn(session, table, receiptNumberId, entry.ReceiptNumber);

                            Api.SetColumn(session, table, signatureId, entry.Signature, Encoding.Unicode);

                            Api.SetColumn(session, table, keyVersionId, entry.KeyVersion, Encoding.Unicode);

                            BinaryFormatter formatter = new BinaryFormatter();
                            using (MemoryStream stream = new MemoryStream())
                            {
                                formatter.Serialize(stream, entry);
                                // This sets the data from a MemoryStream
                                Api.SetColumn(session, table, dataId, stream.ToArray());
                            } // using
                            update.Save();
                        } // using
                        transaction.Commit(CommitTransactionGrbit.None);
                    } // using
                }
            } // using
        } // AddJournalTransaction

        /// <summary>
        /// Finds the transaction with the given legal and receipt number by intersecting the Legal
        /// and ReceiptNumber indexes, as in GetZReportByReportNumber, and returns its Signature.
        /// When several rows match, the last one read wins; when none matches, the string "0" is
        /// returned.
        /// </summary>
        public string GetSignature(string legal, int receiptNumber)
        {
            TransactionEntry entry = null;
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["JournalV2Transaction"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    JET_TABLEID first;
                    Api.JetDupCursor(session, table, out first, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, first, def.Indexes["Legal"].Name);

                    JET_TABLEID second;
                    Api.JetDupCursor(session, table, out second, DupCursorGrbit.None);
                    Api.JetSetCurrentIndex(session, second, def.Indexes["ReceiptNumber"].Name);
                    Api.MakeKey(session, first, legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    // If no row has this legal, entry stays null and the method returns "0".
                    if (Api.TrySeek(session, first, SeekGrbit.SeekEQ))
                    {
                        Api.MakeKey(session, first, legal, Encoding.Unicode, MakeKeyGrbit.NewKey);
                        Api.JetSetIndexRange(session, first, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit);
                        Api.MakeKey(session, second, receiptNumber, MakeKeyGrbit.NewKey);
                        if (Api.TrySeek(session, second, SeekGrbit.SeekEQ))
                        {
                            Api.MakeKey(session, second, receiptNumber, MakeKeyGrbit.NewKey);
                            Api.JetSetIndexRange(session, second, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit);
                            foreach (byte[] bookmark in Api.IntersectIndexes(session, new JET_TABLEID[] { first, second }))
                            {
                                Api.JetGotoBookmark(session, table, bookmark, bookmark.Length);
                                entry = LoadTransactionData(def, session, table);
                            } // foreach
                        } // if
                    }
                    // The duplicate cursors are closed by hand because only the main cursor is
                    // owned by the Table using block.
                    Api.JetCloseTable(session, first);
                    Api.JetCloseTable(session, second);
                }
            } // using

            if (entry == null)
            {
                return "0";
            }
            else
            {
                return entry.Signature;
            } // else
        } // GetSignature

        /// <summary>
        /// Returns events whose Timestamp lies between from and to inclusive, in Timestamp index
        /// order, after filtering by context and legal.
        /// </summary>
        public List<EventEntry> GetJournalEvents(DateTime from, DateTime to, string legal)
        {
            List<EventEntry> result = new List<EventEntry>();
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["JournalV2Event"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    // Newer entries are added at the end of the ESEDS database,
                    // but older entries can be added to the database if the user is switching computers.
                    // Therefore its not sufficient to check the date of the first entry we
                    // find in the database.
                    Api.JetSetCurrentIndex(session, table, def.Indexes["Timestamp"].Name);
                    Api.MakeKey(session, table, from, MakeKeyGrbit.NewKey);
                    // SeekGE starts at the first event at or after from; when none exists the list
                    // stays empty.
                    if (Api.TrySeek(session, table, SeekGrbit.SeekGE))
                    {
                        Api.MakeKey(session, table, to, MakeKeyGrbit.NewKey);
                        // TrySetIndexRange returns false when the current entry is already past
                        // to, leaving the list empty.
                        if (Api.TrySetIndexRange(session, table, SetIndexRangeGrbit.RangeInclusive | SetIndexRangeGrbit.RangeUpperLimit))
                        {
                            do
                            {
                                // The column ids are looked up again for each row; they are the
                                // same each time because the table does not change within the
                                // loop.
                                IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                                JET_COLUMNID idId = columns[def.Columns["Id"].Name];
                                JET_COLUMNID dataId = columns[def.Columns["Data"].Name];
                                JET_COLUMNID eventNameId = columns[def.Columns["EventName"].Name];

                                EventEntry entry = null;

                                int datastoreId = (int)Api.RetrieveColumnAsInt32(session, table, idId);
                                byte[] data = Api.RetrieveColumn(session, table, dataId);
                                string eventType = Api.RetrieveColumnAsString(session, table, eventNameId);
                                MemoryStream stream = new MemoryStream(data);
                                BinaryFormatter formatter = new BinaryFormatter();

                                entry = (EventEntry)formatter.Deserialize(stream);
                                stream.Close();

                                // An entry is returned when its context is CommonEntity, or when it is a
                                // LegalEntity entry whose legal matches a non-blank legal argument. A
                                // LegalEntity entry with a blank legal is returned only when the legal
                                // argument is blank too. Any other context is always left out.
                                if (entry.Context == JournalContext.CommonEntity ||
                                      (entry.Context == JournalContext.LegalEntity && entry.Legal == legal && !string.IsNullOrWhiteSpace(legal)) ||
                                      (entry.Context == JournalContext.LegalEntity && string.IsNullOrWhiteSpace(entry.Legal) && string.IsNullOrWhiteSpace(legal)))
                                {
                                    // The id from the Id column replaces the serialized value
                                    // before the entry is added.
                                    entry.DatastoreId = datastoreId;
                                    result.Add(entry);
                                }
                            } while (Api.TryMoveNext(session, table));
                        } // if
                    }
                }
            } // using

            return result;
        } // GetJournalEvents

        public List<TransactionEntry> GetJournalTransactions(DateTime from, DateTime to, string legal)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Seeks the Id index of JournalV2Transaction for an exact match and loads that row; it
        /// returns null when no row has the id.
        /// </summary>
        public TransactionEntry GetJournalTransactionById(int id)
        {
			TransactionEntry result = null;
			using (Session session = new Session(Instance))
			{
				Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
				JET_DBID databaseId;
				Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
				TableDefinition def = _definition.Tables["JournalV2Transaction"];
				using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
				{
                    Api.JetSetCurrentIndex(session, table, def.Indexes["Id"].Name);
                    Api.MakeKey(session, table, id, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
					{
                        result = LoadTransactionData(def, session, table);
					}
				}
			} // using

			return result;


		}

        /// <summary>
		/// Load a transaction entry from the DB
		/// </summary>
		private TransactionEntry LoadTransactionData(TableDefinition tableDef,
			Session session,
			Table table)
		{
			// Works like LoadData but casts Data to TransactionEntry; GetSignature,
			// GetJournalTransactionById and ExportTransactionEntries all read rows through it,
			// with the cursor already positioned.
			IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
			JET_COLUMNID IdId = columns[tableDef.Columns["Id"].Name];
			JET_COLUMNID dataId = columns[tableDef.Columns["Data"].Name];

			int datastoreId = Api.RetrieveColumnAsInt32(session, table, IdId).Value;
			MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataId));
			BinaryFormatter formatter = new BinaryFormatter();

            // The cast requires Data to hold a serialized TransactionEntry and throws
            // InvalidCastException for any other type.
            TransactionEntry entry = (TransactionEntry)formatter.Deserialize(stream);
			stream.Close();

			entry.DatastoreId = datastoreId;

			return entry;
		} // LoadTransactionData 

        /// <summary>
        /// A lazy iterator over every JournalV2Event row in primary index order. A row that cannot
        /// be read or deserialized is logged and yielded as null in its place, so consumers must
        /// skip null items.
        /// </summary>
        public IEnumerable<EventEntry> ExportEventEntries()
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["JournalV2Event"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID idId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];
                    JET_COLUMNID eventNameId = columns[def.Columns["EventName"].Name];
                    Api.MoveBeforeFirst(session, table);

                    while (Api.TryMoveNext(session, table))
                    {
                        EventEntry entry = null;
                        // The -1 stays in place when reading the Id itself fails, so the log line
                        // then shows -1 instead of a row id.
                        int datastoreId = -1;
                        try
                        {
                            datastoreId = Api.RetrieveColumnAsInt32(session, table, idId).Value;
                            byte[] data = Api.RetrieveColumn(session, table, dataId);

                            MemoryStream stream = new MemoryStream(data);
                            BinaryFormatter formatter = new BinaryFormatter();

                            entry = (EventEntry)formatter.Deserialize(stream);
                            stream.Close();

                            entry.DatastoreId = datastoreId;
                        }
                        catch (Exception)
                        {
                            log.Error("Unable to deserialize JournalV2Entry " + datastoreId);
                        }

                        // The yield sits outside the try block, because C# does not allow yield
                        // return inside a try that has a catch clause.
                        yield return entry;
                    } // while
                } // using
            } // using
        }

        /// <summary>
        /// A lazy iterator over every JournalV2Transaction row. Unlike ExportEventEntries, a row
        /// that fails to load throws out of the enumeration and ends it.
        /// </summary>
        public IEnumerable<TransactionEntry> ExportTransactionEntries()
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition tableDef = _definition.Tables["JournalV2Transaction"];
                using (Table table = new Table(session, databaseId, tableDef.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);

                    Api.MoveBeforeFirst(session, table);

                    while (Api.TryMoveNext(session, table))
                    {
                        yield return LoadTransactionData(tableDef, session, table);
                    } // while
                } // using
            } // using
        }

        /// <summary>
        /// Yields one entry per NextReportNumber row with its Id, counter value and legal; Legal
        /// comes back null for rows where it was never set, such as the empty-legal counter.
        /// </summary>
        public IEnumerable<NextReportNumberEntry> ExportNextReportNumbers()
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);


                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);


                TableDefinition def = _definition.Tables["NextReportNumber"];


                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID idId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID nextnumId = columns[def.Columns["NextNumber"].Name];
                    JET_COLUMNID legalId = columns[def.Columns["Legal"].Name];

                    Api.MoveBeforeFirst(session, table);

                    while (Api.TryMoveNext(session, table))
                    {
                        int gId = (int)Api.RetrieveColumnAsInt32(session, table, idId);
                        // The cast throws if a counter row has no NextNumber value.
                        int nextNumber = (int)Api.RetrieveColumnAsInt32(session, table, nextnumId);
                        string legal = Api.RetrieveColumnAsString(session, table, legalId);

                        NextReportNumberEntry entry = new NextReportNumberEntry
                        {
                            DatastoreId = gId,
                            Legal = legal,
                            NextNumber = nextNumber
                        };
                        yield return entry;
                    } // while
                } // using
            } // using
        }

        /// <summary>
        /// A lazy iterator over every Report row, in primary index order, with DatastoreId taken
        /// from the Id column; X reports never appear because Store does not write them.
        /// </summary>
        public IEnumerable<ReportEntry> ExportReports()
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Report"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID IdId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];


                    Api.MoveBeforeFirst(session, table);

                    while (Api.TryMoveNext(session, table))
                    {
                        ReportEntry entry = null;
                        int datastoreId = Api.RetrieveColumnAsInt32(session, table, IdId).Value;
                        using (MemoryStream stream = new MemoryStream(Api.RetrieveColumn(session, table, dataId)))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();

                            entry = (ReportEntry)formatter.Deserialize(stream);
                        }
                        // The Id column overrides the serialized DatastoreId here, as in LoadData.
                        entry.DatastoreId = (int)datastoreId;
                        yield return entry;
                    } // while
                } // using
            } // using
        }

        /// <summary>
        /// Inserts a new counter row holding entry.NextNumber. The engine assigns a new Id, which
        /// overwrites entry.DatastoreId. A row is inserted even if one already exists for the same
        /// legal, and GetNextNumber then uses whichever row its seek finds first.
        /// </summary>
        public void ImportNextReportNumber(NextReportNumberEntry entry)
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["NextReportNumber"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID IdId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID nextId = columns[def.Columns["NextNumber"].Name];
                    JET_COLUMNID legalId = columns[def.Columns["Legal"].Name];

                    using (Transaction transaction = new Transaction(session))
                    {
                        using (Update update = new Update(session, table, JET_prep.Insert))
                        {
                            Api.SetColumn(session, table, nextId, (int)entry.NextNumber);
                            // As in GetNextNumber, an empty legal leaves the column null so the
                            // empty-legal seek finds this row.
                            if (!string.IsNullOrEmpty(entry.Legal))
                            {
                                Api.SetColumn(session, table, legalId, entry.Legal, Encoding.Unicode);
                            } // if

                            // The Id is read from the copy buffer after the columns are set; the
                            // engine supplied it when the insert was prepared, so the order makes
                            // no difference.
                            int? Id = Api.RetrieveColumnAsInt32(session, table, IdId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = (int)Id;

                            update.Save();
                        } // using
                        transaction.Commit(CommitTransactionGrbit.None);
                    } // using
                }
            } // using
        }

        /// <summary>
        /// Inserts a Report row that keeps the entry's own ReportNumber and Legal instead of
        /// drawing a number from the counter, so the NextReportNumber table is left unchanged. The
        /// engine assigns a new Id, which replaces entry.DatastoreId before serialization, so Data
        /// carries the new id.
        /// </summary>
        public void ImportReport(ReportEntry entry)
        {
            using (Session session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID databaseId;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseId, OpenDatabaseGrbit.None);
                TableDefinition def = _definition.Tables["Report"];
                using (Table table = new Table(session, databaseId, def.Name, OpenTableGrbit.None))
                {
                    IDictionary<string, JET_COLUMNID> columns = Api.GetColumnDictionary(session, table);
                    JET_COLUMNID IdId = columns[def.Columns["Id"].Name];
                    JET_COLUMNID reportNrId = columns[def.Columns["ReportNumber"].Name];
                    JET_COLUMNID legalId = columns[def.Columns["Legal"].Name];
                    JET_COLUMNID dataId = columns[def.Columns["Data"].Name];

                    using (Transaction transaction = new Transaction(session))
                    {
                        using (Update update = new Update(session, table, JET_prep.Insert))
                        {

                            int? Id = Api.RetrieveColumnAsInt32(session, table, IdId, RetrieveColumnGrbit.RetrieveCopy);
                            entry.DatastoreId = (int)Id;

                            // This sets the report number
                            Api.SetColumn(session, table, reportNrId, (int)entry.ReportNumber);

                            // This sets the legal
                            Api.SetColumn(session, table, legalId, entry.Legal, Encoding.Unicode);

                            BinaryFormatter formatter = new BinaryFormatter();
                            using (MemoryStream stream = new MemoryStream())
                            {
                                formatter.Serialize(stream, entry);
                                // This sets the data from a MemoryStream
                                Api.SetColumn(session, table, dataId, stream.ToArray());
                            } // using
                            update.Save();
                        } // using
                        transaction.Commit(CommitTransactionGrbit.None);
                    } // using
                }
            } // using
        }

        #endregion
    }
}
