/*
 * Result wrapping a single cashier user together with a separate Id.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.CashierUsers
{
    public class CashierUserResult : Result
    {
        public CashierUser CashierUser { get; set; }
        public string Id { get; set; }
    }
}
