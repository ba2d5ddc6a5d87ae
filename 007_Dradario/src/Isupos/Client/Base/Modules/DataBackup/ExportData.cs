/*
 * Defines the serializable snapshot used for data backup. ExportData holds one list per table, and
 * each entry is an ExportRow that carries the row's datastore id, its data and a checksum. AddRow
 * fills a list, computing the checksum from the data alone with DataChecksum.
 */
using System;
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Journal;

namespace Dradario.Isupos.Client.Base.Modules.DataBackup
{
    /// <summary>
    /// Several lists share one row type (four use NextReportNumberEntry, three use ReceiptEntry),
    /// so only the property a row sits in tells which table it belongs to. The lists are not
    /// initialized, so callers must create each one before adding rows.
    /// </summary>
    [Serializable]
    public class ExportData
    {
        public string Filename { get; set; }

        /// <summary>
        /// Settings.SettingsEntry
        /// </summary>
        public List<ExportRow<SettingsEntry>> Settings { get; set; }

        /// <summary>
        /// Settings.MatrixButtonEntry
        /// </summary>
        public List<ExportRow<MatrixButtonEntry>> QuickButtons { get; set; }

        /// <summary>
        /// User.UserEntry
        /// </summary>
        public List<ExportRow<UserEntry>> Users { get; set; }
        
        /// <summary>
        /// Article.ArticleEntry
        /// </summary>
        public List<ExportRow<ArticleEntry>> Articles { get; set; }

        /// <summary>
        /// Article.CustomerEntry
        /// </summary>
        public List<ExportRow<CustomerEntry>> LegacyCustomers { get; set; }

        /// <summary>
        /// Reports.JournalEntry
        /// </summary>
        public List<ExportRow<JournalEntry>> Journal { get; set; }

        /// <summary>
        /// Journal.EventEntry
        /// </summary>
        public List<ExportRow<EventEntry>> V2Events { get; set; }
        /// <summary>
        /// Journal.TransactionEntry
        /// </summary>
        public List<ExportRow<TransactionEntry>> V2Transactions { get; set; }

        /// <summary>
        /// Reports.NextReportNumberEntry
        /// </summary>
        public List<ExportRow<NextReportNumberEntry>> NextReportNumbers { get; set; }

        /// <summary>
        /// Reports.ReportEntry
        /// </summary>
        public List<ExportRow<ReportEntry>> Reports { get; set; }

        /// <summary>
        /// Reports.NextReportNumberEntry
        /// </summary>
        public List<ExportRow<NextReportNumberEntry>> NextInvoiceNumbers { get; set; }
        /// <summary>
        /// Reports.NextReportNumberEntry
        /// </summary>
        public List<ExportRow<NextReportNumberEntry>> NextProformaNumbers { get; set; }
        /// <summary>
        /// Reports.NextReportNumberEntry
        /// </summary>
        public List<ExportRow<NextReportNumberEntry>> NextReceiptNumbers { get; set; }
        /// <summary>
        /// Receipt.ReceiptEntry
        /// </summary>
        public List<ExportRow<ReceiptEntry>> Receipts { get; set; }
        /// <summary>
        /// Receipt.ArticleExportEntry<Receipt.ReceiptArticleEntry>
        /// </summary>
        public List<ExportRow<ArticleExportEntry<ReceiptArticleEntry>>> ReceiptArticles { get; set; }
        /// <summary>
        /// Receipt.ReceiptEntry
        /// </summary>
        public List<ExportRow<ReceiptEntry>> Invoices { get; set; }
        /// <summary>
        /// Receipt.ArticleExportEntry<Receipt.ReceiptArticleEntry>
        /// </summary>
        public List<ExportRow<ArticleExportEntry<ReceiptArticleEntry>>> InvoiceArticles { get; set; }
        /// <summary>
        /// Receipt.ReceiptEntry
        /// </summary>
        public List<ExportRow<ReceiptEntry>> ParkedReceipts { get; set; }
        /// <summary>
        /// Receipt.ArticleExportEntry<Receipt.ReceiptArticleEntry>
        /// </summary>
        public List<ExportRow<ArticleExportEntry<ReceiptArticleEntry>>> ParkedReceiptArticles { get; set; }
    }

    /// <summary>
    /// Must be serializable, as must T, because DataChecksum serializes the data with
    /// BinaryFormatter.
    /// </summary>
    [Serializable]
    public class ExportRow<T>
    {
        public int DatastoreId { get; set; }
        public T Data { get; set; }
        /// <summary>
        /// Covers only Data, not DatastoreId, so changing the id does not invalidate the checksum.
        /// </summary>
        public string Checksum { get; set; }
    }

    public static class ListExtension
    {
        /// <summary>
        /// me must already be created; on a null list, the Add call throws NullReferenceException.
        /// </summary>
        public static void AddRow<T>(this List<ExportRow<T>> me, T data, int id)
        {
            me.Add(new ExportRow<T>
            {
                DatastoreId = id,
                Data = data,
                Checksum = DataChecksum.GetChecksum(data)
            });
        }
    }
}
