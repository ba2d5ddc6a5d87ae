/*
 * Deletes every row from CashExchanges. It fails unless AddCashExchange has created that table
 * beforehand.
 */
using System.Data.SQLite;

namespace Fentelor.DbManager.Migrations
{
    internal class EmptyCashExchange : Migration
    {
        public override string Name => "EmptyCashExchange";

        protected override void Execute(SQLiteConnection connection)
        {
            using (var cmd = new SQLiteCommand(connection))
            {
                cmd.CommandText =
$@"
DELETE FROM CashExchanges
";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
