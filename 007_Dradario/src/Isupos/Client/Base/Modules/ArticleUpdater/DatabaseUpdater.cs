/*
 * Runs one background import thread that, every ten seconds or so, goes through the files
 * ArticleLoader saved, bulk-upserts their articles into the article datastore and deletes each
 * processed file. Articles on the current receipt, and all remaining articles once a stop is
 * requested, are held back and written to a new file so a later pass imports them.
 * CurrentUpdateCount tracks the articles taken from the file being processed, so PendingCount,
 * which re-reads every pending file, can subtract them. StopUpdate is the shared flag checked by
 * this loop, by the downloader and by the synchronizer's monitor.
 */
using System;
using System.Reflection;
using System.Threading;
using log4net;
using System.IO;
using Dradario.Isupos.Client.Base.Data.Central;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Modules.ArticleUpdater
{
    /// <summary>
    /// Article updater (which runs in it's own thread), imports the stored article files into the database.
    /// </summary>
    public class DatabaseUpdater
    {
        private static readonly double uiUpdateGraceTime = 10; //10 seconds

        #region `stop update` object lock
        private static volatile bool _stopUpdate = false;

        /// <summary>
        /// Value used to control if article file updater thread (and it's use) is forced to stop working when shutting down the Cashier.
        /// </summary>
        public static bool StopUpdate
        {
            get
            {
                lock (DavyJonesLocker)
                {
                    return _stopUpdate;
                }
            }
            set
            {
                lock (DavyJonesLocker)
                {
                    _stopUpdate = value;
                }
            }
        }
        #endregion
        #region `update count` object lock
        /// <summary>
        /// Reset to zero at the start of each file, after a failed upsert, and after the file is
        /// deleted.
        /// </summary>
        private static int _updateCount = 0;
        public static int CurrentUpdateCount
        {
            get
            {
                lock (DavyJonesLocker)
                {
                    return _updateCount;
                }
            }
            set
            {
                lock (DavyJonesLocker)
                {
                    _updateCount = value;
                }
            }
        }

        #endregion
        /// <summary>
        /// Loads every pending file in full to count its entries. Example: files with 5000 and 300
        /// entries while 1200 entries of the current file have been taken for import gives 5300 -
        /// 1200 = 4100.
        /// </summary>
        public static int PendingCount
        {
            get
            {
                var cf = new CompactFileHandler<CentralArticlesResult>();
                int cnt = 0;

                foreach (var fileName in Directory.GetFiles(ArticleLoader.GetPath(ArticleLoader.LOCAL_STORE_PATH)))
                {
                    var tmp = cf.Load(fileName);
                    if (tmp != null && tmp.list != null)
                    {
                        cnt += tmp.list.Count;
                    }
                }
                return cnt - CurrentUpdateCount;
            }
        }

        /// <summary>
        /// Static, so at most one import thread exists; it stays set until Stop clears it.
        /// </summary>
        private static Thread child;
        private string filePath;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly object DavyJonesLocker = new object();

        public static void UpdateData()
        {
            // A call while the field is set starts nothing, even if that thread's loop has already
            // ended.
            if (child == null)
            {
                log.Debug("Starting fileupdater");

                child = new Thread(() =>
                {
                    new DatabaseUpdater().Update();
                });
                child.IsBackground = true;
                child.Start();
            }
        }

        public static void Stop()
        {
            if (child != null)
            {
                // Waits up to two seconds for the loop to see StopUpdate before aborting the
                // thread.
                child.Join(2000);
                if (child.IsAlive)
                {
                    child.Abort();
                }
                child = null;
            }
        }

        private DatabaseUpdater()
        {
            filePath = ArticleLoader.GetPath(ArticleLoader.LOCAL_STORE_PATH);
        }

        private void Update()
        {
            while (!StopUpdate)
            {
                // GetFiles returns a snapshot, so files written during this pass, including
                // requeued ones, are handled in the next pass.
                foreach (var singleFile in Directory.GetFiles(filePath))
                {
                    if (!StopUpdate)
                    {
                        UpdateArticles(singleFile);
                    }
                }
                // Ten one-second sleeps, so a stop is noticed within about a second.
                for (int i = 0; i < 10 && !StopUpdate; i++)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Sorts the file's entries into those to import now and those to keep, upserts the first
        /// group in one bulk call, writes the kept entries to a new file, and deletes the original
        /// file.
        /// </summary>
        private static void UpdateArticles(string filename)
        { 
            log.DebugFormat($"Dealing with datafile: {filename}");
            var cf = new CompactFileHandler<CentralArticlesResult>();
            var ades = cf.Load(filename);
            CentralArticlesResult tobeAdded = new CentralArticlesResult
            {
                Total = 0,
                Page = 0,
                PageSize = 0,
                list = new List<CentralArticleResult>()
            };
            CurrentUpdateCount = 0;
            if (ades != null && ades.list != null)
            {
                List<CentralArticleEntry> addme = new List<CentralArticleEntry>();

                foreach (var aa in ades.list)
                {
                    try
                    {
                        // Once StopUpdate is set, every remaining entry is kept for later. If the
                        // receipt check throws, the entry is only logged and lands in neither
                        // list.
                        if (Cashier.IsArticleUsedOnCurrentReceipt(aa.ArticleNumber) || StopUpdate)
                        {
                            tobeAdded.list.Add(aa);
                        }
                        else
                        {
                            CurrentUpdateCount++;
                            addme.Add(aa.Article);
                        }                        
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error occurred when importing articles into DB", ex);
                    }
                }
                try
                {
                    Cashier.DS.ArticleDatastore.UpsertBulk(addme);
                }
                catch (Exception ex)
                {
                    // The file is kept, so its articles are imported again in the next pass.
                    log.Error("Error occurred when importing articles into DB", ex);
                    CurrentUpdateCount = 0;
                    // Returning here skips both the requeue and the deletion.
                    return;
                }

                if (tobeAdded.list.Count > 0)
                {
                    log.DebugFormat("Requing {0} articles for later update.", tobeAdded.list.Count);
                    // Total and PageSize are set to the kept count, and Page stays 0.
                    tobeAdded.Total = tobeAdded.list.Count;
                    tobeAdded.PageSize = tobeAdded.list.Count;

                    // The new file is written before the original is deleted, and it is named
                    // after the current time.
                    cf.Save(string.Format("{0}\\{1:yyMMddHHmmssfff}", ArticleLoader.GetPath(ArticleLoader.LOCAL_STORE_PATH), DateTime.Now), tobeAdded);
                }
            }
            else
            {
                log.WarnFormat("Loaded article file {0} seems to not contain any data.", filename);
            }

            try
            {
                // If the delete fails, the file stays and is imported again in the next pass, and
                // the count is not reset.
                File.Delete(filename);
                CurrentUpdateCount = 0;
            }
            catch (Exception ex)
            {
                log.Fatal("Unable to delete PA.DAT file " + filename + " from disk.", ex);
            }
            // Runs after every file, including files with no data and files that could not be
            // deleted.
            Cashier.UpdateArticleList();
        }
    }
}
