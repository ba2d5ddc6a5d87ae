// Stand-in host for the central server's SOAP service (IIsupos3Service, part 001) and the Visma
// integration service (IVismaIntegrationService, net.tcp): Mono's WCF ServiceHost on 127.0.0.1 at
// free ports, with the bindings the client builds. The setting CentralServiceUrl points at Url (the
// client adds /integration/isupos3/Isupos3Integration.svc), VismaSericeHost/VismaServicePort at
// 127.0.0.1 and VismaPort.
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using Dradario.Isupos.ISUVisma.ServiceLibrary;
using Dradario.Lagerkoll.CentralServiceLibrary;

namespace StandIns
{
    public class CentralWcfServer : IDisposable
    {
        private readonly ServiceHost _centralHost;
        private readonly ServiceHost _vismaHost;

        public Isupos3Service Central { get; }
        public VismaService Visma { get; } = new VismaService();
        /// <summary>Base address without the trailing slash, as the CentralServiceUrl setting holds it.</summary>
        public string Url { get; }
        public int VismaPort { get; }

        public CentralWcfServer(string username, string password)
        {
            Central = new Isupos3Service(username, password);
            Url = "http://127.0.0.1:" + FreePort();
            var http = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            _centralHost = new ServiceHost(Central);
            _centralHost.AddServiceEndpoint(typeof(IIsupos3Service), http, Url + "/integration/isupos3/Isupos3Integration.svc");
            VismaPort = FreePort();
            var tcp = new NetTcpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            tcp.Security.Mode = SecurityMode.None;
            _vismaHost = new ServiceHost(Visma);
            _vismaHost.AddServiceEndpoint(typeof(IVismaIntegrationService), tcp, "net.tcp://127.0.0.1:" + VismaPort + "/VismaIntegrationService");
            // Opened on a thread of their own: Mono's ServiceHost.Open leaves an ambient transaction
            // (Transaction.Current) on the thread that opens it, which SQLite connections then join.
            var open = new Thread(() => { _centralHost.Open(); _vismaHost.Open(); });
            open.Start();
            open.Join();
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            _centralHost.Abort();
            _vismaHost.Abort();
        }
    }
}
