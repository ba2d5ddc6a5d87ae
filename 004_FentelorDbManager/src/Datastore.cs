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
        public string DbPath => "URI=file:" + DataPath + @"\Data\Fentelor3Data.db";

        private string DataFolder => DataPath + @"\Data";
        public Datastore(string path)
        {
            DataPath = path;
        }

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
                    return new ArticleAccessRights(true, false);
            }
        }
    }
}
