/*
 * Holds one receipt with its retry state and stores it as its own file, named by a GUID, in the
 * shared cache directory. Save names the file on its first call, and writes nothing but deletes
 * the file once the receipt is more than six months old. Load reads back a single file, and
 * FileList gives the directory listing that ReceiptQueueList.Load reconciles against.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.ReceiptSender
{
    public class ReceiptSyncInfo
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public string Filename { get; set; }
        public Client.Base.Data.WebAPI.Receipts.Receipt Receipt { get; set; }
        public string LastSyncResult { get; set; }
        public int RetryCount { get; set; }
        public DateTime CreatedTime { get; set; }
        public DateTime? NextRetry { get; set; }

        private static string Path(string filename)
        {
            return ReceiptQueueList.CachePath + "\\" + filename;
        }

        public void Save()
        {
            if (string.IsNullOrWhiteSpace(Filename))
            {
                Filename = Guid.NewGuid().ToString();
                CreatedTime = DateTime.Now;
            }

            // Example: a receipt created seven months ago that fails again is deleted here rather
            // than rewritten, and the next ReceiptQueueList.Load drops its entry.
            if (CreatedTime < DateTime.Now.AddMonths(-6))
            {
                Delete();
                return;
            }

            new CompactFileHandler<ReceiptSyncInfo>().Save(Path(Filename), this);
        }
        public void Delete()
        {
            if (!string.IsNullOrWhiteSpace(Filename))
            {
                System.IO.File.Delete(Path(Filename));
            }
        }

        public static ReceiptSyncInfo Load(string filename)
        {
            return new CompactFileHandler<ReceiptSyncInfo>().Load(Path(filename));
        }

        public static IEnumerable<string> FileList => Directory.EnumerateFiles(ReceiptQueueList.CachePath).Select(p => System.IO.Path.GetFileName(p));
    }
}
