/*
 * Fetches account codes from the central service through a chain of threads, one per page: each
 * page's loader starts the loader for the next page before adding its own entries to a shared
 * static list, then joins that child, so the first call returns only after the last page has
 * finished. LoadData runs this chain on a background thread and waits for it. Under the shared
 * lock, it then either saves the collected list to a cache file and publishes a copy, or reads the
 * cache file once as a fallback. Groups come from AppsApi and are cached the same way in their own
 * file. Callers read copies of both lists through the AccountCodes and Groups properties.
 */
using Dradario.Isupos.Client.Base.Data.Central;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using ralveRex.Lib.Std.RestApiClient;
using Dradario.Isupos.Client.Base.Data.Groups;

namespace Dradario.Isupos.Client.Base.Modules.ArticleUpdater
{
    /// <summary>
    /// Loads account codes page by page from the central service until all of the data is loaded, and keeps a local file cache of account codes and groups.
    /// </summary>
    public class AccountCodeLoader
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Guards all shared static state: the working list, the published list, the groups and the
        /// failure flag, whether touched by page threads, LoadData or the property getters.
        /// </summary>
        private static readonly object DavyJonesLocker = new object();

        /// <summary>
        /// Number of entries asked for per page; every loader in one chain passes it on unchanged.
        /// </summary>
        private static readonly int PageSize = 1000;

        /// <summary>
        /// Relative path that GetFileName appends to Cashier.CommonAppDataPath.
        /// </summary>
        public const string LOCAL_ACCOUNT_CODE_STORE_PATH = "\\cache\\acla.dat";

        public const string LOCAL_GROUPS_STORE_PATH = "\\cache\\aclg.dat";

        /// <summary>
        /// Thread loading the next page; it is joined at the end of Load so the chain ends in
        /// order.
        /// </summary>
        private Thread child;
        private int page;
        private int pageSize;
        /// <summary>
        /// Set after the account-code cache file is read, so repeated failed loads do not read it
        /// again; cleared after a successful save so the next failure reads the newer file.
        /// fileCacheLoaded2 does the same for groups.
        /// </summary>
        private static bool fileCacheLoaded1 = false;
        private static bool fileCacheLoaded2 = false;
        /// <summary>
        /// Set when any page of the current load threw, so an incomplete list is not published.
        /// </summary>
        private static bool pageLoadFailed = false;

        private ClientAuthentication auth;
        private string url;

        /// <summary>
        /// List handed to readers; it is replaced only after a complete load or from the cache
        /// file, never filled page by page.
        /// </summary>
        private static List<AccountCodeEntry> shadowAccountCodes = new List<AccountCodeEntry>();

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while a load replaces
        /// the field; a null field gives an empty list.
        /// </summary>
        public static List<AccountCodeEntry> AccountCodes
        {
            get
            {
                List<AccountCodeEntry> ret = new List<AccountCodeEntry>();
                lock (DavyJonesLocker)
                {
                    if (shadowAccountCodes != null)
                        ret = shadowAccountCodes.ToList();
                }
                return ret;
            }
        }

        /// <summary>
        /// Working list filled by the page threads. Pages append as they arrive, so entries are not
        /// guaranteed to be in page order.
        /// </summary>
        private static List<AccountCodeEntry> accountCodes = new List<AccountCodeEntry>();
        private static List<Group> groups = new List<Group>();

        public static List<Group> Groups
        {
            get
            {
                List<Group> ret = new List<Group>();
                lock (DavyJonesLocker)
                {
                    if (groups != null)
                        ret = groups.ToList();
                }
                return ret;
            }
        }

        /// <summary>
        /// Set when a load attempt starts, not when it succeeds, so a failed attempt also blocks
        /// reloads for five minutes.
        /// </summary>
        public static DateTime LastUpdated { get; set; }
        
