
/*
 * Exposes, as static read-only lookups, the cashier settings and license values the end-of-day
 * code reads, with nothing cached so each get reads afresh. The receipt and invoice start numbers
 * are derived from the last number a previous Z report covered. Only the voucher flag can be
 * written back.
 */
namespace Dradario.Isupos.Client.Base.Modules.EOD
{
    public class DbSettings
    {
        /// <summary>
        /// Adds one to the last receipt a Z report covered, to get the first receipt of the next
        /// report: 120 gives 121, and a missing setting reads as 0 and gives 1.
        /// </summary>
        public static int FromReceipt { get { return (int)Cashier.GetUserLegalSetting("__ZReportLastReceipt", 0) + 1; } }
        public static int FromInvoice { get { return (int)Cashier.GetUserLegalSetting("__ZReportLastInvoice", 0) + 1; } }


        #region Identifiers

        public static string RegisterId { get { return Cashier.LIC.LicenseNumberString; } }

        public static string CashierNumber { get { return Cashier.GetSettingString("CashierNumber"); } }
        public static string ClientID { get { return Cashier.GetSettingString("__clientID"); } }
        public static string ClientVersion { get { return Cashier.BootstrapVersionNumber + "." + Cashier.BootstrapRevision; } }
        #endregion

        #region Company identifiers
        public static string CompanyName { get { return Cashier.GetSettingString("CompanyName"); } }
        public static string CompanyOrgNr { get { return Cashier.LIC.OrgNum; } }
        #endregion

        #region IsuPOS identifiers
        public static string LicenseKey { get { return Cashier.GetSettingString("LicenseKey"); } }
        public static string PosSerialNumber { get { return Cashier.LIC.SerialNumber; } }
        public static bool IsDemo { get { return Cashier.LIC.IsDemoLicense; } }
        #endregion

        #region Voucher settings
        public static bool IncludeDebitPurchase
        {
            // The getter also needs Swedish functions on, so after setting true it can still read
            // false under another locale.
            get { return LocaleManager.UseSwedishFunctions && Cashier.GetSetting("EOD.Voucher.IncludeDebitPurchase", false); }
            set { Cashier.SetSetting("EOD.Voucher.IncludeDebitPurchase", value); }
        }
        #endregion
    }
}
