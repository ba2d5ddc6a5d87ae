/*
 * Holds the user settings as one lazily loaded instance, read from and written to a JSON file
 * under the machine-wide application data folder. On first access, Instance loads the settings. An
 * existing file is deserialized and passed through the single-to-multi printer migration. A
 * missing file yields defaults that are saved at once, and a file that fails to load yields an
 * instance with nothing set and no save. Save writes the current values back whenever it is
 * called, and PollingInterval raises any value below 30 to 30.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using FenviFen.Order;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    public class ApplicationSettings
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly string filename = "settings.json";
        private static string _dataPath = "";
        private static ApplicationSettings _instance = null;
        private readonly int MinPollTime = 30;
        private int _pollingInterval = 60;

        public static string DataPath
        {
            get
            {
                // The path is built, and its folder created, only once; later reads reuse the
                // cached value. A failed create is logged and the path is still returned.
                if(string.IsNullOrWhiteSpace(_dataPath))
                {
                    _dataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\LorbeDor\\AppsOrderVoucherPrint";

                    log.Debug(_dataPath);
                    
                    if (!Directory.Exists(_dataPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(_dataPath);
                        }
                        catch(Exception ex)
                        {
                            log.Fatal(ex);
                        }
                    }
                }

                return _dataPath;
            }
        }
        
        public static ApplicationSettings Instance 
        {
            get
            {
                // The first access triggers Load, which may read or write the settings file.
                if (_instance == null)
                {
                    _instance = Load();
                }

                return _instance;
            }
        }

        private static string SettingsFilePath => DataPath + "\\" + filename;

        public AppsSettings Apps { get; set; }

        /// <summary>
        /// Enum items are stored by name rather than by number in the JSON file.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<OrderType> OrderTypes { get; set; }
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<OrderStatus> OrderStatuses { get; set; }

        [Obsolete("Use PrinterNames instead")]
        public string PrinterName { get; set; }

        /// <summary>
        /// Holds five empty slots by default; MigratePrinterName can fill every slot from the old
        /// single name.
        /// </summary>
        public string[] PrinterNames { get; set; } = new string[5];

        public bool AutomaticPrint { get; set; }
        public bool StartMinimized { get; set; }
        public int PollingInterval
        {
            
            get {
                return _pollingInterval;
            }
            set {
                // Values below MinPollTime are raised to it: 10 becomes 30, while 90 stays 90.
                _pollingInterval = value < MinPollTime ? MinPollTime : value;
            }
        }
        public bool NotifyWhenMinimized { get; set; }
        public bool ShowPrintedOrders { get; set; }
        public bool ManageOnlyPaidOrders { get; set; }

        private ApplicationSettings()
        {
        }

        /// <summary>
        /// Values are filled in only with setDefaults, but the instance is saved either way, so the
        /// first run creates the settings file.
        /// </summary>
        private ApplicationSettings(bool setDefaults)
        {
            if (setDefaults)
            {
                this.Apps = new AppsSettings { Url = "internal.orders.example", Username = "", Password = "" };

                this.OrderTypes = new List<OrderType>() {
                    OrderType.Delivery,
                    OrderType.Pickup,
                    OrderType.Shipping,
                    OrderType.TakeAway
                };

                this.OrderStatuses = new List<OrderStatus>() {
                    OrderStatus.Confirmed,
                    OrderStatus.Delivered,
                    OrderStatus.Ready
                };
                 
                this.AutomaticPrint = false;
                this.StartMinimized = false;
                this.PollingInterval = 60;
                this.NotifyWhenMinimized = false;
                this.ShowPrintedOrders = false;
            }

            this.Save();
        }

        /// <summary>
        /// Migrate from old single-printer to multi-printer settings
        /// </summary>
        private static ApplicationSettings MigratePrinterName(ApplicationSettings settings)
        {
            // The old name is copied only if it is set and no slot has a name yet. PrinterName "A"
            // with five empty slots gives five "A" entries, while any slot that already has a name
            // leaves the array untouched.
            if (!string.IsNullOrEmpty(settings.PrinterName))
            {
                if (settings.PrinterNames.All(x => string.IsNullOrEmpty(x)))
                {
                    // No printer is selected
                    for (int t = 0; t < settings.PrinterNames.Length; t++)
                    {
                        settings.PrinterNames[t] = settings.PrinterName;
                    }
                }
            }

            return settings;
        }

        private static ApplicationSettings Load()
        {
            if (File.Exists(SettingsFilePath))
            {
                try
                {
                    // A file holding only null gives a null result that makes the migration throw,
                    // and that lands in the catch below like any parse error.
                    var settings = Newtonsoft.Json.JsonConvert.DeserializeObject<ApplicationSettings>(File.ReadAllText(SettingsFilePath));
                    settings = MigratePrinterName(settings);

                    log.Debug("Loaded settings from file: " + SettingsFilePath);

                    return settings;
                }
                catch (Exception ex)
                {
                    log.Error("Unable to load settings from file: " + SettingsFilePath, ex);
                    // This fallback instance has no defaults and is not saved, so the unreadable
                    // file stays on disk; Apps, OrderTypes and OrderStatuses remain null.
                    return new ApplicationSettings();
                }
            }

            // When no file exists yet, the defaults constructor fills in values and writes them
            // out.
            return new ApplicationSettings(true);
        }

        public void Save()
        {
            try
            {
                // Failures are only logged, so callers cannot tell whether the write succeeded.
                File.WriteAllText(SettingsFilePath, Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented));
                log.Debug("Saved settings to file: " + SettingsFilePath);
            }
            catch (Exception ex)
            {
                log.Error("Unable to save settings to file: " + SettingsFilePath, ex);   
            }
        }

        public class AppsSettings
        {
            public string Url { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
        }
    }
}
