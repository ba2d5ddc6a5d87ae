// Stand-in for the central server's Swish routes (the server holds the Swish certificate and talks
// to Swish for the till): keeps the payments and refunds it is sent, answers each status poll
// (first Created, then Paid, or Declined when the amount ends in 13 öre; a refund goes Validated,
// then Paid), and cancels only payments it holds. Calls without an Authorization header get 401.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class CentralSwish : IDisposable
    {
        private class Entry { public JObject Request; public int Polls; public bool Refund; public bool Cancelled; }

        private readonly HttpServer _server;
        private readonly ConcurrentDictionary<string, Entry> _entries = new ConcurrentDictionary<string, Entry>();

        /// <summary>Base URL for the settings, without the trailing slash.</summary>
        public string BaseUrl => _server.Url.TrimEnd('/');

        public CentralSwish()
        {
            const string root = "/api/v2/swish/";
            _server = new HttpServer((method, path, body, request) =>
            {
                if (string.IsNullOrEmpty(request.Headers["Authorization"]))
                    return (401, "");
                if (!path.StartsWith(root)) return (404, "");
                var rest = path.Substring(root.Length);
                if (method == "POST" && (rest == "qrcodepayment" || rest == "mobilenopayment" || rest == "refund"))
                {
                    var req = JObject.Parse(body);
                    var tag = (string)req["CashierTag"];
                    if (rest == "mobilenopayment" && !((string)req["MobilePhoneNumber"] ?? "").StartsWith("467"))
                        return (400, Paged(null, "Ogiltigt mobilnummer"));
                    if (rest == "refund" && !_entries.ContainsKey((string)req["OriginalCashierTag"] ?? ""))
                        return (400, Paged(null, "Okänd betalning"));
                    _entries[tag] = new Entry { Request = req, Refund = rest == "refund" };
                    var result = new JObject { ["CashierTag"] = tag, ["Success"] = true, ["ErrorCode"] = 0 };
                    if (rest == "qrcodepayment")
                        result["QRCode"] = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("swish:" + tag));
                    return (200, Paged(result));
                }
                if (method == "POST" && rest == "cancel")
                {
                    var tag = (string)JObject.Parse(body)["CashierTag"];
                    if (!_entries.TryGetValue(tag ?? "", out var held)) return (400, Paged(null, "Okänd betalning"));
                    held.Cancelled = true;
                    return (200, Paged(new JObject { ["CashierTag"] = tag, ["Success"] = true }));
                }
                if (method == "GET")
                {
                    bool refund = rest.StartsWith("refund/");
                    var tag = refund ? rest.Substring("refund/".Length) : rest;
                    if (!_entries.TryGetValue(tag, out var e) || e.Refund != refund)
                        return (200, Paged(null));
                    int polls = e.Polls++;
                    decimal amount = (decimal)e.Request["Amount"];
                    string status = refund ? (polls == 0 ? "Validated" : "Paid")
                        : e.Cancelled ? "Cancelled"
                        : polls == 0 ? "Created"
                        : amount * 100 % 100 == 13 ? "Declined" : "Paid";
                    var result = new JObject
                    {
                        ["CashierTag"] = tag,
                        ["Amount"] = amount,
                        ["Currency"] = e.Request["Currency"],
                        ["Message"] = e.Request["Message"],
                        ["PaymentReference"] = e.Request["PaymentReference"],
                        ["Status"] = status,
                        ["SwishPayeeAlias"] = "1231181189",
                        ["SwishPayerAlias"] = e.Request["MobilePhoneNumber"] ?? "46700000000",
                        ["SwishPaymentId"] = "sp-" + tag,
                        ["SwishPaymentReference"] = "ref-" + tag
                    };
                    if (status == "Paid") result["DatePaid"] = DateTime.Now;
                    if (status == "Declined") { result["SwishErrorCode"] = "RF07"; result["SwishErrorMessage"] = "Betalningen nekades"; }
                    return (200, Paged(result));
                }
                return (404, "");
            });
        }

        private static string Paged(JObject item, string info = null) => new JObject
        {
            ["list"] = item == null ? new JArray() : new JArray(item),
            ["ExtraInformation"] = info == null ? new JArray() : new JArray(info),
            ["Page"] = 1,
            ["Total"] = item == null ? 0 : 1,
            ["PageSize"] = 1
        }.ToString();

        public void Dispose() => _server.Dispose();
    }
}