        /// <summary>
        /// Loads all pages of account codes and the groups from the central service, falling back to the local file cache when nothing could be loaded.
        /// </summary>
        public static void LoadData()
        {
            // When the central service is inactive, nothing is loaded and both lists keep their
            // current content.
            if (Cashier.IsCentralServiceActive)
            {
                // Example: last attempt at 10:00, call at 10:03; 10:05 is later than 10:03, so the
                // call returns without loading.
                if (LastUpdated.AddMinutes(5) > DateTime.Now)
                {
                    log.DebugFormat("Ignoring load of account codes, since last update was done {0:yyyy-MM-dd HH:mm:ss}", LastUpdated);
                    return;
                }
                log.Debug("Loading account codes from apps");
                LastUpdated = DateTime.Now;

                // The thread is joined right after it starts, so LoadData blocks until every page
                // thread has finished.
                Thread th = new Thread(() =>
                {
                    lock (DavyJonesLocker)
                    {
                        // The reset happens under the lock because page threads from the chain
                        // write to these fields.
                        accountCodes = new List<AccountCodeEntry>();
                        pageLoadFailed = false;
                    }
                    new AccountCodeLoader(0, PageSize).Load();
                });
                th.IsBackground = true;
                th.Start();
                th.Join();
                lock (DavyJonesLocker)
                {
                    // Publishes only a load that produced at least one entry with no failed page;
                    // anything else takes the file fallback.
                    if (accountCodes.Count > 0 && !pageLoadFailed)
                    {
                        try
                        {
                            // A failed save is only logged; the new list is still published below.
                            new CompactFileHandler<List<AccountCodeEntry>>().Save(GetFileName(LOCAL_ACCOUNT_CODE_STORE_PATH), accountCodes);
                            fileCacheLoaded1 = false;
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                        // The published list is rebuilt from new entry objects copied field by
                        // field, so it holds no instances from the working list, which the next
                        // load replaces.
                        shadowAccountCodes = new List<AccountCodeEntry>();

                        foreach (AccountCodeEntry ace in accountCodes)
                        {
                            shadowAccountCodes.Add(new AccountCodeEntry
                            {
                                Account = ace.Account,
                                AccountServiceRepair = ace.AccountServiceRepair,
                                AccountTakeAway = ace.AccountTakeAway,
                                VatRateTakeAway = ace.VatRateTakeAway,
                                CostCenter = ace.CostCenter,
                                DefaultForBuyGoodsMarginProfit = ace.DefaultForBuyGoodsMarginProfit,
                                DefaultForCashRefundSlip = ace.DefaultForCashRefundSlip,
                                DefaultForCommissionSale = ace.DefaultForCommissionSale,
                                DefaultForCoupon = ace.DefaultForCoupon,
                                DefaultForGiftCard = ace.DefaultForGiftCard,
                                DefaultForGoods = ace.DefaultForGoods,
                                DefaultForGoodsMarginProfit = ace.DefaultForGoodsMarginProfit,
                                DefaultForPrepay = ace.DefaultForPrepay,
                                DefaultForServices = ace.DefaultForServices,
                                DefaultForValueCard = ace.DefaultForValueCard,
                                Description = ace.Description,
                                Guid = ace.Guid,
                                Name = ace.Name,
                                Project = ace.Project,
                                VatRate = ace.VatRate,
                                VatRateServiceRepair = ace.VatRateServiceRepair,
                                WageType = ace.WageType,
                            });
                        }
                    }
                    else
                    {
                        // If reading the file throws, the published list keeps its previous
                        // content, and the flag still stops further reads until a later save
                        // succeeds.
                        if (!fileCacheLoaded1)
                        {
                            try
                            {
                                shadowAccountCodes = new CompactFileHandler<List<AccountCodeEntry>>().Load(GetFileName(LOCAL_ACCOUNT_CODE_STORE_PATH));
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }
                            fileCacheLoaded1 = true;
                        }
                    }
                }
                // Called outside the lock; a null result takes the file fallback below.
                var groupInfo = AppsApi.GetGroupsInformation();

                lock (DavyJonesLocker)
                {
                    if (groupInfo == null)
                    {
                        if (!fileCacheLoaded2)
                        {
                            try
                            {
                                groups = new CompactFileHandler<List<Group>>().Load(GetFileName(LOCAL_GROUPS_STORE_PATH));
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                                // A failed read leaves the groups empty rather than keeping the
                                // previous list.
                                groups = new List<Group>();
                            }
                            fileCacheLoaded2 = true;
                        }
                    }
                    else
                    {
                        groups = groupInfo.Groups.ToList();

                        try
                        {
                            new CompactFileHandler<List<Group>>().Save(GetFileName(LOCAL_GROUPS_STORE_PATH), groups);
                            fileCacheLoaded2 = false;
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds basic-auth credentials and the page URL from settings, using the shown defaults
        /// when a setting is absent; for example, page 2 with size 1000 gives
        /// ".../api/v2/accountcodes?page=2&amp;pagesize=1000".
        /// </summary>
        private AccountCodeLoader(int page, int pageSize)
        {
            this.page = page;
            this.pageSize = pageSize;
            this.auth = new ClientAuthentication()
            {
                AuthenticationType = AuthenticationType.BasicAuthentication,
                Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
                Password = Cashier.GetSetting<string>("CentralServicePassword", ""),
            };

            this.url = string.Format("{0}/api/v2/accountcodes?page={1}&pagesize={2}",
                Cashier.GetSetting<string>("CentralServiceUrl", "https://internal.example"),
                this.page,
                this.pageSize);
        }

        /// <summary>
        /// Fetches one page synchronously, starts the next page's loader when the result reports
        /// more pages, appends its own entries under the lock, and finally joins its child. Any
        /// exception on any page sets pageLoadFailed, which stops LoadData from publishing.
        /// </summary>
        private void Load()
        {
            log.DebugFormat("Loading page {0} with account codes.", page);
            try
            {
                var albsrv = new RestApiClient<AccountCodesResult>(url, auth);
                // Blocks on the task; a failure surfaces here as an exception and is handled by
                // the catch below.
                var aclr = albsrv.Get().Result;
                if (aclr != null)
                {
                    if (aclr.HasMorePages())
                    {
                        log.Debug("There is more articles, so lets load them too");
                        this.child = new Thread(() =>
                        {
                            new AccountCodeLoader(this.page + 1, this.pageSize).Load();
                        });
                        child.IsBackground = true;
                        child.Start();
                    }
                    // A null or empty list adds nothing; only HasMorePages decides whether the
                    // chain continues.
                    if (aclr.list != null && aclr.list.Count > 0)
                    {
                        lock (DavyJonesLocker)
                        {
                            foreach (var cancaR in aclr.list)
                            {
                                accountCodes.Add(cancaR.AccountCode);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unable to load and update account codes from Apps. Page:{0}, PageSize: {1}\n{2}", page, pageSize, ex);
                lock (DavyJonesLocker)
                {
                    pageLoadFailed = true;
                }
            }
            if (child != null)
            {
                child.Join();
            }
        }

        /// <summary>
        /// Joins the relative name to the data path and creates the parent directory if needed. A
        /// failure to create it is only logged and the path is still returned, so the later save or
        /// load throws into its caller's catch block. Example: a data path "C:\Data" gives
        /// "C:\Data\cache\acla.dat", and "C:\Data\cache" is created.
        /// </summary>
        public static string GetFileName(string localFileName)
        {
            string path = Cashier.CommonAppDataPath + localFileName;
            if (!string.IsNullOrWhiteSpace(path))
            {
                string dir = System.IO.Path.GetDirectoryName(path);
                if (!System.IO.Directory.Exists(dir))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(dir);
                    }
                    catch
                    {
                        log.FatalFormat("Cachefile directory is missing and cannot be created. Path: {0}", dir);
                    }
                }
            }
            return path;
        }
    }
}
