/*
 * Maps a full article entry to a list entry by copying its fields one to one, with some renamed,
 * and no other processing.
 */
using Dradario.Isupos.Client.Base.Data.Article;

namespace Dradario.Isupos.Client.EsentDatastore.Article
{
    public static class ArticleEntryExtension
    {
        public static ArticleListEntry GetCacheEntry(this ArticleEntry my)
        {
            // A null source gives a null result instead of an exception, so callers that map many
            // entries may get null items back.
            if (my == null)
                return null;

            // InfoUpdateTime is always left null here, and several properties change names: Active
            // becomes IsActive, ForLegal becomes ConnectedCompany, ButtonColor becomes Color,
            // ProductFiles becomes Files.
            return new ArticleListEntry()
            {
                ArticleNumber = my.ArticleNumber,
                ArticleType = my.ArticleType,
                Barcode = my.Barcode,
                DatastoreId = my.DatastoreId,
                InfoUpdateTime = null,
                Name = my.Name,
                NetPrice = my.NetPrice,
                VatText = my.VatText,
                IsActive = my.Active,
                ConnectedCompany = my.ForLegal,
                AttributeCombo = my.Attributes,
                GroupGuid = my.GroupGuid,
                IsQuickButton = my.IsQuickButton,
                ProductModel = my.ProductModel,
                TicketType = my.TicketType,
                DisplayOrder = my.DisplayOrder,
                IsOpenArticle = my.OpenArticle,
                GroupName = my.GroupName,
                BarcodeAlternatives = my.BarcodeAlternatives,
                Color = my.ButtonColor,
                Files = my.ProductFiles,
                GoodsType = my.GoodsType
            };
        }
    }
}
