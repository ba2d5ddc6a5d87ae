/*
 * Turns batches of log4net events into server log records and posts them to the central log
 * endpoint. StartLog registers Send as the sender for QueuedLogClient.Instance, so the queue
 * passes batches to Send. StopLog asks that queue to flush. Send attaches one ClientInfo from
 * GetClientInfo, which reads OS and hardware data through WMI and caches them in static fields.
 * Send blocks on the asynchronous post and returns true or false; it does not throw.
 */
using Dradario.Isupos.Client.Base.Modules.AppsLogging.Models;
using log4net;
using LorbeDor.LogAppenders;
using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.Modules.AppsLogging
{
    public class LogSender
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Default OS name, replaced by the WMI Caption or by the failure text when WMI can't be
        /// read.
        /// </summary>
        static string OsName = "Windows";
        /// <summary>
        /// Null means the OS query has not yet yielded a version; GetClientInfo uses this to decide
        /// whether to query again.
        /// </summary>
        static string OsVersion = null;

        /// <summary>
        /// Null here likewise triggers the hardware query on the next call.
        /// </summary>
        static string ComputerManufacturer = null;
        static string ComputerModel = null;


        public static bool Send(List<log4net.Core.LoggingEvent> events)
        {
            bool success = true;
            List<LorbeDorLogClientEvent> clientEvents = new List<LorbeDorLogClientEvent>();

            // One ClientInfo instance is shared by every event in the batch.
            var cinfo = GetClientInfo();
            foreach (var ev in events)
            {
                clientEvents.Add(new LorbeDorLogClientEvent
                {
                    LogEvent = new LogEvent
                    {
                        ApplicationName = AppDomain.CurrentDomain.FriendlyName,
                        ApplicationVersion = GitInfo.Build,
                        ClassInformation = ev.LoggerName,
                        EventTime = ev.TimeStamp,
                        Guid = Guid.NewGuid().ToString(),
                        Text = ev.RenderedMessage,
                        Level = ConvertLevel(ev.Level),
                        Origin = "LorbeDor 3"
                    },
                    ClientInfo = cinfo
                });
            }

            try
            {
                // The endpoint is the configured base URL with /api/v2/log appended, using Basic
                // authentication and credentials that default to empty strings.
                var client = new LogApiClient(Cashier.GetSetting("CentralServiceUrl", "https://logs.central.example") + "/api/v2/log", new ralveRex.Lib.Std.RestApiClient.ClientAuthentication
                {
                    AuthenticationType = ralveRex.Lib.Std.RestApiClient.AuthenticationType.Basic,
                    Username = Cashier.GetSetting("CentralServiceUsername", ""),
                    Password = Cashier.GetSetting("CentralServicePassword", "")
                });
                // Debug and parse-error logging are turned off for this client, while transport
                // and HTTP errors are still logged.
                client.LogParseException = false;
                client.LogDebug = false;
                client.LogExceptions = true;
                // Result blocks until the post finishes, and any failure arrives wrapped in an
                // AggregateException. If the reply fails to parse, Post returns null, and reading
                // Success throws; the catch below turns that into false.
                success = client.Post(clientEvents).Result.Success;
            }
            catch (Exception e)
            {
                success = false;
                // Only the exception's message is logged, together with the batch size.
                log.Error($"Unable to send logs to Apps. Queue size: {events?.Count}. Error: {e.Message}");
            }
            return success;
        }

        static ClientInfo GetClientInfo()
        {
            // If WMI returns no Version property, OsVersion stays null and the query runs again on
            // the next call.
            if (OsVersion == null)
            {
                try
                {
                    using (var managementClass = new ManagementClass("Win32_OperatingSystem"))
                    {
                        var instances = managementClass.GetInstances();
                        foreach (ManagementObject objOS in instances)
                        {
                            foreach (var i in objOS.Properties)
                            {
                                switch (i.Name)
                                {
                                    case "Caption":
                                        // A property with a null value throws here, and the catch
                                        // below sets both OS fields to the failure text.
                                        OsName = i.Value.ToString();
                                        break;
                                    case "Version":
                                        OsVersion = i.Value.ToString();
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Warn(e);
                    OsName = "Unable to read WMI";
                    OsVersion = "Unable to read WMI";
                }
            }

            // Two passes fill the hardware fields: the first reads the class object's properties,
            // and the second enumerates instances and overwrites the first pass's values. A
            // failure in either pass sets both fields to the failure text, replacing anything the
            // first pass found.
            if (ComputerManufacturer == null)
            {
                try
                {
                    using (var managementClass = new ManagementClass("Win32_ComputerSystem"))
                    {
                        var test = managementClass.Properties;
                        // The null-conditional chain turns a missing property or value into null
                        // instead of throwing.
                        ComputerManufacturer = test["Manufacturer"]?.Value?.ToString();
                        ComputerModel = test["Model"]?.Value?.ToString();
                    }
                }
                catch (Exception e)
                {
                    log.Warn(e);
                    ComputerManufacturer = "Unable to read WMI";
                    ComputerModel = "Unable to read WMI";
                }

                try
                {
                    using (var managementClass = new ManagementClass("Win32_ComputerSystem"))
                    {
                        var instances = managementClass.GetInstances();
                        foreach (ManagementObject objOS in instances)
                        {
                            foreach (var i in objOS.Properties)
                            {
                                switch (i.Name)
                                {
                                    case "Manufacturer":
                                        ComputerManufacturer = i.Value.ToString();
                                        break;
                                    case "Model":
                                        ComputerModel = i.Value.ToString();
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Warn(e);
                    ComputerManufacturer = "Unable to read WMI";
                    ComputerModel = "Unable to read WMI";
                }
            }

            // The manufacturer goes into DeviceName and the model into DeviceModel; the ClientInfo
            // setters cut each of these to 128 characters.
            return new ClientInfo
            {
                SerialNumber = Cashier.LIC.SerialNumber,
                UniqueIdentifier = Cashier.GetSettingString("__clientID"),
                OperatingSystem = OsName,
                OperatingSystemVersion = OsVersion,
                DeviceModel = ComputerModel,
                DeviceName = ComputerManufacturer
            };
        }

        public static void StartLog()
        {
            log.Debug("Starting Apps logging");
            // From here on, the queue calls Send with each batch and uses its bool result.
            QueuedLogClient.Instance.SetSender((data) => { return LogSender.Send(data); });
        }

        public static void StopLog()
        {
            log.Debug("Stopping Apps logging");
            // FlushQueue is asked to deliver whatever is still queued through the registered
            // sender.
            QueuedLogClient.Instance.FlushQueue();
        }

        

        /// <summary>
        /// Five log4net levels map directly; any other level, such as Notice or Critical, is sent
        /// as Debug.
        /// </summary>
        static Level ConvertLevel(log4net.Core.Level level)
        {
            if (level == log4net.Core.Level.Debug)
            {
                return Level.Debug;
            }

            if (level == log4net.Core.Level.Info)
            {
                return Level.Info;
            }

            if (level == log4net.Core.Level.Warn)
            {
                return Level.Warning;
            }

            if (level == log4net.Core.Level.Error)
            {
                return Level.Error;
            }

            if (level == log4net.Core.Level.Fatal)
            {
                return Level.Fatal;
            }

            return Level.Debug;
        }
    }
}
