// Stand-in for the MonetPlus card terminal's local HTTP service (api/switchio/pay/v2): starts the
// payments, refunds, reversals and closings it is sent, reports them Finished on the first status
// poll, and answers the result: approved, or declined when the amount ends in 13 öre. An approved
// payment gets a refund id of its own; a referral refund is declined for a refund id it never gave
// or for more than that payment. A closing
// answers the batch totals of the approved transactions. A request with another secure string
// gets 401.
using System;
using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class MonetPlusTerminal : IDisposable
    {
        private class Tx { public string Kind; public int Amount; public int Currency; public string RefundId; public string Code; public bool Confirmed; public bool Cancelled; public int Sequence; }

        private readonly HttpServer _server;
        private readonly ConcurrentDictionary<string, Tx> _txs = new ConcurrentDictionary<string, Tx>();
        private int _sequence;

        public string SecureString { get; set; } = "terminal-secret";
        public string TerminalId { get; set; } = "MP000123";
        /// <summary>host:port for the TerminalAddress setting.</summary>
        public string Address => new Uri(_server.Url).Authority;

        public MonetPlusTerminal()
        {
            const string root = "/api/switchio/pay/v2/";
            _server = new HttpServer((method, path, body, request) =>
            {
                if (!path.StartsWith(root)) return (404, "");
                var op = path.Substring(root.Length);
                if (method == "GET" && op == "info")
                    return (200, new JObject { ["terminalId"] = TerminalId }.ToString());
                var req = JObject.Parse(body);
                if ((string)req["secureString"] != SecureString)
                    return (401, Message("Unauthorized"));
                switch (op)
                {
                    case "terminal":
                        return (200, new JObject { ["terminalId"] = TerminalId }.ToString());
                    case "payment":
                    case "refund":
                    case "referral_refund":
                    case "reverse":
                    case "closing":
                        var details = (JObject)req.Properties().First(p => p.Value is JObject).Value;
                        var id = (string)details["transactionId"];
                        int amount = (int?)details["amount"] ?? 0;
                        var paid = _txs.Values.FirstOrDefault(t => t.Kind == "payment" && t.Code == "Approved" && t.RefundId == (string)details["refundId"]);
                        _txs[id] = new Tx
                        {
                            Kind = op, Amount = amount, Currency = (int?)details["currency"] ?? 752, RefundId = op == "payment" ? Guid.NewGuid().ToString("N") : (string)details["refundId"],
                            Code = op == "closing" ? "OK" : amount % 100 == 13 || op == "referral_refund" && (paid == null || amount > paid.Amount) ? "DeclinedUnableToAuthorize" : "Approved",
                            Sequence = System.Threading.Interlocked.Increment(ref _sequence)
                        };
                        return (200, new JObject { ["isStarted"] = true, ["status"] = "Started" }.ToString());
                }
                if (!_txs.TryGetValue((string)req["transactionId"] ?? "", out var tx))
                    return (404, Message("Unknown transaction"));
                switch (op)
                {
                    case "status":
                        return (200, new JObject { ["status"] = tx.Cancelled ? "Disconnected" : "Finished" }.ToString());
                    case "confirm":
                        tx.Confirmed = (bool)req["isConfirmed"];
                        return (200, "{}");
                    case "cancel":
                        tx.Cancelled = true;
                        return (200, "{}");
                    case "result":
                        var result = new JObject
                        {
                            ["transactionId"] = req["transactionId"], ["amount"] = tx.Amount, ["tipAmount"] = 0, ["currency"] = tx.Currency,
                            ["responseCode"] = tx.Cancelled ? "Cancelled" : tx.Code, ["responseMessage"] = tx.Code == "Approved" || tx.Code == "OK" ? "GODKÄNT" : "NEKAT",
                            ["transactionType"] = tx.Kind == "payment" ? "SALE_ONLINE" : tx.Kind == "closing" ? "CLOSE_BATCH" : tx.Kind == "referral_refund" ? "REFERRAL_RETURN" : "RETURN_ONLINE",
                            ["sequenceNumber"] = tx.Sequence, ["dateTimeServer"] = DateTime.Now, ["dateTimeTerminal"] = DateTime.Now,
                            ["terminalId"] = TerminalId, ["terminalIdIssuer"] = TerminalId, ["merchantIdIssuer"] = "M-4711", ["refundId"] = tx.RefundId,
                            ["isReversed"] = tx.Kind == "reverse"
                        };
                        if (tx.Kind == "closing")
                        {
                            var approved = _txs.Values.Where(t => t.Code == "Approved" && t.Confirmed).ToList();
                            var debits = approved.Where(t => t.Kind == "payment").ToList();
                            var credits = approved.Where(t => t.Kind == "refund" || t.Kind == "referral_refund").ToList();
                            result["batchTotals"] = new JObject
                            {
                                ["debitsCount"] = debits.Count, ["debitsAmount"] = debits.Sum(t => t.Amount),
                                ["creditsCount"] = credits.Count, ["creditsAmount"] = credits.Sum(t => t.Amount),
                                ["adjsCount"] = 0, ["adjsAmount"] = 0
                            };
                        }
                        else
                        {
                            result["aid"] = "A0000000031010"; result["appLabel"] = "VISA"; result["pan"] = "************0119"; result["panSequenceNumber"] = "01";
                            result["authCode"] = tx.Code == "Approved" ? "A" + tx.Sequence.ToString("00000") : null;
                            result["cardInputType"] = "CLESS"; result["cvmTypeList"] = new JArray("NO");
                        }
                        return (200, result.ToString());
                }
                return (404, Message("Unknown operation"));
            });
        }

        private static string Message(string text) => new JObject { ["message"] = text }.ToString();

        public void Dispose() => _server.Dispose();
    }
}
