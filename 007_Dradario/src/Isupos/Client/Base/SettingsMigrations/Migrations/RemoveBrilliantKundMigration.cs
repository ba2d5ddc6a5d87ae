/*
 * Deletes the __BrilliantKundInitialized setting. It also deletes AccountPaymentOwn3_Label, but
 * only when that label is exactly "BrilliantKund". Any other label is left as it is.
 */
using Dradario.Isupos.Client.Base.Data.User;

namespace Dradario.Isupos.Client.Base.SettingsMigrations.Migrations
{
    class RemoveBrilliantKundMigration : Migration
    {
        public override string Name
        {
            get
            {
                return "RemoveBrilliantKund";
            }
        }

        protected override void Execute()
        {
            RemoveBrilliantIntegration();
        }


        private static void RemoveBrilliantIntegration()
        {
            Cashier.DeleteSetting("__BrilliantKundInitialized");
            var label = Cashier.GetSetting<string>("AccountPaymentOwn3_Label", "");
            // The comparison is ordinal and case-sensitive. A missing label reads as "" and is
            // kept.
            if ("BrilliantKund" == label)
            {
                Cashier.DeleteSetting("AccountPaymentOwn3_Label");
            }
        }
    }
}
