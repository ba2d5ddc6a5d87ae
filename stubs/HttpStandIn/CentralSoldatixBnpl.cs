// Stand-in for the central server's Soldatix BNPL (buy now, pay later) routes: books the credit
// requests it is sent (one whose amount ends in 13 öre is refused with 400), answers the booked
// payment's state (Pending on the first look-up, then Done), and cancels only payments it holds.
// A refund is booked Done at once (no customer application) for a parked order it holds. It also
// keeps the parked (aggregated) orders the refund goes through, on the same base URL as the
// central server has them: created Idle, locked and unlocked with the update token, deleted.
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class CentralSoldatixBnpl : IDisposable
    {
        private class Booked { public JObject Request; public int Polls; public bool Cancelled; public bool Refund; public DateTime Created = DateTime.Now; }

        private readonly HttpServer _server;
        private readonly ConcurrentDictionary<string, Booked> _booked = new ConcurrentDictionary<string, Booked>();
        private int _next;

        /// <summary>Parked orders by id (AggregatedOrder fields), as created and changed by the till.</summary>
        public ConcurrentDictionary<string, JObject> Orders { get; } = new ConcurrentDictionary<string, JObject>();

        /// <summary>Base URL for the settings, without the trailing slash.</summary>
        public string BaseUrl => _server.Url.TrimEnd('/');

        public CentralSoldatixBnpl()
        {
            _server = new HttpServer((method, path, body, request) =>
            {
                if (string.IsNullOrEmpty(request.Headers["Authorization"])) return (401, "");
                if (method == "POST" && path == "/api/v1/nbnpl/request")
                {
                    var req = JObject.Parse(body);
                    var amount = (decimal)req["CreditAmountRequested"];
                    if (amount * 100 % 100 == 13)
                        return (400, new JObject { ["message"] = "Krediten beviljades inte" }.ToString());
                    var id = "bp-" + System.Threading.Interlocked.Increment(ref _next);
                    _booked[id] = new Booked { Request = req };
                    return (200, new JObject
                    {
                        ["success"] = true, ["errorCode"] = 0, ["creditAmount"] = amount, ["qrCode"] = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("bnpl:" + id)),
                        ["aggregatedOrderId"] = req["AggregatedOrderId"], ["applicationUrl"] = _server.Url + "apply/" + id, ["bookedPaymentId"] = id
                    }.ToString());
                }
                if (method == "POST" && path == "/api/v1/nbnpl/cancel")
                {
                    var id = (string)JObject.Parse(body)["BookedPaymentId"];
                    if (!_booked.TryGetValue(id ?? "", out var held)) return (400, new JObject { ["message"] = "Okänd betalning" }.ToString());
                    held.Cancelled = true;
                    return (200, new JObject { ["success"] = true, ["errorCode"] = 0, ["bookedPaymentId"] = id, ["state"] = "Cancelled" }.ToString());
                }
                if (method == "POST" && path == "/api/v1/nbnpl/refund")
                {
                    var req = JObject.Parse(body);
                    var amount = (decimal)req["RefundAmount"];
                    if (amount * 100 % 100 == 13 || !Orders.ContainsKey((string)req["AggregatedOrderId"] ?? ""))
                        return (400, new JObject { ["message"] = "Returen godkändes inte" }.ToString());
                    var id = "bp-" + System.Threading.Interlocked.Increment(ref _next);
                    _booked[id] = new Booked { Request = new JObject { ["CreditAmountRequested"] = amount, ["AggregatedOrderId"] = req["AggregatedOrderId"] }, Refund = true };
                    var ids = Orders[(string)req["AggregatedOrderId"]]["BookedPaymentIds"] as JArray;
                    if (ids == null) Orders[(string)req["AggregatedOrderId"]]["BookedPaymentIds"] = ids = new JArray();
                    ids.Add(id);
                    return (200, new JObject { ["success"] = true, ["errorCode"] = 0, ["bookedPaymentId"] = id, ["refundAmount"] = amount }.ToString());
                }
                if (path.StartsWith("/api/v2/aggregatedorders"))
                    return AggregatedOrder(method, path.Trim('/').Split('/'), body);
                if (method == "GET" && path.StartsWith("/api/v1/bookpayments/"))
                {
                    var id = path.Substring("/api/v1/bookpayments/".Length);
                    if (!_booked.TryGetValue(id, out var b)) return (404, new JObject { ["message"] = "Okänd betalning" }.ToString());
                    string state = b.Cancelled ? "Cancelled" : b.Refund || b.Polls++ > 0 ? "Done" : "Pending";
                    return (200, new JObject
                    {
                        ["success"] = true, ["errorCode"] = 0,
                        ["bookedPayment"] = new JObject
                        {
                            ["Id"] = id, ["PaymentType"] = "SoldatixBNPL", ["OrderReference"] = "inv-" + id, ["OrderReferenceType"] = "NBPLInvoice",
                            ["State"] = state, ["Amount"] = b.Request["CreditAmountRequested"], ["CurrencyCode"] = "SEK",
                            ["AggregatedOrderId"] = b.Request["AggregatedOrderId"], ["CreatedTime"] = b.Created, ["ModifiedTime"] = DateTime.Now
                        }
                    }.ToString());
                }
                return (404, "");
            });
        }

        /// <summary>
        /// POST api/v2/aggregatedorders/ parks a new order (Idle); GET .../{id} answers it;
        /// POST .../lock|unlock|delete/{id} take, give back or drop it for the holder of its update token.
        /// </summary>
        private (int, string) AggregatedOrder(string method, string[] route, string body)
        {
            if (method == "POST" && route.Length == 3)
            {
                var order = JObject.Parse(body);
                order["Id"] = Guid.NewGuid().ToString();
                order["UpdateToken"] = Guid.NewGuid().ToString();
                order["AggregatedOrderState"] = "Idle";
                Orders[(string)order["Id"]] = order;
                return (200, new JObject { ["Success"] = true, ["AggregatedOrder"] = order }.ToString());
            }
            if (method == "GET" && route.Length == 4)
                return Orders.TryGetValue(route[3], out var held)
                    ? (200, new JObject { ["Success"] = true, ["AggregatedOrder"] = held }.ToString())
                    : (404, new JObject { ["Success"] = false }.ToString());
            if (method != "POST" || route.Length != 5)
                return (404, "");
            if (!Orders.TryGetValue(route[4], out var parked))
                return (404, new JObject { ["Success"] = false }.ToString());
            var sent = JObject.Parse(body);
            lock (parked)
            {
                if ((string)sent["UpdateToken"] != (string)parked["UpdateToken"]
                    || (route[3] == "lock") != ((string)parked["AggregatedOrderState"] == "Idle"))
                    return (409, new JObject { ["Success"] = false, ["ExtraInformation"] = new JArray("Order is locked by " + parked["LockedBy"]) }.ToString());
                if (route[3] == "lock")
                {
                    parked["AggregatedOrderState"] = "InProgress";
                    parked["LockedBy"] = sent["LockedBy"];
                }
                else if (route[3] == "unlock")
                    parked["AggregatedOrderState"] = "Idle";
                else if (route[3] == "delete")
                    Orders.TryRemove(route[4], out _);
                else
                    return (404, "");
                parked["UpdateToken"] = Guid.NewGuid().ToString();
                return (200, new JObject { ["Success"] = true, ["Id"] = route[4], ["UpdateToken"] = parked["UpdateToken"] }.ToString());
            }
        }

        public void Dispose() => _server.Dispose();
    }
}
