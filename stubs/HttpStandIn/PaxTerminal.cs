// Stand-in for a PAX card terminal's POSitiveWebLink REST service (reached over HTTPS through
// HttpsFront): pairs with the pairing code the run sets and hands out its token, starts the
// transactions it is sent (Bearer token required, else 403), reports a running transaction once
// with 206 and its status list, then ends it approved, or declined when the amount ends in 13 öre.
// DELETE cancels the running transaction; the Z report sums the approved ones.
using System;
using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class PaxTerminal : IDisposable
    {
        private class Tx { public JObject Request; public string Uti; public int Polls; public bool Cancelled; public int Receipt; }

        private readonly HttpServer _server;
        private readonly HttpsFront _front;
        private readonly ConcurrentDictionary<string, Tx> _txs = new ConcurrentDictionary<string, Tx>();
        private volatile Tx _running;
        private int _receipt;

        public string SerialNumber { get; set; } = "1850123456";
        public string PairingCode { get; set; } = "4711";
        public string Token { get; } = Guid.NewGuid().ToString("N");
        /// <summary>host:port for the TransactionAddress setting (HTTPS).</summary>
        public string Address => _front.Address;
        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate => _front.Certificate;

        public PaxTerminal()
        {
            const string root = "/POSitiveWebLink/1.0.0/rest/";
            _server = new HttpServer((method, path, body, request) =>
            {
                if (!path.StartsWith(root) || request.QueryString["tid"] != SerialNumber) return (404, "");
                var op = path.Substring(root.Length);
                if (op == "pair")
                    return request.QueryString["pairingCode"] == PairingCode
                        ? (200, new JObject { ["serialNumber"] = SerialNumber, ["authToken"] = Token }.ToString())
                        : (401, "");
                if (request.Headers["Authorization"] != "Bearer " + Token) return (403, "");
                if (op == "transaction" && method == "POST")
                {
                    if (_running != null) return (409, "");
                    var tx = new Tx { Request = JObject.Parse(body), Uti = Guid.NewGuid().ToString(), Receipt = System.Threading.Interlocked.Increment(ref _receipt) };
                    _txs[tx.Uti] = tx;
                    _running = tx;
                    return (201, Answer(tx, false).ToString());
                }
                if (op == "transaction" && method == "DELETE")
                {
                    var running = _running;
                    if (running == null) return (404, "");
                    running.Cancelled = true;
                    _running = null;
                    return (200, "");
                }
                if (op == "transaction" && method == "GET")
                {
                    if (!_txs.TryGetValue(request.QueryString["uti"] ?? "", out var tx)) return (404, "");
                    if (!tx.Cancelled && tx.Polls++ == 0)
                    {
                        var running = Answer(tx, false);
                        running["Statuses"] = new JArray(new JObject { ["statusValue"] = 1, ["statusDescription"] = "Present card" }).ToString();
                        return (206, running.ToString());
                    }
                    if (_running == tx) _running = null;
                    return (200, Answer(tx, true).ToString());
                }
                if (op == "reports")
                {
                    var done = _txs.Values.Where(t => Approved(t)).ToList();
                    var sales = done.Where(t => (string)t.Request["transType"] == "SALE").ToList();
                    var refunds = done.Where(t => (string)t.Request["transType"] == "REFUND").ToList();
                    return (200, new JObject
                    {
                        ["reportType"] = request.QueryString["reportType"], ["reportResponse"] = true,
                        ["saleCount"] = sales.Count, ["saleAmount"] = sales.Sum(t => (int)t.Request["amountTrans"]),
                        ["refundCount"] = refunds.Count, ["refundAmount"] = refunds.Sum(t => (int)t.Request["amountTrans"])
                    }.ToString());
                }
                return (404, "");
            });
            _front = new HttpsFront(_server.Url);
        }

        private static bool Approved(Tx tx) => !tx.Cancelled && (int)tx.Request["amountTrans"] % 100 != 13;

        private JObject Answer(Tx tx, bool ended)
        {
            var answer = new JObject
            {
                ["transType"] = tx.Request["transType"], ["uti"] = tx.Uti,
                ["amountTrans"] = tx.Request["amountTrans"], ["amountGratuity"] = tx.Request["amountGratuity"], ["amountCashback"] = tx.Request["amountCashback"],
                ["transCurrencyCode"] = "SEK", ["terminalId"] = SerialNumber, ["receiptNumber"] = tx.Receipt
            };
            if (ended)
            {
                bool approved = Approved(tx);
                answer["transApproved"] = approved;
                answer["transCancelled"] = tx.Cancelled;
                answer["responseCode"] = approved ? "00" : tx.Cancelled ? "17" : "05";
                if (approved) answer["authorisationCode"] = "P" + tx.Receipt.ToString("00000");
                answer["cardPan"] = "************0119";
                answer["cardScheme"] = "VISA";
            }
            return answer;
        }

        public void Dispose()
        {
            _front.Dispose();
            _server.Dispose();
        }
    }
}
