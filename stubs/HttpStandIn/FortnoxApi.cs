// Stand-in for the accounting service's web API: answers account look-ups from the chart of
// accounts the run gives it and keeps the vouchers it is sent, refusing one that does not balance
// or names an account it does not hold.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class FortnoxApi : IDisposable
    {
        private readonly HttpServer _server;
        public Dictionary<string, string> Accounts { get; } = new Dictionary<string, string>();
        public ConcurrentQueue<JObject> Vouchers { get; } = new ConcurrentQueue<JObject>();
        public string Url => _server.Url;

        public FortnoxApi()
        {
            _server = new HttpServer((method, path, body, request) =>
            {
                if (string.IsNullOrEmpty(request.Headers["Access-Token"]))
                    return (401, Error("2000311", "Unauthorized"));
                var parts = path.Trim('/').Split('/');
                if (parts[0] == "accounts" && parts.Length == 2)
                    return Accounts.TryGetValue(Uri.UnescapeDataString(parts[1]), out var name)
                        ? (200, new JObject { ["Number"] = parts[1], ["Description"] = name }.ToString())
                        : (404, Error("2000423", "Kan inte hitta kontot."));
                if (parts[0] == "accounts")
                    return (200, new JObject { ["TotalPages"] = "1", ["AccountSubset"] = new JArray(Accounts.Select(a => new JObject { ["Number"] = a.Key, ["Description"] = a.Value, ["Active"] = "true" })) }.ToString());
                if (parts[0] == "vouchers" && method == "POST")
                {
                    var voucher = JObject.Parse(body);
                    var rows = (JArray)voucher["VoucherRows"];
                    decimal Sum(string side) => rows.Sum(r => decimal.Parse((string)r[side], CultureInfo.InvariantCulture));
                    var unknown = rows.Select(r => (string)r["Account"]).FirstOrDefault(a => !Accounts.ContainsKey(a));
                    if (unknown != null)
                        return (400, Error("2000423", "Kontot " + unknown + " finns inte."));
                    if (Sum("Debit") != Sum("Credit"))
                        return (400, Error("2000546", "Verifikationen är inte balanserad."));
                    // The voucher is kept and echoed as sent, with no voucher number given.
                    // Series, date and financial year are not checked, unlike Fortnox, which
                    // numbers each voucher it books.
                    Vouchers.Enqueue(voucher);
                    return (201, voucher.ToString());
                }
                return (404, Error("2000000", "Okänd resurs"));
            });
        }

        private static string Error(string code, string message) => new JObject { ["Code"] = code, ["Error"] = "1", ["Message"] = message }.ToString();

        public void Dispose() => _server.Dispose();
    }
}
