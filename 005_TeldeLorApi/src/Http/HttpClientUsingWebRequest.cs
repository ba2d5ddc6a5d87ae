/*
 * Sends an XML string as an HTTP POST to the single URI taken from the connection info and turns
 * the reply into an HttpResponse. The constructor prepares the credentials, body encoding and
 * headers once; each Post builds a fresh request from them, writes the encoded body, then reads
 * and deserializes the response envelope. A non-OK HTTP status comes back as a response with a
 * null envelope, whether it arrives normally or inside a WebException. Deserialization errors
 * surface as FormatException.
 */
namespace TeldeLor.Api.Http
{
    using System;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Text;

    using TeldeLor.Api.ServiceModel.Types;

    internal class HttpClientUsingWebRequest : HttpClientBase
    {
        /// <summary>
        /// Timeout in milliseconds, so 20 seconds, for getting the request stream and for waiting
        /// on the response.
        /// </summary>
        private const int XccspTimeout = 20000;

        private readonly CredentialCache _credentialCache;
        private readonly Encoding _encoding;
        private readonly WebHeaderCollection _headers = new WebHeaderCollection();
        private readonly Uri _uri;

        private readonly ILogger _logger;

        public HttpClientUsingWebRequest(ILogger logger, TcpConnectionInfo connectionInfo)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            this._logger = logger;

            // Request bodies use code page 1252, which has one byte per character, so the
            // ContentLength set in Post is the encoded byte count.
            this._encoding = Encoding.GetEncoding(1252);
            this._uri = connectionInfo.Host;

            var credentials = new NetworkCredential(connectionInfo.User, connectionInfo.Password);
            var cc = new CredentialCache();
            // Registering the same credentials for Basic and Digest lets the request answer
            // whichever scheme the server challenges with.
            cc.Add(this._uri, "Basic", credentials);
            cc.Add(this._uri, "Digest", credentials);
            this._credentialCache = cc;            

            this._headers.Add(AcceptCharsetHeader, Iso8859_1Charset);            
        }

        /// <summary>
        /// Each Post creates its own request and disposes its response, so Dispose and Close have
        /// nothing to release.
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// Built once from the executing assembly's version and reused for every request, giving
        /// TeldeLorPosApi/ followed by that version.
        /// </summary>
        private static string _userAgentString = null;
        private static string GetUserAgentString()
        {
            if (_userAgentString != null)
                return _userAgentString;

            var assembly = Assembly.GetExecutingAssembly();
            return _userAgentString = string.Format("TeldeLorPosApi/{0}", assembly.GetName().Version);
        }

        private HttpWebRequest GetRequest()
        {            
            var request = (HttpWebRequest)WebRequest.Create(this._uri);
            request.Timeout = XccspTimeout;
            request.Credentials = this._credentialCache;
            // PreAuthenticate lets later requests to the same URI send credentials up front
            // instead of waiting for another challenge.
            request.PreAuthenticate = true;
            request.Headers = this._headers;
            request.Accept = ContentTypeXml;
            request.ContentType = ContentTypeXml;
            request.UserAgent = GetUserAgentString();
            request.Method = "POST";
            return request;
        }

        private const string LogTag = "HttpClientUsingWebRequest";
        public override HttpResponse Post(string xml)
        {
            // The log level is read once, so the request log and the choice of how the response is
            // read stay consistent for this call.
            var debug = _logger.LogLevel >= LogLevels.Debug;

            try
            {
                if (debug)
                    _logger.Debug(LogTag, "=== START POST to {0} ===\n{1}\n=== END POST ===", _uri.Host, xml);

                var request = this.GetRequest();                

                var send = this._encoding.GetBytes(xml);
                // ContentLength must equal the number of bytes written below, which is the encoded
                // length and not the string length.
                request.ContentLength = send.Length;

                using (var outputStream = request.GetRequestStream())
                {
                    outputStream.Write(send, 0, send.Length);
                    outputStream.Close();
                }

                using (var response = request.GetResponse())
                {
                    using (var inputStream = response.GetResponseStream())
                    {
                        var statusCode = ((HttpWebResponse)response).StatusCode;
                        // Error statuses normally arrive as a WebException and are handled in the
                        // catch below. This check covers other non-OK codes that GetResponse
                        // returns, and they come back without an envelope.
                        if (statusCode != HttpStatusCode.OK)
                        {
                            return new HttpResponse(statusCode, null);
                        }
                        
                        if (inputStream == null)
                        {
                            throw new IOException("No response");
                        }

                        try
                        {
                            // In debug mode the body is first read into a string so it can be
                            // logged. If reading fails, the error is logged and the empty string
                            // still goes to the deserializer.
                            if (debug)
                            {
                                var inputString = string.Empty;
                                try
                                {
                                    using (var reader = new StreamReader(inputStream))
                                    {
                                        inputString = reader.ReadToEnd();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _logger.Error(LogTag, "Could not read response: " + ex);
                                }

                                _logger.Debug(LogTag, "=== RESPONSE ===\n{0}\n=== END RESPONSE ===", inputString);
                                return new HttpResponse(
                                    HttpStatusCode.OK,
                                    XccspResponseEnvelope.Deserialize(inputString));
                            }


                            return new HttpResponse(HttpStatusCode.OK, XccspResponseEnvelope.Deserialize(inputStream));
                        }
                        catch (Exception deserializeEx)
                        {
                            // Any deserialization failure, including one on an unreadable debug
                            // body, becomes a FormatException that carries only the original
                            // message.
                            throw new FormatException(deserializeEx.Message);
                        }
                    }
                }
            }
            // Timeouts and connect failures have no HTTP response; their WebException is passed on.
            catch (WebException webEx) when (webEx.Response is HttpWebResponse)
            {
                // The error response is disposed here, and only its status code is returned, with
                // no envelope, matching the non-OK path above.
                using (var httpResponse = (HttpWebResponse)webEx.Response)
                {
                    var statusCode = httpResponse.StatusCode;
                    _logger.Debug(LogTag, "Http Response {0} received", statusCode);
                    return new HttpResponse(statusCode, null);
                }
            }
        }

        public override void Close()
        {
        }
    }
}
