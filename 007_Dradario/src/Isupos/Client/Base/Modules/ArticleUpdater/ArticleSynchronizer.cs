/*
 * Runs a single background monitor thread that, about once every 60 seconds, makes sure the import
 * thread is running and then downloads new article pages, recording when each cycle finished.
 * ResetLastUpdateTime clears the stored sync timestamp and raises a flag. The monitor's sleep loop
 * picks that flag up within about a second, clears the setting again and cuts the wait short, so a
 * full download starts. Stop sets the shared StopUpdate flag, waits briefly for the monitor,
 * aborts it if it is still alive, and then stops the importer. SetServerTimeOffset is separate: it
 * pings the service and stores the difference between server time and local time.
 */
using log4net;
using System;
using System.Reflection;
using System.Threading;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.ArticleUpdater
{
    /// <summary>
    /// Handles monitoring and starting process of synchronizing articles from Apps.
    /// </summary>
    public class ArticleSynchronizer
    {
        /// <summary>
        /// AutoStartEnabled reads this key, and it is treated as true when it is absent.
        /// </summary>
        public const string ARTICLE_WORKER_RUNSTATE_SETTING = "Article.Updater.WorkerRunning";
        private const string OLD_ARTICLE_UPDATE_LOGIN_SETTING = "CentralServiceSynkOnLogin";
        private const string OLD_ARTICLE_UPDATE_CLOSE_RECEIPT_SETTING = "CentralServiceSyncAfterReceipt";

        #region some fields
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Seconds between cycles, counted as one-second sleeps so stop and restart requests are
        /// noticed quickly.
        /// </summary>
        private static readonly int ArticleUpdateInterval = 60;

        private static volatile bool restart = false;
        private static DateTime? LastCheckedAppsForUpdates = null;

        /// <summary>
        /// Guards the restart flag; AnotherLockerBlocker guards LastCheckedAppsForUpdates.
        /// </summary>
        private static readonly object ThatDavyJonesBloak = new object();
        private static readonly object AnotherLockerBlocker = new object();

        private static Thread monitorThread;
        #endregion

        #region Public methods
        /// <summary>
        /// Starts synchronizer
        /// </summary>
        public static void Start()
        {
            // Only one monitor thread runs; Stop clears the field so a later Start can create a
            // new one.
            if (monitorThread != null)
            {
                return;
            }
            monitorThread = new Thread(() => { Monitor(); });
            monitorThread.IsBackground = true;
            monitorThread.Start();
        }

        public static bool AutoStartEnabled
        {
            get
            {
                return Cashier.GetSetting<bool>(ARTICLE_WORKER_RUNSTATE_SETTING, true);
            }
            set
            {
                Cashier.SetSetting(ARTICLE_WORKER_RUNSTATE_SETTING, value);
            }
        }

        public static void ResetLastUpdateTime()
        {
            // Same key as ArticleLoader.LAST_UPDATED_SETTING; DateTime.MinValue makes the next
            // download fetch every article.
            Cashier.SetSetting("CentralServiceLastArticleSync", DateTime.MinValue);
            lock (ThatDavyJonesBloak)
            {
                restart = true;
            }
        }

        public static bool IsRunning
        {
            get
            {
                if (monitorThread != null) { 
                    if (monitorThread.IsAlive)
                    { 
                        return true; 
                    }
                }

                return false;
            }
        }

        public static void Stop()
        {
            DatabaseUpdater.StopUpdate = true;
            if (monitorThread != null)
            {
                // Waits up to two seconds for the monitor to notice StopUpdate before aborting it.
                monitorThread.Join(2000);
                if (monitorThread.IsAlive)
                {
                    monitorThread.Abort();
                }
                monitorThread = null;
            }
            DatabaseUpdater.Stop();
        }

        public static DateTime? GetLastUpdatedTime()
        {
            DateTime? ret;
            lock (AnotherLockerBlocker)
            {
                ret = LastCheckedAppsForUpdates;
                // A DateTime.MinValue time is reported as null, the same as a time that was never
                // set.
                if (ret is var retVa && retVa == DateTime.MinValue) ret = null;
                else ret = LastCheckedAppsForUpdates;
            }
            return ret;
        }

        #endregion

        #region Internals
        private static void Monitor()
        {
            // Clears a stop left over from an earlier Stop so a restarted monitor actually loops.
            DatabaseUpdater.StopUpdate = false;
            while (!DatabaseUpdater.StopUpdate)
            {
                try
                {
                    DoWork();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                // Example: a restart is seen after 5 seconds; i becomes 60, the loop increment
                // makes it 61, the loop exits, and DoWork runs at once.
                for (int i = 0; i < ArticleUpdateInterval && !DatabaseUpdater.StopUpdate; i++)
                {
                    Thread.Sleep(1000);
                    lock (ThatDavyJonesBloak)
                    {
                        if (restart)
                        {
                            restart = false;
                            Cashier.SetSetting("CentralServiceLastArticleSync", DateTime.MinValue);
                            i = ArticleUpdateInterval;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Perform the article file downloading and updating phase.
        /// </summary>
        private static void DoWork()
        {
            log.Debug("Starting article sync");
            // Starts the import thread only if it is not already running and returns immediately;
            // LoadData then skips downloading while imported files are still pending.
            DatabaseUpdater.UpdateData();
            ArticleLoader.LoadData();
            lock (AnotherLockerBlocker)
            {
                // Recorded even when LoadData returned early; if either call throws, the time is
                // not updated.
                LastCheckedAppsForUpdates = DateTime.Now;
            }
        }

        /// <summary>
        /// Example: server time 12:00:05 against local time 12:00:00 gives a ServerTimeDiff of +5
        /// seconds. The local time is taken before the request, so request latency is part of the
        /// difference. A null reply throws to the caller.
        /// </summary>
        internal static void SetServerTimeOffset()
        {
            var auth = new ClientAuthentication()
            {
                AuthenticationType = AuthenticationType.BasicAuthentication,
                Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
                Password = Cashier.GetSetting<string>("CentralServicePassword", ""),
            };
            var url = Cashier.GetSetting<string>("CentralServiceUrl", "https://internal.example") + "/api/ping/areyouthere";
            DateTime localTime = DateTime.Now;
            var pingSrv = new RestApiClient<Ping>(url, auth);
            var p = pingSrv.Get().Result;
            if (p == null)
            {
                throw new Exception("Unable to get server time offset from Apps. Check your credentials and network connection.");
            }
            Cashier.ServerTimeDiff = p.CurrentServerTime - localTime;
            log.DebugFormat("ServerTime: {1:yyyy-MM-dd HH:mm:ss.fff}, LocalTime: {2:yyyy-MM-dd HH:mm:ss.fff}, Server time offset: {0:hh\\:mm\\:ss\\,fff}", Cashier.ServerTimeDiff, p.CurrentServerTime, localTime);
        }
        #endregion
    }

    /// <summary>
    /// Shape of the ping reply; only CurrentServerTime is read here.
    /// </summary>
    public class Ping
    {
        public string Messag { get; set; }
        public DateTime CurrentServerTime { get; set; }
    }
}
