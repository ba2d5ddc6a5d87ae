/*
 * Pairs one log record with the device description sent alongside it.
 */
namespace Dradario.Isupos.Client.Base.Modules.AppsLogging.Models
{
    public class LorbeDorLogClientEvent
    {
        public LogEvent LogEvent { get; set; }
        public ClientInfo ClientInfo { get; set; }
    }
}
