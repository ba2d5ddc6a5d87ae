/*
 * Whether an invoice has been reminded; NotReminded is zero.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Invoices
{
    public enum ReminderState
    {
        NotReminded,
        Reminded
    }
}
