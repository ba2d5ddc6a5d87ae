/*
 * Base for SQLite-backed stores. It holds the connection string each store opens per call, plus a
 * legacy article store.
 */
using System.Data.SQLite;
using Dradario.Isupos.Client.Base.Data.SQLTools;

namespace Fentelor.DbManager
{
    public abstract class SQLiteDatastore
    {
		internal string DbPath { get; set; }
		
		internal Dradario.Isupos.Client.Base.Data.Article.IArticleDatastore LegacyDs { get; set; }
    }
}
