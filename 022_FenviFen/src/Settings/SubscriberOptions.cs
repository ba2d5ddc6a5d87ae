/*
 * Options class with only a public parameterless constructor and no settings.
 */
namespace FenviFen.Settings
{
    public class SubscriberOptions
    {
        public SubscriberOptions()
        {
        }
    }
}
