/*
 * States an article can have relative to the central server; Unknown is zero, the default.
 */
namespace Dradario.Isupos.Client.Base.Data.Article
{
    public enum ArticleCentralStatusEnum
    {
        Unknown = 0,
        Create = 1,
        Exists = 2,
        Deleted = 3
    }
}
