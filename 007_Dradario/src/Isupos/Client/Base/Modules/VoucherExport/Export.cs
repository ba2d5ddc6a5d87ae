/*
 * Turns an end-of-day report into a one-shot POST to Central, and keeps a JSON copy on disk until
 * Central accepts it. ToApps first writes the report to a new file in the cache\eod folder under
 * the common app data path. It then reads that file back and queues a task whose OK callback
 * deletes the file. Any path that does not reach that callback leaves the file in place, including
 * a null Cashier.Central, a failed send or a failed delete. ResendCache later queues every file
 * still in that folder through Resend, which deletes the file on acceptance but only logs, while
 * the first send also shows the outcome to the user when central voucher accounting is enabled.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using ralveRex.Lib.Std.Data;
using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports;
using Newtonsoft.Json;
using log4net;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.CentralAPI;
using Dradario.Isupos.CentralAPI.Model;
namespace Dradario.Isupos.Client.Base.Modules.VoucherExport
{
    public class Export
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);  

        /// <summary>
        /// The cache file path is the only thing linking the cached copy to the callbacks that
        /// later delete it, so the value returned by CacheForLater goes straight into the send.
        /// </summary>
        public static void ToApps(EndOfDayReport eodReport)
        {
            log.Debug("Getting ready to send EOD to Central.");

            // Caching runs before sending, so the report is on disk even when the send returns
            // early or fails.
            SendWithResponse(CacheForLater(eodReport));
        }

        /// <summary>
        /// Each call writes a new file named by a fresh GUID with no extension, so two reports
        /// never overwrite each other; the full path is returned.
        /// </summary>
        private static string CacheForLater(EndOfDayReport eodReport)
        {
            log.Debug("Trying to store EOD voucher in file cache.");
            // ResendCache builds the same path, and the two must stay identical or cached reports
            // will never be resent.
            var cacheRootPath = Cashier.CommonAppDataPath + @"\cache\eod";
            if (!Directory.Exists(cacheRootPath))
            {
                Directory.CreateDirectory(cacheRootPath);
            }
            var json = JsonConvert.SerializeObject(eodReport);
            var cacheFileId = $@"{cacheRootPath}\{Guid.NewGuid().ToString()}";
            File.WriteAllText(cacheFileId, json);
            log.DebugFormat("Stored EOD voucher in file cache as: {0}", cacheFileId); 
            log.Debug("EOD content: " +json);

            return cacheFileId;
        }

        private static void SendWithResponse(string filename)
        {
            log.Debug("Preparing to send EOD voucher to Central.");
            if (Cashier.Central == null)
            {
                log.Debug("EOD voucher not sent to Central since Cashier.Central unexectingly was null.");
                return;
            }
            
            // The task posts what was read back from the cache file rather than the object passed
            // to ToApps, so the sent data and the cached data match.
            var eodReport = Voucher.GetVoucherFromFile(filename);

            log.Debug("Creating CentralTask.");
            var central = Cashier.Central;
            // The task is set to run immediately, once, as a POST to the end-of-day endpoint,
            // typed to return an EndOfDayReportResult.
            CentralTask task = new CentralTask<EndOfDayReportResult>();
            task.RequestURI = "api/v2/endofdayreports/";
            task.ExecuteAfter = DateTime.Now; 
            task.IsRecurring = false;
            task.Data = new CentralTaskData()
            {
                Data = eodReport
            };
            task.OperationType = CentralTaskOperationType.Post;
            task.OnExecution = (x) => {
                log.Info(string.Format("Sending EOD report to Central. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI)); 
            };
            // Deleting the cache file comes first, so an accepted report is not resent even if the
            // user messages below throw.
            task.OnOKAfterExecution = (x) => {
                var eodReportResult = (EndOfDayReportResult)x.TaskResult.Result;
                log.InfoFormat("EOD report was accepted, cache file will be deleted. Succes: {0}. Extra information: {1}", eodReportResult.Success, string.Join(" ", eodReportResult.ExtraInformation.ToArray()));
                
                // A failed delete is only logged; the file stays in the cache folder and the next
                // ResendCache will post it again.
                try
                {
                    File.Delete(filename);
                }
                catch(Exception ex)
                {
                    log.Error("Unable to delete voucher cache file.", ex);
                }

                // With Success, a non-null Voucher and a non-empty number, good news is shown.
                // With Success and a whitespace-only number, nothing is shown. With Success, no
                // voucher number and a non-zero ErrorCode, a warning is shown. Without Success, an
                // alert is shown and the JSON is logged. Success with no voucher number and
                // ErrorCode 0 shows nothing.
                if (Cashier.CentralVoucherAccounting.IsEnabled)
                {
                    if (eodReportResult.Success && eodReportResult.Voucher != null && eodReportResult.Voucher.NumberAndNumberSeries != null)
                    {
                        if (!string.IsNullOrWhiteSpace(eodReportResult.Voucher.NumberAndNumberSeries))
                        {

                            Cashier.UI.GiveThemGoodNews($"{ Translation.Manager.Tr("Dagsavslutet är överfört till") } { Cashier.CentralVoucherAccounting.ShortName }" + Environment.NewLine + Translation.Manager.Tr("och är bokfört som verifikat") + " "+ eodReportResult.Voucher.NumberAndNumberSeries+".", Translation.Manager.Tr("Dagsavslut registrerat"), MessageIcon.None);
                        }
                    }
                    else
                    {
                        if (eodReportResult.Success && eodReportResult.ErrorCode != 0)
                        {
                            // ExtraInformation lines are joined one per line for the message, or
                            // left empty when the list is null.
                            var extraInfo = (eodReportResult != null && eodReportResult.ExtraInformation != null ? string.Join(Environment.NewLine, eodReportResult.ExtraInformation) : "");
                            Cashier.UI.AlertThem($"{Translation.Manager.Tr("Det gick inte att överföra dagsavslut till")} { Cashier.CentralVoucherAccounting.ShortName }." + Environment.NewLine+Environment.NewLine + Translation.Manager.Tr("Kontrollera att konfigurationen är korrekt och att kontoplan stämmer överrens med kassan.") + Environment.NewLine + Translation.Manager.Tr("Logga in i LorbeDor Apps för att hantera felet manuellt.") + Environment.NewLine + Environment.NewLine + $"{ Translation.Manager.Tr("Felmeddelande") }:{ Environment.NewLine }{ extraInfo }", Translation.Manager.Tr("Fel vid överföring av dagsavslut"), MessageIcon.Warning, false);
                        }
                        else if (!eodReportResult.Success)
                        {
                            var extraInfo = (eodReportResult != null && eodReportResult.ExtraInformation != null ? string.Join(Environment.NewLine, eodReportResult.ExtraInformation) : "");
                            Cashier.UI.AlertThem($"{ Translation.Manager.Tr("Det gick inte att överföra dagsavslut till")} { Cashier.CentralVoucherAccounting.ShortName }." + Environment.NewLine + Environment.NewLine + Translation.Manager.Tr("Kontrollera att konfigurationen är korrekt och att kontoplan stämmer överrens med kassan.") + Environment.NewLine + Environment.NewLine + $"{Translation.Manager.Tr("Felmeddelande") }:{Environment.NewLine}{extraInfo}", Translation.Manager.Tr("Fel vid överföring av dagsavslut"), MessageIcon.Exclamation, false);
                            // Serialization is wrapped so a failure while logging the rejected
                            // content cannot escape the callback.
                            try
                            {
                                var json = JsonConvert.SerializeObject(eodReport);
                                log.Fatal("EOD content that was not accepted: "+ json);

                            }catch(Exception ex)
                            {
                                log.Fatal(ex);
                            }
                        }

                    }
                }
            };
            // The file is not deleted on error, so the report stays cached for ResendCache.
            task.OnErrorAfterExecution = (e) => {
                var eodReportResult = (EndOfDayReportResult)e.TaskResult.Result;
                // A missing result is replaced by a placeholder with Success false and one
                // information line, so the log and alert below always have a result to show.
                if (eodReportResult == null)
                {
                    eodReportResult = new EndOfDayReportResult() { Success = false, ExtraInformation = new List<string>() { "Kommunikationsfel" } };
                }
                log.FatalFormat("EOD report was NOT accepted. Succes: {0}. Extra information: {1}", eodReportResult?.Success, string.Join(" ", eodReportResult?.ExtraInformation?.ToArray()));
                // The try keeps an exception from the settings or the UI inside this callback.
                try
                {
                    if (Cashier.CentralVoucherAccounting.IsEnabled)
                    {

                        Cashier.UI.AlertThem($"{ Translation.Manager.Tr("Det gick inte att överföra dagsavslut till")} { Cashier.CentralVoucherAccounting.ShortName }." + Environment.NewLine + Environment.NewLine + Translation.Manager.Tr("Kontrollera att konfigurationen är korrekt och att kontoplan stämmer överrens med kassan.") + Environment.NewLine + Environment.NewLine + $"{ Translation.Manager.Tr("Felmeddelande") }:{ Environment.NewLine }{ eodReportResult.ToString()}", Translation.Manager.Tr("Fel vid överföring av dagsavslut"), MessageIcon.Exclamation, false);
                    }
                }catch(Exception ex)
                {
                    log.Fatal(ex);
                }
            };
            central.AddTask(task);
            log.Debug("CentralTask has been created and should have been added to the queue.");
        }

        /// <summary>
        /// The folder is created first, so the directory listing below also works on a machine
        /// where nothing was ever cached; an empty folder queues nothing.
        /// </summary>
        public static void ResendCache()
        {
            var cacheRootPath = Cashier.CommonAppDataPath + @"\cache\eod";
            if (!Directory.Exists(cacheRootPath))
            {
                Directory.CreateDirectory(cacheRootPath);
            }

            // Every file in the folder is taken, whatever its name, and each one becomes its own
            // task.
            var files = Directory.GetFiles(cacheRootPath);

            foreach (var file in files)
            {
                Resend(file);
            }
        }

        /// <summary>
        /// Builds the same task as SendWithResponse, but its callbacks only log and delete the
        /// file; no message reaches the user.
        /// </summary>
        private static void Resend(string filename)
        {
            // With no Central the file is simply left for a later call.
            if (Cashier.Central == null)
            {
                return;
            }

            var endOfDayReport = Voucher.GetVoucherFromFile(filename);
            

            var central = Cashier.Central;
            CentralTask task = new CentralTask<EndOfDayReportResult>();
            task.RequestURI = "api/v2/endofdayreports/";
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.Data = new CentralTaskData()
            {
                Data = endOfDayReport
            };
            task.OperationType = CentralTaskOperationType.Post;
            task.OnExecution = (x) => {
                log.Info(string.Format("Resending EOD report to Central. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI));
            };
            task.OnOKAfterExecution = (x) => {
                var grResult = (EndOfDayReportResult)x.TaskResult.Result;
                log.InfoFormat("EOD report was accepted, cache file will be deleted. Succes: {0}. Extra information: {1}", grResult.Success, grResult.ToString());
                
                try
                {
                    File.Delete(filename);
                }
                catch (Exception ex)
                {
                    log.Error("Unable to delete voucher cahche file.", ex);
                }
            };
            // The file is kept here, so each later ResendCache tries it again.
            task.OnErrorAfterExecution = (e) => {
                var grResult = (EndOfDayReportResult)e.TaskResult.Result;
                log.InfoFormat("EOD report was NOT accepted, cache file will be kept. Succes: {0}. Extra information: {1}", grResult?.Success, grResult != null ? grResult.ToString() : null);
            };
            central.AddTask(task);
        }
    }
}
