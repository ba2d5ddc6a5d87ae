/*
 * VAT change kinds; None is zero, the value of an unset field.
 */
namespace Dradario.Isupos.Client.Base.Data.Article
{
    public enum VatChangeType
    {
        None = 0,
        TakeAway = 1,
        ServiceRepair = 2,
    }
}
