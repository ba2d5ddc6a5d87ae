/*
 * Brings a SQLite article store's schema up to date by running a fixed, ordered series of numbered
 * migration steps over one open connection. DoMigrations opens the connection, makes sure a
 * Migrations bookkeeping table exists, then calls each step in ascending order. Each step looks up
 * its own id in that table, returns at once if it is recorded, and otherwise runs its DDL and
 * records its id inside one transaction before committing. Later steps build on earlier ones: step
 * 3 alters a table and rebuilds views made by steps 1 and 2. Any exception is logged as fatal and
 * not rethrown, so later steps are skipped and the caller gets no failure signal.
 */
using log4net;
using System;
using System.Data.SQLite;
using System.Reflection;

namespace Dradario.Isupos.Client.EsentDatastore.Article
{
    public class MigrationManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Handed unchanged to the SQLiteConnection constructor, so it must hold a full SQLite
        /// connection string, not just a file path.
        /// </summary>
        private string DbPath = "";

        /// <summary>
        /// Only stores the value; nothing is opened or checked until DoMigrations runs.
        /// </summary>
        public MigrationManager(string path)
        {
            DbPath = path;
        }

        /// <summary>
        /// Safe to call on every start: each step skips itself once recorded, so a fully migrated
        /// database only pays for the bookkeeping lookups.
        /// </summary>
        public void DoMigrations()
        {
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(DbPath))
                {
                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        // The Migrations table must exist before the first HasMigration query; its
                        // UNIQUE primary key means each migration id can be stored only once.
                        cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS Migrations (
    MigrationId	TEXT NOT NULL UNIQUE,
	PRIMARY KEY(MigrationId)
);
";
                        cmd.ExecuteNonQuery();
                    }

