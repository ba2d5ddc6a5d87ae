/*
 * Device and OS description sent with each log event; the four descriptive properties keep at most
 * 128 characters, while the identifier and serial number are stored as given.
 */
using System;


namespace Dradario.Isupos.Client.Base.Modules.AppsLogging.Models
{
    public class ClientInfo
    {
        string _operationSystem;
        string _operatingSystemVersion;
        string _deviceName;
        string _deviceModel;

        public string UniqueIdentifier { get; set; }
        public string SerialNumber { get; set; }

        public string OperatingSystem
        {
            get
            {
                return _operationSystem;
            }
            set
            {
                // Truncate is an extension method, so assigning null stores null without throwing;
                // a 200-character caption keeps its first 128 characters.
                _operationSystem = value.Truncate(128);
            }
        }

        public string OperatingSystemVersion { get
            {
                return _operatingSystemVersion;
            }
            set
            {
                _operatingSystemVersion = value.Truncate(128);
            }
        }

        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value.Truncate(128);
            }
        }

        public string DeviceModel
        {
            get
            {
                return _deviceModel;
            }
            set
            {
                _deviceModel = value.Truncate(128);
            }
        }
    }
}
