/*
 * Builds and drives the ESENT stores for receipts, reports, users, matrix buttons and articles.
 * The constructor sets the static DataPath, which definitions such as UserDatabaseDefinition read
 * when they are constructed, so it must run before Init. Init creates each store and routes the
 * receipt store's current-user request to GetCurrentUser. Connect and Disconnect then call every
 * store in a fixed order, starting with users.
 */
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.EsentDatastore.Article;
using Dradario.Isupos.Client.EsentDatastore.Receipt;
using Dradario.Isupos.Client.EsentDatastore.Reports;
using Dradario.Isupos.Client.EsentDatastore.Settings;
using Dradario.Isupos.Client.EsentDatastore.User;

namespace Dradario.Isupos.Client.EsentDatastore
{
    public class Datastore : Base.Datastore
    {
        public Datastore(string AppDataPath)
        {
            Datastore.DataPath = AppDataPath;
        }

        /// <summary>
        /// Application data path.
        /// </summary>
        public static string DataPath { get; set; }

        public override void Init()
        {
            var receiptDatastore = new ReceiptDatastore(new ReceiptDatabaseDefinition());
            // The receipt store asks for the current user through this handler, which returns the
            // CurrentUser set on this datastore.
            receiptDatastore.GetCurrentUserEntry += this.GetCurrentUser;
            this.ReceiptDatastore = receiptDatastore;
            this.ReportDatastore = new ReportDatastore(new ReportDatabaseDefinition());
            this.UserDatastore = new UserDatastore(new UserDatabaseDefinition());
            // User migrations run once the user store exists and before any store is connected.
            new UserDataStoreMigrationManager().DoMigrations();
            this.MatrixButtonDatastore = new MatrixButtonDatastore(new MatrixButtonDatabaseDefinition());
            this.ArticleDatastore = Article.ArticleDatastore.GetArticleDatastore(new ArticleDatabaseDefinition());
        }

        public UserEntry GetCurrentUser()
        {
            return this.CurrentUser;
        }

        /// <summary>
        /// Init must run first, because it assigns the stores that this method calls.
        /// </summary>
        public override void Connect()
        {
            this.UserDatastore.Connect();
            this.ReceiptDatastore.Connect();
            this.ArticleDatastore.Connect();
            this.MatrixButtonDatastore.Connect();
            this.ReportDatastore.Connect();
        }

        public override void Disconnect()
        {
            this.UserDatastore.Disconnect();
            this.ReceiptDatastore.Disconnect();
            this.ArticleDatastore.Disconnect();
            this.MatrixButtonDatastore.Disconnect();
            this.ReportDatastore.Disconnect();
        }
    }
}
