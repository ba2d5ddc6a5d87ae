// Stand-in for the vendor's central server ("Apps") that the till's central client talks to: it
// holds articles, customers, cashier users and booking orders the run gives it, keeps the receipts,
// control-unit reports, third-party invoices and logs it is sent, and answers the client's routes from that. Client
// registration (api/authority) answers with a lock-down condition, and the Fortnox and licence
// routes refuse: nothing passes a sign-in check here. The setting CentralServiceUrl points at Url.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class CentralServer : IDisposable
    {
        private readonly HttpServer _server;

        /// <summary>Articles by article number (CentralArticleEntry fields).</summary>
        public ConcurrentDictionary<string, JObject> Articles { get; } = new ConcurrentDictionary<string, JObject>();
        /// <summary>Customers by customer number (CentralCustomer fields).</summary>
        public ConcurrentDictionary<string, JObject> Customers { get; } = new ConcurrentDictionary<string, JObject>();
        /// <summary>Booking orders by guid (BookingOrderEntry fields).</summary>
        public ConcurrentDictionary<string, JObject> BookingOrders { get; } = new ConcurrentDictionary<string, JObject>();
        /// <summary>Cashier users (CashierUser fields).</summary>
        public ConcurrentBag<JObject> CashierUsers { get; } = new ConcurrentBag<JObject>();
        /// <summary>Receipts sent to api/receipt, with the id given to each.</summary>
        public ConcurrentQueue<JObject> Receipts { get; } = new ConcurrentQueue<JObject>();
        /// <summary>Invoices sent to api/invoices, with the id given to each.</summary>
        public ConcurrentQueue<JObject> Invoices { get; } = new ConcurrentQueue<JObject>();
        /// <summary>Bodies posted to the other routes (control unit, logs, EOD), by route.</summary>
        public ConcurrentQueue<KeyValuePair<string, string>> Posted { get; } = new ConcurrentQueue<KeyValuePair<string, string>>();
        /// <summary>Set by a run to have receipts refused (the server answers 503), as when it is down.</summary>
        public bool RefuseReceipts { get; set; }
        /// <summary>Every request as "METHOD path".</summary>
        public ConcurrentQueue<string> Calls { get; } = new ConcurrentQueue<string>();

        /// <summary>Base address without the trailing slash, as the CentralServiceUrl setting holds it.</summary>
        public string Url => _server.Url.TrimEnd('/');

        public CentralServer(int port = 0)
        {
            _server = new HttpServer((method, path, body, request) =>
            {
                Calls.Enqueue(method + " " + path);
                var route = path.Trim('/').ToLowerInvariant();
                var query = HttpUtility.ParseQueryString(request.Url.Query);

                if (route == "api/authority")
                {
                    // The registration is refused: the client is told to lock down.
                    HttpServer.AnswerHeaders["condition"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("ClientLockdown"));
                    return (200, "\"refused\"");
                }
                if (route.StartsWith("api/authority/") || route.Contains("licens") || route.Contains("register"))
                    return (403, new JObject { ["Message"] = "Not registered" }.ToString());

                if (route == "api/ping/areyouthere")
                    return (200, new JObject { ["CurrentServerTime"] = DateTime.Now }.ToString());
                if (method == "GET" && route == "api/v2/articles")
                    return (200, ArticlePage(query).ToString());
                if (method == "GET" && route == "api/v3/articles/article")
                {
                    Articles.TryGetValue(query["articlenumber"] ?? "", out var article);
                    return article == null
                        ? (404, new JObject { ["Success"] = false }.ToString())
                        : (200, new JObject { ["Success"] = true, ["ArticleNumber"] = article["ArticleNumber"], ["Article"] = article }.ToString());
                }

                if (method == "POST" && route == "api/receipt" && RefuseReceipts)
                    return (503, new JObject { ["Message"] = "Service unavailable" }.ToString());
                if (method == "POST" && route == "api/receipt")
                {
                    var receipt = JObject.Parse(body);
                    receipt["Guid"] = Guid.NewGuid().ToString();
                    Receipts.Enqueue(receipt);
                    return (200, receipt.ToString());
                }

                if (method == "POST" && route == "api/invoices")
                {
                    var answers = new JArray();
                    foreach (JObject invoice in JArray.Parse(body))
                    {
                        invoice["Id"] = Guid.NewGuid().ToString();
                        Invoices.Enqueue(invoice);
                        answers.Add(new JObject { ["Success"] = true, ["Id"] = invoice["Id"], ["Invoice"] = invoice });
                    }
                    return (200, new JObject { ["list"] = answers, ["Page"] = 0, ["Total"] = answers.Count }.ToString());
                }

                if (method == "POST" && route == "api/v2/customers/find")
                {
                    var search = JObject.Parse(body);
                    string phrase = (string)search["SearchPhrase"] ?? "";
                    var hits = Customers.Values.Where(c => (string)c["CustomerNumber"] == phrase)
                        .Select(c => new JObject { ["Customer"] = c, ["CustomerNumber"] = c["CustomerNumber"], ["Success"] = true }).ToList();
                    return (200, new JObject { ["list"] = new JArray(hits), ["Page"] = 0, ["Total"] = hits.Count }.ToString());
                }

                if (route == "api/v2/cashierusers")
                    return (200, new JObject { ["list"] = new JArray(CashierUsers.Select(u => new JObject { ["CashierUser"] = u })) }.ToString());

                if (route.StartsWith("api/bookingorder/"))
                    return BookingOrder(method, route.Split('/'), path.Trim('/').Split('/'));

                if (route.StartsWith("api/cashierinfo/"))
                    return (200, "[]");

                if (method == "POST" || method == "PUT")
                {
                    Posted.Enqueue(new KeyValuePair<string, string>(route, body));
                    return (200, "{}");
                }
                return (404, "");
            }, port);
        }

        /// <summary>Articles changed after ArticleInfoUpdatedSince, page by page.</summary>
        private JObject ArticlePage(System.Collections.Specialized.NameValueCollection query)
        {
            int page = int.Parse(query["page"] ?? "0");
            int pageSize = int.Parse(query["pagesize"] ?? "100");
            DateTime since = DateTime.TryParse(query["ArticleInfoUpdatedSince"], out var s) ? s : DateTime.MinValue;
            var changed = Articles.Values.Where(a => (DateTime)a["InfoUpdateTime"] > since)
                .OrderBy(a => (string)a["ArticleNumber"]).ToList();
            var list = changed.Skip(page * pageSize).Take(pageSize)
                .Select(a => new JObject { ["ArticleNumber"] = a["ArticleNumber"], ["Article"] = a });
            return new JObject { ["Total"] = changed.Count, ["Page"] = page, ["PageSize"] = pageSize, ["list"] = new JArray(list) };
        }

        /// <summary>GET api/bookingorder/{guid}; PUT .../close and .../cancel set the order's state.</summary>
        private (int, string) BookingOrder(string method, string[] route, string[] original)
        {
            string guid = original.Length > 2 ? original[2] : "";
            if (!BookingOrders.TryGetValue(guid, out var order))
                return (404, new JObject { ["Message"] = "Unknown order" }.ToString());
            if (method == "PUT" && route.Length > 3)
            {
                if (route[3] == "close")
                    order["State"] = 3;          // closed (COMPLETED)
                else if (route[3] == "cancel")
                    order["State"] = 4;          // CANCELLED
                else
                    return (404, "");
            }
            return (200, new JObject { ["Entry"] = order, ["Guid"] = guid }.ToString());
        }

        public void Dispose() => _server.Dispose();
    }
}
