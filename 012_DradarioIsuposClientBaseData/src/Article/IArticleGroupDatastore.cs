/*
 * Contract for article groups: fetch by datastore id, list all, and create a group with or without
 * a parent datastore id.
 */
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Common;


namespace Dradario.Isupos.Client.Base.Data.Article
{
    /// <summary>
    /// Inherits IDatastore&lt;ArticleEntry&gt;, so the inherited Store and Delete take
    /// ArticleEntry, not ArticleGroupEntry.
    /// </summary>
    public interface IArticleGroupDatastore : IDatastore<ArticleEntry>
    {
        ArticleGroupEntry GetArticleGroupEntry(int datastoreId);
        List<ArticleGroupEntry> GetArticleGroupEntryList();
        ArticleGroupEntry NewArticleGroupEntry(string name, string description);
        ArticleGroupEntry NewArticleGroupEntry(string name, string description, int parentDatastoreId);
    }
}
