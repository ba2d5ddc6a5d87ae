
/*
 * Cashier user records whose flags and access right are nullable, so each can stay unset, which is
 * distinct from false. CashierUserCreate adds UpdateOnExisting to the same fields.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers
{
    public class CashierUser
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public CashierUserAccessRight? AccessRight { get; set; }
        public bool? IsActive { get; set; }
        public bool? LogoutOnCloseReceipt { get; set; }
        public bool? HideOnAutomaticLogout { get; set; }
    }

    public class CashierUserCreate : CashierUser
    {
        public bool? UpdateOnExisting { get; set; }
    }
}
