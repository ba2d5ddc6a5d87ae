// Stand-in for the Resurs Bank payment hub: offers the payment methods the run gives it, keeps the
// payments it is asked to create (first poll in progress, then accepted; a total ending in 13 öre is
// rejected), and refunds only payments it holds.
using System;
using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class ResursHub : IDisposable
    {
        private readonly HttpServer _server;
        private readonly ConcurrentDictionary<string, (decimal Total, int Polls)> _payments = new ConcurrentDictionary<string, (decimal, int)>();

        public string Url => _server.Url;
        public string[] Methods { get; set; } = { "Faktura", "Delbetalning" };

        public ResursHub()
        {
            const string root = "/api/v1/resurs-payments/";
            _server = new HttpServer((method, path, body, request) =>
            {
                if (!path.StartsWith(root)) return (404, "");
                var parts = path.Substring(root.Length).Split('/');
                if (parts[0] == "payment-methods")
                    return (200, new JObject
                    {
                        ["Success"] = true,
                        ["Items"] = new JArray(Methods.Select((m, i) => new JObject { ["Id"] = "m" + i, ["Name"] = m, ["Account"] = new JObject { ["CreditLimit"] = "20000", ["AvailableAmount"] = "15000" } }))
                    }.ToString());
                if (parts[0] != "payments") return (404, "");
                if (method == "POST")
                {
                    var create = JObject.Parse(body);
                    var id = (string)create["RequestId"];
                    _payments[id] = (create["Order"]["Lines"].Sum(l => (decimal)l["AmountIncludingVat"]), 0);
                    return (200, new JObject { ["Success"] = true, ["Payment"] = new JObject { ["Id"] = id, ["TimeToLiveInMinutes"] = 5 } }.ToString());
                }
                if (!_payments.TryGetValue(parts[1], out var payment)) return (404, "");
                if (method == "GET")
                {
                    _payments[parts[1]] = (payment.Total, payment.Polls + 1);
                    string status = payment.Polls == 0 ? "IN_PROGRESS" : payment.Total * 100 % 100 == 13 ? "REJECTED" : "ACCEPTED";
                    return (200, new JObject { ["Success"] = true, ["Payment"] = new JObject { ["Id"] = parts[1], ["Status"] = status, ["TaskStatus"] = new JObject { ["Merchant"] = new JObject { ["MerchantUrl"] = Url + "sign/" + parts[1] } } } }.ToString());
                }
                if (parts[2] == "refund")
                    return (200, new JObject { ["Success"] = true, ["Payment"] = new JObject { ["Id"] = parts[1], ["Status"] = "REFUNDED" } }.ToString());
                if (parts[2] == "cancel")
                    return _payments.TryRemove(parts[1], out _) ? (200, "{}") : (404, "");
                return (404, "");
            });
        }

        public void Dispose() => _server.Dispose();
    }
}
