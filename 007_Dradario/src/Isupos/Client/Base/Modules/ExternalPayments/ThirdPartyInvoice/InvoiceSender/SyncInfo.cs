/*
 * Holds one queued invoice with its retry state and stores it as its own file in the cache
 * directory, named by Filename. On its first call Save names the object; once the object is more
 * than six months old, Save deletes the file instead of writing it. Load and FileList let
 * QueueList rebuild its index from those files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Dradario.Isupos.Client.Base.Data.WebAPI.Invoices;
using System.Reflection;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice.InvoiceSender
{
    public class SyncInfo
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Filename { get; set; }

        public Invoice Invoice { get; set; }
        public string LastSyncResult { get; set; }
        public int RetryCount { get; set; }

        public DateTime CreatedTime { get; set; }
        public DateTime? NextRetry { get; set; }

        private static string Path(string filename)
        {
            return QueueList.CachePath + "\\" + filename;
        }

        public void Save()
        {
            if (String.IsNullOrWhiteSpace(Filename))
            {
                Filename = Guid.NewGuid().ToString();
                CreatedTime = DateTime.Now;
            }
            // Example: a seven-month-old item that fails again has its file deleted here instead
            // of rewritten.
            if (CreatedTime < DateTime.Now.AddMonths(-6))
            {
                Delete();
                return;
            }
            new CompactFileHandler<SyncInfo>().Save(Path(Filename), this);
        }
        public void Delete()
        {
            if (!String.IsNullOrWhiteSpace(Filename))
            {
                File.Delete(Path(Filename));
            }
        }

        public static SyncInfo Load(string filename)
        {
            return new CompactFileHandler<SyncInfo>().Load(Path(filename));
        }

        public static IEnumerable<string> FileList
        {
            get
            {
                // Returns names only, without the directory, so they match the Filename values in
                // queue entries; the index file is included.
                return Directory.EnumerateFiles(QueueList.CachePath).Select(p => System.IO.Path.GetFileName(p));
            }
        }
    }
}
