/*
 * Keeps the index of pending invoice sync files and picks which one to send next. The index, a
 * list of QueueInfo entries, is saved as a file in the same cache directory as the SyncInfo files.
 * Load reconciles it with that directory before SenderManager's loop keeps calling
 * SendNextInQueue. Every access to the shared Queue list takes the Kraken lock, while file reads
 * and network sends run outside it.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Dradario.Isupos.Client.Base.Data.WebAPI.Invoices;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice.InvoiceSender
{
    public class QueueList
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Where to put locally store queue files
        /// </summary>
        internal const string LOCAL_STORE_PATH = "\\cache\\3ql.dat";

        private const string FILE_NAME = "index.3ql";

        private static string Path
        {
            // The index shares the cache directory with the sync files, so Load must skip it when
            // scanning.
            get { return CachePath + "\\" + FILE_NAME; }
        }

        internal static string CachePath
        {
            get
            {
                // This path is used as a directory and is created on each access if absent; a
                // creation failure is logged and rethrown as a plain Exception.
                var path = Cashier.CommonAppDataPath + LOCAL_STORE_PATH;
                if (!string.IsNullOrWhiteSpace(path) && !Directory.Exists(path))
                {
                    try
                    {
                        Directory.CreateDirectory(path);
                    }
                    catch
                    {
                        log.FatalFormat("Cachefile directory is missing and cannot be created. Path: {0}", path);
                        throw new Exception(String.Format("Cachefile directory is missing and cannot be created. Path: {0}", path));
                    }
                }
                return path;
            }
        }

        public static QueueList Instance { get; } = new QueueList();
        public List<QueueInfo> Queue { get; private set; } = new List<QueueInfo>();

        readonly object Kraken = new object();
        private QueueList() { }

        public void Load()
        {
            lock (Kraken)
            {
                // A null load result starts an empty queue, which is then rebuilt from the files
                // found below.
                Queue = new CompactFileHandler<List<QueueInfo>>().Load(Path) ?? new List<QueueInfo>();
            }
            var fileList = SyncInfo.FileList;
            List<string> newFiles;
            lock (Kraken)
            {
                // These are sync files on disk without an index entry; the lock is dropped while
                // each one is read.
                newFiles = fileList.Except(Queue.Select(e => e.Filename)).ToList();
            }

            foreach (var file in newFiles)
            {
                if (file == FILE_NAME)
                {
                    continue;
                }
                var syncObj = SyncInfo.Load(file);
                if (syncObj != null)
                {
                    lock (Kraken)
                    {
                        Queue.Add(new QueueInfo
                        {
                            Filename = syncObj.Filename,
                            NextRetry = syncObj.NextRetry
                        });
                    }
                }
            }

            List<string> removedFiles;
            lock (Kraken)
            {
                // Entries whose file no longer exists are dropped before the index is saved.
                removedFiles = Queue.Select(e => e.Filename).Except(fileList).ToList();
            }
            foreach (var file in removedFiles)
            {
                lock (Kraken)
                {
                    Queue.RemoveAll(e => e.Filename == file);
                }
            }

            Save();
        }

        public void Save()
        {
            lock (Kraken)
            {
                new CompactFileHandler<List<QueueInfo>>().Save(Path, Queue);
            }
        }

        public void AddToQueue(Invoice invoices)
        {
            // NOTE: Save it first because the sync methods needs a file to read from
            var syncObj = new SyncInfo { Invoice = invoices };

            lock (Kraken)
            {
                // Save gives a fresh SyncInfo a new GUID file name and creation time, so Filename
                // is only known after this call; NextRetry stays null, so SendNextInQueue picks
                // this entry first.
                syncObj.Save();
                Queue.Add(new QueueInfo
                {
                    Filename = syncObj.Filename,
                    NextRetry = syncObj.NextRetry
                });
            }
            Save();
        }

        public void RemoveFromQueue(string file)
        {
            // Only the in-memory list changes; callers save the index afterwards.
            lock (Kraken)
            {
                Queue.RemoveAll(e => e.Filename == file);
            }
        }

        /// <summary>
        /// Finds the file in queue which is supposed to resent next and sends it.
        /// </summary>
        /// <returns>Returns true if nothing was send</returns>
        public bool SendNextInQueue()
        {
            string nextFilename = null;
            lock (Kraken)
            {
                // Never-attempted entries (NextRetry null) come before due ones; a null NextRetry
                // compares false with the current time, so the second search skips them.
                var nextItem = Queue.FirstOrDefault(e => e.NextRetry == null) ?? Queue.FirstOrDefault(e => e.NextRetry <= DateTime.Now);
                nextFilename = nextItem?.Filename;
            }

            if (nextFilename != null)
            {
                // The send runs outside the lock. Sync returns null if the file could not be
                // loaded, or if the send succeeded and the file was deleted; otherwise the
                // returned object carries the new NextRetry.
                var syncObj = Synchronizer.Sync(SyncInfo.Load(nextFilename));
                if (syncObj == null)
                {
                    RemoveFromQueue(nextFilename);
                }
                else
                {
                    lock (Kraken)
                    {
                        Queue.FirstOrDefault(e => e.Filename == nextFilename).NextRetry = syncObj.NextRetry;
                    }
                }
                Save();
                // False means an item was handled; SenderManager then waits 50 ms instead of 1 s
                // before the next call.
                return false;
            }
            return true;
        }
    }
}
