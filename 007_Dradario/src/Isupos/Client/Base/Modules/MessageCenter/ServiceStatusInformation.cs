/*
 * Carries no state; Service exposes one shared instance of it.
 */
namespace Dradario.Isupos.Client.Base.Modules.MessageCenter
{
    using log4net;
    using Newtonsoft.Json;

    public class ServiceStatusInformation
    {
        public ServiceStatusInformation()
        {
        }
    }
}
