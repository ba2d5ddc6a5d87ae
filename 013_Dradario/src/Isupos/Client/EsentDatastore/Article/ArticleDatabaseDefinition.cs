/*
 * Describes the layout of one ESENT database: where its system, log and data files go, how its
 * instance is set up, and which tables, columns and indexes it holds. The constructor fills the
 * inherited settings and the Tables collection with two tables, Article and Customer. Each table
 * is keyed by an autoincrement Id, has a unique index on its number column and stores a long
 * binary Data column; only Article also has a non-unique Barcode index. Every column and index is
 * added under a dictionary key equal to its Name, so a lookup by key and a lookup by name agree.
 */
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore.Article
{
  public class ArticleDatabaseDefinition : DatabaseDefinition
  {
    public ArticleDatabaseDefinition()
    {
      Name = "Article.edb";
      SystemPath = Datastore.DataPath + "/Data/Article/sys/";
      LogfilePath = Datastore.DataPath + "./Data/Article/log/";
      DatafilePath = Datastore.DataPath + "./Data/Article/";
      InstanceName = "ArticleInstance";

      // With circular logging ESENT reuses log files once their changes are in the database, so
      // the log folder does not grow without bound.
      CircularLog = true;
      CreatePathIfNotExist = true;
      MaxVerPages = 1024;

      var articleTable = new TableDefinition("Article");

      // ESENT fills this 32-bit column itself on each insert, so callers read the new value rather
      // than set it.
      var articleIdColumn = new ColumnDefinition()
      {
        Name = "Id",
        Definition = new JET_COLUMNDEF
        {
          coltyp = JET_coltyp.Long,
          grbit = ColumndefGrbit.ColumnAutoincrement
        }
      };

      var articleNumberColumn = new ColumnDefinition()
      {
        Name = "ArticleNumber",
        Definition = new JET_COLUMNDEF
        {
          coltyp = JET_coltyp.LongText,
          cp = JET_CP.Unicode
        }
      };

      var articleBarcodeColumn = new ColumnDefinition()
      {
        Name = "Barcode",
        Definition = new JET_COLUMNDEF
        {
          coltyp = JET_coltyp.LongText,
          cp = JET_CP.Unicode
        }
      };

      var articleDataColumn = new ColumnDefinition()
      {
        Name = "Data",
        Definition = new JET_COLUMNDEF { coltyp = JET_coltyp.LongBinary },
      };

      articleTable.Columns.Add("Id", articleIdColumn);
      articleTable.Columns.Add("ArticleNumber", articleNumberColumn);
      articleTable.Columns.Add("Barcode", articleBarcodeColumn);
      articleTable.Columns.Add("Data", articleDataColumn);

      // Index keys follow ESENT's format: a leading '+' sorts the column ascending, and each key
      // string ends in a double null terminator.
      var articleIdIndex = new IndexDefinition()
      {
        Name = "ux_id",
        Definition = "+Id\0\0",
        GRbit = CreateIndexGrbit.IndexPrimary
      };

      var articleNumberIndex = new IndexDefinition()
      {
        Name = "ix_ArticleNumber",
        Definition = "+ArticleNumber\0\0",
        GRbit = CreateIndexGrbit.IndexUnique
      };

      // With no grbit flags several articles may share one barcode, unlike ArticleNumber, whose
      // unique index rejects a duplicate insert.
      var articleBarcodeIndex = new IndexDefinition()
      {
        Name = "ix_Barcode",
        Definition = "+Barcode\0\0",
        GRbit = CreateIndexGrbit.None
      };

      articleTable.Indexes.Add("Id", articleIdIndex);
      articleTable.Indexes.Add("ArticleNumber", articleNumberIndex);
      articleTable.Indexes.Add("Barcode", articleBarcodeIndex);

      var customerTable = new TableDefinition("Customer");

      var customerIdColumn = new ColumnDefinition()
      {
        Name = "Id",
        Definition = new JET_COLUMNDEF
        {
          coltyp = JET_coltyp.Long,
          grbit = ColumndefGrbit.ColumnAutoincrement
        }
      };

      var customerNumberColumn = new ColumnDefinition()
      {
        Name = "CustomerNumber",
        Definition = new JET_COLUMNDEF
        {
          coltyp = JET_coltyp.LongText,
          cp = JET_CP.Unicode
        }
      };

      var customerDataColumn = new ColumnDefinition()
      {
        Name = "Data",
        Definition = new JET_COLUMNDEF { coltyp = JET_coltyp.LongBinary }
      };

      customerTable.Columns.Add("Id", customerIdColumn);
      customerTable.Columns.Add("CustomerNumber", customerNumberColumn);
      customerTable.Columns.Add("Data", customerDataColumn);

      var customerIdIndex = new IndexDefinition()
      {
        Name = "ux_id",
        Definition = "+Id\0\0",
        GRbit = CreateIndexGrbit.IndexPrimary
      };

      var customerNumberIndex = new IndexDefinition()
      {
        Name = "ix_CustomerNumber",
        Definition = "+CustomerNumber\0\0",
        GRbit = CreateIndexGrbit.IndexUnique,
      };

      customerTable.Indexes.Add("Id", customerIdIndex);
      customerTable.Indexes.Add("CustomerNumber", customerNumberIndex);

      Tables.Add("Article", articleTable);
      Tables.Add("Customer", customerTable);
    }

    /// <summary>
    /// Computed on each read from Datastore.DataPath, so it follows any later change to that path.
    /// </summary>
    public string CacheDbPath => Datastore.DataPath + "\\Data\\Cache";
  }
}
