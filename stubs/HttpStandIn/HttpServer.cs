// Stand-in host for the outside web services the program talks to (central server, payment hubs,
// accounting service): a small HTTP server on 127.0.0.1 at a free port. Each service's stand-in
// answers its routes from what it holds and what it is sent; the program's URL setting points at Url.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIns
{
    public class HttpServer : IDisposable
    {
        public delegate (int Status, string Body) Handler(string method, string path, string body, HttpListenerRequest request);

        /// <summary>Headers a handler adds to the answer it is giving (set while it runs, on its thread).</summary>
        [ThreadStatic] public static System.Collections.Generic.Dictionary<string, string> AnswerHeaders;

        private readonly HttpListener _listener = new HttpListener();
        private readonly Handler _handler;

        public string Url { get; }

        /// <summary>On the given port (0: a free one, as a run starts it; a run restarts a stopped service on its port).</summary>
        public HttpServer(Handler handler, int port = 0)
        {
            _handler = handler;
            var probe = new TcpListener(IPAddress.Loopback, port);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        private void Answer(HttpListenerContext ctx)
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            (int status, string answer) result;
            AnswerHeaders = new System.Collections.Generic.Dictionary<string, string>();
            try { result = _handler(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, body, ctx.Request); }
            catch (Exception e) { result = (500, e.Message); }
            foreach (var header in AnswerHeaders)
                ctx.Response.Headers[header.Key] = header.Value;
            ctx.Response.StatusCode = result.status;
            ctx.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(result.answer ?? "");
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
