/*
 * Polls the central API for cashier info entries and copies each known key onto shared singletons
 * (version, notifications, support, help URL, release-note URL). Start queues one recurring HTTP
 * GET task with a recurring interval of 600, and each successful result goes to ProcessData.
 * ProcessData applies the entries under DavyJonesLocker. After the lock it raises an update event
 * for each singleton whose HasChanges flag is set. PostVersionUpgradeInfoUrl and
 * VersionUpgradeInfoAccepted then use the stored release-note URL and a persisted setting, so the
 * notes are offered once per running version until accepted.
 */
namespace Dradario.Isupos.Client.Base.Modules.MessageCenter
{
    using Dradario.Isupos.CentralAPI;
    using Dradario.Isupos.CentralAPI.Model;
    using System;
    using System.Linq;
    using System.Reflection;
    using log4net;
    using System.Globalization;

    public class Service
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The one task shared by Start and Stop; it stays null until Start runs under a non-demo
        /// license.
        /// </summary>
        private static CentralTask<MessageEntry[]> dataReaderTask = null;

        // For interlocked lock... A lock is need because VersionInformation is accessed from differente threads for reading and writing
        private static object DavyJonesLocker = new object();

        #region Notifications singleton
        /// <summary>
        /// Created lazily on first read; the private setter means only Service can replace the
        /// instance.
        /// </summary>
        private static Notifications _notifications;
        public static Notifications Notifications
        {
            get
            {
                if (_notifications == null)
                {
                    _notifications = new Notifications();
                }
                return _notifications;
            }
            private set
            {
                _notifications = value;
            }
        }
        #endregion

        #region ServiceStatus singleton
        private static ServiceStatusInformation _serviceStatus;
        /// <summary>
        /// Same lazy pattern as Notifications; nothing in Service fills it with data.
        /// </summary>
        public static ServiceStatusInformation ServiceStatus
        {
            get
            {
                if (_serviceStatus == null)
                {
                    _serviceStatus = new ServiceStatusInformation();
                }
                return _serviceStatus;
            }
            private set
            {
                _serviceStatus = value;
            }
        }
        #endregion

        #region VersionInformation singleton
        private static VersionInformation _versionInformation;
        public static VersionInformation VersionInformation
        {
            get
            {
                if (_versionInformation == null)
                {
                    _versionInformation = new VersionInformation();
                }
                return _versionInformation;
            }
            private set
            {
                _versionInformation = value;
            }
        }
        #endregion

        #region SupportInformation singleton
        private static SupportInformation _supportInformation;
        /// <summary>
        /// No setter, so once created the same instance is kept for the life of the process.
        /// </summary>
        public static SupportInformation SupportInformation
        {
            get
            {
                if (_supportInformation == null)
                {
                    _supportInformation = new SupportInformation();
                }
                return _supportInformation;
            }
        }
        #endregion

        /// <summary>
        /// Does nothing under a demo license. Repeated calls add the task only once, and because
        /// Stop does not clear dataReaderTask, calling Start after Stop adds no new task.
        /// </summary>
        public static void Start(Dradario.Isupos.CentralAPI.Central api)
        {
            if (Cashier.LIC.IsDemoLicense)
                return;
            if (dataReaderTask == null)
            {
                // The URI ends with the lowercased legal locale, and ExecuteAfter is set to now so
                // the first run is due at once. Failures go to an empty handler, so the previously
                // applied values simply stay in place.
                dataReaderTask = new CentralTask<MessageEntry[]>()
                {
                    RequestURI = "api/cashierinfo/" + LocaleManager.Legal.ToLower(),
                    Data = new CentralTaskData { Data = null },
                    ExecuteAfter = DateTime.Now,
                    IsRecurring = true,
                    OperationType = CentralTaskOperationType.HttpGET,
                    RecurringInterval = 600,
                    OnOKAfterExecution = delegate (CentralTask task) { ProcessData((MessageEntry[])task.TaskResult.Result); },
                    OnErrorAfterExecution = delegate (CentralTask task) { },
                };
                api.AddTask(dataReaderTask);
            }
        }

        /// <summary>
        /// Stops the polling only by flagging the existing task; the queue owning the task is
        /// expected to drop it.
        /// </summary>
        public static void Stop(Dradario.Isupos.CentralAPI.Central api)
        {
            if (dataReaderTask != null)
            {
                dataReaderTask.IsRecurring = false;
                dataReaderTask.DeleteFromQueue = true;
            }
        }

        private static string _fortnoxUrl = "";
        /// <summary>
        /// Rebuilt on every poll that delivers a releasenote.url entry; it stays empty until one
        /// arrives.
        /// </summary>
        private static string _releaseNoteUrl = "";
        /// <summary>
        /// Set only when PostVersionUpgradeInfoUrl returns a URL and never reset here, so it lasts
        /// for the whole process run.
        /// </summary>
        private static bool _releaseNoteShownToday = false;

