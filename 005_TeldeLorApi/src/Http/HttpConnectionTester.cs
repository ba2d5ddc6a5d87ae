/*
 * Probes a URI by opening a TCP connection to its host and port. For https it also completes a TLS
 * client handshake, with default certificate checks against the host name. Returning normally
 * means success; a failed connect or handshake surfaces as the thrown exception.
 */
namespace TeldeLor.Api.Http
{
    using System;
    using System.Net.Security;
    using System.Net.Sockets;    

    internal class HttpConnectionTester
    {
        public static void TestConnection(Uri uri)
        {
            using (var tcpClient = new TcpClient(uri.Host, uri.Port))
            {
                if (uri.Scheme == "https")
                {
                    TestSslConnection(tcpClient, uri);
                }
            }            
        }

        private static void TestSslConnection(TcpClient tcpClient, Uri uri)
        {
            using (var sslStream = new SslStream(
                    tcpClient.GetStream(),
                    false,
                    null, null))
            {
                sslStream.AuthenticateAsClient(uri.Host);
            }
        }
    }
}
