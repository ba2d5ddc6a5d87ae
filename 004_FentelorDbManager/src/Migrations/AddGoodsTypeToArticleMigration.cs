/*
 * Adds an integer GoodsType column to Articles, with existing rows set to 0. ADD COLUMN fails if
 * the column already exists or Articles is missing, so this relies on Run skipping recorded
 * migrations.
 */
using System.Data.SQLite;

namespace Fentelor.DbManager.Migrations
{
    internal class AddGoodsTypeToArticleMigration : Migration
    {
        public override string Name => "Migration_addGoodsToArticleType";

        protected override void Execute(SQLiteConnection con)
        {
            using (var cmd = new SQLiteCommand(con))
            {
                // Add the new column to the "Articles" table:
                cmd.CommandText = "ALTER TABLE Articles ADD COLUMN GoodsType INTEGER NOT NULL DEFAULT 0;";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
