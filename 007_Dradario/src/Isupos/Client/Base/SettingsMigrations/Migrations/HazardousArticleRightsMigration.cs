/*
 * Sets AllowHazardous to false for the self-service user type. It loads that type's stored
 * ArticleAccessRights, or a default that already disallows open and hazardous articles, then
 * writes it back.
 */
using Dradario.Isupos.Client.Base.Data.User;

namespace Dradario.Isupos.Client.Base.SettingsMigrations.Migrations
{
    internal class HazardousArticleRightsMigration : Migration
    {
        public override string Name
        {
            get
            {
                return "HazardousArticleRights";
            }
        }

        protected override void Execute()
        {
            var articleAccessRight = Cashier.GetSetting<ArticleAccessRights>("ArticleAccessRights.UserType.SelfService", new ArticleAccessRights(true, false)
            {
                AllowOpenArticles = false,
                AllowHazardous = false
            });
            // A stored value may still allow hazardous articles, so the flag is forced whichever
            // branch supplied the object.
            articleAccessRight.AllowHazardous = false;

            Cashier.SetSetting("ArticleAccessRights.UserType.SelfService", articleAccessRight);
        }
    }
}
