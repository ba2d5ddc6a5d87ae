/*
 * Builds the application datastore from two backends. Articles and cash exchanges live in a SQLite
 * file under DataPath\Data. Receipts, users, matrix buttons and reports come from the ESENT
 * datastore. Init creates _legacyDb, so it must run before Connect, Disconnect or
 * RunDataMigration, which all dereference it. The class also installs a global provider that
 * computes article access rights per user type. It reads them from settings stored through
 * MatrixButtonDatastore, and the ArticleAccessRights type must match for a stored setting to be
 * used.
 */
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.CashExchange;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.User;
using log4net;

namespace Fentelor.DbManager
{
    public class Datastore : Dradario.Isupos.Client.Base.Datastore
    {
        private Dradario.Isupos.Client.EsentDatastore.Datastore _legacyDb;

        public string DataPath { get; set; }
        /// <summary>
        /// Example: DataPath "C:\Pos" gives "URI=file:C:\Pos\Data\Fentelor3Data.db".
        /// </summary>
        public string DbPath => "URI=file:" + DataPath + @"\Data\Fentelor3Data.db";

        private string DataFolder => DataPath + @"\Data";
        public Datastore(string path)
        {
            DataPath = path;
        }

        /// <summary>
        /// Articles and cash exchanges are kept in the SQLite file, brought to the current schema
        /// first; receipts, reports, users and settings stay in the ESENT datastore under the same
        /// path. The stores ask this datastore for the user in use.
        /// </summary>
        public override void Init()
        {
            // The folder is created first so that SQLite can create the database file inside it
            // during the migrations. CreateDirectory does nothing if the folder already exists.
            System.IO.Directory.CreateDirectory(DataFolder);
            // The schema is migrated before any SQLite-backed store is built on the same file.
            new MigrationManager(DbPath).DoMigrations();

            _legacyDb = new Dradario.Isupos.Client.EsentDatastore.Datastore(DataPath);
            _legacyDb.Init();
            ((Dradario.Isupos.Client.EsentDatastore.BaseDatastore)_legacyDb.ReceiptDatastore).GetCurrentUserEntry += GetLoggedInUser;

            ReceiptDatastore = _legacyDb.ReceiptDatastore;
            UserDatastore = _legacyDb.UserDatastore;
            MatrixButtonDatastore = _legacyDb.MatrixButtonDatastore;
            ReportDatastore = _legacyDb.ReportDatastore;
            // The new article store keeps the ESENT article store as LegacyDs. It gets a delegate
            // in place of a user object, so later logins are seen.
            ArticleDatastore = new Articles.ArticleDatastore(DbPath)
            {
                LegacyDs = _legacyDb.ArticleDatastore,
                CurrentUser = GetCurrentUser,
            };
            CashExchangeDatastore = new CashExchange.CashExchangeDatastore(DbPath);
            // This static assignment affects every UserEntry in the process, not just this
            // datastore.
            UserEntry.ArticleAccessRightsProvider = GetRightsForUserType;
        }

        /// <summary>
        /// Only the ESENT stores need connecting. The SQLite stores open a connection on each call.
        /// </summary>
        public override void Connect()
        {
            _legacyDb.UserDatastore.Connect();
            _legacyDb.ReceiptDatastore.Connect();
            _legacyDb.ArticleDatastore.Connect();
            _legacyDb.MatrixButtonDatastore.Connect();
            _legacyDb.ReportDatastore.Connect();
        }

        public override void Disconnect()
        {
            _legacyDb.UserDatastore.Disconnect();
            _legacyDb.ReceiptDatastore.Disconnect();
            _legacyDb.ArticleDatastore.Disconnect();
            _legacyDb.MatrixButtonDatastore.Disconnect();
            _legacyDb.ReportDatastore.Disconnect();
        }

        public override void RunDataMigration()
        {
            var migManager = new DataMigrationManager(this)
            {
                LegacyDs = _legacyDb,
            };
            migManager.DoMigrations();
        }

        /// <summary>
        /// Returns defaultValue when the setting is missing, when its value is null, or when the
        /// value is not a T. Example: a stored value of another type falls back to the default.
        /// </summary>
        private T GetSetting<T>(string key, T defaultValue)
        {
            var returnValue = defaultValue;

            var settingsEntry = MatrixButtonDatastore.GetSetting(key);

            if (settingsEntry != null && settingsEntry.Value != null && settingsEntry.Value is T t)
            {
                returnValue = t;
            }

            return returnValue;
        }

        private UserEntry GetCurrentUser()
        {
            return CurrentUser;
        }

        private UserEntry GetLoggedInUser()
        {
            return CurrentUser;
        }

        private ArticleAccessRights GetRightsForUserType(UserAccessRightsEnum userType)
        {
            // With no stored general rights, the defaults are ArticleAccessRights(true, false). A
            // type-specific setting that is absent is passed as null to GetInheritedRights.
            var generalArticleAccessRights =
                GetSetting("ArticleAccessRights.General",
                    new ArticleAccessRights(true, false));

            switch (userType)
            {
                case UserAccessRightsEnum.User:
                    {
                        var userRights = GetSetting<ArticleAccessRights>
                            ("ArticleAccessRights.UserType.User", null);

                        return ArticleAccessRights.GetInheritedRights(generalArticleAccessRights, userRights);
                    }
                case UserAccessRightsEnum.Administrator:
                    {
                        var adminRights = GetSetting<ArticleAccessRights>
                            ("ArticleAccessRights.UserType.Administrator", null);
                        return ArticleAccessRights.GetInheritedRights(generalArticleAccessRights, adminRights);
                    }
                case UserAccessRightsEnum.SelfService:
                    {
                        var selfServiceRights = GetSetting<ArticleAccessRights>
                            ("ArticleAccessRights.UserType.SelfService", null);
                        return ArticleAccessRights.GetInheritedRights(generalArticleAccessRights, selfServiceRights);
                    }
                default:
                    // Any other user type gets fixed defaults, and no stored settings are
                    // consulted for it.
                    return new ArticleAccessRights(true, false);
            }
        }
    }
}
