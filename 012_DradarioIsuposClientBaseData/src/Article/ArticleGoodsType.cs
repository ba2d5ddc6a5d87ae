/*
 * Classifies goods by category; NotSet is zero, so an unassigned field reads as NotSet.
 */
namespace Dradario.Isupos.Client.Base.Data.Article
{
    public enum ArticleGoodsType
    {
        NotSet = 0,
        Other = 1,
        Alcohol = 2,
        Tobacco = 3,
        Gambling = 4,
        Hazardous = 5,
        ArticleControl = 6
    }
}
