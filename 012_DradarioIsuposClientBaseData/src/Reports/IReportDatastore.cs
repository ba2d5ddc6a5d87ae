/*
 * Contract for reports and the journal on top of IDatastore<ReportEntry>. It covers Z reports per
 * legal entity by id, new X and Z reports, and journal entries, events and transactions by date
 * range or id, plus export and import of report data and next report numbers.
 */
using System;
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Journal;


namespace Dradario.Isupos.Client.Base.Data.Reports
{
    public interface IReportDatastore : IDatastore<ReportEntry>
    {
        ReportEntry GetZReport(string legal, int ReportId);
        ReportEntry NewZReport(string legal);
        ReportEntry NewXReport(string legal);
        Dictionary<int, DateTime> GetZreportList(string legal);
        List<JournalEntry> GetJournalList(DateTime from, DateTime to, string Legal);
        /// <summary>
        /// Two ways into the journal: NewJournalEntry builds an entry from text and a legal entity,
        /// while StoreJournalEntry saves a JournalEntry the caller has already built.
        /// </summary>
        void NewJournalEntry(string eventText, string information, string Legal);
        void StoreJournalEntry(JournalEntry entry);

        IEnumerable<JournalEntry> ExportJournal();

        void AddJournalEvent(EventEntry eventEntry);
        void AddJournalTransaction(TransactionEntry transactionEntry);

        List<EventEntry> GetJournalEvents(DateTime from, DateTime to, string legal);
        List<TransactionEntry> GetJournalTransactions(DateTime from, DateTime to, string legal);
        
        TransactionEntry GetJournalTransactionById(int id);

        /// <summary>
        /// Looks up a signature string by legal entity and receipt number.
        /// </summary>
        string GetSignature(string legal, int receiptNumber);
        
        IEnumerable<EventEntry> ExportEventEntries();
        IEnumerable<TransactionEntry> ExportTransactionEntries();
        IEnumerable<NextReportNumberEntry> ExportNextReportNumbers();
        IEnumerable<ReportEntry> ExportReports();
        
        void ImportNextReportNumber(NextReportNumberEntry entry);
        void ImportReport(ReportEntry entry);
    }
}
