// Stand-in for the central server's Vipps routes: keeps the payments it is sent (a start whose
// amount ends in 13 öre is refused with 400), answers details with a transaction log (Initiate,
// then Reserve on the next look-up), captures and cancels only payments it holds, and refunds only
// what it captured.
using System;
using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public class CentralVipps : IDisposable
    {
        private class Payment { public JObject Request; public JArray Log = new JArray(); public decimal Captured; public int Polls; }

        private readonly HttpServer _server;
        private readonly ConcurrentDictionary<string, Payment> _payments = new ConcurrentDictionary<string, Payment>();

        /// <summary>Base URL for the settings, without the trailing slash.</summary>
        public string BaseUrl => _server.Url.TrimEnd('/');

        public CentralVipps()
        {
            const string root = "/api/v2/vipps/";
            _server = new HttpServer((method, path, body, request) =>
            {
                if (string.IsNullOrEmpty(request.Headers["Authorization"])) return (401, "");
                if (!path.StartsWith(root)) return (404, "");
                var parts = path.Substring(root.Length).Split('/');
                if (method == "POST" && (parts[0] == "qrcodepayment" || parts[0] == "mobilenopayment"))
                {
                    var req = JObject.Parse(body);
                    var tag = (string)req["CashierTag"];
                    if ((decimal)req["Amount"] * 100 % 100 == 13)
                        return (400, new JObject { ["message"] = "Betalningen nekades" }.ToString());
                    var p = new Payment { Request = req };
                    p.Log.Add(Op(p, "Initiate"));
                    _payments[tag] = p;
                    var answer = new JObject { ["success"] = true, ["errorCode"] = 0, ["cashierTag"] = tag, ["url"] = Url + "pay/" + tag, ["orderId"] = "vo-" + tag };
                    if (parts[0] == "qrcodepayment") answer["qrCode"] = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("vipps:" + tag));
                    return (200, answer.ToString());
                }
                if (!_payments.TryGetValue(parts[0], out var payment))
                    return (404, new JObject { ["message"] = "Okänd betalning" }.ToString());
                lock (payment)
                {
                    if (method == "GET" && parts.Length == 1)
                    {
                        // The second look-up of an initiated payment logs a Reserve on its own. In
                        // Vipps the reservation comes only when the user approves the payment in
                        // the app.
                        if ((string)payment.Log.Last()["operation"] == "Initiate" && payment.Log.Count == 1 && payment.Polls++ > 0)
                            payment.Log.Add(Op(payment, "Reserve"));
                        var last = (string)payment.Log.Last()["operation"];
                        return (200, new JObject
                        {
                            ["success"] = true, ["errorCode"] = 0, ["cashierTag"] = parts[0],
                            ["paymentReference"] = payment.Request["PaymentReference"],
                            ["status"] = last == "Capture" ? "CAPTURE" : last == "Refund" ? "REFUND" : last == "Cancel" ? "CANCEL" : last == "Reserve" ? "RESERVE" : "INITIATE",
                            ["currency"] = payment.Request["Currency"], ["vippsOrderId"] = "vo-" + parts[0],
                            ["transactionLogHistory"] = payment.Log
                        }.ToString());
                    }
                    bool reserved = (string)payment.Log.Last()["operation"] == "Reserve";
                    // After one capture the last logged operation is Capture, so any further
                    // capture is refused here. The captured amount is also not checked against the
                    // reserved one. Vipps itself takes several partial captures that add up to at
                    // most the reserved amount.
                    if (method == "POST" && parts[1] == "capture")
                    {
                        if (!reserved) return (400, new JObject { ["message"] = "Inte reserverad" }.ToString());
                        payment.Captured = (decimal)JObject.Parse(body)["Amount"];
                        payment.Log.Add(Op(payment, "Capture"));
                        return (200, new JObject
                        {
                            ["success"] = true, ["errorCode"] = 0, ["cashierTag"] = parts[0], ["paymentReference"] = payment.Request["PaymentReference"],
                            ["transactionSummary"] = new JObject { ["capturedAmount"] = payment.Captured, ["refundedAmount"] = 0, ["remainingAmountToCapture"] = (decimal)payment.Request["Amount"] - payment.Captured, ["remainingAmountToRefund"] = payment.Captured }
                        }.ToString());
                    }
                    if (method == "POST" && parts[1] == "refund")
                    {
                        decimal amount = (decimal)JObject.Parse(body)["Amount"];
                        if (amount > payment.Captured) return (400, new JObject { ["message"] = "Mer än draget" }.ToString());
                        payment.Captured -= amount;
                        payment.Log.Add(Op(payment, "Refund"));
                        return (200, new JObject
                        {
                            ["success"] = true, ["errorCode"] = 0, ["cashierTag"] = parts[0], ["status"] = "Success",
                            ["transactionSummary"] = new JObject { ["capturedAmount"] = payment.Captured + amount, ["refundedAmount"] = amount, ["remainingAmountToCapture"] = 0, ["remainingAmountToRefund"] = payment.Captured }
                        }.ToString());
                    }
                    if (method == "POST" && parts[1] == "cancel")
                    {
                        if (payment.Captured > 0) return (400, new JObject { ["message"] = "Redan dragen" }.ToString());
                        payment.Log.Add(Op(payment, "Cancel"));
                        return (200, new JObject { ["success"] = true, ["errorCode"] = 0, ["cashierTag"] = parts[0], ["status"] = "CANCEL" }.ToString());
                    }
                }
                return (404, "");
            });
        }

        private string Url => _server.Url;

        /// <summary>
        /// Every log entry carries the amount the payment was started with, even for a capture or
        /// refund of a smaller sum. In Vipps each entry gives the amount of its own operation.
        /// </summary>
        private static JObject Op(Payment p, string operation) => new JObject
        {
            ["amount"] = p.Request["Amount"], ["operation"] = operation, ["operationSuccess"] = true,
            ["requestId"] = Guid.NewGuid().ToString(), ["timeStamp"] = DateTime.Now.AddMilliseconds(p.Log.Count), ["transactionId"] = "vt-" + p.Request["CashierTag"], ["transactionText"] = p.Request["Message"]
        };

        public void Dispose() => _server.Dispose();
    }
}
