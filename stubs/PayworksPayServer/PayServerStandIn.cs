// Stand-in for the Payworks PayServer (the local Windows service the till's PayClient talks to)
// together with the card reader it drives. Listens on 127.0.0.1 on a free port; the till's
// PayworksServerHost/PayworksServerPort settings point at it. A transaction moves one step per
// poll (card, PIN, processing) and then is approved, or declined when its amount in öre ends in
// DeclineAmountsEndingIn, the rule the run sets. Receipts are built from what was sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Payworks.PayClient.Errors;
using Payworks.PayClient.Receipts;
using Payworks.PayClient.Transactions;

namespace PayworksPayServer
{
    public class PayServerStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Transaction> transactions = new Dictionary<string, Transaction>();
        private readonly Dictionary<string, TransactionParameters> requests = new Dictionary<string, TransactionParameters>();
        private int reference;

        public string Host { get { return "127.0.0.1"; } }
        public int Port { get; private set; }

        /// <summary>Amounts in öre ending in this text are declined (null: approve all).</summary>
        public string DeclineAmountsEndingIn { get; set; }

        public static PayServerStandIn Start(string declineAmountsEndingIn)
        {
            var server = new PayServerStandIn { DeclineAmountsEndingIn = declineAmountsEndingIn };
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            server.Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", server.Port));
            server.listener.Start();
            new Thread(server.Serve) { IsBackground = true }.Start();
            return server;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Reply(context, 500, new Error { Type = "ServerError", Message = ex.Message });
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            if (path[0] == "readers" && request.HttpMethod == "GET")
            {
                Reply(context, 200, new { Identifier = path.Length > 1 ? path[1] : "", Status = "Connected" });
                return;
            }
            if (path[0] != "transactions")
            {
                Reply(context, 404, new Error { Type = "NotFound", Message = "Unknown resource" });
                return;
            }

            lock (transactions)
            {
                if (request.HttpMethod == "POST")
                {
                    var parameters = JsonConvert.DeserializeObject<TransactionParameters>(body);
                    // Any non-empty merchant id and key pass. Nothing here checks them against a
                    // merchant account, unlike the real PayServer, which has them verified.
                    if (string.IsNullOrEmpty(parameters.MerchantId) || string.IsNullOrEmpty(parameters.MerchantKey))
                    {
                        Reply(context, 401, new Error { Type = "Authentication", Message = "Merchant credentials missing" });
                        return;
                    }
                    var transaction = new Transaction
                    {
                        Identifier = Guid.NewGuid().ToString("N"),
                        Type = parameters.Type,
                        State = TransactionState.Created,
                        StatusInformation = new[] { parameters.Type == TransactionType.Refund ? "Återbetalning" : "Betalning", Money(parameters.Amount, parameters.Currency) },
                        Amount = parameters.Amount,
                        Currency = parameters.Currency,
                        Subject = parameters.Subject
                    };
                    transactions[transaction.Identifier] = transaction;
                    requests[transaction.Identifier] = parameters;
                    Reply(context, 201, transaction);
                    return;
                }

                Transaction found;
                if (path.Length < 2 || !transactions.TryGetValue(path[1], out found))
                {
                    Reply(context, 404, new Error { Type = "NotFound", Message = "Unknown transaction" });
                    return;
                }
                if (request.HttpMethod == "DELETE")
                {
                    if (!found.IsFinal)
                    {
                        found.State = TransactionState.Aborted;
                        found.StatusInformation = new[] { "Avbruten" };
                        Finish(found, requests[found.Identifier], "AVBRUTEN");
                    }
                    Reply(context, 200, found);
                    return;
                }
                // Any request other than POST or DELETE on a known transaction, such as the
                // client's polling GET, moves it one reader step. It therefore advances only as
                // fast as it is polled, not with the card holder. A final transaction stays as it
                // is, since Advance has no case for it.
                Advance(found, requests[found.Identifier]);
                Reply(context, 200, found);
            }
        }

