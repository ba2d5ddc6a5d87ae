using System;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder.Extensions
{
    /// <summary>
    /// Maps article types between the client data model and the shared common model by member
    /// name (ArticleTypeEnumExtension.cs, left out of the build, lists names the client enum does
    /// not have). A name the other enum lacks becomes Unknown on the shared side and Undefined on
    /// the client side.
    /// </summary>
    public static class ArticleTypeEnumExtension
    {
        public static FenviFen.Article.ArticleTypeEnum Convert(this Data.Article.ArticleTypeEnum me)
        {
            FenviFen.Article.ArticleTypeEnum result;
            return Enum.TryParse(me.ToString(), out result) ? result : FenviFen.Article.ArticleTypeEnum.Unknown;
        }

        public static Data.Article.ArticleTypeEnum Convert(this FenviFen.Article.ArticleTypeEnum me)
        {
            Data.Article.ArticleTypeEnum result;
            return Enum.TryParse(me.ToString(), out result) ? result : Data.Article.ArticleTypeEnum.Undefined;
        }
    }
}
