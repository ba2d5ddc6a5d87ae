// Stands in for a Belrirex card terminal speaking Connect2T over Ethernet (the device itself).
// It listens on 127.0.0.1 (ephemeral port), answers logon, purchase (AuthorizeRequest), refund,
// reversal and settlement from what it is sent, and approves or declines by the rule the run
// sets (default: amounts ending in 13 öre are declined).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Belrirex.Connect2T;

namespace Stubs
{
    public class BelrirexTerminalStandIn : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Func<int, bool> approve;
        private readonly Dictionary<string, int> approved = new Dictionary<string, int>();
        private int reference = 1000;
        private int seq = 999;

        public int Port { get; private set; }

        /// <param name="approve">Decides on an amount in öre; null declines amounts ending in 13 öre.</param>
        public BelrirexTerminalStandIn(Func<int, bool> approve = null)
        {
            this.approve = approve ?? (amount => amount % 100 != 13);
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                Stream s = client.GetStream();
                try
                {
                    DataElements.TargetEndpoints ep;
                    int inSeq;
                    byte[] data;
                    while ((data = LinkLayerApp.ReadFrame(s, out ep, out inSeq)) != null)
                        Answer(s, ECRMessage.Parse(data));
                }
                catch (IOException) { }
            }
        }

        private void Answer(Stream s, ECRMessage req)
        {
            string echo = (string)req.Get("EchoData");
            switch (req.Type)
            {
                case Transaction.Types.LogonRequest:
                    Send(s, Reply(Transaction.Types.LogonResponse, echo, 0));
                    break;
                case Transaction.Types.AuthorizeRequest:
                case Transaction.Types.RefundRequest:
                    {
                        bool refund = req.Type == Transaction.Types.RefundRequest;
                        int amount = (int)req.Get("BaseAmount");
                        string currency = (string)req.Get("CurrencyCode") ?? "";
                        var dialog = Reply(Transaction.Types.DialogRequest, echo, null);
                        Put(dialog, "DialogText", "Belopp " + Kronor(amount) + "\nSätt i eller blippa kort");
                        Put(dialog, "DialogType", 1);
                        Send(s, dialog);

                        // The approval comes only from the amount, through the rule passed in or
                        // the default 13-öre rule, with no card read. A real terminal gets its
                        // answer from the card and the card issuer.
                        bool ok = approve(amount);
                        var r = Reply(refund ? Transaction.Types.RefundResponse : Transaction.Types.AuthorizeResponse, echo, ok ? 0 : 1);
                        string internalRef = (Interlocked.Increment(ref reference)).ToString();
                        Put(r, "TransactionType", refund ? 1 : 0);
                        Put(r, "BaseAmount", amount);
                        Put(r, "TotalAmount", amount);
                        Put(r, "CurrencySymbol", "SEK");
                        // The card number, product name, terminal and merchant ids, entry mode and
                        // verification method are fixed values here. A real terminal reports those
                        // of the card presented and of its own setup.
                        Put(r, "MaskedPAN", "************4711");
                        Put(r, "ProductName", "STANDIN CARD");
                        Put(r, "TerminalId", "SIM0001");
                        Put(r, "MerchantId", "1234567");
                        Put(r, "EntryMode", 'C');
                        Put(r, "VerificationMethod", 'A');
                        Put(r, "InternalReference", internalRef);
                        Put(r, "TransactionReference", internalRef);
                        Put(r, "EMVData", new List<StringMap> { new StringMap { key = "AID", value = "A0000000031010" } });
                        Put(r, "ReceiptData", (refund ? "RETUR " : "KÖP ") + Kronor(amount) + " " + currency + "\r\n"
                            + "************4711\r\n" + (ok ? (refund ? "GODKÄND" : "GODKÄNT") : "NEKAD") + "\r\nREF " + internalRef);
                        if (ok)
                            lock (approved) approved[internalRef] = refund ? -amount : amount;
                        else
                            Put(r, "DialogText", "Nekad\nKontakta kortutgivaren");
                        Send(s, r);
                        break;
                    }
                case Transaction.Types.ReversalRequest:
                    {
                        string original = (string)req.Get("OriginalInternalReference") ?? "";
                        int amount;
                        bool ok;
                        lock (approved) { ok = approved.TryGetValue(original, out amount) && approved.Remove(original); }
                        var r = Reply(Transaction.Types.ReversalResponse, echo, ok ? 0 : 1);
                        Put(r, "TransactionType", 2);
                        Put(r, "BaseAmount", Math.Abs(amount));
                        Put(r, "ReversalReference", original);
                        Put(r, "ReceiptData", "ÅTERKALLAD " + Kronor(Math.Abs(amount)) + "\r\nREF " + original);
                        Send(s, r);
                        break;
                    }
                case Transaction.Types.SettleRequest:
                    {
                        int debits = 0, credits = 0, debitSum = 0, creditSum = 0;
                        lock (approved)
                        {
                            foreach (int a in approved.Values)
                                if (a >= 0) { debits++; debitSum += a; } else { credits++; creditSum -= a; }
                            approved.Clear();
                        }
                        var r = Reply(Transaction.Types.SettleResponse, echo, 0);
                        Put(r, "TerminalId", "SIM0001");
                        Put(r, "MerchantId", "1234567");
                        Put(r, "BatchReference", "B" + reference);
                        Put(r, "BatchTimestamp", DateTime.Today.ToString("yyMMddHHmmss", CultureInfo.InvariantCulture));
                        Put(r, "Timestamp", DateTime.Now.ToString("yyMMddHHmmss", CultureInfo.InvariantCulture));
                        Put(r, "CardTotals", new List<string> { "1", "STANDIN CARD", "SEK", debits.ToString(), debitSum.ToString(), "0", "0", "0", "0",
                            debitSum.ToString(), credits.ToString(), creditSum.ToString() });
                        Send(s, r);
                        break;
                    }
            }
        }

        private static string Kronor(int ore)
        {
            return (ore / 100m).ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static ECRMessage Reply(Transaction.Types type, string echo, int? result)
        {
            var m = new ECRMessage(Connection.ProtocolVersion) { Type = type };
            if (echo != null) Put(m, "EchoData", echo);
            if (result != null) Put(m, "TransactionResult", result.Value);
            return m;
        }

        private static void Put(ECRMessage m, string name, object v)
        {
            ECRData.Types t = v is int ? ECRData.Types.Integer : v is char ? ECRData.Types.Char
                : v is List<StringMap> ? ECRData.Types.StringMapList : v is List<string> ? ECRData.Types.StringList : ECRData.Types.String;
            m.Set(name, new ECRData(t, v));
        }

        private void Send(Stream s, ECRMessage m)
        {
            byte[] frame = LinkLayerApp.Frame(DataElements.TargetEndpoints.EndpointTerminal, Interlocked.Increment(ref seq) % 1000, m.Build());
            lock (s) s.Write(frame, 0, frame.Length);
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
