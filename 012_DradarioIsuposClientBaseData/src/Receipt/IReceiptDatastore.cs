/*
 * Contract for receipt storage, extending IDatastore<ReceiptEntry>. Receipts and invoices are
 * fetched by number plus legal entity or by datastore id, receipts also by public id, and both are
 * listed or broken into ReceiptArticleEntry rows by date range and legal entity. Paused receipts
 * form a separate set: PauseReceiptEntry stores one with a note, GetPausedReceiptEntry and
 * ActivateReceiptEntry take its paused id, and DeletePausedReceiptEntry removes it by datastore
 * id. Number series are read per legal entity, and each of the nine Export methods has an Import
 * counterpart.
 */
using System;
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Receipt.Order;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.User;


namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    public interface IReceiptDatastore : IDatastore<ReceiptEntry>
    {
        //
        // Receipts
        //

        ReceiptEntry GetReceiptEntry(int ReceiptNumber, string Legal);
        /// <summary>
        /// Of the three GetReceiptEntry overloads, the lone int is the datastore id, not the
        /// receipt number; the receipt number always comes paired with a legal entity.
        /// </summary>
        ReceiptEntry GetReceiptEntry(int datastoreId);
        ReceiptEntry GetReceiptEntry(string publicId);
        List<ReceiptEntry> GetReceiptEntryList(DateTime FromDate, DateTime ToDate, string Legal);
        List<ReceiptArticleEntry> GetArticleEntryList(ReceiptEntry ReceiptEntry);
        List<ReceiptArticleEntry> GetArticleEntryList(DateTime FromDate, DateTime ToDate, string Legal);

        /// <summary>
        /// Same date range and legal entity as the overload above, narrowed to one article number.
        /// </summary>
        List<ReceiptArticleEntry> GetArticleEntryList(
            DateTime FromDate,
            DateTime ToDate,
            string ArticleNumber,
            string Legal);

        void PauseReceiptEntry(ReceiptEntry ReceiptEntry, string PauseNote, string Legal);
        void DeletePausedReceiptEntry(int datastoreId);
        /// <summary>
        /// Unlike NewPreviewReceiptEntry, a new receipt takes both a legal entity and an
        /// organisation number.
        /// </summary>
        ReceiptEntry NewReceiptEntry(string legal, string orgNum);
        PreviewReceiptEntry NewPreviewReceiptEntry(string Legal);
        List<ReceiptEntry> GetPausedReceiptEntryList(DateTime FromDate, DateTime ToDate, string Legal);
        /// <summary>
        /// Takes the paused receipt's id, not a receipt number, and returns the receipt as a
        /// ReceiptEntry.
        /// </summary>
        ReceiptEntry ActivateReceiptEntry(int PausedReceiptId);
        ReceiptEntry GetPausedReceiptEntry(int PausedReceiptId);
        void AddPrintCopy(int ReceiptNumber, string Legal);
        
        /// <summary>
        /// Attaches a string receipt id to the receipt found by its number and legal entity.
        /// </summary>
        void SetReceiptId(int receiptNumber, string legal, string receiptId);

        //
        // Invoices
        //

        ReceiptEntry GetInvoiceEntry(int datastoreId);
        /// <summary>
        /// Invoices reuse ReceiptEntry and ReceiptArticleEntry, so invoice and receipt data share
        /// one shape and differ only in which methods read them.
        /// </summary>
        ReceiptEntry GetInvoiceEntry(int ReceiptNumber, string Legal);
        List<ReceiptEntry> GetInvoiceEntryList(DateTime FromDate, DateTime ToDate, string Legal);
        List<ReceiptArticleEntry> GetInvoiceArticleEntryList(ReceiptEntry ReceiptEntry);
        List<ReceiptArticleEntry> GetInvoiceArticleEntryList(DateTime FromDate, DateTime ToDate, string Legal);

        //
        // Number series
        //

        int PeekNextInvoiceNumber(string Legal);
        /// <summary>
        /// Proformas have only a Get method, while invoice and receipt numbers are exposed only
        /// through Peek.
        /// </summary>
        int GetNextProformaNumber(string Legal);
        int PeekNextReceiptNumber(string Legal);

        //
        // Export/Import
        //
        
        IEnumerable<NextReportNumberEntry> ExportNextInvoiceNumbers();
        IEnumerable<NextReportNumberEntry> ExportNextProformaNumbers();
        IEnumerable<NextReportNumberEntry> ExportNextReceiptNumbers();
        IEnumerable<ReceiptEntry> ExportReceipts();
        /// <summary>
        /// Article rows are exported wrapped in ArticleExportEntry&lt;ReceiptArticleEntry&gt;,
        /// while the matching imports take the row and its context as separate arguments.
        /// </summary>
        IEnumerable<ArticleExportEntry<ReceiptArticleEntry>> ExportReceiptArticles();
        IEnumerable<ReceiptEntry> ExportInvoices();
        IEnumerable<ArticleExportEntry<ReceiptArticleEntry>> ExportInvoiceArticles();
        IEnumerable<ReceiptEntry> ExportParkedReceipts();
        IEnumerable<ArticleExportEntry<ReceiptArticleEntry>> ExportParkedReceiptArticles();
        
        void ImportNextInvoiceReportNumber(NextReportNumberEntry entry);
        void ImportNextProformaNumber(NextReportNumberEntry entry);
        void ImportNextReceiptNumber(NextReportNumberEntry entry);
        void ImportReceipt(ReceiptEntry entry);
        /// <summary>
        /// Receipt and invoice article imports take the row with a datastore id and a transaction
        /// time; the parked receipt article import takes no time.
        /// </summary>
        void ImportReceiptArticle(ReceiptArticleEntry entry, int datastoreId, DateTime transTime);
        void ImportInvoice(ReceiptEntry entry);
        void ImportInvoiceArticle(ReceiptArticleEntry entry, int datastoreId, DateTime transTime);
        void ImportParkedReceipt(ReceiptEntry entry);
        void ImportParkedReceiptArticle(ReceiptArticleEntry entry, int datastoreId);
    }
}
