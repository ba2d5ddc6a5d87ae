/*
 * Receipt customer kind: customer is zero, contract customer one.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public enum CustomerType
    {
        Customer,
        ContractCustomer
    }
}
