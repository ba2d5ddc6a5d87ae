/*
 * Base for one-time settings migrations. Run skips a migration whose Name is already recorded.
 * Otherwise it calls the subclass's Execute and records the Name only if Execute returns without
 * throwing, so a failed migration is tried again on a later Run.
 */
using System;
using log4net;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.SettingsMigrations
{
    public abstract class Migration
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public abstract string Name { get; }

        public virtual void Run()
        {
            if (MigrationManager.Migrations.HasMigration(Name))
            {
                return;
            }
            
            try
            {
                Execute();
                MigrationManager.Migrations.AddMigration(Name);
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so the caller's loop goes on to the
                // remaining migrations.
                log.Fatal("Settings migraion " + Name + " was not applied", e);
            }
        }

        protected abstract void Execute();
    }
}