        /// <summary>
        /// Runs on the task's success callback. It assumes data is non-null, since the result is
        /// cast and enumerated directly.
        /// </summary>
        private static void ProcessData(MessageEntry[] data)
        {
            lock (DavyJonesLocker)
            {
                // Only the version flag is cleared before applying entries. The Notifications and
                // SupportInformation flags are not cleared here, so they keep any earlier value.
                VersionInformation.HasChanges = false;
                // Entries are first narrowed by FilterKeys using the legal locale and the store
                // type. If a key appears twice, the later entry overwrites the earlier one.
                foreach (MessageEntry tuple in data.FilterKeys(LocaleManager.Legal, Cashier.CentralStoreType))
                {
                    // Each entry has its own try, so a failure in one entry is logged and the
                    // remaining entries are still applied.
                    try
                    {
                        // Keys not listed below are ignored.
                        switch (tuple.Key)
                        {
                            case ("version.latest"):
                                VersionInformation.LatestVersion = tuple.Value;
                                break;
                            case ("version.message"):
                                VersionInformation.UpdateMessage = tuple.Value;
                                break;
                            case ("version.url"):
                                VersionInformation.DownloadURL = tuple.Value;
                                break;
                            case ("header.message"):
                                Notifications.HeaderMessage = tuple.Value;
                                break;
                            case ("releasenote.url"):
                                _releaseNoteUrl = "";
                                string version = VersionInformation.RunningVersion.Replace(".", "-");
                                try
                                {
                                    if (string.IsNullOrWhiteSpace(_releaseNoteUrl))
                                    {
                                        // The value is a format template: {0} gets the lowercased
                                        // store type and {1} the dashed version. For example,
                                        // notes/{0}/{1} gives notes/<store type>/3-1-142-0, while
                                        // a template with a placeholder beyond {1} throws and is
                                        // swallowed.
                                        _releaseNoteUrl = string.Format(tuple.Value, Cashier.CentralStoreType.ToString().ToLower(), version);
                                    }
                                }
                                catch { }
                                try
                                {
                                    if (string.IsNullOrWhiteSpace(_releaseNoteUrl))
                                    {
                                        _releaseNoteUrl = string.Format(tuple.Value, Cashier.CentralStoreType.ToString().ToLower(), version);
                                    }
                                }
                                catch { }
                                // If formatting failed or gave a blank result, the raw template is
                                // used unchanged.
                                if (string.IsNullOrWhiteSpace(_releaseNoteUrl))
                                {
                                    _releaseNoteUrl = tuple.Value;
                                }
                                break;
                            case ("help.url"):
                                HelpInformation.URL = tuple.Value;
                                break;
                            case ("info.updated"):
                                DateTime newDate;
                                // Only the exact invariant format yyyy-MM-dd HH:mm:ss is accepted;
                                // any other text is skipped and the stored date stays as it was.
                                if (DateTime.TryParseExact(tuple.Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out newDate))
                                {
                                    SupportInformation.LastUpdated = newDate;
                                    log.DebugFormat("Parsed datetime. From: {0}, To: {1}", tuple.Value, newDate.ToString("yyyy-MM-dd HH:mm:ss"));
                                }
                                break;
                            case ("info.url"):
                                SupportInformation.DownloadURL = tuple.Value;
                                break;
                            case ("info.message"):
                                SupportInformation.SupportMessage = tuple.Value;
                                break;
                        }
                    }
                    catch (Exception err)
                    {
                        log.Error(err);
                    }
                }
            }

            // The events are raised after the lock is released, so handlers run without holding
            // DavyJonesLocker.
            if (VersionInformation.HasChanges)
            {
                Cashier.RaiseVersionInformationUpdated();
            }
            if (Notifications.HasChanges)
            {
                Cashier.RaiseNotificationsUpdated();
            }
            if (SupportInformation.HasChanges)
            {
                Cashier.RaiseSupportInformationUpdated();
            }
        }

        /// <summary>
        /// Settings key holding the running version whose release notes were accepted; its default
        /// "[none]" never equals a real running version.
        /// </summary>
        private const string LAST_VERSION_UPDATE_INFO_SHOWN_SETTINGS = "MessageCenter.VersionUpdateInfo.LastShown";

        public static string PostVersionUpgradeInfoUrl()
        {

            if (!string.IsNullOrWhiteSpace(_releaseNoteUrl) && !_releaseNoteShownToday && (Cashier.GetSetting<string>(LAST_VERSION_UPDATE_INFO_SHOWN_SETTINGS, "[none]") != VersionInformation.RunningVersion))
            {
                bool _fortnoxEodEnabled = Cashier.GetSetting<bool>("Fortnox.EOD.WasOnceActive", false);

                string url = _releaseNoteUrl;
                // The alternate URL replaces the release note only when it is non-empty, the
                // stored once-active setting is true and the running version is exactly 3.1.142.0.
                if (!string.IsNullOrEmpty(_fortnoxUrl) && _fortnoxEodEnabled && VersionInformation.RunningVersion == "3.1.142.0")
                {
                    url = _fortnoxUrl;
                }
                if (!string.IsNullOrWhiteSpace(url))
                {
                    _releaseNoteShownToday = true;
                    return url ?? "";
                }
            }
            return "";
        }

        /// <summary>
        /// Write-only. true stores the running version so later runs stop offering the notes; false
        /// stores "[none]" so they are offered again on the next run.
        /// </summary>
        public static bool VersionUpgradeInfoAccepted
        {
            set
            {
                if (value)
                {
                    Cashier.SetSetting(LAST_VERSION_UPDATE_INFO_SHOWN_SETTINGS, VersionInformation.RunningVersion);
                }
                else
                {
                    // Use whatever string will not be the running version
                    Cashier.SetSetting(LAST_VERSION_UPDATE_INFO_SHOWN_SETTINGS, "[none]");
                }
            }
        }
    }
}
