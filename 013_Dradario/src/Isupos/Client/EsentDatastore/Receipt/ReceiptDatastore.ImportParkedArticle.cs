/*
 * Inserts one parked receipt article into the PausedArticle table of the ESENT database and links
 * it to a receipt by that receipt's datastore id. Each call opens its own session, attaches and
 * opens the database, and does the insert inside a transaction.
 */
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Receipt;
using log4net;
using Microsoft.Isam.Esent.Interop;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dradario.Isupos.Client.EsentDatastore.Receipt
{
  public partial class ReceiptDatastore : BaseDatastore, IReceiptDatastore
  {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public void ImportParkedReceiptArticle(ReceiptArticleEntry entry, int datastoreId)
    {
      using (var session = new Session(Instance))
      {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);

        var receiptArticleTableDefinition = _definition.Tables["PausedArticle"];
        using (var table = new Table(session, dbid, receiptArticleTableDefinition.Name, OpenTableGrbit.None))
        {
          var columns = Api.GetColumnDictionary(session, table);

          var colidId = columns[receiptArticleTableDefinition.Columns["Id"].Name];
          var colidReceiptId = columns[receiptArticleTableDefinition.Columns["ReceiptId"].Name];
          var colidData = columns[receiptArticleTableDefinition.Columns["Data"].Name];

          using (var transaction = new Transaction(session))
          {
            using (var update = new Update(session, table, JET_prep.Insert))
            {
              // During an insert ESENT has already assigned the autoincrement Id in the copy
              // buffer, and RetrieveCopy reads it from there. The value goes into entry before
              // serializing, so the stored blob carries its own row id.
              int? id = Api.RetrieveColumnAsInt32(session, table, colidId, RetrieveColumnGrbit.RetrieveCopy);
              entry.DatastoreId = id.Value;
              Api.SetColumn(session, table, colidReceiptId, datastoreId);

              BinaryFormatter binaryFormatter = new BinaryFormatter();
              using (MemoryStream memoryStream = new MemoryStream())
              {
                binaryFormatter.Serialize(memoryStream, entry);
                Api.SetColumn(session, table, colidData, memoryStream.ToArray());
              }

              // Save writes the row. If anything throws first, disposing the Update without Save
              // and the Transaction without Commit cancels the insert.
              update.Save();
            }

            transaction.Commit(CommitTransactionGrbit.None);
          }
        }
      }
    }
  }
}
