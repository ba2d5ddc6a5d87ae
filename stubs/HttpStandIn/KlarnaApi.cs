// Stand-in for Klarna's in-store (POS) web API: keeps the orders it is sent, answers the status URI
// with the created order, and refunds only invoices it has made. An order whose total ends in 13 öre
// is declined (its status request fails).
using System;
using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class KlarnaApi : IDisposable
    {
        private readonly HttpServer _server;
        private readonly ConcurrentDictionary<string, JObject> _orders = new ConcurrentDictionary<string, JObject>();
        private int _next;

        public string Url => _server.Url;

        public KlarnaApi()
        {
            _server = new HttpServer((method, path, body, request) =>
            {
                // No credentials are checked here, while Klarna's API refuses a request without
                // valid Basic authentication with 401.
                var parts = path.Trim('/').Split('/');
                if (method == "POST" && parts.Last() == "orders")
                {
                    var order = JObject.Parse(body);
                    var id = "ord-" + System.Threading.Interlocked.Increment(ref _next);
                    _orders[id] = order;
                    return (201, new JObject { ["id"] = id, ["status_uri"] = Url + "status/" + id }.ToString());
                }
                if (method == "GET" && parts[0] == "status" && _orders.TryGetValue(parts[1], out var created))
                {
                    int total = created["order_lines"].Sum(l => (int)l["unit_price"] * (int)l["quantity"]);
                    if (total % 100 == 13)
                        return (400, new JObject { ["error_message"] = "Declined" }.ToString());
                    return (200, new JObject { ["id"] = parts[1], ["invoice_id"] = "inv-" + parts[1], ["message"] = "Created " + total }.ToString());
                }
                if (method == "POST" && parts.Length >= 3 && parts[parts.Length - 3] == "invoices" && parts.Last() == "refund")
                {
                    var invoice = parts[parts.Length - 2];
                    if (!_orders.ContainsKey(invoice.Replace("inv-", "")))
                        return (404, new JObject { ["error_message"] = "Unknown invoice" }.ToString());
                    return (200, new JObject { ["invoice_id"] = invoice }.ToString());
                }
                if (method == "POST" && parts.Last() == "cancel")
                    return _orders.TryRemove(parts[parts.Length - 2], out _) ? (204, "") : (404, "");
                return (404, "");
            });
        }

        public void Dispose() => _server.Dispose();
    }
}
