// Stand-in for the central server's Swish routes (the server holds the Swish certificate and talks
// to Swish for the till): keeps the payments and refunds it is sent, answers each status poll
// (first Created, then Paid, or Declined when the amount ends in 13 öre; a refund goes Validated,
// then Paid), and cancels only payments it holds. A QR payment is answered with its code as a PNG. Calls without an Authorization header get 401.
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
                        result["QRCode"] = Picture("swish:" + tag);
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
                    // Status here moves on by look-ups alone, so the second poll settles the
                    // payment. With Swish itself, a payment request stays Created until the payer
                    // answers it in the app, and is Declined only by the payer or Swish, not by
                    // its amount.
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
                        ["OrderId"] = "order-" + tag,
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

        /// <summary>The code the till shows, as Swish sends it: a Base64 PNG (here a picture of the text).</summary>
        private static string Picture(string text)
        {
            using (var bitmap = new System.Drawing.Bitmap(200, 200))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            using (var png = new System.IO.MemoryStream())
            {
                g.Clear(System.Drawing.Color.White);
                g.DrawString(text, System.Drawing.SystemFonts.DefaultFont, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(0, 0, 200, 200));
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                return Convert.ToBase64String(png.ToArray());
            }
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
