// Stand-in for the vendor's central server ("Apps") that the till's central client talks to: it
// holds articles, article sets and groups, customers, cashier users, orders, service orders,
// bookings and cash cards the run gives it, keeps the receipts (giving each and its rows a Guid; a receipt is
// looked up by its barcode with the returns made from it), parked (aggregated) orders,
// control-unit reports, third-party invoices and logs it is sent, and answers the client's routes from that. Client
// registration (api/authority) answers with a lock-down condition, and the Fortnox and licence
// routes refuse: nothing passes a sign-in check here. The setting CentralServiceUrl points at Url.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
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
        /// <summary>Orders by order number (OrderEntry fields), open until closed or cancelled.</summary>
        public ConcurrentDictionary<string, JObject> Orders { get; } = new ConcurrentDictionary<string, JObject>();
        /// <summary>Service orders by order number (ServiceOrderEntry fields); a booking is one with a BookingStartTime.</summary>
        public ConcurrentDictionary<string, JObject> ServiceOrders { get; } = new ConcurrentDictionary<string, JObject>();
        /// <summary>Parked (aggregated) orders by id (AggregatedOrder fields), as created and changed by the tills.</summary>
        public ConcurrentDictionary<string, JObject> AggregatedOrders { get; } = new ConcurrentDictionary<string, JObject>();
        /// <summary>Article sets by article number (ArticleSet fields, with the UpdatedTime the run gives each).</summary>
        public ConcurrentDictionary<string, JObject> ArticleSets { get; } = new ConcurrentDictionary<string, JObject>();
        /// <summary>Article groups by id (Group fields), and the ids of the groups the quick buttons start with.</summary>
        public ConcurrentDictionary<string, JObject> Groups { get; } = new ConcurrentDictionary<string, JObject>();
        public ConcurrentQueue<string> QuickButtonStart { get; } = new ConcurrentQueue<string>();
        /// <summary>Cash cards by card number (CashCardEntry fields, the number in MemberNo).</summary>
        public ConcurrentDictionary<string, JObject> CashCards { get; } = new ConcurrentDictionary<string, JObject>();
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

        /// <summary>Routes of a central module served at this same address, tried first; null: not one of them.</summary>
        protected Func<string, string, string, HttpListenerRequest, (int, string)?> ModuleRoutes;

        /// <summary>Base address without the trailing slash, as the CentralServiceUrl setting holds it.</summary>
        public string Url => _server.Url.TrimEnd('/');

        public CentralServer(int port = 0)
        {
            _server = new HttpServer((method, path, body, request) =>
            {
                Calls.Enqueue(method + " " + path);
                var route = path.Trim('/').ToLowerInvariant();
                var query = HttpUtility.ParseQueryString(request.Url.Query);
                var module = ModuleRoutes?.Invoke(method, path, body, request);
                if (module != null)
                    return module.Value;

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
                    foreach (JObject article in receipt.SelectTokens("Articles[*]").ToList())
                        article["Guid"] = Guid.NewGuid().ToString();
                    Receipts.Enqueue(receipt);
                    return (200, receipt.ToString());
                }
                if (method == "GET" && route.StartsWith("api/receipt/publicrepurchaseinfo"))
                {
                    // A receipt by its barcode, with the later receipts whose rows return its rows.
                    var held = Receipts.FirstOrDefault(r => (string)r["PublicId"] == path.Trim('/').Split('/').Last());
                    if (held == null)
                        return (200, new JObject { ["Success"] = false, ["ErrorCode"] = 404, ["ExtraInformation"] = new JArray("Receipt not found") }.ToString());
                    var guids = held.SelectTokens("Articles[*].Guid").Select(g => (string)g).ToList();
                    var returns = Receipts.Where(r => r.SelectTokens("Articles[*].RepurchaseArticleGuid").Any(g => guids.Contains((string)g)));
                    return (200, new JObject { ["Success"] = true, ["Receipt"] = held, ["RepurchaseReceipts"] = new JArray(returns) }.ToString());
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

                if (route.StartsWith("api/order/") || route.StartsWith("api/service/"))
                    return Order(method, route.Split('/'), route.StartsWith("api/order/") ? Orders : ServiceOrders, body);
                if (route.StartsWith("api/v2/aggregatedorders"))
                    return AggregatedOrder(method, route.Split('/'), query, body);
                if (method == "GET" && route.StartsWith("api/article/set/updated/"))
                {
                    var since = DateTime.ParseExact(path.Trim('/').Split('/').Last(), "yyyyMMddTHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    return (200, new JArray(ArticleSets.Where(s => (DateTime)s.Value["UpdatedTime"] > since).Select(s => s.Key)).ToString());
                }
                if (method == "GET" && route.StartsWith("api/article/set/"))
                    return ArticleSets.TryGetValue(path.Trim('/').Split('/').Last(), out var set) ? (200, set.ToString()) : (404, "");
                if (method == "GET" && route == "api/groups")
                    return (200, new JObject
                    {
                        ["QuickButtonStart"] = QuickButtonStart.IsEmpty ? null : new JArray(QuickButtonStart), ["UsedImageFiles"] = new JArray(),
                        ["Groups"] = new JArray(Groups.Values),
                    }.ToString());
                if (method == "POST" && route.StartsWith("api/v2/cashcards/"))
                    return CashCard(route.Substring("api/v2/cashcards/".Length), JObject.Parse(body));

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

        /// <summary>
        /// GET .../open lists the open orders (not completed, closed or cancelled), GET .../{number}
        /// answers one; DELETE .../{number}/cancel cancels it and PUT .../{number}/close/withpayment
        /// closes it with the payment it is sent.
        /// </summary>
        private static (int, string) Order(string method, string[] route, ConcurrentDictionary<string, JObject> orders, string body)
        {
            if (method == "GET" && route[2] == "open")
                return (200, new JArray(orders.Values.Where(o => !new[] { 5, 6, 8 }.Contains((int?)o["Status"] ?? 0)).OrderBy(o => (int)o["OrderNumber"])).ToString());
            if (!orders.TryGetValue(route[2], out var order))
                return (404, new JObject { ["Message"] = "Unknown order" }.ToString());
            string action = string.Join("/", route.Skip(3));
            lock (order)
            {
                if (method == "DELETE" && action == "cancel")
                    order["Status"] = 8;             // Deleted
                else if (method == "PUT" && action == "close/withpayment")
                {
                    var payment = JObject.Parse(body);
                    order["Status"] = 5;             // Completed
                    foreach (var field in new[] { "PaymentOption", "PaymentOrigin", "PaymentReference", "PaymentStatus" })
                        order[field] = payment[field];
                }
                else if (method != "GET" || action != "")
                    return (404, "");
                return (200, order.ToString());
            }
        }

        /// <summary>
        /// GET api/v2/aggregatedorders?page=&amp;pageSize= lists the parked orders page by page;
        /// POST api/v2/aggregatedorders/ parks a new order (Idle); GET .../{id} answers it;
        /// POST .../lock|unlock|delete/{id} take, give back or drop it, and PUT .../{id} saves the
        /// locked order's changes, for the holder of its update token (each change makes a new token).
        /// </summary>
        private (int, string) AggregatedOrder(string method, string[] route, System.Collections.Specialized.NameValueCollection query, string body)
        {
            if (method == "GET" && route.Length == 3)
            {
                int page = int.Parse(query["page"] ?? "0"), pageSize = int.Parse(query["pagesize"] ?? "100");
                var all = AggregatedOrders.Values.OrderBy(o => (DateTime)o["CreatedTime"]).ToList();
                var list = all.Skip(page * pageSize).Take(pageSize).Select(o => new JObject { ["Success"] = true, ["AggregatedOrder"] = o });
                return (200, new JObject { ["list"] = new JArray(list), ["Page"] = page, ["PageSize"] = pageSize, ["Total"] = all.Count }.ToString());
            }
            if (method == "POST" && route.Length == 3)
            {
                var order = JObject.Parse(body);
                order["Id"] = Guid.NewGuid().ToString();
                order["UpdateToken"] = Guid.NewGuid().ToString();
                order["AggregatedOrderState"] = "Idle";
                order["CreatedTime"] = order["LastUpdatedTime"] = DateTime.Now;
                AggregatedOrders[(string)order["Id"]] = order;
                return (200, new JObject { ["Success"] = true, ["AggregatedOrder"] = order }.ToString());
            }
            if (method == "GET" && route.Length == 4)
                return AggregatedOrders.TryGetValue(route[3], out var held)
                    ? (200, new JObject { ["Success"] = true, ["AggregatedOrder"] = held }.ToString())
                    : (404, new JObject { ["Success"] = false }.ToString());
            string action = method == "PUT" && route.Length == 4 ? "update" : method == "POST" && route.Length == 5 ? route[3] : null;
            if (action == null)
                return (404, "");
            if (!AggregatedOrders.TryGetValue(route.Last(), out var parked))
                return (404, new JObject { ["Success"] = false }.ToString());
            var sent = JObject.Parse(body);
            lock (parked)
            {
                if ((string)sent["UpdateToken"] != (string)parked["UpdateToken"]
                    || (action == "lock") != ((string)parked["AggregatedOrderState"] == "Idle"))
                    return (409, new JObject { ["Success"] = false, ["ExtraInformation"] = new JArray("Order is locked by " + parked["LockedBy"]) }.ToString());
                if (action == "lock")
                {
                    parked["AggregatedOrderState"] = "InProgress";
                    parked["LockedBy"] = sent["LockedBy"];
                }
                else if (action == "unlock")
                    parked["AggregatedOrderState"] = "Idle";
                else if (action == "delete")
                    AggregatedOrders.TryRemove(route.Last(), out _);
                else if (action == "update")
                    foreach (var field in sent.Properties().Where(p => p.Name != "Id" && p.Name != "AggregatedOrderState" && p.Name != "CreatedTime"))
                        parked[field.Name] = field.Value;
                else
                    return (404, "");
                parked["UpdateToken"] = Guid.NewGuid().ToString();
                parked["LastUpdatedTime"] = DateTime.Now;
                return (200, new JObject { ["Success"] = true, ["Id"] = route.Last(), ["UpdateToken"] = parked["UpdateToken"], ["AggregatedOrder"] = parked }.ToString());
            }
        }

        /// <summary>
        /// create keeps a new card (refused when its number is taken), get answers a card, and
        /// increaseamount raises what a card holds (its credit limit) by the amount sent; an
        /// unknown card answers Success false, as the client reads it.
        /// </summary>
        private (int, string) CashCard(string action, JObject sent)
        {
            JObject card = null;
            if (action == "create" && !string.IsNullOrEmpty((string)sent["MemberNo"]) && CashCards.TryAdd((string)sent["MemberNo"], sent))
                (card = sent)["DateAdded"] = sent["TimeUpdated"] = DateTime.Now;
            else if (action == "get" || action == "increaseamount")
                CashCards.TryGetValue((string)sent["CardNumber"] ?? "", out card);
            if (card == null)
                return (200, new JObject { ["Success"] = false }.ToString());
            lock (card)
            {
                if (action == "increaseamount")
                {
                    card["CreditLimitAmount"] = (decimal)card["CreditLimitAmount"] + (decimal)sent["Amount"];
                    if (sent["DateValid"]?.Type == JTokenType.Date)
                        card["DateValid"] = sent["DateValid"];
                    card["TimeUpdated"] = DateTime.Now;
                }
                return (200, new JObject { ["Success"] = true, ["Card"] = card, ["MemberNumber"] = card["MemberNo"] }.ToString());
            }
        }

        public void Dispose() => _server.Dispose();
    }
}
