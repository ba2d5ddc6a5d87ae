/*
 * Whether an invoice has been printed; NotPrinted is zero.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Invoices
{
    public enum PrintState
    {
        NotPrinted,
        Printed
    }
}
