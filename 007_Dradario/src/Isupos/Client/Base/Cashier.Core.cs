using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.ControlBox;
using FenviFen.Cashier;
using FenviFen.LicenseHandler;
using log4net;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The cashier's shared state (datastore, screen, licence, control unit, devices, settings,
    /// legal entity) and the sign-in, lock, drawer and cash calls the rest of the program makes.
    /// </summary>
    public partial class Cashier
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Cashier));

        public static Datastore DS;
        public static CashUI UI;
        public static ISULicense LIC;
        public static IControlBox CB;
        public static LCDDisplay LCD;
        public static Dradario.Isupos.CentralAPI.Central Central;
        public static VismaServiceIntegration VismaWcf;
        public static CentralServiceIntegration CentralWcf;
        public static Modules.BabsCreditCardPayment.BabsPaymentForm CTerm;
        public static WestInt WestTerminal;
        public static PayPoint PaypointTerminal;
        public static PayworksTerminal PayworksTerminal;
        public static BelrirexTerminal BelrirexTerminal;
        public static BaxiTerminal BaxiTerminal;
        public static Modules.DrawerWatchdog.DrawerHandler CashDrawerWatchdog;
        public static Modules.Discount.CampaignManager CampaignManager;
        public static Modules.Discount.DiscountManager DiscountManager;
        public static Modules.ArticleSet.ArticleSetManager ArticleSetManager;

        public static string BootstrapVersion;
        public static string BootstrapRevision;
        public static string BootstrapVersionNumber;
        public static string BootstrapMajorVersion;
        public static string CommonAppDataPath;

        public static bool IsUpdatingFromVisma;
        public static bool IsExitingApplication;
        public static bool UseAccountCodesOnArticles;

        /// <summary>Serialises changes to the current receipt between the screen and background work.</summary>
        public static readonly object ReceiptLockObject = new object();

        /// <summary>Raised to make every waiting dialog and terminal give up.</summary>
        public static event EventHandler AbortEverything;

        /// <summary>Id of the last receipt event; the campaign engine skips a run for an id it has seen.</summary>
        public static string LastEventGuid;
        public static string LastEventGuidSeenByCampaignEngine;

        public static bool InternetChecked;
        public static bool HasInternet;
        public static TimeSpan ServerTimeDiff;

        /// <summary>Printers that failed lately, with the time they failed.</summary>
        private static Dictionary<string, DateTime> PrinterQuarantine = new Dictionary<string, DateTime>();

        #region Settings

        /// <summary>
        /// The key a setting is stored under: the legally tracked cash settings are kept apart for
        /// each legal entity a user may belong to.
        /// </summary>
        private static string SettingKey(string key)
        {
            string legal = CurrentUserLegal;
            return UserLegalSettingNames.Exists(key) && !string.IsNullOrEmpty(legal) ? key + "_" + legal : key;
        }

        /// <summary>The stored value of a setting, or null when it was never set.</summary>
        public static object GetSetting(string key)
        {
            SettingsEntry entry = DS.MatrixButtonDatastore.GetSetting(SettingKey(key));
            return entry?.Value;
        }

        /// <summary>The stored value of a setting, or the default when it is unset or of another type.</summary>
        public static T GetSetting<T>(string key, T defaultValue = default(T))
        {
            object value = GetSetting(key);
            if (value is T t)
                return t;
            return defaultValue;
        }

        /// <summary>The setting as text; "" when unset.</summary>
        public static string GetSettingString(string key)
        {
            return Convert.ToString(GetSetting(key)) ?? "";
        }

        /// <summary>A cash setting of the current user's legal entity.</summary>
        public static T GetUserLegalSetting<T>(string key, T defaultValue)
        {
            return GetSetting(key, defaultValue);
        }

        public static object GetUserLegalSetting(string key)
        {
            return GetSetting(key);
        }

        /// <summary>Stores a setting; the datastore's entry for the key is updated, or made when there is none.</summary>
        public static void SetSetting(string key, object value)
        {
            SettingsEntry entry = DS.MatrixButtonDatastore.GetSetting(SettingKey(key)) ?? new SettingsEntry { Key = SettingKey(key) };
            entry.Value = value;
            DS.MatrixButtonDatastore.SetSetting(entry);
        }

        public static void SetSettingIfNotExists(string key, object value)
        {
            if (GetSetting(key) == null)
                SetSetting(key, value);
        }

        public static void DeleteSetting(string key)
        {
            SettingsEntry entry = DS.MatrixButtonDatastore.GetSetting(SettingKey(key));
            if (entry != null)
                DS.MatrixButtonDatastore.DeleteSetting(entry);
        }

        public static StoreTypeEnum CentralStoreType
        {
            get { return GetSetting("CentralStoreType", StoreTypeEnum.None); }
        }

        #endregion

        #region Legal entity

        /// <summary>Set by a screen showing another entity's receipt, used while OverrideCurrentLegal is set.</summary>
        public static string OverrideLegalWith { get; set; }
        private static bool OverrideCurrentLegal;

        /// <summary>The legal entity of the signed-in user; "" for the main company.</summary>
        public static string CurrentUserLegal
        {
            get { return DS?.CurrentUser?.Legal ?? ""; }
        }

        /// <summary>The legal entity receipts are made for now.</summary>
        public static string CurrentLegal
        {
            get { return OverrideCurrentLegal ? OverrideLegalWith ?? "" : CurrentUserLegal; }
        }

        #endregion

        #region Database

        public static void ConnectToDatabase()
        {
            DS.Init();
            DS.Connect();
        }

        public static void DisconnectFromDatabase()
        {
            DS.Disconnect();
        }

        #endregion

        #region Sign in, lock

        /// <summary>
        /// Signs a user in when the name is known, the account active and the password right; a
        /// failed try is journalled and leaves nobody signed in.
        /// </summary>
        public static void Login(string username, string password)
        {
            UserEntry user = DS.UserDatastore.GetUserEntry(username);
            if (user == null || !user.IsActive || user.Password != password)
            {
                DS.CurrentUser = null;
                EventManager.Log.LoginFailed("", username);
                WriteJournal("Login failed", username);
                return;
            }
            DS.CurrentUser = user;
            EventManager.Log.Login("");
            WriteJournal("Login", user.Username);
        }

        public static void Logout()
        {
            if (DS.CurrentUser == null)
                return;
            EventManager.Log.Logout("");
            WriteJournal("Logout", DS.CurrentUser.Username);
            DS.CurrentUser = null;
        }

        private static int lockLevel;

        /// <summary>Disables the cashier screen while work it must not interrupt runs; calls nest.</summary>
        public static void Lock(int level = 0)
        {
            lockLevel++;
            SetScreenEnabled(false);
        }

        public static void Unlock(int level = 0)
        {
            if (lockLevel > 0)
                lockLevel--;
            if (lockLevel == 0)
                SetScreenEnabled(true);
        }

        private static readonly HashSet<Base.Lock.LockType> lockTypes = new HashSet<Base.Lock.LockType>();

        /// <summary>Locks the screen for a named reason; a second lock for the same reason adds nothing.</summary>
        public static void Lock(Base.Lock.LockType type)
        {
            if (lockTypes.Add(type))
                Lock();
        }

        /// <summary>Releases the lock taken for that reason, if it is held.</summary>
        public static void Unlock(Base.Lock.LockType type)
        {
            if (lockTypes.Remove(type))
                Unlock();
        }

        /// <summary>Enables or disables the cashier screen on its own thread.</summary>
        private static void SetScreenEnabled(bool enabled)
        {
            if (UI == null || UI.IsDisposed)
                return;
            if (UI.InvokeRequired)
                UI.BeginInvoke((Action)(() => UI.Enabled = enabled));
            else
                UI.Enabled = enabled;
        }

        /// <summary>Unlocks whatever nesting is left, e.g. after a failed payment.</summary>
        private static void UnlockNice()
        {
            lockLevel = 1;
            Unlock();
        }

        /// <summary>Unlocks once the screen has handled what is queued, so clicks made while locked are dropped.</summary>
        private static void DelayedUnlock()
        {
            if (UI != null && UI.IsHandleCreated)
                UI.BeginInvoke((Action)(() => Unlock()));
            else
                Unlock();
        }

        #endregion

        #region Drawer and cash

        /// <summary>Opens the cash drawer through the receipt printer, journals it and counts it.</summary>
        public static void OpenDrawer()
        {
            PrinterInfo printer = ReceiptPrinter.GetReceiptPrinter();
            if (printer != null)
                new Dradario.Isupos.Client.ReceiptPrinting.ReceiptOpenDrawer(printer.PrinterName, "OpenDrawer").Print();
            EventManager.Log.OpenDrawer("");
            SetSetting(UserLegalSettingNames.DrawerOpened, GetUserLegalSetting(UserLegalSettingNames.DrawerOpened, 0M) + 1);
            WriteUserLegalJournal("Open drawer", "");
        }

        /// <summary>
        /// Puts an amount into (positive) or takes it out of (negative) the drawer's float, journals
        /// it and returns the cash now in the drawer. The cash exchange is stored first: when that
        /// fails, the float is left as it was.
        /// </summary>
        public static decimal RegisterCash(decimal amount)
        {
            Modules.CashExchange.CashExchangeItem item = amount >= 0
                ? (Modules.CashExchange.CashExchangeItem)new Modules.CashExchange.UnaccountedCashExchangeInItem(DateTime.UtcNow, amount)
                : new Modules.CashExchange.UnaccountedCashExchangeOutItem(DateTime.UtcNow, -amount);
            DS.CashExchangeDatastore.Store(item.MapToCashExchangeEntry());
            decimal currentCash = GetUserLegalSetting(UserLegalSettingNames.CurrentCash, 0M) + amount;
            SetSetting(UserLegalSettingNames.CurrentCash, currentCash);
            SetSetting(UserLegalSettingNames.Float, GetUserLegalSetting(UserLegalSettingNames.Float, 0M) + amount);
            SetSetting(UserLegalSettingNames.FloatChange, GetUserLegalSetting(UserLegalSettingNames.FloatChange, 0M) + amount);
            SetSetting(UserLegalSettingNames.FloatChangeCount, GetUserLegalSetting(UserLegalSettingNames.FloatChangeCount, 0M) + 1);
            if (amount >= 0)
            {
                SetSetting(UserLegalSettingNames.PayInCount, GetUserLegalSetting(UserLegalSettingNames.PayInCount, 0M) + 1);
                SetSetting(UserLegalSettingNames.PayInSum, GetUserLegalSetting(UserLegalSettingNames.PayInSum, 0M) + amount);
                EventManager.Log.CashFloatIn(amount.ToString());
            }
            else
            {
                SetSetting(UserLegalSettingNames.PayOutCount, GetUserLegalSetting(UserLegalSettingNames.PayOutCount, 0M) + 1);
                SetSetting(UserLegalSettingNames.PayOutSum, GetUserLegalSetting(UserLegalSettingNames.PayOutSum, 0M) - amount);
                EventManager.Log.CashFloatOut(amount.ToString());
            }
            WriteUserLegalJournal("Cash", amount.ToString());
            return GetUserLegalSetting(UserLegalSettingNames.Float, 0M);
        }

        #endregion

        #region Control unit

        /// <summary>The control code the control unit gives the receipt, "" when no unit is in use.</summary>
        public static string GetControlID(int receiptNumber, string orgNumber)
        {
            if (CB.DisableControlBox)
                return "";
            Data.Receipt.ReceiptEntry receipt = DS.CurrentReceipt;
            return CB.NewReceipt(orgNumber, receiptNumber, VatAmounts(receipt), receipt.TotalNetPrice);
        }

        public static string GetControlBoxIdentity(string orgNumber)
        {
            return CB.GetControlBoxId(orgNumber) ?? "";
        }

        /// <summary>The receipt's VAT amounts by VAT rate, as the control unit takes them.</summary>
        private static SortedDictionary<decimal, decimal> VatAmounts(Data.Receipt.ReceiptEntry receipt)
        {
            var vat = new SortedDictionary<decimal, decimal>();
            foreach (decimal rate in receipt.VirtualArticleList.Select(a => a.Vat).Distinct())
                vat[rate] = receipt.TotalVatForVat(rate);
            return vat;
        }

        #endregion

        #region Devices

        public static void SetLCDType(string type)
        {
            switch ((type ?? "").ToUpper())
            {
                case "PANASONIC":
                    LCD = new PanasonicLCDDisplay();
                    break;
                default:
                    LCD = new LCDDisplay();
                    break;
            }
        }

        #endregion

        /// <summary>Asks every waiting dialog and terminal to give up.</summary>
        public static void RaiseAbortEverything()
        {
            AbortEverything?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>The control unit asked the program to close: every wait is given up and the program exits.</summary>
        public static void AbortAndTerminate()
        {
            IsExitingApplication = true;
            RaiseAbortEverything();
            Application.Exit();
        }

        public static Form GetCashUIForm()
        {
            return UI;
        }

        /// <summary>The first line of a multi-line note.</summary>
        private static string GetFirstLine(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            return text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)[0];
        }
    }

    /// <summary>
    /// Company and receipt text of the current legal entity: a sub-company's own entries, the
    /// main company's settings otherwise.
    /// </summary>
    public static class Legal
    {
        private static SubLegalEntity Sub { get { return SubLegal.Manager[Cashier.CurrentLegal]; } }

        private static string Value(Func<SubLegalEntity, string> sub, string key)
        {
            SubLegalEntity entity = Sub;
            return entity != null ? sub(entity) : Cashier.GetSettingString(key);
        }

        public static string CompanyName { get { return Value(e => e.CompanyName, "CompanyName"); } }
        public static string CompanyOrgNr { get { return Value(e => e.CompanyOrgNr, "CompanyOrgNr"); } }
        public static string CompanyAddressLine1 { get { return Value(e => e.CompanyAddressLine1, "CompanyAddressLine1"); } }
        public static string CompanyAddressLine2 { get { return Value(e => e.CompanyAddressLine2, "CompanyAddressLine2"); } }
        public static string CompanyPostalCode { get { return Value(e => e.CompanyPostalCode, "CompanyPostalCode"); } }
        public static string CompanyCity { get { return Value(e => e.CompanyCity, "CompanyCity"); } }
        public static string CompanyPhone { get { return Value(e => e.CompanyPhone, "CompanyPhone"); } }
        public static string CompanyFax { get { return Value(e => e.CompanyFax, "CompanyFax"); } }
        public static string CompanyEmail { get { return Value(e => e.CompanyEmail, "CompanyEmail"); } }
        public static string CompanyHomePage { get { return Value(e => e.CompanyHomePage, "CompanyHomePage"); } }
        public static string ReceiptHeaderLine1 { get { return Value(e => e.ReceiptHeaderLine1, "ReceiptHeaderLine1"); } }
        public static string ReceiptHeaderLine2 { get { return Value(e => e.ReceiptHeaderLine2, "ReceiptHeaderLine2"); } }
        public static string ReceiptHeaderLine3 { get { return Value(e => e.ReceiptHeaderLine3, "ReceiptHeaderLine3"); } }
        public static string ReceiptHeaderLine4 { get { return Value(e => e.ReceiptHeaderLine4, "ReceiptHeaderLine4"); } }
        public static string ReceiptHeaderLine5 { get { return Value(e => e.ReceiptHeaderLine5, "ReceiptHeaderLine5"); } }
        public static string ReceiptFooterLine1 { get { return Value(e => e.ReceiptFooterLine1, "ReceiptFooterLine1"); } }
        public static string ReceiptFooterLine2 { get { return Value(e => e.ReceiptFooterLine2, "ReceiptFooterLine2"); } }
        public static string ReceiptFooterLine3 { get { return Value(e => e.ReceiptFooterLine3, "ReceiptFooterLine3"); } }
        public static string ReceiptFooterLine4 { get { return Value(e => e.ReceiptFooterLine4, "ReceiptFooterLine4"); } }
        public static string ReceiptFooterLine5 { get { return Value(e => e.ReceiptFooterLine5, "ReceiptFooterLine5"); } }
        /// <summary>The register's own number; one register serves every entity.</summary>
        public static string CashierNumber { get { return Cashier.GetSettingString("CashierNumber"); } }
        public static string PaypointBAX { get { return Value(e => e.PaypointBAX, "PaypointBAX"); } }
    }

    /// <summary>Why the cashier screen is locked, when the lock belongs to one device or dialog.</summary>
    public class Lock
    {
        public enum LockType
        {
            /// <summary>The PayPoint terminal shows its own dialog.</summary>
            PAYPOINT_TERMINAL_ID
        }
    }
}
