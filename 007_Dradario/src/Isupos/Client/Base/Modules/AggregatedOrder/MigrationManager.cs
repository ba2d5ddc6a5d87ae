/*
 * Brings a SQLite database up to the current schema. It makes sure a Migrations table exists and
 * then runs each migration step in turn, and each step skips itself when its id is already
 * recorded there. The one step shown creates a table of locked orders with an id and an update
 * token. Any exception is logged and swallowed, so callers are not told that a migration failed.
 */
using log4net;
using System;
using System.Data.SQLite;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder
{
    public class MigrationManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private String DbPath = "";

        public MigrationManager(string path)
        {
            // Passed to SQLiteConnection as a connection string, exactly as given.
            DbPath = path;
        }


        public void DoMigrations()
        {
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(DbPath))
                {
                    con.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS Migrations (
    MigrationId	TEXT NOT NULL UNIQUE,
	PRIMARY KEY(MigrationId)
);
";
                        cmd.ExecuteNonQuery();
                    }

                    // Steps run in order on one open connection; a new step goes after this call
                    // with its own id.
                    Migration_0001(con);
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
        }

        private void Migration_0001(SQLiteConnection con)
        {
            string migrationId = "Migration_0001";
            if (HasMigration(migrationId, con))
                return;

            // Creating the table and recording the migration commit together; if either fails,
            // disposing the uncommitted transaction rolls both back, so the step runs again next
            // time.
            using (var tx = con.BeginTransaction())
            {
                using (SQLiteCommand cmd = new SQLiteCommand(con))
                {
                    cmd.CommandText = @"
CREATE TABLE IF NOT EXISTS LockedAggregatedOrders ( 
	Id TEXT NOT NULL UNIQUE,
	UpdateToken TEXT NOT NULL,
	PRIMARY KEY(Id) 
);
";
                    cmd.ExecuteNonQuery();
                }

                MigrationDone(migrationId, con);
                tx.Commit();
            }
        }

        private bool HasMigration(string name, SQLiteConnection con)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                cmd.CommandText = "SELECT COUNT(*) FROM Migrations WHERE MigrationId = @value";
                cmd.Parameters.AddWithValue("@value", name);
                cmd.Prepare();

                // COUNT(*) comes back as Int64; MigrationId is unique, so the count is 0 or 1.
                return (Int64)cmd.ExecuteScalar() == 1;
            }
        }

        private void MigrationDone(string name, SQLiteConnection con)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(con))
            {
                cmd.CommandText = "INSERT INTO Migrations (MigrationId) VALUES (@value)";
                cmd.Parameters.AddWithValue("@value", name);
                cmd.Prepare();

                cmd.ExecuteNonQuery();
            }
        }
    }
}
