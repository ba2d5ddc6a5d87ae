/*
 * Defines the contract for posting an XML request body and getting back an HttpResponse. It also
 * holds header names and values that subclasses share when building requests, and leaves Dispose
 * and Close to each implementation.
 */
namespace TeldeLor.Api.Http
{
    using System;

    using TeldeLor.Api.Interfaces;

    internal abstract class HttpClientBase : IHttpClient, IDisposable
    {
        protected const string AcceptCharsetHeader = "Accept-Charset";
        protected const string AcceptHeader = "Accept";
        protected const string Iso8859_1Charset = "iso-8859-1";
        protected const string ContentTypeHeader = "Content-type";
        protected const string ContentTypeXml = "text/xml";

        public abstract void Dispose();

        public abstract HttpResponse Post(string xml);

        public abstract void Close();   
    }
}
