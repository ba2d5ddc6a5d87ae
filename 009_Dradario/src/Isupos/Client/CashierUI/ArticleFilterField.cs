namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// The article field an article-list filter searches (ISUArticleListControl.ReloadArticleList,
    /// ArticleFilterDialog, ISUArticleSettingsControl.UpdateArticleList).
    /// </summary>
    public enum ArticleFilterField
    {
        AllFields,
        ArticleName,
        ArticleNumber,
        Barcode,
        ProductModel,
        Attribute,
        GroupName
    }
}
