/*
 * Applies schema migrations to a SQLite database over one open connection, in a fixed order, after
 * making sure the Migrations table exists.
 */
using Fentelor.DbManager.Migrations;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Reflection;
using log4net;

namespace Fentelor.DbManager
{
    public class MigrationManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly string DbPath;
        /// <summary>
        /// These run in this list order on every DoMigrations call, so a migration that depends on
        /// an earlier one must come after it.
        /// </summary>
        private readonly List<Migration> _migrations = new List<Migration>
        {
            new Initial(),
            new AddGoodsTypeToArticleMigration(),
            new AddCashExchange(),
            new EmptyCashExchange(),
        };

        public MigrationManager(string path)
        {
            DbPath = path;
        }

        public void DoMigrations()
        {
            try {
                using ( var cn = new SQLiteConnection(DbPath))
                {
                    cn.Open();

                    using (var cmd = new SQLiteCommand(cn))
                    {
                        // IF NOT EXISTS keeps repeat runs from failing on, or changing, a table
                        // that already exists.
                        cmd.CommandText = "\r\nCREATE TABLE IF NOT EXISTS Migrations (\r\n    MigrationId\tTEXT NOT NULL UNIQUE,\r\n\tPRIMARY KEY(MigrationId)\r\n);\r\n";
                        cmd.ExecuteNonQuery();
                    }                
                
                    // An exception from any migration skips the ones after it and goes to the
                    // catch below, where it is only logged.
                    foreach (var m in _migrations)
                    {
                        m.Run(cn);
                    }
                
                }
            }
            catch (Exception e)
            {
                log.Fatal(e);
            }
        }
    }
}
