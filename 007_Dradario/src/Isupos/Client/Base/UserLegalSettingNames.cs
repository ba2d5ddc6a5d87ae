/*
 * Defines nineteen setting keys, each starting with "__", for register counters and totals. These
 * cover float, current cash, drawer openings, Z-report markers, grand sales and returns, pro
 * forma, cancelled receipts, pay-ins and pay-outs. Exists tells a caller whether a given key is
 * one of them. The key spellings mix camelCase and underscores, so callers must use the constants
 * and not retype the strings.
 */
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base
{
    public static class UserLegalSettingNames
    {
        public const string Float = "__float";
        public const string CurrentCash = "__currentCash";

        public const string FloatChange = "__floatChange";
        public const string FloatChangeCount = "__floatChangeCount";

        public const string ForceRegisterCash = "__forceRegisterCash";

        public const string DrawerOpened = "__drawerOpened";
        public const string ReceiptCancel = "__receiptCancel";
        public const string ZReportLastReceipt = "__ZReportLastReceipt";
        public const string ZReportLastInvoice = "__ZReportLastInvoice";
        public const string GrandSales = "__grandSales";
        public const string GrandReturn = "__grandReturn";
        public const string DrawerOpenCountTotal = "__drawer_open_count_total";
        public const string ProformaCount = "__proforma_count";
        public const string ProformaSum = "__proforma_sum";
        public const string CanceledReceiptSum = "__canceled_receipt_sum";
        public const string PayInCount = "__pay_in_count";
        public const string PayInSum = "__pay_in_sum";
        public const string PayOutCount = "__pay_out_count";
        public const string PayOutSum = "__pay_out_sum";

        /// <summary>
        /// Must hold every constant above. A constant left out here still works as a key, but
        /// Exists returns false for it. The set uses the default string comparer, so matching is
        /// ordinal and case-sensitive.
        /// </summary>
        private static readonly HashSet<string> _allUserLegalSettingsName = new HashSet<string>
        {
            Float,
            CurrentCash,
            FloatChange,
            FloatChangeCount,
            ForceRegisterCash,
            DrawerOpened,
            ReceiptCancel,
            ZReportLastReceipt,
            ZReportLastInvoice,
            GrandSales,
            GrandReturn,
            DrawerOpenCountTotal,
            ProformaCount,
            ProformaSum,
            CanceledReceiptSum,
            PayInCount,
            PayInSum,
            PayOutCount,
            PayOutSum
        };

        /// <summary>
        /// An exact match is needed, so "__float" returns true and "__Float" false. Another "__"
        /// key such as "__SettingsMigration.List" also returns false, and null returns false.
        /// </summary>
        public static bool Exists(string settingsName)
        {
            return _allUserLegalSettingsName.Contains(settingsName);
        }
    }
}
