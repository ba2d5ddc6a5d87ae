/*
 * Keeps a file-backed queue of central orders whose invoice or close step is not confirmed, with
 * one JSON file per order under the app-data cache folder, and retries them against the order
 * service. StartResend launches a background task that loops over the files, resends any entry not
 * tried in the last 30 minutes, and then waits up to 60 seconds in one-second steps. During that
 * wait it checks a stop flag and a restart flag shared under DavyJonesLocker; StopResend and
 * RestartResend only set those flags. Each Resend checks the order, asks OrderV2Manager to resend
 * it, and then deletes the file or saves it with a new retry time. Most loads first run
 * SyncAllOldOrders, which can build entries from every stored receipt and invoice. Starting,
 * stopping, restarting, resending and verifying all do nothing unless the central store type is
 * CentralOrder or Manual.
 */
using Translation = Dradario.Bribera.Translation;
using Dradario.Isupos.Client.Base.Data.Order.v2;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.Data.Order.v2;
using Dradario.Isupos.Data;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Dradario.Isupos.Client.Base.Modules.ServeItFileCache
{
    public class ServeItOrderCache
    {
        public delegate void NotifyDelegate();
        /// <summary>
        /// Static callback invoked at the end of any Resend that gets past the store-type check,
        /// whether the entry was finished or saved for retry; null means nobody listens.
        /// </summary>
        public static NotifyDelegate Notify;
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Bare file name inside the cache folder. The constructor sets a new GUID, and Load
        /// overwrites it with the name on disk, so a loaded entry saves back to the same file.
        /// </summary>
        public string Filename { get; set; }
        public string OrderId { get; set; }
        public string OrderNumber { get; set; }
        public string CashierId { get; set; }
        public string CashierName { get; set; }
        public string ReceiptNumber { get; set; }
        public DateTime PurchaseDate { get; set; }
        public bool InvoiceStatus { get; set; }
        public bool OrderStatus { get; set; }
        /// <summary>
        /// The worker skips the entry until 30 minutes after this time. DateTime.MinValue, as set
        /// by the full sync, makes the entry due at once.
        /// </summary>
        public DateTime LastRetry { get; set; }
        public bool CreatedFromFullSync { get; set; }
        /// <summary>
        /// Passed to both service calls in Resend; entries built from invoices in SyncAllOldOrders
        /// leave it false.
        /// </summary>
        public bool LegacyServeIT { get; set; }

        /// <summary>
        /// Read by AutoStart with true as the fallback, so the worker starts unless this setting is
        /// stored as false.
        /// </summary>
        public const string RESEND_WORKER_RUNSTATE_SETTING = "ServeIT.Resend.WorkerRunning";
        /// <summary>
        /// Guards DesiredRunState, CurrentRunState and restartRequested between the calling threads
        /// and the worker task.
        /// </summary>
        private static object DavyJonesLocker = new object();
        /// <summary>
        /// Taken by Save and by LoadFiles around each read, so a load never sees a file that Save
        /// has only half written.
        /// </summary>
        private static object CacheFileLocker = new object();
        /// <summary>
        /// Set by RestartResend and read-and-reset by the worker during its wait. Setting it cuts
        /// the wait short so the next pass starts at once.
        /// </summary>
        private static volatile bool restartRequested = false;
        /// <summary>
        /// Holds the most recently started task; it is replaced on each start and is not awaited
        /// anywhere in this class.
        /// </summary>
        private static Task Worker = null;
        /// <summary>
        /// DesiredRunState is what callers ask for. CurrentRunState is written only inside the
        /// worker task, so it reflects what the loop is actually doing.
        /// </summary>
        private static RunState DesiredRunState { get; set; }
        private static RunState CurrentRunState { get; set; }
        /// <summary>
        /// Reports the worker's own state rather than the requested one, so it stays true after
        /// StopResend until the loop notices the stop.
        /// </summary>
        public static bool IsRunning()
        {
            bool serveITResendIsRunning = false;
            lock (DavyJonesLocker)
            {
                serveITResendIsRunning = (CurrentRunState == RunState.Running);
            }
            return serveITResendIsRunning;
        }


        /// <summary>
        /// Makes SyncAllOldOrders rebuild entries from stored receipts. It falls back to true, is
        /// cleared after a full pass, and ForceResend sets it again.
        /// </summary>
        private const string SYNC_ALL_OLD_ORDERS = "ServeIT.Resend.AllOldOrders";
        public static List<ServeItOrderCache> CurrentWorkList { get; private set; }
        /// <summary>
        /// Appended directly to Cashier.CommonAppDataPath; Save and Clear then add a backslash and
        /// Filename.
        /// </summary>
        private const string CACHE_PATH = @"\cache\serveit";

        public ServeItOrderCache()
        {
            Filename = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Resends every cached entry, newest purchase first, showing a wait message around each
        /// one. Unlike the worker, it does not look at LastRetry.
        /// </summary>
        private static void ResendCache()
        {
            IEnumerable<ServeItOrderCache> workList = ServeItOrderCache.LoadFiles().OrderByDescending(e => e.PurchaseDate);
            foreach (var file in workList)
            {
                Cashier.UI.PleaseWait(Translation.Manager.Tr("Kvitterar lagrade ordrar - vänligen vänta."));
                Cashier.EaseThePain();
                file.Resend();
                Cashier.UI.PleaseDontWait();
            }
        }

        private static void ResendCache(int maxFiles)
        {
            IOrderedEnumerable<ServeItOrderCache> workList = ServeItOrderCache.LoadFiles().OrderByDescending(e => e.PurchaseDate);
            int i = 0;
            foreach (var file in workList)
            {
                Cashier.UI.PleaseWait(Translation.Manager.Tr("Kvitterar lagrade ordrar - vänligen vänta."));
                Cashier.EaseThePain();
                file.Resend();
                Cashier.UI.PleaseDontWait();
                if (i++ >= 10)
                    return;
            }
        }

        /// <summary>
        /// Refused when CurrentRunState is anything but Stopped; otherwise records Running as the
        /// desired state and launches the loop as a new Task.
        /// </summary>
        public static void StartResend()
        {
            if (IMayNotRunThen())
                return;

            log.Debug("Requesting to start resend ServeIt order cache.");

            lock (DavyJonesLocker)
            {
                if (CurrentRunState != RunState.Stopped)
                {
                    log.Debug("ServeIt order cache resend worker already running.");
                    return;
                }

                DesiredRunState = RunState.Running;
            }

            Worker = new Task(() =>
            {
                lock (DavyJonesLocker)
                {
                    CurrentRunState = RunState.Running;
                }

                log.Debug("Starting ServeIt order cache resend worker.");

                bool rs = true;
                while (rs)
                {
                    try
                    {
                        // LoadFiles rereads the folder on each pass and may run the receipt sync
                        // first, so entries saved elsewhere since the last pass are picked up.
                        foreach (var file in LoadFiles())
                        {
                            // The stop request is checked before each file, so a stop takes effect
                            // between files rather than after the whole list.
                            lock (DavyJonesLocker)
                            {
                                if (DesiredRunState == RunState.Stopped)
                                {
                                    rs = false;
                                }
                            }

                            if (!rs)
                                break;

                            // Example: an entry last tried at 10:00 is skipped until after 10:30
                            // and is resent on the first pass from then on.
                            if(file.LastRetry.AddMinutes(30) < DateTime.Now)
                                file.Resend();
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception ends only the current pass; the loop still waits and then
                        // tries again.
                        log.Error(ex);
                    }

                    log.Debug("ServeIt order cache resend worker going into hybernation for 60 sec.");

                    bool restart = false;

                    // The wait is split into 60 one-second sleeps so that a stop or restart is
                    // seen within about a second instead of after a full minute.
                    for(int sleep = 0; sleep < 60; sleep++) 
                    {
                        lock (DavyJonesLocker)
                        {
                            restart = restartRequested;
                            // Reading and clearing the flag under the lock means one RestartResend
                            // call ends one wait.
                            restartRequested = false;
                            
                            if (DesiredRunState == RunState.Stopped)
                            {
                                rs = false;
                            }
                        }

                        if (restart)
                            break;

                        // Once a stop is seen, the remaining iterations run without sleeping, and
                        // the outer loop then ends because rs is false.
                        if (rs)
                            System.Threading.Thread.Sleep(1000);
                    }
                    
                }

                // Marked Stopped only after the loop has ended, which is what allows StartResend
                // to launch a new worker.
                lock (DavyJonesLocker)
                {
                    CurrentRunState = RunState.Stopped;
                }

                log.Debug("ServeIt order cache resend worker stopped.");
            });
            Worker.Start();
        }

        /// <summary>
        /// Only sets the desired state. The worker finishes its current file and stops at its next
        /// check, so IsRunning may still be true right after this returns.
        /// </summary>
        public static void StopResend()
        {
            if (IMayNotRunThen())
                return;

            lock (DavyJonesLocker)
            {
                DesiredRunState = RunState.Stopped;
            }

            log.Debug("Requesting ServeIt order cache resend worker to stop.");
        }

        public static void AutoStart()
        {
            if (Cashier.GetSetting<bool>(RESEND_WORKER_RUNSTATE_SETTING, true))
                StartResend();
        }

        /// <summary>
        /// The flag is consumed at the start of the worker's next wait, which then ends at once.
        /// With no worker running, the flag stays set until a worker reaches its wait.
        /// </summary>
        public static void RestartResend()
        {
            if (IMayNotRunThen())
                return;

            lock (DavyJonesLocker)
            {
                restartRequested = true;
            }

            log.Debug("Requesting ServeIt order cache resend worker to restart.");
        }

        /// <summary>
        /// AllFiles may first run the one-time receipt sync through LoadFiles; GetPendingFiles
        /// reads the folder without it.
        /// </summary>
        public static List<ServeItOrderCache> AllFiles()
        {
            return ServeItOrderCache.LoadFiles();
        }

        public static List<ServeItOrderCache> GetPendingFiles()
        {
            return ServeItOrderCache.LoadFiles(true);
        }

        /// <summary>
        /// Files that cannot be parsed are deleted; locked files are skipped. The rebuild passes true here so it does
        /// not start itself again.
        /// </summary>
        private static List<ServeItOrderCache> LoadFiles(bool ignoreSyncAll = false)
        {
            if (!ignoreSyncAll)
                SyncAllOldOrders();

            string cachePath = Cashier.CommonAppDataPath + CACHE_PATH;
            List<ServeItOrderCache> orders = new List<ServeItOrderCache>();
            if (!string.IsNullOrWhiteSpace(cachePath))
            {
                // A missing folder is created here. If creation fails, the error is logged and an
                // empty list is returned, so callers see no pending entries.
                if (!Directory.Exists(cachePath))
                {
                    try
                    {
                        Directory.CreateDirectory(cachePath);
                    }
                    catch
                    {
                        log.FatalFormat("Cachefile directory is missing and cannot be created. Path: {0}", cachePath);
                        return orders;
                    }
                }
                foreach (var file in Directory.GetFiles(cachePath))
                {
                    ServeItOrderCache sc;
                    try
                    {
                        lock (CacheFileLocker)
                            sc = Load(file);
                    }
                    catch (IOException ex)
                    {
                        log.Warn(ex);
                        continue;
                    }
                    if (sc == null)
                    { File.Delete(file); continue; }
                    orders.Add(sc);
                }
            }
            return orders;
        }

        /// <summary>
        /// Re-arms the sync setting and runs the sync with loadOld set to true, so entries already
        /// on disk are loaded first and the orders they cover are not added again.
        /// </summary>
        public static void ForceResend()
        {
            Cashier.SetSetting(SYNC_ALL_OLD_ORDERS, true);
            SyncAllOldOrders(true);
        }

        private static ServeItOrderCache Load(string filename)
        {
            ServeItOrderCache tmp = null;
            try
            {
                // A parse error makes Load return null; an IO error is thrown to the caller.
                tmp = JsonConvert.DeserializeObject<ServeItOrderCache>(File.ReadAllText(filename));
                // The name on disk replaces any stored Filename, so Save and Clear act on this
                // same file. A file holding the JSON null makes tmp null; the call here then
                // throws, the bare catch swallows it, and Load returns null.
                tmp.Filename = Path.GetFileName(filename);
            }
            catch (IOException)
            {
                throw;
            }
            catch
            {
            }
            return tmp;
        }

        /// <summary>
        /// VerifyInServeIT runs first and may set OrderStatus from the service. If both flags are
        /// then true, the file is deleted without a resend call.
        /// </summary>
        public void Resend()
        {
            if (IMayNotRunThen())
                return;

            VerifyInServeIT(LegacyServeIT);
            if (InvoiceStatus && OrderStatus)
            {
                Clear();
                if (Notify != null)
                    Notify();
                return;
            }

            OrderV2Manager mgr = new OrderV2Manager();
            var status = mgr.ResendCentralV2Order(this.OrderId, this.CashierId, this.CashierName, this.ReceiptNumber, this.PurchaseDate, this.InvoiceStatus, this.OrderStatus, LegacyServeIT);
            // A null result leaves both flags unchanged, so the entry is saved for a later retry.
            if (status != null)
            {
                this.InvoiceStatus = status.OrderInvoiceOk;
                this.OrderStatus = status.OrderCloseOk;
            }

            if (InvoiceStatus && OrderStatus)
            {
                Clear();
            }
            else
            {
                // LastRetry is stamped before Save so that the worker waits 30 minutes before
                // trying this entry again.
                LastRetry = DateTime.Now;
                Save();
            }
            if (Notify != null)
                Notify();
        }

        /// <summary>
        /// Refreshes OrderNumber and OrderStatus from the service, with OrderStatus true for any
        /// nonzero status value. When no data comes back, OrderNumber is set to a placeholder text
        /// and both status flags are left as they were.
        /// </summary>
        public void VerifyInServeIT(bool useLegacy)
        {
            if (IMayNotRunThen())
                return;

            OrderV2Manager mgr = new OrderV2Manager();
            var status = mgr.LoadServeITOrderData(this.OrderId, useLegacy);
            if (status?.Data != null)
            {
                this.OrderNumber = status.Data.Number.ToString();
                this.OrderStatus = status.Data.OrderStatus != 0;
            }
            else
            {
                this.OrderNumber = "Saknas";
            }
        }

        /// <summary>
        /// Writes the whole object as indented JSON to the cache folder plus Filename, replacing
        /// any earlier file. The folder is created only by LoadFiles, and errors are logged rather
        /// than thrown, so callers are not told when a save fails.
        /// </summary>
        public void Save()
        {
            string cachePath = Cashier.CommonAppDataPath + CACHE_PATH;
            try
            {
                lock (CacheFileLocker)
                    File.WriteAllText(String.Format("{0}\\{1}", cachePath, Filename), JsonConvert.SerializeObject(this, Formatting.Indented));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Deletes this entry's file; any error is logged and swallowed.
        /// </summary>
        public void Clear()
        {
            string cachePath = Cashier.CommonAppDataPath + CACHE_PATH;
            try
            {
                File.Delete(String.Format("{0}\\{1}", cachePath, Filename));
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Runs only while the sync setting is true. It scans every receipt and then every invoice
        /// from 1970 to now, and queues an entry for each central order id not already in existalo.
        /// Each new entry has the invoice marked done, the order marked not closed, and LastRetry
        /// set to MinValue so the worker picks it up at once. Entries whose completing user is not
        /// found are skipped.
        /// </summary>
        private static void SyncAllOldOrders(bool loadOld = false)
        {
            var booya = Cashier.GetSetting<bool>(SYNC_ALL_OLD_ORDERS, true);
            if (!booya)
                return;

            List<ServeItOrderCache> existalo = new List<ServeItOrderCache>();
            if (loadOld)
            {
                // Only ForceResend passes true; from LoadFiles the list starts empty, so the check
                // below only stops repeats within this one scan.
                existalo = ServeItOrderCache.LoadFiles(true);
            }

            var cashierNumber = Cashier.GetSettingString("CashierNumber");

            IEnumerable<ReceiptEntry> receiptEntryList = Cashier.DS.ReceiptDatastore.GetReceiptEntryList(new DateTime(1970, 1, 1), DateTime.Now, "");
            foreach (ReceiptEntry re in receiptEntryList)
            {
                // Example: cashier number 3 and receipt 120 give the receipt reference 3:120.
                string cin = String.Format("{0}:{1}", cashierNumber, re.ReceiptNumber);

                UserEntry user = Cashier.DS.UserDatastore.GetUserEntry(re.TransactionCompletedBy);
                if (user != null)
                {
                    if (re.CentralOrderV2IdList != null)
                    {
                        foreach (string orderId in re.CentralOrderV2IdList)
                        {
                            if (existalo.Where(e => e.OrderId == orderId).Count() == 0)
                            {
                                log.DebugFormat("Found order id: {0} on receipt.", orderId, re.ReceiptNumber);
                                var sosc = new ServeItOrderCache()
                                {
                                    OrderNumber = "[Köad]",
                                    CashierId = user.Guid,
                                    CashierName = user.Fullname,
                                    CreatedFromFullSync = true,
                                    InvoiceStatus = true,
                                    LastRetry = DateTime.MinValue,
                                    OrderId = orderId,
                                    OrderStatus = false,
                                    PurchaseDate = re.TransactionCompletedTime.Value,
                                    ReceiptNumber = cin,
                                    LegacyServeIT = re.LegacyServeIT,
                                };
                                // Saved at once and added to existalo, so a later receipt listing
                                // the same order id does not create another entry.
                                sosc.Save();
                                existalo.Add(sosc);
                            }
                        }
                    }
                }
            }
            // Invoices are handled the same way, but their entries get a fixed receipt reference
            // text and leave LegacyServeIT false.
            receiptEntryList = Cashier.DS.ReceiptDatastore.GetInvoiceEntryList(new DateTime(1970, 1, 1), DateTime.Now, "");
            foreach (ReceiptEntry re in receiptEntryList)
            {
                UserEntry user = Cashier.DS.UserDatastore.GetUserEntry(re.TransactionCompletedBy);
                if (user != null)
                {
                    if (re.CentralOrderV2IdList != null)
                    {
                        foreach (string orderId in re.CentralOrderV2IdList)
                        {
                            if (existalo.Where(e => e.OrderId == orderId).Count() == 0)
                            {
                                log.DebugFormat("Found order id: {0} on receipt.", orderId, re.ReceiptNumber);
                                var sosc = new ServeItOrderCache()
                                {
                                    OrderNumber = "[Köad]",
                                    CashierId = user.Guid,
                                    CashierName = user.Fullname,
                                    CreatedFromFullSync = true,
                                    InvoiceStatus = true,
                                    LastRetry = DateTime.MinValue,
                                    OrderId = orderId,
                                    OrderStatus = false,
                                    PurchaseDate = re.TransactionCompletedTime.Value,
                                    ReceiptNumber = "[Fakturaorder]"
                                };
                                sosc.Save();
                                existalo.Add(sosc);
                            }
                        }
                    }
                }
            }
            // Cleared only after both scans finish. An exception earlier, such as a missing
            // completion time, leaves the setting true, so the sync runs again on the next load.
            Cashier.SetSetting(SYNC_ALL_OLD_ORDERS, false);
        }

        /// <summary>
        /// Returns true, meaning skip, for any central store type other than CentralOrder or
        /// Manual.
        /// </summary>
        private static bool IMayNotRunThen()
        {
            if (Cashier.CentralStoreType != FenviFen.Cashier.StoreTypeEnum.CentralOrder && Cashier.CentralStoreType != FenviFen.Cashier.StoreTypeEnum.Manual)
                return true;
            return false;
        }
    }
}
