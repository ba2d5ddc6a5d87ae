using Dradario.Isupos.Client.Base.Data.CashExchange;
using Dradario.Isupos.Client.Base.Data.Settings;
using System;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Article;

namespace Dradario.Isupos.Client.Base {

  /// <summary>
  /// Holds the datastores and the receipt and user in use; the datastore fields stay null until
  /// something assigns them.
  /// </summary>
  public class Datastore
  {
    // Code migration
    public Action DataMigrationStart { get; set; }
    public Action DataMigrationDone { get; set; }

    // Datastores
    public IReceiptDatastore ReceiptDatastore;
		public IUserDatastore UserDatastore;
		public IArticleDatastore ArticleDatastore;
		public IMatrixButtonDatastore MatrixButtonDatastore;
		public IReportDatastore ReportDatastore;
		public ICashExchangeDatastore CashExchangeDatastore;

		// Current entries
    public ReceiptEntry CurrentReceipt;
    public UserEntry CurrentUser;

    /// <summary>
    /// Replaces CurrentReceipt with a new entry, so ReceiptDatastore must be set before this is
    /// called.
    /// </summary>
    public void NewReceipt (string legal, string orgNum)
		{
			CurrentReceipt = ReceiptDatastore.NewReceiptEntry (legal, orgNum);
		}

		/// <summary>
		/// A preview receipt is only returned and never stored in CurrentReceipt.
		/// </summary>
		public PreviewReceiptEntry NewPreviewReceipt (string legal)
		{
			return ReceiptDatastore.NewPreviewReceiptEntry (legal);
		}

		public Datastore() {}
    /// <summary>
    /// Does nothing here; overrides load the datastore that should take this one's place.
    /// </summary>
    public virtual void Init()
		{
			// This function does nothing in this datastore since it is already loaded. 
			// This function will be overridden in partly loaded datastores to make sure that the proper datastore is loaded in it's place.
		}

		public virtual void Connect() { }
		public virtual void Disconnect() { }
		public virtual void RunDataMigration() { }
	}
}
