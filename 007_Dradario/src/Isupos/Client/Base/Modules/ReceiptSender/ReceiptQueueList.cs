/*
 * Keeps an in-memory, disk-backed queue of unsent receipts, each entry pairing a receipt file name
 * with the time it may next be tried. Load reads the saved index from the cache directory, then
 * reconciles it with the receipt files actually on disk: it adds entries for files with no entry
 * and drops entries whose files are gone. AddReceiptToQueue writes a new receipt file and entry.
 * SendNextInQueue picks one due entry, passes it to ReceiptSynchronizer.Sync, then removes or
 * reschedules it. Access to Queue goes through the Kraken lock, and each public method except
 * RemoveFromQueue rewrites the index at the end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.ReceiptSender
{
    public class ReceiptQueueList
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Appended to the common app data path, this names the cache directory that holds the
        /// index and every receipt file; CachePath creates it as a directory, not as a file.
        /// </summary>
        internal const string LOCAL_STORE_PATH = "\\cache\\ucr.dat"; //UCR = Unsynced cashreceipt
        /// <summary>
        /// The index lives in the same directory as the receipt files, so the directory listing
        /// includes it and Load has to skip it.
        /// </summary>
        private const string FILE_NAME = "index.rql"; //RQL = receiptquequelist


        private static string Path => CachePath + "\\" + FILE_NAME;
        /// <summary>
        /// Creates the directory on first use; if creation fails it logs and throws, so any caller
        /// that builds a cache path can fail here.
        /// </summary>
        internal static string CachePath
        {
            get
            {
                string path = Cashier.CommonAppDataPath + LOCAL_STORE_PATH;
                if (!string.IsNullOrWhiteSpace(path) && !System.IO.Directory.Exists(path))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                    catch
                    {
                        log.FatalFormat("Cachefile directory is missing and cannot be created. Path: {0}", path);
                        throw new System.Exception($"Cachefile directory is missing and cannot be created. Path: {path}");
                    }
                }

                return path;
            }
        }

        public List<ReceiptQueueInfo> Queue { get; private set; }
        /// <summary>
        /// Guards Queue, which the sync worker thread and the threads started for each new receipt
        /// use at the same time.
        /// </summary>
        private readonly object Kraken = new object();
        public static ReceiptQueueList Instance { get; } = new ReceiptQueueList();

        private ReceiptQueueList()
        {
        }

        public void Load()
        {
            lock (Kraken)
            {
                // When the handler returns null, an empty list is used instead, and the
                // reconciliation below rebuilds entries from the receipt files on disk.
                Queue = new CompactFileHandler<List<ReceiptQueueInfo>>().Load(Path) ?? new List<ReceiptQueueInfo>();
            }

            // Get list of files on the disk
            var fileList = ReceiptSyncInfo.FileList;

            // Check for any missing files in the queue (i.e. from previous corruption)
            List<string> newFiles;
            // File names on disk that have no queue entry; the index file itself is always in this
            // set, which is why the loop below skips FILE_NAME.
            lock (Kraken) newFiles = fileList.Except(Queue.Select(e => e.Filename)).ToList();
            foreach (string file in newFiles)
            {
                if (file != FILE_NAME)
                {
                    var missingFile = ReceiptSyncInfo.Load(file);
                    if (missingFile != null)
                    {
                        lock (Kraken)
                        {
                            // Recovered entries keep their stored NextRetry, so a receipt that was
                            // already backing off is not retried early.
                            Queue.Add(new ReceiptQueueInfo {Filename = missingFile.Filename, NextRetry = missingFile.NextRetry});
                        }
                    }
                }
            }

            // Remove queue entries for any missing files
            List<string> removedFiles;
            // Entries whose file is no longer in the directory are dropped, for example a receipt
            // file that ReceiptSyncInfo.Save deleted once it was over six months old.
            lock (Kraken) removedFiles = Queue.Select(e => e.Filename).Except(fileList).ToList();
            foreach (string file in removedFiles)
            {
                lock (Kraken) Queue.RemoveAll(e => e.Filename == file);
            }

            // Save to make sure the queue stays updated
            Save();
        }

        public void Save()
        {
            lock (Kraken) new CompactFileHandler<List<ReceiptQueueInfo>>().Save(Path, Queue);
        }

        public void AddReceiptToQueue(Client.Base.Data.WebAPI.Receipts.Receipt receipt)
        {
            // Lazy load for callers that enqueue before the worker thread has called Load.
            if (Queue == null) Load();

            ReceiptSyncInfo tosyncInfo = new ReceiptSyncInfo { Receipt = receipt };

            lock (Kraken)
            {
                // Save assigns the GUID file name and creation time, so the entry can only be
                // built after it; holding the lock means no other thread sees the queue between
                // the file write and the new entry.
                tosyncInfo.Save();
                // NextRetry is still null here, so SendNextInQueue takes this receipt ahead of any
                // receipt that is backing off.
                Queue.Add(new ReceiptQueueInfo { Filename = tosyncInfo.Filename, NextRetry = tosyncInfo.NextRetry });
            }

            Save();
        }

        /// <summary>
        /// Does not write the index; SendNextInQueue calls Save right after using this.
        /// </summary>
        public void RemoveFromQueue(string file)
        {
            lock (Kraken)
            {
                Queue.RemoveAll(e => e.Filename == file);
            }
        }

        public bool SendNextInQueue()
        {
            string nextFilename = null;
            lock (Kraken)
            {
                // Entries never tried come first; otherwise the first entry in list order whose
                // retry time has passed is taken, not the one with the earliest time.
                var next = Queue.FirstOrDefault(e => e.NextRetry == null) ??
                           Queue.FirstOrDefault(e => e.NextRetry != null && e.NextRetry <= System.DateTime.Now);
                nextFilename = next?.Filename;
            }

            if (nextFilename != null)
            {
                var infoObj = ReceiptSyncInfo.Load(nextFilename);
                var synced = ReceiptSynchronizer.Sync(infoObj);
                // Null means the receipt was sent and its file deleted, or there was nothing to
                // send, so the entry is dropped.
                if (synced == null)
                {
                    RemoveFromQueue(nextFilename);
                }
                else
                {
                    lock (Kraken)
                    {
                        // Copies the new back-off time so this entry is not picked again before
                        // that time.
                        Queue.FirstOrDefault(e => e.Filename == nextFilename).NextRetry = synced.NextRetry;
                    }
                }

                Save();

                // False tells the worker that a receipt was handled and it should check again
                // soon; true means nothing is due yet.
                return false;
            }

            return true;
        }
    }
}
