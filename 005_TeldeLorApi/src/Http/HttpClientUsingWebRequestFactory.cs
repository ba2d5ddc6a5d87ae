/*
 * Creates a new HttpClientUsingWebRequest on every call, passing the logger and connection info
 * straight through.
 */
namespace TeldeLor.Api.Http
{
    using TeldeLor.Api.Interfaces;


    using TeldeLor.Api.ServiceModel.Types;

    internal class HttpClientUsingWebRequestFactory : IHttpClientFactory
    {
        public IHttpClient Create(ILogger logger, TcpConnectionInfo connectionInfo)
        {
            return new HttpClientUsingWebRequest(logger, connectionInfo);
        }
    }
}
