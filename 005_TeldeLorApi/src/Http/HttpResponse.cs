/*
 * Pairs an HTTP status code with the deserialized response envelope; the clients here leave the
 * envelope null whenever the status is not OK.
 */
namespace TeldeLor.Api.Http
{
    using System.Net;

    using TeldeLor.Api.ServiceModel.Types;

    internal class HttpResponse
    {
        public HttpStatusCode StatusCode { get; protected set; }

        public XccspResponseEnvelope Envelope { get; protected set; }
        public HttpResponse(HttpStatusCode statusCode, XccspResponseEnvelope responseEnvelope)
        {
            this.StatusCode = statusCode;
            this.Envelope = responseEnvelope;
        }
    }
}
