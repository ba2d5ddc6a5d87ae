/*
 * Ticket event kinds; None is zero, the others are 1 to 3.
 */
namespace Dradario.Isupos.Client.Base.Data.Settings
{
    public enum TicketEventType
    {
        None = 0,
        NorticEvent = 1,
        NorticTravel = 2,
        NorticTravelGroup = 3
    }
}