                    // Steps must run in this order, because Migration_0003 alters ListCache and
                    // replaces views that only exist after Migration_0001 and Migration_0002.
                    Migration_0001(con);
                    Migration_0002(con);
                    Migration_0003(con);
                    Migration_0004(con);
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged; a step that failed was rolled back, so it is tried
                // again on the next call.
                log.Fatal(ex);
            }
        }

        /// <summary>
        /// Creates the full article table AppsArticles and the lighter ListCache table, each keyed
        /// by ArticleNumber and indexed on the columns used for lookups.
        /// </summary>
        private void Migration_0001(SQLiteConnection con)
        {
            string name = "Migration_0001";
            if (HasMigration(name, con))
            {
                return;
            }

            // If any statement throws, the transaction is disposed without Commit and rolled back,
            // so no half-built schema is left and the migration is not recorded.
            using (SQLiteTransaction tran = con.BeginTransaction())
            {
                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    // Columns declared NOT NULL, such as Vat, SalesAccount, ArticleType and
                    // IsActive, must be supplied by every insert into this table.
                    cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS AppsArticles (
    ArticleNumber	            TEXT NOT NULL UNIQUE,
    Name	                    TEXT,
    Description	                TEXT,
    Unit	                    TEXT,
    Vat                         INTEGER NOT NULL,
    PriceIncVat	                REAL,
    CostPrice	                REAL,
    Barcode	                    TEXT,
    Active	                    INTEGER,
    LastModified	            TEXT,
    InfoUpdateTime	            TEXT,
    CreatedTime	                TEXT,
    QuantityUpdateTime	        TEXT,
    GroupName	                TEXT,
    SubGroupName	            TEXT,
    SalesAccount                INTEGER NOT NULL,
    VatTakeAway	                INTEGER,
    VatServiceRepair	        INTEGER,
    SalesAccountTakeAway        INTEGER,
    SalesAccountServiceRepair   INTEGER,
    Quantity	                REAL,
    SerialNumber	            TEXT,
    Location	                TEXT,
    Brand	                    TEXT,
    ProtocolVersion             INTEGER NOT NULL,
    Supplier	                TEXT,
    AttributeCombo	            TEXT,
    ProductModel	            TEXT,
    VatRateDec	                REAL,
    ArticleType                 INTEGER NOT NULL,
    SubArticles	                TEXT,
    IsActive                    INTEGER NOT NULL,
    UseScale                    INTEGER NOT NULl,
    AskForSerial                INTEGER NOT NULL,
    Ackumulative                INTEGER NOT NULL,
    IsStockItem                 INTEGER NOT NULL,
    ForLegal                    TEXT,
    BongPrinter                 INTEGER NOT NULL,
    BongText	                TEXT,
    BongType                    INTEGER NOT NULL,
    BongShowDialouge	        INTEGER,
    CommissionValue	            REAL,
    IsOpenArticle	            INTEGER,
    CostCenter	                TEXT,
    Project	                    TEXT,
    BongNumberOfCopies	        INTEGER,
    GroupGuid	                TEXT,
    IsQuickButton               INTEGER NOT NULL,
    Color	                    TEXT,
    TicketType                  INTEGER NOT NULL,
    BrandGuid	                TEXT,
    LocationGuid	            TEXT,
    SupplierGuid	            TEXT,
    ProductModelGuid	        TEXT,
    AccountCodeGuid	            TEXT,
    HasFixedUnitSize	        INTEGER,
    UnitSize	                REAL,
    Files                       TEXT,
    RequiresIDCard              INTEGER,
    AgeLimit                    INTEGER,
    Weight                      REAL,
    WeightUnit                  INTEGER,
    Volume                      REAL,
    VolumeUnit                  INTEGER,
    ComparsionPriceUnit         INTEGER,
    DisplayOrder                INTEGER,
    ConnectedCompany            TEXT,
	PRIMARY KEY(ArticleNumber)
);
";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_a_barcode ON AppsArticles (Barcode)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_a_name ON AppsArticles (Name)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_a_attributeCombo ON AppsArticles (AttributeCombo)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_a_productModel ON AppsArticles (ProductModel)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_a_active ON AppsArticles (IsActive)";
                    cmd.ExecuteNonQuery();

                    // The index is named forLegal, but the column it covers is ConnectedCompany,
                    // not ForLegal.
                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_a_forLegal ON AppsArticles (ConnectedCompany)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_a_isQuickButton ON AppsArticles (IsQuickButton)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_a_groupName ON AppsArticles (GroupName)";
                    cmd.ExecuteNonQuery();                    

                    // ListCache holds a reduced article row with a ready NetPrice and VatText,
                    // where AppsArticles has PriceIncVat and VatRateDec, plus a DatastoreId that
                    // AppsArticles lacks.
                    cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS ListCache (
    ArticleNumber	 TEXT NOT NULL UNIQUE,
    Name	         TEXT,
    DatastoreId      INTEGER,
    InfoUpdateTime   TEXT,
    NetPrice         REAL,
    VatText          TEXT,
    Barcode          TEXT,
    AttributeCombo   TEXT,
    ProductModel     TEXT,
    ArticleType      INTEGER,
    IsActive         INTEGER,
    IsQuickButton    INTEGER,
    GroupGuid        TEXT,
    GroupName        TEXT,
    TicketType       INTEGER,
    DisplayOrder     INTEGER,
    ConnectedCompany TEXT,
    IsOpenArticle    INTEGER,
    SalesAccount     INTEGER NOT NULL,
	PRIMARY KEY(ArticleNumber)
);
";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_l_barcode ON ListCache (Barcode)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_l_name ON ListCache (Name)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_l_attributeCombo ON ListCache (AttributeCombo)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_l_productModel ON ListCache (ProductModel)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_l_active ON ListCache (IsActive)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_l_forLegal ON ListCache (ConnectedCompany)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_l_isQuickButton ON ListCache (IsQuickButton)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_l_groupName ON ListCache (GroupName)";
                    cmd.ExecuteNonQuery();
                }

                // Recording the id inside the same transaction means the schema changes and their
                // record are committed together or not at all.
                MigrationDone(name, con);

                tran.Commit();
            }
        }

        /// <summary>
        /// Builds a chain of views that merges ListCache and AppsArticles into one row per article,
        /// exposed as CacheView.
        /// </summary>
        private void Migration_0002(SQLiteConnection con)
        {
            string name = "Migration_0002";
            if (HasMigration(name, con))
            {
                return;
            }

            using (SQLiteTransaction tran = con.BeginTransaction())
            {
                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    // UNION, not UNION ALL, drops rows identical in every column. AppsArticles
                    // rows are reshaped to ListCache's columns: PriceIncVat becomes NetPrice, and
                    // VatRateDec is formatted with %g, so 25.0 gives "25" and 12.5 gives "12.5".
                    cmd.CommandText = @"
CREATE VIEW IF NOT EXISTS __combinedStep1 AS
SELECT
    ArticleNumber,
    Name,    
    InfoUpdateTime,
    NetPrice,
    VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    DisplayOrder,
    ConnectedCompany,
    IsOpenArticle,
    TicketType,
    SalesAccount,
    GroupName
FROM 
    ListCache
	
	UNION
	
SELECT
    ArticleNumber,
    Name,    
    InfoUpdateTime,
    PriceIncVat NetPrice,
    PRINTF('%g', VatRateDec) VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    DisplayOrder,
    ConnectedCompany,
    IsOpenArticle,
    TicketType,
    SalesAccount,
    GroupName
FROM 
    AppsArticles
";

                    cmd.ExecuteNonQuery();

                    // Numbers every merged row by ArticleNumber and then InfoUpdateTime, both
                    // compared as text, so within one article the row with the greatest
                    // InfoUpdateTime gets the highest RowID.
                    cmd.CommandText = @"
CREATE VIEW IF NOT EXISTS __combinedStep2 AS
SELECT 
	ROW_NUMBER() OVER (ORDER BY ArticleNumber ASC, InfoUpdateTime ASC) as RowID, 
	ArticleNumber,
    Name,    
    InfoUpdateTime,
    NetPrice,
    VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    DisplayOrder,
    ConnectedCompany,
    IsOpenArticle,
    TicketType,
    SalesAccount,
    GroupName 
FROM __combinedStep1
";
                    cmd.ExecuteNonQuery();

                    // Keeps only the highest RowID per ArticleNumber. Example: article A in
                    // ListCache with InfoUpdateTime "t1" gets RowID 1 and in AppsArticles with
                    // "t2" gets RowID 2, so MAX is 2 and the AppsArticles row is kept.
                    cmd.CommandText = @"
CREATE VIEW IF NOT EXISTS __combinedStep3 AS
SELECT 
    RowID,
	ArticleNumber,
    Name,    
    InfoUpdateTime,
    NetPrice,
    VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    DisplayOrder,
    ConnectedCompany,
    IsOpenArticle,
    TicketType,
    SalesAccount,
    GroupName 
FROM 
    __combinedStep2
WHERE RowID IN (
	SELECT MAX(RowID)
	FROM __combinedStep2
	GROUP BY ArticleNumber
)
";
                    cmd.ExecuteNonQuery();

                    // Restores DatastoreId, which only ListCache has, through a LEFT JOIN; an
                    // article found only in AppsArticles gets DatastoreId 0.
                    cmd.CommandText = @"
CREATE VIEW IF NOT EXISTS CacheView AS
SELECT 
    A.ArticleNumber,
    A.Name,
	IFNULL(B.DatastoreId, 0) DatastoreId, 
    A.InfoUpdateTime,
    A.NetPrice,
    A.VatText,
    A.Barcode,
    A.AttributeCombo,
    A.ProductModel,
    A.ArticleType,
    A.IsActive,
    A.IsQuickButton,
    A.GroupGuid,
    A.DisplayOrder,
    A.ConnectedCompany,
    A.IsOpenArticle,
    A.TicketType,
    A.SalesAccount,
    A.GroupName
FROM 
	__combinedStep3 A
LEFT JOIN 
	ListCache B on A.ArticleNumber = B.ArticleNumber

";
                    cmd.ExecuteNonQuery();
                }

                MigrationDone(name, con);

                tran.Commit();
            }
        }        

        /// <summary>
        /// Adds Files and Color to ListCache, rebuilds the view chain to carry both columns, and
        /// creates the ImageFiles table.
        /// </summary>
        private void Migration_0003(SQLiteConnection con)
        {
            string name = "Migration_0003";
            if (HasMigration(name, con))
            {
                return;
            }

            using (SQLiteTransaction tran = con.BeginTransaction())
            {
                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    // The views list fixed columns, so they are dropped, top view first down to
                    // __combinedStep1, and recreated below with the new columns.
                    cmd.CommandText = "DROP VIEW IF EXISTS CacheView";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "DROP VIEW IF EXISTS __combinedStep3";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "DROP VIEW IF EXISTS __combinedStep2";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "DROP VIEW IF EXISTS __combinedStep1";
                    cmd.ExecuteNonQuery();

                    // ADD has no IF NOT EXISTS guard, so it throws if the column is already there;
                    // the recorded migration id is what stops this from running twice.
                    cmd.CommandText = "ALTER TABLE ListCache ADD Files TEXT";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "ALTER TABLE ListCache ADD Color TEXT";
                    cmd.ExecuteNonQuery();

                    // Same merge as Migration_0002 with Color and Files added; AppsArticles has
                    // had both columns since Migration_0001, so both halves of the UNION line up.
                    cmd.CommandText = @"
CREATE VIEW IF NOT EXISTS __combinedStep1 AS
SELECT
    ArticleNumber,
    Name,    
    InfoUpdateTime,
    NetPrice,
    VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    DisplayOrder,
    ConnectedCompany,
    IsOpenArticle,
    TicketType,
    SalesAccount,
    GroupName,
    Color,
    Files
FROM 
    ListCache
 	
	UNION
	
SELECT
    ArticleNumber,
    Name,    
    InfoUpdateTime,
    PriceIncVat NetPrice,
    PRINTF('%g', VatRateDec) VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    DisplayOrder,
    ConnectedCompany,
    IsOpenArticle,
    TicketType,
    SalesAccount,
    GroupName,
    Color,
    Files
FROM 
    AppsArticles
";
                    cmd.ExecuteNonQuery();

                    // Same row numbering as before; Color and Files are only carried through and
                    // take no part in the ordering.
                    cmd.CommandText = @"
CREATE VIEW IF NOT EXISTS __combinedStep2 AS
SELECT 
	ROW_NUMBER() OVER (ORDER BY ArticleNumber ASC, InfoUpdateTime ASC) as RowID, 
	ArticleNumber,
    Name,    
    InfoUpdateTime,
    NetPrice,
    VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    DisplayOrder,
    ConnectedCompany,
    IsOpenArticle,
    TicketType,
    SalesAccount,
    GroupName,
    Color,
    Files
FROM __combinedStep1
";
                    cmd.ExecuteNonQuery();

                    // Same latest-row-per-article filter as before, now also passing Color and
                    // Files on.
                    cmd.CommandText = @"
CREATE VIEW IF NOT EXISTS __combinedStep3 AS
SELECT 
    RowID,
	ArticleNumber,
    Name,    
    InfoUpdateTime,
    NetPrice,
    VatText,
    Barcode,
    AttributeCombo,
    ProductModel,
    ArticleType,
    IsActive,
    IsQuickButton,
    GroupGuid,
    DisplayOrder,
    ConnectedCompany,
    IsOpenArticle,
    TicketType,
    SalesAccount,
    GroupName,
    Color,
    Files
FROM 
    __combinedStep2
WHERE RowID IN (
	SELECT MAX(RowID)
	FROM __combinedStep2
	GROUP BY ArticleNumber
)
";
                    cmd.ExecuteNonQuery();

                    // Same LEFT JOIN for DatastoreId, with Color and Files appended as the last
                    // two columns.
                    cmd.CommandText = @"
CREATE VIEW IF NOT EXISTS CacheView AS
SELECT 
    A.ArticleNumber,
    A.Name,
	IFNULL(B.DatastoreId, 0) DatastoreId, 
    A.InfoUpdateTime,
    A.NetPrice,
    A.VatText,
    A.Barcode,
    A.AttributeCombo,
    A.ProductModel,
    A.ArticleType,
    A.IsActive,
    A.IsQuickButton,
    A.GroupGuid,
    A.DisplayOrder,
    A.ConnectedCompany,
    A.IsOpenArticle,
    A.TicketType,
    A.SalesAccount,
    A.GroupName,
    A.Color,
    A.Files
FROM 
	__combinedStep3 A
LEFT JOIN 
	ListCache B on A.ArticleNumber = B.ArticleNumber

";
                    cmd.ExecuteNonQuery();

                    // Stores image file metadata keyed by Guid, including where it was fetched
                    // from and its local file name.
                    cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS ImageFiles ( 
	Guid TEXT NOT NULL UNIQUE,
	Name TEXT,
	Description TEXT,
	CreatedTime TEXT,
	ContentType TEXT,
	LastDisplayedTime TEXT,
	IsMainFile INTEGER,
	IsDownloaded INTEGER,
	URL TEXT,
	LocalFileName TEXT,	
	PRIMARY KEY(Guid) 
);
";
                    cmd.ExecuteNonQuery();
                }

                MigrationDone(name, con);

                tran.Commit();
            }
        }

        /// <summary>
        /// Adds side tables that link extra barcodes to articles, one for AppsArticles and one for
        /// ListCache.
        /// </summary>
        private void Migration_0004(SQLiteConnection con)
        {
            string name = "Migration_0004";
            if (HasMigration(name, con))
            {
                return;
            }

            using (SQLiteTransaction tran = con.BeginTransaction())
            {
                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    // There is no key or UNIQUE constraint, so one article can have many barcodes
                    // and the same pair can be stored more than once.
                    cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS AppsArticleBarcodes ( 
	ArticleNumber TEXT,
	Barcode TEXT
);
";
                    cmd.ExecuteNonQuery();

                    // Indexes both columns so lookups work in either direction, from barcode to
                    // article and from article to its barcodes.
                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_ab_barcodes ON AppsArticleBarcodes (Barcode)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_ab_articlenumbers ON AppsArticleBarcodes (ArticleNumber)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS ListCacheBarcodes ( 
	ArticleNumber TEXT,
	Barcode TEXT
);
";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_lb_barcodes ON ListCacheBarcodes (Barcode)";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "CREATE INDEX IF NOT EXISTS ix_lb_articlenumbers ON ListCacheBarcodes (ArticleNumber)";
                    cmd.ExecuteNonQuery();
                }

                MigrationDone(name, con);

                tran.Commit();
            }
        }

        /// <summary>
        /// Returns true only when exactly one row has this id; since MigrationId is UNIQUE, the
        /// count is either 0 or 1.
        /// </summary>
        private bool HasMigration(string name, SQLiteConnection con)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                cmd.CommandText = "SELECT COUNT(*) FROM Migrations WHERE MigrationId = @value";
                cmd.Parameters.AddWithValue("@value", name);
                // The name is passed as a bound parameter, not pasted into the SQL text.
                cmd.Prepare();
                // COUNT(*) comes back from ExecuteScalar as a boxed long, which is why the cast is
                // to long and not to int.
                return (long)cmd.ExecuteScalar() == 1;
            }
        }

        /// <summary>
        /// Runs on the caller's connection while the caller's transaction is still open, so the
        /// insert commits or rolls back along with that step's schema changes.
        /// </summary>
        private void MigrationDone(string name, SQLiteConnection con)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                cmd.CommandText = "INSERT INTO Migrations (MigrationId) VALUES (@value)";
                cmd.Parameters.AddWithValue("@value", name);
                cmd.Prepare();
                // Inserting an id that is already recorded breaks the UNIQUE constraint and
                // throws, which rolls back the calling step.
                cmd.ExecuteNonQuery();
            }
        }
    }
}
