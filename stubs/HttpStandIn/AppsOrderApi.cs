// Stand-in for the LorbeDor Apps HUB's order web API that the voucher printing program (028) polls.
// It holds the orders placed with it, each stamped with the time it was placed as its modification
// time, and answers only requests with the Basic credentials it was started with:
//   POST /api/order                            place an order (JSON as the HUB keeps it, articles included)
//   GET  /api/order/updated/{yyyyMMddTHHmmss}  the orders modified after that time, without their articles
//   GET  /api/order/{orderNumber}              the whole order
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class AppsOrderApi : IDisposable
    {
        private readonly HttpServer _server;
        private readonly ConcurrentDictionary<int, JObject> _orders = new ConcurrentDictionary<int, JObject>();

        /// <summary>The value for the program's Apps.Url setting (scheme, host and port).</summary>
        public string Url => _server.Url.TrimEnd('/');

        public AppsOrderApi(string username, string password)
        {
            string authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
            _server = new HttpServer((method, path, body, request) =>
            {
                if (request.Headers["Authorization"] != authorization)
                    return (401, "");

                var parts = path.Trim('/').Split('/');
                if (parts.Length < 2 || parts[0] != "api" || parts[1] != "order")
                    return (404, "");

                if (method == "POST" && parts.Length == 2)
                {
                    var order = Place(JObject.Parse(body));
                    return (201, order.ToString());
                }
                if (method == "GET" && parts.Length == 4 && parts[2] == "updated")
                {
                    if (!DateTime.TryParseExact(parts[3], "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var after))
                        return (400, "");
                    var updated = _orders.Values
                        .Where(o => (DateTime)o["ModifiedDate"] > after)
                        .OrderBy(o => (int)o["OrderNumber"])
                        .Select(o => { var info = (JObject)o.DeepClone(); info.Remove("Articles"); return info; });
                    return (200, new JArray(updated).ToString());
                }
                if (method == "GET" && parts.Length == 3 && int.TryParse(parts[2], out var orderNumber))
                {
                    return _orders.TryGetValue(orderNumber, out var order) ? (200, order.ToString()) : (404, "");
                }
                return (404, "");
            });
        }

        /// <summary>
        /// Places an order (or replaces the one with its number): it gets a Guid if it has none and
        /// the time of placing as its ModifiedDate.
        /// </summary>
        public JObject Place(JObject order)
        {
            if (order["Guid"] == null)
                order["Guid"] = Guid.NewGuid().ToString();
            order["ModifiedDate"] = DateTime.Now;
            _orders[(int)order["OrderNumber"]] = order;
            return order;
        }

        public void Dispose() => _server.Dispose();
    }
}
