/*
 * Device and company details sent by a mobile client, with a required-field check and a mapping
 * onto ClientInfo.
 */
using System;

namespace FenviFen.WebAPI
{
    public class MobileDeviceInfo
    {
        public string ClientVersion { get; set; }
        public string CashierNumber { get; set; }
        public string CorprateIdentityNumber { get; set; }
        public string CompanyName { get; set; }
        public string SerialNumber { get; set; }
        public bool IsDemo { get; set; }

        public ClientInfo ClientInfo
        {
            get
            {
                // A new ClientInfo is built on each read, so changes made to it do not flow back
                // to this object.
                var info = new ClientInfo();


                info.CashierNumber = this.CashierNumber;
                // SerialNumber fills both ClientID and PosSerialNumber, and the license key is a
                // fixed text.
                info.ClientID = this.SerialNumber;
                info.ClientVersion = this.ClientVersion;
                info.CompanyName = this.CompanyName;
                info.CompanyOrgNr = this.CorprateIdentityNumber;
                info.IsDemo = this.IsDemo;
                info.LicenseKey = "n/a";
                info.PosSerialNumber = this.SerialNumber;

                return info;
            }
        }

        /// <summary>
        /// Returns false if any of the five text fields is null, empty or whitespace. IsDemo is not
        /// checked.
        /// </summary>
        public bool BasicValidation()
        {
            if (String.IsNullOrWhiteSpace(CorprateIdentityNumber))
                return false;

            if (String.IsNullOrWhiteSpace(ClientVersion))
                return false;

            if (String.IsNullOrWhiteSpace(CashierNumber))
                return false;

            if (String.IsNullOrWhiteSpace(SerialNumber))
                return false;

            if (String.IsNullOrWhiteSpace(CompanyName))
                return false;

            return true;
        }
    }
}
