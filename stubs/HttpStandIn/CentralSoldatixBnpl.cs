// Stand-in for the central server's Soldatix BNPL (buy now, pay later) routes: books the credit
// requests it is sent (one whose amount ends in 13 öre is refused with 400), answers the booked
// payment's state (Pending on the first look-up, then Done), and cancels only payments it holds.
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class CentralSoldatixBnpl : IDisposable
    {
        private class Booked { public JObject Request; public int Polls; public bool Cancelled; public DateTime Created = DateTime.Now; }

        private readonly HttpServer _server;
        private readonly ConcurrentDictionary<string, Booked> _booked = new ConcurrentDictionary<string, Booked>();
        private int _next;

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
                if (method == "GET" && path.StartsWith("/api/v1/bookpayments/"))
                {
                    var id = path.Substring("/api/v1/bookpayments/".Length);
                    if (!_booked.TryGetValue(id, out var b)) return (404, new JObject { ["message"] = "Okänd betalning" }.ToString());
                    string state = b.Cancelled ? "Cancelled" : b.Polls++ == 0 ? "Pending" : "Done";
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

        public void Dispose() => _server.Dispose();
    }
}
