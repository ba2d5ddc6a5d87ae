/*
 * Passed with filter text to the customer list lookups. AllFields is 0 and is the default.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
    public enum CustomerSearchType
    {
        AllFields,
        CustomerNumber,
        Name,
        IdentityNumber
    }
}
