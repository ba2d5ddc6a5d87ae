/*
 * Extends the base cashier authorization with two more boolean flags.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class CashierAuthorization : FenviFen.Authorization.CashierAuthorization
    {
        public bool CashCard { get; set; }

        public bool Customers { get; set; }
    }
}
