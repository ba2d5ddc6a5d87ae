// Stand-in host part for devices that are only reached over HTTPS (the PAX terminal): a TLS
// listener on 127.0.0.1 at a free port, with a self-signed certificate made at start, that passes
// each decrypted connection on to a plain HttpServer. A run that talks to it trusts Certificate
// (and only it), the way a till trusts the certificate of the terminal it is paired with.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace StandIns
{
    public class HttpsFront : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly int _backendPort;

        public X509Certificate2 Certificate { get; }
        /// <summary>host:port of the TLS side.</summary>
        public string Address { get; }

        public HttpsFront(string backendUrl)
        {
            _backendPort = new Uri(backendUrl).Port;
            Certificate = SelfSigned("127.0.0.1");
            _listener.Start();
            Address = "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// A self-signed X.509 (v1) certificate for name with a new 2048-bit RSA key, written out in
        /// DER by hand (Mono has no CertificateRequest).
        /// </summary>
        private static X509Certificate2 SelfSigned(string name)
        {
            var rsa = new RSACryptoServiceProvider(2048);
            var key = rsa.ExportParameters(false);
            byte[] sha256Rsa = Der(0x30, Oid(1, 2, 840, 113549, 1, 1, 11), new byte[] { 5, 0 });
            byte[] dn = Der(0x30, Der(0x31, Der(0x30, Oid(2, 5, 4, 3), Der(0x0C, System.Text.Encoding.UTF8.GetBytes(name)))));
            byte[] spki = Der(0x30, Der(0x30, Oid(1, 2, 840, 113549, 1, 1, 1), new byte[] { 5, 0 }),
                Der(0x03, new byte[] { 0 }, Der(0x30, Integer(key.Modulus), Integer(key.Exponent))));
            byte[] validity = Der(0x30, Time(DateTime.UtcNow.AddDays(-1)), Time(DateTime.UtcNow.AddDays(1)));
            byte[] tbs = Der(0x30, Integer(BitConverter.GetBytes(DateTime.UtcNow.Ticks)), sha256Rsa, dn, validity, dn, spki);
            byte[] signature = rsa.SignData(tbs, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            byte[] der = Der(0x30, tbs, sha256Rsa, Der(0x03, new byte[] { 0 }, signature));
            // Mono cannot attach a key to a loaded certificate, so certificate and key are packed
            // into a PKCS#12 blob with Mono's own Mono.Security (in Mono's GAC) and loaded from it.
            var mono = System.Reflection.Assembly.Load("Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            dynamic p12 = Activator.CreateInstance(mono.GetType("Mono.Security.X509.PKCS12"));
            p12.Password = "standin";
            p12.AddCertificate((dynamic)Activator.CreateInstance(mono.GetType("Mono.Security.X509.X509Certificate"), der));
            p12.AddPkcs8ShroudedKeyBag((AsymmetricAlgorithm)rsa);
            return new X509Certificate2((byte[])p12.GetBytes(), "standin");
        }

        private static byte[] Der(byte tag, params byte[][] parts)
        {
            var body = parts.SelectMany(p => p).ToArray();
            var head = new List<byte> { tag };
            if (body.Length < 0x80) head.Add((byte)body.Length);
            else
            {
                var len = BitConverter.GetBytes(body.Length).Reverse().SkipWhile(b => b == 0).ToArray();
                head.Add((byte)(0x80 | len.Length));
                head.AddRange(len);
            }
            return head.Concat(body).ToArray();
        }

        private static byte[] Integer(byte[] bigEndian)
        {
            var v = bigEndian.SkipWhile(b => b == 0).ToArray();
            return Der(0x02, (v.Length == 0 || v[0] >= 0x80) ? new byte[] { 0 }.Concat(v).ToArray() : v);
        }

        private static byte[] Oid(params long[] arcs)
        {
            var body = new List<byte> { (byte)(arcs[0] * 40 + arcs[1]) };
            foreach (var arc in arcs.Skip(2))
            {
                var chunk = new List<byte> { (byte)(arc & 0x7F) };
                for (var rest = arc >> 7; rest > 0; rest >>= 7) chunk.Insert(0, (byte)(0x80 | (rest & 0x7F)));
                body.AddRange(chunk);
            }
            return Der(0x06, body.ToArray());
        }

        private static byte[] Time(DateTime utc) => Der(0x17, System.Text.Encoding.ASCII.GetBytes(utc.ToString("yyMMddHHmmss") + "Z"));

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch { return; }
                Task.Run(() => Relay(client));
            }
        }

        private async Task Relay(TcpClient client)
        {
            using (client)
            using (var tls = new SslStream(client.GetStream(), false))
            using (var backend = new TcpClient())
            {
                try
                {
                    await tls.AuthenticateAsServerAsync(Certificate, false, SslProtocols.Tls12, false);
                    await backend.ConnectAsync(IPAddress.Loopback, _backendPort);
                    var plain = backend.GetStream();
                    await Task.WhenAny(Pipe(tls, plain), Pipe(plain, tls));
                }
                catch (IOException) { }
                catch (AuthenticationException) { }
                catch (ObjectDisposedException) { }
            }
        }

        private static async Task Pipe(Stream from, Stream to)
        {
            var buffer = new byte[16384];
            int n;
            while ((n = await from.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                await to.WriteAsync(buffer, 0, n);
                await to.FlushAsync();
            }
        }

        public void Dispose() => _listener.Stop();
    }
}
