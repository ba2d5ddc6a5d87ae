/*
 * Applies a fixed, ordered list of settings migrations and keeps the names of the applied ones in
 * one settings entry. DoMigrations calls Run on each migration in list order. Each Run checks and
 * updates the stored name list through the nested Migrations helper, which reads it with
 * Cashier.GetSetting and writes it back with Cashier.SetSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;

namespace Dradario.Isupos.Client.Base.SettingsMigrations
{
    public class MigrationManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// List order is execution order. A new migration needs a Name not stored before, or it is
        /// skipped as already applied.
        /// </summary>
        private List<Migration> _migrations =  new List<Migration>
        {
            new SettingsMigrations.Migrations.HazardousArticleRightsMigration(),
            new SettingsMigrations.Migrations.NewReceiptPrinterTypeMigration(),
            new SettingsMigrations.Migrations.RemoveBrilliantKundMigration()
        };

        public void DoMigrations()
        {
            foreach (var m in _migrations)
                m.Run();
        }

        public class Migrations
        {
            private const string MIGRATIONS_SETTINGS_KEY = "__SettingsMigration.List";

            public static List<string> AllMigrations
            {
                get
                {
                    return Cashier.GetSetting<List<string>>(MIGRATIONS_SETTINGS_KEY, new List<string>());
                }
            }

            public static bool HasMigration(string name)
            {
                // Names compare ignoring case, so "Foo" and "foo" count as the same migration.
                return AllMigrations.Contains(name, StringComparer.OrdinalIgnoreCase);
            }

            public static void AddMigration(string name)
            {
                if (HasMigration(name))
                    return;

                var migrations = AllMigrations;
                migrations.Add(name);
                Cashier.SetSetting(MIGRATIONS_SETTINGS_KEY, migrations);
            }
        }
    }
}
