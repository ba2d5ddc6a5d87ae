using System;
using System.Data.SQLite;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    static class DatabaseMigrationManager
    {
        internal static void RunMigrations(SQLiteConnection con)
        {
            DoOrderMigrations(con);
            DoSyncInfoMigrations(con);
        }

        private static void DoSyncInfoMigrations(SQLiteConnection con)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS SyncInfo (
	Name	  TEXT NOT NULL UNIQUE,
	SyncDate  TEXT NOT NULL,
	PRIMARY KEY(Name)
)";
                cmd.ExecuteNonQuery();

                // The count check keeps FIRST-SYNC from being inserted twice, so its time stays
                // the one from the first run.
                cmd.CommandText = @"SELECT COUNT(*) FROM SyncInfo WHERE Name = 'FIRST-SYNC'";
                var firstSyncCount = Convert.ToInt32(cmd.ExecuteScalar());

                if (firstSyncCount == 0)
                {
                    cmd.CommandText = @"INSERT INTO SyncInfo (Name, SyncDate) VALUES ('FIRST-SYNC', @Date)";

                    cmd.Parameters.AddWithValue("@Date", DateTime.Now);
                    cmd.Prepare();
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private static void DoOrderMigrations(SQLiteConnection con)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                // This is the base Orders schema. Later columns come from the AddTableColumn calls
                // below rather than this statement, so databases that already exist gain them too.
                cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS Orders (
	OrderNumber	    INTEGER NOT NULL UNIQUE,
	OrderType	    INTEGER NOT NULL,
	OrderStatus	    INTEGER NOT NULL, 
	CustomerName	TEXT,
	TotalIncVat	    REAL,
	MemberNumber	TEXT,
	IncomingDate	TEXT,
	Printed	        INTEGER,
	PrintedDate	    TEXT,
    ModifiedDate    TEXT NOT NULL,
    Notified        INTEGER,
	PRIMARY KEY(OrderNumber)
)";
                cmd.ExecuteNonQuery();

                // Added as a plain nullable INTEGER, so rows stored earlier read back with a null
                // PaymentStatus.
                AddTableColumn(con, "Orders", "PaymentStatus", DataType.INTEGER);
            }
        }

        private static void AddTableColumn(SQLiteConnection con, string tableName, string columnName, DataType dataType)
        {
            string dataTypeString;
            // Maps the enum to its SQL keyword; any other value throws before a statement is
            // built.
            switch (dataType)
            {
                case DataType.INTEGER:
                    dataTypeString = "INTEGER";
                    break;
                case DataType.REAL:
                    dataTypeString = "REAL";
                    break;
                case DataType.TEXT:
                    dataTypeString = "TEXT";
                    break;
                case DataType.BLOB:
                    dataTypeString = "BLOB";
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(dataType), $"{dataType}");
            }

            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                // Skipping columns that already exist is what lets the migration rerun, since
                // ALTER TABLE ADD COLUMN fails on a duplicate column name.
                if (!TableColumnExists(tableName, columnName, con))
                {
                    cmd.CommandText = @"
ALTER TABLE " + QuoteIdentifier(tableName) + @"
ADD COLUMN " + QuoteIdentifier(columnName) + " " + dataTypeString + @"
";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in double quotes and doubles any embedded ones, so my"tab becomes
            // "my""tab"; null becomes an empty quoted name.
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        private static bool TableColumnExists(string tableName, string columnName, SQLiteConnection con)
        {
            var result = false;

            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                cmd.CommandText = "SELECT COUNT(*) AS c FROM pragma_table_info(@tablename) WHERE name = @columnname";

                cmd.Parameters.AddWithValue("@tablename", tableName);
                cmd.Parameters.AddWithValue("@columnname", columnName);
                cmd.Prepare();

                result = Convert.ToBoolean(cmd.ExecuteScalar());
            }

            return result;
        }
    }
}
