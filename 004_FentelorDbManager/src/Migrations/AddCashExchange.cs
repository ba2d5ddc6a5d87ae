/*
 * Creates the CashExchanges table that CashExchangeDatastore reads and writes. It also adds
 * indexes on Legal, Accounted and DateOfTransactionUtc, the columns kept outside the serialized
 * Data blob. Every statement uses IF NOT EXISTS, so it succeeds when the objects are already
 * present.
 */
using System.Data.SQLite;

namespace Fentelor.DbManager.Migrations
{
    internal class AddCashExchange : Migration
    {
        public override string Name => "AddCashExchange";

        protected override void Execute(SQLiteConnection connection)
        {
            using (var cmd = new SQLiteCommand(connection))
            {
                // Id has no default here. CashExchangeDatastore always supplies it as the current
                // maximum plus one.
                cmd.CommandText =
$@"
CREATE TABLE IF NOT EXISTS CashExchanges ( 
    Id                      INTEGER NOT NULL, 
    Legal                   TEXT,
    Accounted               INTEGER,
    DateOfTransactionUtc    TEXT,
    Data                    BLOB,
    PRIMARY KEY(Id));
";
                cmd.ExecuteNonQuery();

                cmd.CommandText =
$@"
CREATE INDEX IF NOT EXISTS ix_CashExchanges_Legal ON CashExchanges ( Legal );
";
                cmd.ExecuteNonQuery();

                cmd.CommandText =
$@"
CREATE INDEX IF NOT EXISTS ix_CashExchanges_Accounted ON CashExchanges ( Accounted );
";
                cmd.ExecuteNonQuery();
                cmd.CommandText =
$@"
CREATE INDEX IF NOT EXISTS ix_CashExchanges_DateOfTransactionUtc ON CashExchanges ( DateOfTransactionUtc );
";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
