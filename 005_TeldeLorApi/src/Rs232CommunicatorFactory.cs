/*
 * Creates a new Rs232Communicator on every call, handing it the given logger.
 */
namespace TeldeLor.Api
{
    using TeldeLor.Api.Interfaces;

    using TeldeLor.Api.ServiceModel.Types;

    internal class Rs232CommunicatorFactory : ICommunicatorFactory
    {
        public ICommunicator Create(ILogger logger)
        {
            return new Rs232Communicator(logger);
        }
    }
}
