/*
 * Copies the point-of-sale datastore into one backup file and restores it from one. Export fills a
 * single ExportData object through a fixed run of Load methods, each reading one datastore table
 * into a list of ExportRow entries. It then writes that object either through CompactFileHandler
 * or as a BinaryFormatter stream. Import deserializes a binary stream into the same Data property,
 * with ExportDataBinder limiting which types may be rebuilt, then runs Save methods that check
 * each row's checksum and write it back. Receipts, invoices, parked receipts and journal
 * transactions are stored before the rows that point at them, so exported ids can be mapped to the
 * ids those rows carry after import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Journal;
using Dradario.Isupos.Client.Base.Data.Receipt;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.User;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Dradario.Isupos.Client.Base.Data.Reports;

namespace Dradario.Isupos.Client.Base.Modules.DataBackup
{
    /// <summary>
    /// Keeps its working set in Data, so one instance carries one export or one import at a time.
    /// The Load methods need Export to have created Data first, and the Save methods need
    /// ReadFromBinaryFile to have filled it.
    /// </summary>
    internal class BackupManager
    {

        public string BackupPath { get; set; }

        /// <summary>
        /// Directory the export file goes into; Export throws when it is blank or does not exist.
        /// The file name is appended after a backslash.
        /// </summary>
        public string ExportPath { get; set; }

        /// <summary>
        /// When true, Export names the file .dump and saves it through CompactFileHandler; when
        /// false, it uses .dat and a BinaryFormatter stream. Import does not read this flag and
        /// always deserializes a BinaryFormatter stream.
        /// </summary>
        public bool AsJsonZip { get; set; }
            

        /// <summary>
        /// State shared by every Load and Save method. Export replaces it with a fresh object,
        /// ReadFromBinaryFile replaces it with the deserialized one, and each Save method reads the
        /// list its Load counterpart filled.
        /// </summary>
        private ExportData Data { get; set; }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Reads every table into memory first and writes the file only after the last Load call,
        /// so an exception in any Load method leaves no file from this call. Returns a message
        /// naming the full path of the written file.
        /// </summary>
        public string Export()
        {

            // A blank path or a missing directory stops the export before any datastore is read.
            // The check does not cover write permission; that surfaces only when the file is
            // opened.
            if (string.IsNullOrWhiteSpace(this.ExportPath) ||
                !Directory.Exists(this.ExportPath))
            {
                log.Error("Export path do not exist");
                throw new Exception("Database was not exported. Path do not exist: " + this.ExportPath);
            }
                
            // The name joins the PosSerialNumber setting with the local time as four-digit year,
            // month, day, a dash, then hours on a 24-hour clock, minutes and seconds. Two exports
            // from one till within the same second therefore get the same name.
            var pos = Cashier.GetSettingString("PosSerialNumber");
            var dt = DateTime.Now;
            var fileName = string.Format("{0}_{1:yyyyMMdd-HHmmss}", pos, dt);
                
            // Replacing Data here drops anything left from an earlier export or import. The
            // extension follows AsJsonZip and is part of the name stored inside the object.
            this.Data = new ExportData { Filename = fileName + (this.AsJsonZip? ".dump" : ".dat") };

            // Each Load call builds its own list on Data from its own datastore query, so none
            // depends on another. Their order only fixes the order of sections in the file.
            this.LoadSettings();
                
            this.LoadQuickButtons();

            this.LoadUsers();

            this.LoadArticles();

            this.LoadLegacyCustomers();

            this.LoadJournal();

            this.LoadV2Events();

            this.LoadV2Transactions();

            this.LoadNextReportNumbers();

            this.LoadReports();

            this.LoadNextInvoiceNumbers();

            this.LoadNextProformaNumbers();

            this.LoadNextReceiptNumbers();

            this.LoadReceipts();

            this.LoadReceiptArticles();

            this.LoadInvoices();

            this.LoadInvoiceArticles();

            this.LoadParkedReceipts();

            this.LoadParkedReceiptArticles();

            if (AsJsonZip)
            {
                // The compact branch returns here and never reaches WriteToBinaryFile.
                new CompactFileHandler<ExportData>()
                    .Save(this.ExportPath + "\\" + this.Data.Filename, this.Data);
                return "A copy of the database has been dumped to: " + this.ExportPath + "\\" + this.Data.Filename;
            }
                
            // WriteToBinaryFile opens with FileMode.Create, so a file with the same name is
            // overwritten.
            this.WriteToBinaryFile(this.ExportPath + "\\" + this.Data.Filename);
            return "Database has been exported to: " + this.ExportPath + "\\" + this.Data.Filename;
        }

        /// <summary>
        /// Deserializes before touching any datastore. A missing file, a stream that is not an
        /// ExportData graph, or a type rejected by ExportDataBinder throws before the first Save
        /// call. After that point, rows that fail their checksum are logged and skipped one by one;
        /// they do not stop the import.
        /// </summary>
        public string Import(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename) ||
                !File.Exists(filename))
            {
                log.Error("Import filed o not exist");
                throw new Exception("Database was not imported. File do not exist: " + filename);
            }
                
            this.ReadFromBinaryFile(filename);

            this.SaveSettings();
            // Runs after all imported settings have been stored and before any other table is
            // written.
            Cashier.SetVatAndAccounts();
                
            this.SaveQuickButtons();

            this.SaveUsers();

            this.SaveArticles();

            this.SaveLegacyCustomers();

            this.SaveJournal();

            // Transactions and events are handled in one method because events are rewritten to
            // point at the transactions' post-import ids. The transactions must therefore be
            // stored first.
            this.SaveV2TransactionsAndEvents();

            this.SaveNextReportNumbers();

            this.SaveReports();

            this.SaveNextInvoiceNumbers();

            this.SaveNextProformaNumbers();

            this.SaveNextReceiptNumbers();

            // Receipts, parked receipts and invoices each keep their own id map. An article is
            // linked only to a header imported by the same method.
            this.SaveReceiptAndArticles();

            this.SaveParkedReceipts();
                
            this.SaveInvoicesAndArticles();

            return "Database restore completed.";
        }

        /// <summary>
        /// Exports every key returned by GetSettingsList(true). If AddRow throws for a value, that
        /// setting is logged as an error and left out, and the loop goes on. GetSetting sits
        /// outside the try block, so its exceptions end the whole export.
        /// </summary>
        private void LoadSettings()
        {
            this.Data.Settings = new List<ExportRow<SettingsEntry>>();

            foreach (var key in Cashier.DS.MatrixButtonDatastore.GetSettingsList(true))
            {
                var setting = Cashier.DS.MatrixButtonDatastore.GetSetting(key);
                try
                {
                    this.Data.Settings.AddRow(setting, setting.DatastoreId);

                    // Keys starting with an underscore are still exported but are never written to
                    // the debug log.
                    if (!key.StartsWith("_"))
                    {
                        var valueString = setting.Value != null ? setting.Value.ToString() : "[NULL]";
                        // Keys are matched case-insensitively by substring. For example, ApiToken
                        // lowercases to apitoken, which contains token, so its value is logged as
                        // asterisks.
                        if (key.ToLower().Contains("password") || key.ToLower().Contains("license") ||
                            key.ToLower().Contains("merchantkey") || key.ToLower().Contains("token") ||
                            key.ToLower().Contains("secret"))
                            log.DebugFormat("Setting: {0} = {1}", key, "******");
                        else
                            log.DebugFormat("Setting: {0} = {1}", key, valueString);
                    }
                }
                catch (Exception)
                {
                    log.ErrorFormat("Ignoring Settings: " + key +  ". Unable to serialize value data.");
                }
            }
        }
        /// <summary>
        /// Writes each verified entry by key through Cashier.SetSetting, so an imported key takes
        /// the place of the current value under that key. A failed checksum skips only that one
        /// entry.
        /// </summary>
        private void SaveSettings()
        {
            foreach (var entry in this.Data.Settings)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.SetSetting(entry.Data.Key, entry.Data.Value);

                // Uses the same logging rules as LoadSettings: underscore keys are silent and keys
                // that look sensitive are masked.
                if (!entry.Data.Key.StartsWith("_"))
                {
                    var valueString = entry.Data.Value != null ? entry.Data.Value.ToString() : "[NULL]";
                    if (entry.Data.Key.ToLower().Contains("password") || entry.Data.Key.ToLower().Contains("license") ||
                        entry.Data.Key.ToLower().Contains("merchantkey") || entry.Data.Key.ToLower().Contains("token") ||
                        entry.Data.Key.ToLower().Contains("secret"))
                        log.DebugFormat("Setting: {0} = {1}", entry.Data.Key, "******");
                    else
                        log.DebugFormat("Setting: {0} = {1}", entry.Data.Key, valueString);
                }
            }
        }

        /// <summary>
        /// Reads every matrix button entry. Each row is added together with the entry's own
        /// datastore id.
        /// </summary>
        private void LoadQuickButtons()
        {
            this.Data.QuickButtons = new List<ExportRow<MatrixButtonEntry>>();

            foreach (var entry in Cashier.DS.MatrixButtonDatastore.GetMatrixButtonEntryList())
            {
                this.Data.QuickButtons.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("QuickButton: {0} = {1}", entry.DatastoreId, entry.Name ?? "[NULL]");
            }
        }

        /// <summary>
        /// Writes each button entry back through MatrixButtonDatastore.Store in file order and logs
        /// its id and name.
        /// </summary>
        private void SaveQuickButtons()
        {
            foreach (var entry in this.Data.QuickButtons)
            {
                Cashier.DS.MatrixButtonDatastore.Store(entry.Data);
                log.DebugFormat("QuickButton: {0} = {1}", entry.Data.DatastoreId, entry.Data.Name ?? "[NULL]");
            }
        }

        /// <summary>
        /// Reads all users. Each row is added together with the user's datastore id.
        /// </summary>
        private void LoadUsers()
        {
            this.Data.Users = new List<ExportRow<Dradario.Isupos.Client.Base.Data.User.UserEntry>>();

            foreach (var row in Cashier.DS.UserDatastore.GetUserEntryList())
            {
                Data.Users.AddRow(row, row.DatastoreId);
                log.DebugFormat("User: {0} = {1}", row.DatastoreId, row.Username ?? "[NULL]");
            }
        }

        /// <summary>
        /// Matches users by username, not by id. If a user with that name already exists, the
        /// imported row takes the existing DatastoreId before Store. For example, a file holding
        /// cashier1 with id 3, imported where cashier1 is id 9, is stored with id 9.
        /// </summary>
        public void SaveUsers()
        {
            foreach (var entry in this.Data.Users)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                var existing = Cashier.DS.UserDatastore.GetUserEntry(entry.Data.Username);
                if(existing != null)
                    entry.Data.DatastoreId = existing.DatastoreId;
                Cashier.DS.UserDatastore.Store(entry.Data);
                log.DebugFormat("User: {0} = {1}", entry.Data.DatastoreId, entry.Data.Username ?? "[NULL]");
            }
        }

        /// <summary>
        /// Reads articles through GetArticlesForExport. The log line includes Active, so disabled
        /// articles show up in the log as well.
        /// </summary>
        private void LoadArticles()
        {
            this.Data.Articles = new List<ExportRow<ArticleEntry>>();

            foreach (var entry in Cashier.DS.ArticleDatastore.GetArticlesForExport())
            {
                Data.Articles.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("Article: {0} = {1} ({2}), Enable: {3}", entry.DatastoreId, entry.Name ?? "[NULL]", entry.ArticleNumber ?? "[NULL]", entry.Active);
            }
        }

        private void SaveArticles()
        {
            foreach (var entry in this.Data.Articles)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ArticleDatastore.Store(entry.Data);
                log.DebugFormat("Article: {0} = {1} ({2}), Enable: {3}", entry.Data.DatastoreId, entry.Data.Name ?? "[NULL]", entry.Data.ArticleNumber ?? "[NULL]", entry.Data.Active);
            }
        }

        /// <summary>
        /// Customer entries come from the article datastore, not a datastore of their own.
        /// </summary>
        private void LoadLegacyCustomers()
        {
            this.Data.LegacyCustomers = new List<ExportRow<CustomerEntry>>();

            foreach (var row in Cashier.DS.ArticleDatastore.GetCustomerEntryList())
            {
                this.Data.LegacyCustomers.AddRow(row, row.DatastoreId);
                log.DebugFormat("LegacyCustomer: {0} = {1}, Enable: {2}", row.DatastoreId, row.Name ?? "[NULL]", row.Enable);
            }
        }

        /// <summary>
        /// Writes each customer entry back through StoreCustomer in file order.
        /// </summary>
        private void SaveLegacyCustomers()
        {
            foreach (var entry in this.Data.LegacyCustomers)
            {
                Cashier.DS.ArticleDatastore.StoreCustomer(entry.Data);
                log.DebugFormat("LegacyCustomer: {0} = {1}, Enable: {2}", entry.Data.DatastoreId, entry.Data.Name ?? "[NULL]", entry.Data.Enable);
            }
        }

        /// <summary>
        /// Reads the journal through ExportJournal. Each row is added together with its own
        /// datastore id.
        /// </summary>
        private void LoadJournal()
        {
            this.Data.Journal = new List<ExportRow<JournalEntry>>();

            foreach (var entry in Cashier.DS.ReportDatastore.ExportJournal())
            {
                this.Data.Journal.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("Journal: {0} = {1}: {2}", entry.DatastoreId, entry.EntryTime, entry.Legal);
            }
        }

        /// <summary>
        /// Stores each verified journal entry through StoreJournalEntry, in the order the rows were
        /// exported.
        /// </summary>
        private void SaveJournal()
        {
            foreach (var entry in this.Data.Journal)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReportDatastore.StoreJournalEntry(entry.Data);
                log.DebugFormat("Journal: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.EntryTime, entry.Data.Legal);
            }
        }

        /// <summary>
        /// Each event is added inside its own try block. An event that throws is logged at debug
        /// level only and left out of the export, and the loop continues with the next one.
        /// </summary>
        private void LoadV2Events()
        {
            this.Data.V2Events = new List<ExportRow<EventEntry>>();

            foreach (var entry in Cashier.DS.ReportDatastore.ExportEventEntries())
            {
                try
                {
                    Data.V2Events.AddRow(entry, entry.DatastoreId);
                    log.DebugFormat("Event: {0} = {1}: {2}", entry.DatastoreId, entry.EventType, entry.Legal);
                }
                catch (Exception ex)
                {
                    log.Debug(ex.Message);
                }
            }
        }

        /// <summary>
        /// There is no try block here, so an exception from any transaction ends the whole export.
        /// </summary>
        private void LoadV2Transactions()
        {
            this.Data.V2Transactions = new List<ExportRow<TransactionEntry>>();

            foreach (var entry in Cashier.DS.ReportDatastore.ExportTransactionEntries())
            {
                this.Data.V2Transactions.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("Transaction: {0} = {1}: {2}", entry.DatastoreId, entry.TransactionType, entry.Legal);
            }
        }

        /// <summary>
        /// For each stored transaction, pairs its exported id, taken from the ExportRow, with the
        /// id its data carries after AddJournalTransaction. The event loop below then uses this
        /// list to rewrite each event's TransactionID.
        /// </summary>
        private void SaveV2TransactionsAndEvents()
        {
            var mapIds = new List<DatastoreIdMapping>();
            foreach (var entry in this.Data.V2Transactions)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReportDatastore.AddJournalTransaction(entry.Data);
                // OrginalId comes from the row wrapper, which keeps the export-time id. Update
                // records the id the data object holds once the store call returns.
                mapIds.Add(new DatastoreIdMapping(entry.DatastoreId)
                    .Update(entry.Data.DatastoreId));

                log.DebugFormat("Transaction: {0} = {1}: {2}", entry.DatastoreId, entry.Data.TransactionType, entry.Data.Legal);
            }

            foreach (var entry in this.Data.V2Events)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                // An event with a null TransactionID is stored without any id rewriting.
                if (entry.Data.TransactionID != null)
                {
                    // An event whose transaction is not among the imported ones keeps its id and is
                    // still imported; a receipt copy, for example, refers to a receipt number.
                    var transaction = mapIds.FirstOrDefault(e => e.OrginalId.ToString() == entry.Data.TransactionID);
                    if (transaction != null)
                    {
                        // Example: a transaction exported as 7 and stored as 42 turns an event's
                        // TransactionID "7" into "42". The match compares strings, so "07" would
                        // not match.
                        entry.Data.TransactionID = transaction.DatastoreId.ToString();
                    }
                }
                Cashier.DS.ReportDatastore.AddJournalEvent(entry.Data);

                log.DebugFormat("Event: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.EventType, entry.Data.Legal);
            }
        }

        /// <summary>
        /// Reads the report number counters. Each row is added together with its own datastore id.
        /// </summary>
        private void LoadNextReportNumbers()
        {
            this.Data.NextReportNumbers = new List<ExportRow<NextReportNumberEntry>>();

            foreach (var entry in Cashier.DS.ReportDatastore.ExportNextReportNumbers())
            {
                this.Data.NextReportNumbers.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("NextReportNumber: {0} = {1}: {2}", entry.DatastoreId, entry.NextNumber, entry.Legal);
            }
        }

        /// <summary>
        /// Writes each verified counter through ImportNextReportNumber.
        /// </summary>
        private void SaveNextReportNumbers()
        {
            foreach (var entry in this.Data.NextReportNumbers)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReportDatastore.ImportNextReportNumber(entry.Data);
                log.DebugFormat("NextReportNumber: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.NextNumber, entry.Data.Legal);
            }
        }

        private void LoadReports()
        {
            this.Data.Reports = new List<ExportRow<ReportEntry>>();

            foreach (var entry in Cashier.DS.ReportDatastore.ExportReports())
            {
                this.Data.Reports.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("Report: {0} = {1}: {2}", entry.DatastoreId, entry.ReportNumber, entry.Legal);
            }
        }

        private void SaveReports()
        {
            foreach (var entry in this.Data.Reports)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReportDatastore.ImportReport(entry.Data);
                log.DebugFormat("Report: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.ReportNumber, entry.Data.Legal);
            }
        }

        /// <summary>
        /// Invoice, proforma and receipt counters all use NextReportNumberEntry. Each is read from
        /// its own ReceiptDatastore export and kept in its own list.
        /// </summary>
        private void LoadNextInvoiceNumbers()
        {
            this.Data.NextInvoiceNumbers = new List<ExportRow<NextReportNumberEntry>>();

            foreach (var entry in Cashier.DS.ReceiptDatastore.ExportNextInvoiceNumbers())
            {
                this.Data.NextInvoiceNumbers.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("NextInvoiceNumber: {0} = {1}: {2}", entry.DatastoreId, entry.NextNumber, entry.Legal);
            }
        }

        /// <summary>
        /// Writes each verified invoice counter through ImportNextInvoiceReportNumber.
        /// </summary>
        private void SaveNextInvoiceNumbers()
        {
            foreach (var entry in this.Data.NextInvoiceNumbers)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReceiptDatastore.ImportNextInvoiceReportNumber(entry.Data);
                log.DebugFormat("NextInvoiceNumber: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.NextNumber, entry.Data.Legal);
            }
        }

        private void LoadNextProformaNumbers()
        {
            this.Data.NextProformaNumbers = new List<ExportRow<NextReportNumberEntry>>();

            foreach (var entry in Cashier.DS.ReceiptDatastore.ExportNextProformaNumbers())
            {
                this.Data.NextProformaNumbers.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("NextProformaNumber: {0} = {1}: {2}", entry.DatastoreId, entry.NextNumber, entry.Legal);
            }
        }

        /// <summary>
        /// Writes each verified proforma counter through ImportNextProformaNumber.
        /// </summary>
        private void SaveNextProformaNumbers()
        {
            foreach (var entry in this.Data.NextProformaNumbers)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReceiptDatastore.ImportNextProformaNumber(entry.Data);
                log.DebugFormat("NextProformaNumber: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.NextNumber, entry.Data.Legal);
            }
        }

        private void LoadNextReceiptNumbers()
        {
            this.Data.NextReceiptNumbers = new List<ExportRow<NextReportNumberEntry>>();

            foreach (var entry in Cashier.DS.ReceiptDatastore.ExportNextReceiptNumbers())
            {
                this.Data.NextReceiptNumbers.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("NextReceiptNumber: {0} = {1}: {2}", entry.DatastoreId, entry.NextNumber, entry.Legal);
            }
        }

        /// <summary>
        /// Writes each verified receipt counter through ImportNextReceiptNumber.
        /// </summary>
        private void SaveNextReceiptNumbers()
        {
            foreach (var entry in this.Data.NextReceiptNumbers)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReceiptDatastore.ImportNextReceiptNumber(entry.Data);
                log.DebugFormat("NextReceiptNumber: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.NextNumber, entry.Data.Legal);
            }
        }

        /// <summary>
        /// Reads finished receipts. Invoices and parked receipts use the same ReceiptEntry type but
        /// are collected by separate methods.
        /// </summary>
        private void LoadReceipts()
        {
            this.Data.Receipts = new List<ExportRow<ReceiptEntry>>();

            foreach (var entry in Cashier.DS.ReceiptDatastore.ExportReceipts())
            {
                Data.Receipts.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("Receipt: {0} = {1}: {2}", entry.DatastoreId, entry.ReceiptNumber, entry.Legal);
            }
        }

        /// <summary>
        /// Rows are keyed by the article's DatastoreId. The ReceiptId inside each row still holds
        /// the receipt's exported id, which SaveReceiptAndArticles later rewrites.
        /// </summary>
        private void LoadReceiptArticles()
        {
            this.Data.ReceiptArticles = new List<ExportRow<ArticleExportEntry<ReceiptArticleEntry>>>();

            foreach (var entry in Cashier.DS.ReceiptDatastore.ExportReceiptArticles())
            {
                this.Data.ReceiptArticles.AddRow(entry, entry.Article.DatastoreId);
                log.DebugFormat("ReceiptArticle: {0} = ({1}) {2}", entry.Article.DatastoreId, entry.ReceiptId, entry.Article.ArticleNumber);
            }
        }

        /// <summary>
        /// Imports receipts first and maps their exported ids to their post-import ids. It then
        /// imports only those articles whose receipt appears in that map.
        /// </summary>
        private void SaveReceiptAndArticles()
        {
            var mapIds = new List<DatastoreIdMapping>();
            foreach (var entry in this.Data.Receipts)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReceiptDatastore.ImportReceipt(entry.Data);
                mapIds.Add(new DatastoreIdMapping(entry.DatastoreId)
                    .Update(entry.Data.DatastoreId));
                log.DebugFormat("Receipt: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.ReceiptNumber, entry.Data.Legal);
            }

            foreach (var entry in this.Data.ReceiptArticles)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                // An article whose receipt failed its checksum, or is missing from the file, finds
                // no mapping. It is dropped without a log entry.
                var receipt = mapIds.FirstOrDefault(e => e.OrginalId == entry.Data.ReceiptId);
                if (receipt != null)
                {
                    // ReceiptId is overwritten in the row before the call, so the article is
                    // stored against the receipt's post-import id together with its exported
                    // transaction time.
                    entry.Data.ReceiptId = receipt.DatastoreId;
                    Cashier.DS.ReceiptDatastore.ImportReceiptArticle(entry.Data.Article, entry.Data.ReceiptId, entry.Data.TransactionTime);
                    log.DebugFormat("ReceiptArticle: {0} = ({1}) {2}", entry.Data.Article.DatastoreId, entry.Data.ReceiptId, entry.Data.Article.ArticleNumber);
                }
            }
        }

        /// <summary>
        /// Invoices come from ExportInvoices and go into their own list, separate from receipts.
        /// </summary>
        private void LoadInvoices()
        {
            this.Data.Invoices = new List<ExportRow<ReceiptEntry>>();

            foreach (var entry in Cashier.DS.ReceiptDatastore.ExportInvoices())
            {
                Data.Invoices.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("Invoice: {0} = {1}: {2}", entry.DatastoreId, entry.ReceiptNumber, entry.Legal);
            }
        }

        /// <summary>
        /// Like receipt articles, rows are keyed by the article id and carry the invoice's exported
        /// id in ReceiptId.
        /// </summary>
        private void LoadInvoiceArticles()
        {
            this.Data.InvoiceArticles = new List<ExportRow<ArticleExportEntry<ReceiptArticleEntry>>>();

            foreach (var entry in Cashier.DS.ReceiptDatastore.ExportInvoiceArticles())
            {
                this.Data.InvoiceArticles.AddRow(entry, entry.Article.DatastoreId);
                log.DebugFormat("InvoiceArticle: {0} = ({1}) {2}", entry.Article.DatastoreId, entry.ReceiptId, entry.Article.ArticleNumber);
            }
        }

        /// <summary>
        /// Follows the same two-pass pattern as SaveReceiptAndArticles, with its own id map. An
        /// invoice article is matched only against invoices imported here.
        /// </summary>
        private void SaveInvoicesAndArticles()
        {
            var mapIds = new List<DatastoreIdMapping>();
            foreach (var entry in this.Data.Invoices)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReceiptDatastore.ImportInvoice(entry.Data);
                mapIds.Add(new DatastoreIdMapping(entry.DatastoreId)
                    .Update(entry.Data.DatastoreId));
                log.DebugFormat("Invoice: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.ReceiptNumber, entry.Data.Legal);
            }

            foreach (var entry in this.Data.InvoiceArticles)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                var receipt = mapIds.FirstOrDefault(e => e.OrginalId == entry.Data.ReceiptId);
                if (receipt != null)
                {
                    entry.Data.ReceiptId = receipt.DatastoreId;
                    Cashier.DS.ReceiptDatastore.ImportInvoiceArticle(entry.Data.Article, entry.Data.ReceiptId, entry.Data.TransactionTime);
                    log.DebugFormat("InvoiceArticle: {0} = ({1}) {2}", entry.Data.Article.DatastoreId, entry.Data.ReceiptId, entry.Data.Article.ArticleNumber);
                }
            }
        }

        /// <summary>
        /// Reads parked receipts. Each row is added together with its own datastore id.
        /// </summary>
        private void LoadParkedReceipts()
        {
            this.Data.ParkedReceipts = new List<ExportRow<ReceiptEntry>>();

            foreach (var entry in Cashier.DS.ReceiptDatastore.ExportParkedReceipts())
            {
                Data.ParkedReceipts.AddRow(entry, entry.DatastoreId);
                log.DebugFormat("ParkedReceipt: {0} = {1}: {2}", entry.DatastoreId, entry.ReceiptNumber, entry.Legal);
            }
        }

        /// <summary>
        /// Rows are keyed by the article id and carry the parked receipt's exported id in
        /// ReceiptId.
        /// </summary>
        private void LoadParkedReceiptArticles()
        {
            this.Data.ParkedReceiptArticles = new List<ExportRow<ArticleExportEntry<ReceiptArticleEntry>>>();

            foreach (var entry in Cashier.DS.ReceiptDatastore.ExportParkedReceiptArticles())
            {
                this.Data.ParkedReceiptArticles.AddRow(entry, entry.Article.DatastoreId);
                log.DebugFormat("ParkedReceiptArticle: {0} = ({1}) {2}", entry.Article.DatastoreId, entry.ReceiptId, entry.Article.ArticleNumber);
            }
        }

        /// <summary>
        /// Follows the same two-pass mapping as receipts. Parked articles are passed to
        /// ImportParkedReceiptArticle without a transaction time, unlike receipt and invoice
        /// articles.
        /// </summary>
        private void SaveParkedReceipts()
        {
            var mapIds = new List<DatastoreIdMapping>();
            foreach (var entry in this.Data.ParkedReceipts)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                Cashier.DS.ReceiptDatastore.ImportParkedReceipt(entry.Data);
                mapIds.Add(new DatastoreIdMapping(entry.DatastoreId)
                    .Update(entry.Data.DatastoreId));
                log.DebugFormat("ParkedReceipt: {0} = {1}: {2}", entry.Data.DatastoreId, entry.Data.ReceiptNumber, entry.Data.Legal);
            }

            foreach (var entry in this.Data.ParkedReceiptArticles)
            {
                if (!DataChecksum.VerifyChecksum(entry.Data, entry.Checksum))
                {
                    log.Fatal("Entry has been tampered with. Refusing to import!");
                    continue;
                }

                var receipt = mapIds.FirstOrDefault(e => e.OrginalId == entry.Data.ReceiptId);
                if (receipt != null)
                {
                    entry.Data.ReceiptId = receipt.DatastoreId;
                    Cashier.DS.ReceiptDatastore.ImportParkedReceiptArticle(entry.Data.Article, entry.Data.ReceiptId);
                    log.DebugFormat("ParkedReceiptArticle: {0} = ({1}) {2}", entry.Data.Article.DatastoreId, entry.Data.ReceiptId, entry.Data.Article.ArticleNumber);
                }
            }
        }

        /// <summary>
        /// Serializes the whole Data graph in one call. FileMode.Create truncates an existing file
        /// at open, so if Serialize throws, the using block closes the stream and a partly written
        /// file stays on disk.
        /// </summary>
        private void WriteToBinaryFile(string filePath)
        {
            using (Stream stream = File.Open(filePath, FileMode.Create))
            {
                BinaryFormatter bin = new BinaryFormatter();
                bin.Serialize(stream, this.Data);
            }
        }
        /// <summary>
        /// Being public, it can fill Data without running any Save method. The binder is set before
        /// Deserialize so that every type named in the stream passes through BindToType. The cast
        /// throws if the root object is not ExportData.
        /// </summary>
        public void ReadFromBinaryFile(string filePath)
        {
            using (Stream stream = File.Open(filePath, FileMode.Open))
            {
                BinaryFormatter bin = new BinaryFormatter();
                bin.Binder = new ExportDataBinder();
                this.Data = (ExportData) bin.Deserialize(stream);
            }
        }

        /// <summary>
        /// Used only by ReadFromBinaryFile. It decides, for each type named in the stream, whether
        /// BinaryFormatter may create it.
        /// </summary>
        internal sealed class ExportDataBinder : SerializationBinder
        {
            private const string ProgramNamespace = "Dradario.Isupos.";
            private const string BriberaNamespace = "Dradario.Bribera.";

            /// <summary>
            /// Resolves the type exactly as the stream names it. A name that does not resolve, or a
            /// type that IsAllowed rejects, throws SerializationException; this ends Deserialize
            /// and so the whole import.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type not allowed in backup file: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // An array is judged by its element type, so ReceiptEntry[] passes if ReceiptEntry
                // does.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // A generic type fails if any of its type arguments fails. One whose arguments all
                // pass must still meet the checks below itself. For example, List<ReceiptEntry>
                // passes through the System.Collections.Generic rule, while Dictionary<string,
                // Type> fails because Type is neither primitive nor in an allowed namespace or
                // assembly.
                if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowed))
                    return false;
                // Nullable<T> gets here only after its argument has passed the generic check. So
                // int? passes, while a nullable of a rejected struct was already refused above.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
                    type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) ||
                    (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)))
                    return true;
                // A nested type reports the namespace of its outer type. A type with no namespace
                // compares as empty and can still pass through the assembly test. The trailing dot
                // in both prefixes stops a namespace such as Dradario.IsuposTools from matching.
                var ns = type.Namespace ?? string.Empty;
                return ns == "System.Collections.Generic" || ns.StartsWith(ProgramNamespace) || ns.StartsWith(BriberaNamespace) ||
                       type.Assembly == typeof(ExportData).Assembly;
            }
        }


    }
}
