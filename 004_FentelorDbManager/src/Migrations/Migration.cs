/*
 * Base class for one-time schema migrations. Run checks the Migrations table for the subclass Name
 * and returns if it is already recorded. Otherwise it executes the subclass step and records Name
 * within the same transaction.
 */
using System.Data.SQLite;

namespace Fentelor.DbManager.Migrations
{
    internal abstract class Migration
    {

        public virtual void Run(SQLiteConnection con)
        {
            if (HasMigration(Name, con))
            {
                return;
            }

            // Execute and the record are committed together. If either throws, disposing the
            // uncommitted transaction rolls both back, and the migration runs again next time.
            using (var transaction = con.BeginTransaction())
            {
                Execute(con);
                MigrationDone(Name, con);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Name is the key stored in Migrations, so changing it makes an already-applied migration
        /// run again.
        /// </summary>
        public abstract string Name { get; }

        protected abstract void Execute(SQLiteConnection connection);

        protected virtual void MigrationDone(string name, SQLiteConnection con)
        {
            using (var cmd = new SQLiteCommand(con))
            {
                // language=sqlite
                cmd.CommandText = "INSERT INTO Migrations (MigrationId) VALUES (@value)";
                cmd.Parameters.AddWithValue("@value", name);
                cmd.Prepare();
                cmd.ExecuteNonQuery();
            }
        }

        protected virtual bool HasMigration(string name, SQLiteConnection con)
        {
            using (var cmd = new SQLiteCommand(con))
            {
                // language=sqlite
                cmd.CommandText = "SELECT COUNT(*) FROM Migrations WHERE MigrationId = @value";
                cmd.Parameters.AddWithValue("@value", name);
                cmd.Prepare();
                // SQLite returns COUNT(*) as a 64-bit integer, hence the cast to long.
                return (long) cmd.ExecuteScalar() == 1L;
            }
        }
    }
}
