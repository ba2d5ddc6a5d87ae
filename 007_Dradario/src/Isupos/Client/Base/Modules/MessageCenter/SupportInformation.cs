/*
 * Keeps the support message and download URL in memory, setting HasChanges when either changes.
 * The last-updated date and the clicked flag are read from and written to Cashier settings on
 * every access, so they survive restarts. A new LastUpdated value resets IsClicked. IsClicked
 * reads false for five days after an update. HasExpired becomes true twenty days after it.
 */
namespace Dradario.Isupos.Client.Base.Modules.MessageCenter
{
    using System;
    using log4net;
    using Newtonsoft.Json;

    public class SupportInformation
    {
        private const string SUPPORT_INFO_CLICKED_SETTINGS = "SupportInformation.IsClicked";
        private const string SUPPORT_INFO_UPDATED_SETTINGS = "SupportInformation.Lastupdated";
        public bool HasChanges { get; set; }

        /// <summary>
        /// Only a scratch copy, reread from settings on each use; it holds no state between calls.
        /// </summary>
        private DateTime _lastUpdated;

        private string _supportMessage;
        public string SupportMessage
        {
            get
            {
                return _supportMessage;
            }
            set
            {
                if (_supportMessage != value) HasChanges = true;
                _supportMessage = value;
            }
        }

        private string _downloadURL;
        public string DownloadURL
        {
            get
            {
                return _downloadURL;
            }
            set
            {
                if (_downloadURL != value) HasChanges = true;
                _downloadURL = value;
            }
        }

        public DateTime LastUpdated
        {
            get
            {
                return Cashier.GetSetting<DateTime>(SUPPORT_INFO_UPDATED_SETTINGS, DateTime.MinValue);
            }
            set
            {
                // The comparison is against the persisted date, so the same date sent again on
                // each poll counts as no change.
                _lastUpdated = Cashier.GetSetting<DateTime>(SUPPORT_INFO_UPDATED_SETTINGS, DateTime.MinValue);
                if (_lastUpdated != value)
                {
                    HasChanges = true;
                    // This writes the clicked setting and raises SupportInformationUpdated at
                    // once; when called from Service.ProcessData, that happens while the lock is
                    // held.
                    IsClicked = false;
                }
                // Written even when the value is unchanged.
                Cashier.SetSetting(SUPPORT_INFO_UPDATED_SETTINGS, value);
            }
        }

        public bool HasExpired
        {
            get
            {
                // When no date was ever stored, DateTime.MinValue is used, so the information
                // counts as expired. A date 25 days old is expired; one 19 days old is not.
                _lastUpdated = Cashier.GetSetting<DateTime>(SUPPORT_INFO_UPDATED_SETTINGS, DateTime.MinValue);
                // Expire 20 days
                if (_lastUpdated.AddDays(20) < DateTime.Now) return true;
                return false;
            }
        }

        public bool IsClicked
        {
            get
            {
                //Returns false for 5 days after it has been updated, so users will get a reminder, if they never look.
                _lastUpdated = Cashier.GetSetting<DateTime>(SUPPORT_INFO_UPDATED_SETTINGS, DateTime.MinValue);
                // Within five days of the stored date this returns false whatever the stored flag
                // says.
                if (_lastUpdated.AddDays(5) > DateTime.Now) return false;
                return Cashier.GetSetting<bool>(SUPPORT_INFO_CLICKED_SETTINGS, false);
            }
            set
            {
                Cashier.SetSetting(SUPPORT_INFO_CLICKED_SETTINGS, value);
                Cashier.RaiseSupportInformationUpdated();
            }
        }
    }
}
