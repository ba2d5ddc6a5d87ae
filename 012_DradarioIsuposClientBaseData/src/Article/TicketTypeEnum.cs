/*
 * Ticket kinds for articles; None is zero, the default for an unset field.
 */
namespace Dradario.Isupos.Client.Base.Data.Article
{
    public enum TicketTypeEnum
    {
        None,
        NonReservation,
        ReservationRequired
    }
}
