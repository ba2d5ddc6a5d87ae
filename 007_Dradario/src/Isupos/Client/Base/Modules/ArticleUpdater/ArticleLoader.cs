/*
 * Downloads articles changed since a stored timestamp, using a chain of per-page threads in which
 * each loader starts the next page, saves its own page, and then joins the child. Each page with
 * entries is written as a separate timestamp-named file in the cache directory; DatabaseUpdater
 * later imports and deletes these files. LoadData does not download while any such file remains.
 * The newest InfoUpdateTime seen on any page raises LastUpdated, and that value is written back to
 * the setting only when no page failed, so the next run asks only for newer changes.
 */
using System;
using System.Linq;
using System.Threading;
using log4net;
using System.Reflection;
using System.IO;
using Dradario.Isupos.Client.Base.Data.Central;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.ArticleUpdater
{
    /// <summary>
    /// Loads updated articles page by page from the central service and stores each page as a file for later import.
    /// </summary>
    public class ArticleLoader
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        private static readonly object DavyJonesLocker = new object();

        /// <summary>
        /// Volatile because page threads set it and LoadData reads it after the chain has joined.
        /// </summary>
        private static volatile bool pageFailed;

        private static readonly int PageSize = 5000;


        public const string LAST_UPDATED_SETTING = "CentralServiceLastArticleSync";

        /// <summary>
        /// Used as a directory: GetPath creates it as one, and each saved page becomes a file
        /// inside it.
        /// </summary>
        public const string LOCAL_STORE_PATH = "\\cache\\pa.dat";

        private Thread child;
        private int page;
        private int pageSize;
        /// <summary>
        /// Passed unchanged to child loaders, so every page uses the same filter even though
        /// LastUpdated moves during the load.
        /// </summary>
        private DateTime updatedSince;

        private ClientAuthentication auth;
        private string url;

        /// <summary>
        /// Reloaded from the setting at the start of each run and only raised by page threads.
        /// </summary>
        public static DateTime LastUpdated { get; set; }

        /// <summary>
        /// Loads all pages of articles updated since the last sync, unless there are still pending files waiting to be imported.
        /// </summary>
        public static void LoadData()
        {
            // GetPath creates the directory if it is missing, so GetFiles works on the first run;
            // if creation failed, GetFiles throws to the caller.
            var cnt = Directory.GetFiles(GetPath(LOCAL_STORE_PATH)).Length;
            if (cnt > 0)
            {
                log.Debug(string.Format("There is {0} pending files to import before we get some more from backend.", cnt));
                return;
            }
            if (Cashier.IsCentralServiceActive)
            {
                LastUpdated = Cashier.GetSetting<DateTime>(LAST_UPDATED_SETTING, DateTime.MinValue);

                log.DebugFormat("Updating articles from apps, updated after {0:yyyy-MM-dd HH:mm:ss}", LastUpdated);

                pageFailed = false;
                // Runs on the calling thread and returns only after the whole page chain has
                // joined.
                new ArticleLoader(0, PageSize, LastUpdated).Load();

                // Saved only after the whole chain has joined; if no page had data or a page
                // failed, the value stays as it was.
                if (!pageFailed)
                {
                    Cashier.SetSetting(LAST_UPDATED_SETTING, LastUpdated);
                }
            }
        }

        private ArticleLoader(int page, int pageSize, DateTime updatedSince)
        {
            this.page = page;
            this.pageSize = pageSize;
            this.auth = new ClientAuthentication()
            {
                AuthenticationType = AuthenticationType.BasicAuthentication,
                Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
                Password = Cashier.GetSetting<string>("CentralServicePassword", ""),
            };

            this.updatedSince = updatedSince;

            // Example: a first sync from DateTime.MinValue sends
            // ArticleInfoUpdatedSince=0001-01-01T00:00:00.000; the 'T' is written literally.
            this.url = string.Format("{0}/api/v2/articles?page={1}&pagesize={2}&ArticleInfoUpdatedSince={3:yyyy-MM-ddTHH:mm:ss.fff}",
                Cashier.GetSetting<string>("CentralServiceUrl", "https://internal.example"),
                this.page,
                this.pageSize,
                updatedSince);
        }

        private void Load()
        {
            // A stop request ends the chain at the next page without marking a failure.
            if (DatabaseUpdater.StopUpdate)
            {
                return;
            }
            log.DebugFormat("Loading page {0} with articles.", page);
            try
            {
                var albsrv = new RestApiClient<CentralArticlesResult>(url, auth);
                var albsr = albsrv.Get().Result;
                if (albsr != null)
                {
                    if (albsr.HasMorePages())
                    {
                        log.Debug("There is more articles, so lets load them too");
                        this.child = new Thread(() =>
                        {
                            new ArticleLoader(this.page + 1, this.pageSize, this.updatedSince).Load();
                        });
                        child.IsBackground = true;
                        child.Start();
                    }
                    if (albsr.list != null && albsr.list.Count > 0)
                    {
                        // Names the file after the current time to the millisecond (15 digits), so
                        // names sort by creation time.
                        new CompactFileHandler<CentralArticlesResult>().Save(string.Format("{0}\\{1:yyMMddHHmmssfff}", GetPath(LOCAL_STORE_PATH), DateTime.Now), albsr);
                        // Pages run concurrently, so the newest time is merged under the lock and
                        // can only move forward.
                        var maxUpdate = albsr.list.Max(e => e.Article.InfoUpdateTime);
                        lock (DavyJonesLocker)
                        {
                            if (LastUpdated < maxUpdate)
                            {
                                LastUpdated = maxUpdate;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unable to load and update articles from Apps. Page:{0}, PageSize: {1}\n{2}", page, pageSize, ex);
                pageFailed = true;
            }
            if (child != null)
            {
                child.Join();
            }
        }

        /// <summary>
        /// Creates the whole path as a directory if needed; a failure is only logged and the path
        /// is still returned.
        /// </summary>
        public static string GetPath(string localStorePath)
        {
            string path = Cashier.CommonAppDataPath + localStorePath;

            if (!string.IsNullOrWhiteSpace(path) && !Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch
                {
                    log.FatalFormat("Cachefile directory is missing and cannot be created. Path: {0}", path);
                }
            }
            return path;
        }
    }
}
