/*
 * Copies data from a legacy datastore into this SQLite database, running each named data migration
 * once and recording its name in the DataMigrations table. DoMigrations runs the article copy.
 * That copy checks the table first, then streams legacy articles through a BulkList into
 * UpsertArticles, and records the name after the final flush. The datastore's DataMigrationStart
 * and DataMigrationDone callbacks fire around the work, and only when a migration actually ran.
 */
using log4net;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Fentelor.DbManager.Articles;
using System;
using System.Reflection;
using System.Data.SQLite;

namespace Fentelor.DbManager
{
    public class DataMigrationManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public Datastore Ds { get; private set; } // this Fentelor db datastore
        /// <summary>
        /// Set by NotifyMigrationStart, so the start callback fires at most once per instance and
        /// the done callback fires only if start did.
        /// </summary>
        private bool migrationStarted;

        public DataMigrationManager (Datastore ds)
        {
            Ds = ds;
        }

        /// <summary>
        /// Read only when the article migration is not yet recorded, so it must be set before
        /// DoMigrations in that case.
        /// </summary>
        public Dradario.Isupos.Client.EsentDatastore.Datastore LegacyDs { get; set; }

        public void DoMigrations()
        {
            try {

                ESENT_Articles_0001 ();
            }
            catch (System.Exception e) {
                log.Fatal (e);
            }

            // Runs even after a caught exception, so listeners that saw the start callback still
            // get the done callback.
            NotifyMigrationEnd ();

        }

        private void ESENT_Articles_0001 ()
        {
            var name = "ESENT-Articles-0001";
            if (HasMigration (name)) {
                return;
            }

            NotifyMigrationStart ();

            var bulk = new BulkList<ArticleEntry> ();
            bulk.Commit = d => (Ds.ArticleDatastore as Articles.ArticleDatastore).UpsertArticles (d);
            foreach (var art in LegacyDs.ArticleDatastore.GetArticlesForExport ()) {
                bulk.Add (art);
            }
            // The name is recorded only after this flush, so a failure during the copy leaves the
            // migration unrecorded and the next run copies again.
            bulk.Flush ();

            MigrationDone (name);
        }


        private bool HasMigration(string name)
        {

            using (var connection = new SQLiteConnection(Ds.DbPath)) {
                connection.Open();
                using (var command = new SQLiteCommand (connection))
                {
                    command.CommandText = "SELECT COUNT(*) FROM DataMigrations WHERE DataMigrationId = @value";
                    command.Parameters.AddWithValue("@value", name);
                    command.Prepare();

                    return (long)command.ExecuteScalar () == 1;                                 
                }
            }

        }

        private void MigrationDone (string name)
        {
            using (var connection = new SQLiteConnection(Ds.DbPath)) {
                connection.Open();
                using (var command = new SQLiteCommand (connection))
                {
                    command.CommandText = "INSERT INTO DataMigrations (DataMigrationId) VALUES (@value)";
                    command.Parameters.AddWithValue("@value", name);
                    command.Prepare();
                    command.ExecuteNonQuery ();                                 
                }
            }
        }

        private void NotifyMigrationStart ()
        {
            if (!this.migrationStarted) {
                Ds.DataMigrationStart?.Invoke();
                this.migrationStarted = true;
            }
        }

        private void NotifyMigrationEnd ()
        {
            if (this.migrationStarted) {
                Ds.DataMigrationDone?.Invoke();
            }
        }
    }
}