        /// <summary>One step of the reader per poll.</summary>
        private void Advance(Transaction t, TransactionParameters p)
        {
            switch (t.State)
            {
                case TransactionState.Created:
                    t.State = TransactionState.AwaitingCard;
                    t.StatusInformation = new[] { Money(t.Amount, t.Currency), "Sätt i kort" };
                    break;
                case TransactionState.AwaitingCard:
                    t.State = TransactionState.AwaitingPin;
                    t.StatusInformation = new[] { Money(t.Amount, t.Currency), "Ange PIN" };
                    break;
                case TransactionState.AwaitingPin:
                    t.State = TransactionState.Processing;
                    t.StatusInformation = new[] { "Behandlar" };
                    break;
                case TransactionState.Processing:
                    // The decline rule stands in for the card issuer. With DeclineAmountsEndingIn
                    // set to "35", 12.35 becomes 1235, which ends in "35" and is declined.
                    // decimal.Round rounds halves to even, so 12.345 gives 1234.
                    long minor = (long)decimal.Round(t.Amount * 100m);
                    bool declined = !string.IsNullOrEmpty(DeclineAmountsEndingIn) && minor.ToString(CultureInfo.InvariantCulture).EndsWith(DeclineAmountsEndingIn);
                    t.State = declined ? TransactionState.Declined : TransactionState.Approved;
                    t.StatusInformation = new[] { declined ? "Nekad" : "Godkänd" };
                    if (declined)
                    {
                        t.Error = new Error { Type = "Declined", Message = "Köpet nekades av kortutgivaren" };
                    }
                    Finish(t, p, declined ? "NEKAD" : "GODKÄND");
                    break;
            }
        }

        private void Finish(Transaction t, TransactionParameters p, string status)
        {
            // Authorisation codes come from a counter here, not from an issuer: 100001 for the
            // first approval, then 100002, and so on. Declined and aborted transactions get an
            // empty code.
            string auth = t.State == TransactionState.Approved ? (100000 + Interlocked.Increment(ref reference)).ToString() : "";
            t.CustomerReceipt = Receipt(t, p, status, auth);
            t.MerchantReceipt = Receipt(t, p, status, auth);
        }

        private static Receipt Receipt(Transaction t, TransactionParameters p, string status, string auth)
        {
            var receipt = new Receipt();
            receipt.MerchantDetails.Add(Item(ReceiptLineItemKey.TradingName, "", "Merchant " + p.MerchantId));
            receipt.MerchantDetails.Add(Item(ReceiptLineItemKey.AddressCountry, "", "SE"));
            Add(receipt, ReceiptLineItemKey.TransactionDateStamp, "Datum", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            Add(receipt, ReceiptLineItemKey.TransactionType, "Typ", t.Type == TransactionType.Refund ? "Refund" : "Payment");
            Add(receipt, ReceiptLineItemKey.MerchantId, "MID", p.MerchantId);
            Add(receipt, ReceiptLineItemKey.MerchantTerminalId, "TID", string.IsNullOrEmpty(p.CardReaderId) ? "READER01" : p.CardReaderId);
            Add(receipt, ReceiptLineItemKey.Currency, "Valuta", t.Currency);
            Add(receipt, ReceiptLineItemKey.Amount, "Belopp", t.Amount.ToString("0.00", CultureInfo.InvariantCulture));
            if (t.State == TransactionState.Approved || t.State == TransactionState.Declined)
            {
                // Card brand, masked number, AID, entry mode and verification method are fixed
                // values here, not read from the card as a real reader would.
                Add(receipt, ReceiptLineItemKey.PanBrand, "Kort", "VISA");
                Add(receipt, ReceiptLineItemKey.MaskedCardNumber, "Kortnr", "**** **** **** 0010");
                Add(receipt, ReceiptLineItemKey.ApplicationIdentifier, "AID", "A0000000031010");
                Add(receipt, ReceiptLineItemKey.EntryMode, "Läsning", "Chip");
                Add(receipt, ReceiptLineItemKey.CardHolderVerificationMethod, "", "PIN");
            }
            Add(receipt, ReceiptLineItemKey.CardApplicationAuthCode, "Auth", auth);
            Add(receipt, ReceiptLineItemKey.TransactionReferenceNumber, "Ref", auth);
            receipt.ClearingDetails.Add(Item(ReceiptLineItemKey.ClearingDetail, "Svar", t.State == TransactionState.Approved ? "00" : "05"));
            receipt.Identifier = Item(ReceiptLineItemKey.Identifier, "Trx", t.Identifier);
            receipt.StatusText = Item(ReceiptLineItemKey.StatusText, "", status);
            return receipt;
        }

        private static void Add(Receipt receipt, ReceiptLineItemKey key, string label, string value)
        {
            receipt.Data[key] = Item(key, label, value);
        }

        private static ReceiptLineItem Item(ReceiptLineItemKey key, string label, string value)
        {
            return new ReceiptLineItem { Key = key, Label = label, Value = value };
        }

        private static string Money(decimal amount, string currency)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture) + " " + currency;
        }

        private static void Reply(HttpListenerContext context, int status, object body)
        {
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }
}
