/*
 * Creates the base schema. It sets up the DataMigrations table, the Articles table with its lookup
 * indexes, the Barcodes table and the ImageFiles table. Every statement uses IF NOT EXISTS, so
 * running it against a database that already has these objects leaves them unchanged.
 */
using System.Data.SQLite;

namespace Fentelor.DbManager.Migrations
{
    internal class Initial : Migration
    {
        public override string Name => "Migration_0001";

        protected override void Execute(SQLiteConnection con)
    {using (var cmd = new SQLiteCommand(con))
            {

                // DataMigrations stores one row per completed data migration. The primary key and
                // UNIQUE constraint reject recording the same identifier twice.
                cmd.CommandText =
                    $@"
CREATE TABLE IF NOT EXISTS DataMigrations (
    DataMigrationId	TEXT NOT NULL UNIQUE,
	PRIMARY KEY(DataMigrationId)
);
";
                cmd.ExecuteNonQuery();

                // UpperArticleNumber is NOT NULL UNIQUE, so an insert that repeats an existing
                // value fails. Several fields sit in their own columns for filtering and indexing,
                // while Data holds a blob.
                cmd.CommandText =
$@"CREATE TABLE IF NOT EXISTS Articles ( 
    Id                 INTEGER NOT NULL, 
    UpperArticleNumber TEXT NOT NULL UNIQUE,
    UpperName          TEXT,
    UpperGroupName     TEXT,
    ArticleNumber      TEXT NOT NULL, 
    Barcode            TEXT, 
    Name               TEXT, 
    GroupName          TEXT, 
    PriceIncVat        REAL NOT NULL, 
    Vat                REAL NOT NULL, 
    IsActive           INTEGER NOT NULL, 
    IsOpenArticle      INTEGER NOT NULL, 
    IsQuickButton      INTEGER NOT NULL, 
    ArticleType        INTEGER NOT NULL, 
    TicketType         INTEGER NOT NULL, 
    AttributeCombo     TEXT, 
    ProductModel       TEXT, 
    ConnectedCompany   TEXT, 
    DisplayOrder       INTEGER,     
    Color              TEXT, 
    GroupGuid          TEXT, 
    UpdatedTimeLocal   TEXT, 
    UpdateTimeApps     TEXT,
    UpdateInApps       INTEGER,
    SalesAccount       INTEGER NOT NULL,
    Files              TEXT, 
    Data               BLOB, 
    PRIMARY KEY(Id) 
);
";
                cmd.ExecuteNonQuery();

                // These indexes cover the columns used for searching articles: article number,
                // connected company, name, group name, sales account, quick-button flag and group.
                cmd.CommandText =
                    $@"CREATE INDEX IF NOT EXISTS ix_Art_ArticleNumber ON Articles ( UpperArticleNumber ASC );";
                cmd.ExecuteNonQuery();

                cmd.CommandText =
                    $@"CREATE INDEX IF NOT EXISTS ix_Art_ConnectCompany ON Articles ( ConnectedCompany );";
                cmd.ExecuteNonQuery();

                cmd.CommandText =
                    $@"CREATE INDEX IF NOT EXISTS ix_Art_Name ON Articles ( UpperName );";
                cmd.ExecuteNonQuery();

                cmd.CommandText =
                    $@"CREATE INDEX IF NOT EXISTS ix_Art_GroupName ON Articles ( UpperGroupName );";
                cmd.ExecuteNonQuery();

                cmd.CommandText =
                    $@"CREATE INDEX IF NOT EXISTS ix_Art_SalesAccount ON Articles ( SalesAccount );";
                cmd.ExecuteNonQuery();

                cmd.CommandText =
                    $@"CREATE INDEX IF NOT EXISTS ix_Art_IsQuickbutton ON Articles ( IsQuickButton );";
                cmd.ExecuteNonQuery();

                cmd.CommandText =
                    $@"CREATE INDEX IF NOT EXISTS ix_Art_GroupGuid ON Articles ( GroupGuid );";
                cmd.ExecuteNonQuery();

                // Barcodes keeps article-number/barcode pairs as separate rows, so one article can
                // have several barcodes. Both columns are indexed so lookups work in either
                // direction.
                cmd.CommandText =
$@"
CREATE TABLE IF NOT EXISTS Barcodes ( 
	Id            INTEGER NOT NULL, 
    ArticleNumber TEXT,
	Barcode       TEXT,
    PRIMARY KEY(Id)
);
";
                cmd.ExecuteNonQuery();
                cmd.CommandText =
$@"CREATE INDEX IF NOT EXISTS ix_Bar_Barcode ON Barcodes (Barcode)";
                cmd.ExecuteNonQuery();
                cmd.CommandText =
$@"CREATE INDEX IF NOT EXISTS ix_Bar_Articlenumbers ON Barcodes (ArticleNumber)";
                cmd.ExecuteNonQuery();

                // ImageFiles is keyed by the Guid text. Its other columns track file metadata, the
                // download state, the URL and the local file name.
                cmd.CommandText =
$@"
CREATE TABLE IF NOT EXISTS ImageFiles (     
	Guid              TEXT NOT NULL UNIQUE,
	Name              TEXT,
	Description       TEXT,
	CreatedTime       TEXT,
	ContentType       TEXT,
	LastDisplayedTime TEXT,
	IsMainFile        INTEGER,
	IsDownloaded      INTEGER,
	URL               TEXT,
	LocalFileName     TEXT,	
	PRIMARY KEY(Guid) 
);
";
                cmd.ExecuteNonQuery();
            }

        }
    }
}
