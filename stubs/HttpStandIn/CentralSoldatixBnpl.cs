// Stand-in for the central server's Soldatix BNPL (buy now, pay later) routes: books the credit
// requests it is sent (one whose amount ends in 13 öre is refused with 400), answers the booked
// payment's state (Pending on the first look-up, then Done), and cancels only payments it holds.
// A refund is booked Done at once (no customer application) for a parked order and an original receipt it holds, with
// the amount sent negative, as a return is booked. It is the
// central server stand-in with these routes added: the parked (aggregated) orders the refund goes
// through are the central server's own, at the same base URL.
using System;
using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class CentralSoldatixBnpl : CentralServer
    {
        private class Booked { public JObject Request; public int Polls; public bool Cancelled; public bool Refund; public DateTime Created = DateTime.Now; }

        private readonly ConcurrentDictionary<string, Booked> _booked = new ConcurrentDictionary<string, Booked>();
        private int _next;

        public CentralSoldatixBnpl()
        {
            ModuleRoutes = (method, path, body, request) =>
            {
                if (!path.StartsWith("/api/v1/"))
                    return null;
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
                        ["aggregatedOrderId"] = req["AggregatedOrderId"], ["applicationUrl"] = Url + "/apply/" + id, ["bookedPaymentId"] = id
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
                    if (amount * 100 % 100 == 13 || !AggregatedOrders.ContainsKey((string)req["AggregatedOrderId"] ?? "")
                        || !Receipts.Any(r => (string)r["Guid"] == (string)req["OriginalReceiptId"]))
                        return (400, new JObject { ["message"] = "Returen godkändes inte" }.ToString());
                    var id = "bp-" + System.Threading.Interlocked.Increment(ref _next);
                    _booked[id] = new Booked { Request = new JObject { ["CreditAmountRequested"] = -amount, ["AggregatedOrderId"] = req["AggregatedOrderId"] }, Refund = true };
                    var ids = AggregatedOrders[(string)req["AggregatedOrderId"]]["BookedPaymentIds"] as JArray;
                    if (ids == null) AggregatedOrders[(string)req["AggregatedOrderId"]]["BookedPaymentIds"] = ids = new JArray();
                    ids.Add(id);
                    return (200, new JObject { ["success"] = true, ["errorCode"] = 0, ["bookedPaymentId"] = id, ["refundAmount"] = amount }.ToString());
                }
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
            };
        }
    }
}
