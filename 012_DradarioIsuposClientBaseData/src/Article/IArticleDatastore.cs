/*
 * Contract for the article store, built on IDatastore<ArticleEntry>, so it also carries Store,
 * Delete, Connect and Disconnect. It looks up articles by datastore id, article number or barcode,
 * with Active variants, and takes bulk or single upserts of CentralArticleEntry. It also serves
 * cached ArticleListEntry lists by filter, legal entity, quick-button group or article type, and
 * manages ProductFile records by guid. Customer operations are declared here too, so one
 * implementation serves both article and CustomerEntry storage.
 */
using Dradario.Isupos.Client.Base.Data.Central;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Article
{
    public interface IArticleDatastore : IDatastore<ArticleEntry>
    {
        ArticleEntry GetArticleEntry(int datastoreId);
        ArticleEntry GetArticleEntry(string articleNumber);
        ArticleEntry GetActiveArticleEntry(string articleNumber);
        List<ArticleEntry> GetArticleEntryList();
        ArticleEntry NewArticle();

        ArticleEntry GetArticleEntryFromBarcode(string barcode);
        ArticleEntry GetActiveArticleEntryFromBarcode(string barcode);

        void UpsertBulk(ICollection<CentralArticleEntry> articles);

        void Upsert(CentralArticleEntry article);

        /// <summary>
        /// page and pageSize are nullable and default to null, and applyRightsFilter defaults to
        /// true; a call with only a filter and the includeInactive flag takes all three defaults.
        /// </summary>
        ICollection<ArticleListEntry> GetCachedArticleList(string filter, bool includeInactive, int? page = null, 
            int? pageSize = null, bool applyRightsFilter = true);

        ICollection<ArticleListEntry> GetCachedArticleListForLegal(string legal);
        ICollection<ArticleListEntry> GetCachedArticleListQuickButton(string groupGuid);
        ICollection<ArticleListEntry> GetCachedArticleLisByArticleType(ArticleTypeEnum articleType, bool onlyActive);

        ArticleListEntry GetCachedArticleEntry(string articleNumber);

        CentralArticleEntry GetAppsArticleEntry(string articleNumber);

        bool HasReservationRequired(string groupGuid);
        
        bool HasReservationRequiredOnly(string groupGuid);
        /// <summary>
        /// Takes an unsigned minimum but returns the article number as a string.
        /// </summary>
        string GetHigestArticleNumber(ulong minValue);
        List<int> GetAllSalesAccount();
        List<ArticleEntry> GetArticlesForExport();
        /// <summary>
        /// includeInactive defaults to false here, whereas GetCachedArticleList requires it
        /// explicitly.
        /// </summary>
        long ArticleCount(string filter, bool includeInactive = false);
        
        ProductFile GetProductFile(string guid);
        void DeleteProductFile(string guid);
        void UpdateProductFile(ProductFile file);
        ICollection<ProductFile> GetProductFilesByAge(DateTime notUsedSince);
        
        // Customer functions
        CustomerEntry GetCustomerEntry(int datastoreId);
        CustomerEntry GetCustomerEntry(string customerNumber);
        List<CustomerEntry> GetCustomerEntryList();
        CustomerEntry NewCustomerEntry();

        /// <summary>
        /// Customers need their own store and delete methods because the inherited Store and Delete
        /// are typed to ArticleEntry.
        /// </summary>
        void StoreCustomer(CustomerEntry customer);
        void DeleteCustomer(CustomerEntry customer);
    }
}
