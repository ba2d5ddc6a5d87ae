/*
 * Cashier rights with the same first three names and values as UserAccessRightsEnum.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers
{
    public enum CashierUserAccessRight
    {
        User,
        Administrator,
        SelfService
    }
}
