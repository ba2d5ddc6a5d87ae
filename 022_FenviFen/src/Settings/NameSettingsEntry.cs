/*
 * Settings entry holding a single ServiceNameOptions value.
 */
namespace FenviFen.Settings
{
    public class NameSettingsEntry
    {
        public ServiceNameOptions ServiceName { get; set; }          
    }
}
