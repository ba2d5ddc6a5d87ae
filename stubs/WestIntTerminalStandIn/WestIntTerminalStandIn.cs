// Stands in for a WestInt ePAS card terminal (the device) speaking nexo XML over TCP, each
// message prefixed by its length (4 bytes, big-endian). It listens on 127.0.0.1 (ephemeral port),
// answers login, logout, payment (purchase/refund), reversal and reconciliation from what it is
// sent, with display and receipt print requests, and approves or declines by the rule the run
// sets (default: amounts ending in 13 öre are declined).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Stubs
{
    public class WestIntTerminalStandIn : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Func<decimal, bool> approve;
        private readonly Dictionary<string, decimal> approved = new Dictionary<string, decimal>();
        private int transactionNo = 5000;

        public int Port { get; private set; }

        /// <param name="approve">Decides on an amount; null declines amounts ending in 13 öre.</param>
        public WestIntTerminalStandIn(Func<decimal, bool> approve = null)
        {
            this.approve = approve ?? (amount => decimal.Round(amount * 100) % 100 != 13);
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
                    byte[] head;
                    while ((head = Read(s, 4)) != null)
                    {
                        byte[] body = Read(s, (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3]);
                        if (body == null) break;
                        Answer(s, XElement.Parse(Encoding.UTF8.GetString(body)));
                    }
                }
                catch (IOException) { }
            }
        }

        private void Answer(Stream s, XElement request)
        {
            XElement header = request.Element("MessageHeader");
            XElement body = request.Elements().Skip(1).FirstOrDefault();
            if (header == null || body == null) return;
            string category = (string)header.Attribute("MessageCategory");
            switch (body.Name.LocalName)
            {
                case "LoginRequest":
                case "LogoutRequest":
                    Send(s, Response(header, new XElement(category + "Response", Result(true))));
                    break;
                case "PaymentRequest":
                    {
                        XElement amounts = body.Element("PaymentTransaction").Element("AmountsReq");
                        decimal amount = decimal.Parse((string)amounts.Attribute("RequestedAmount"), CultureInfo.InvariantCulture);
                        string currency = (string)amounts.Attribute("Currency");
                        bool refund = (string)body.Element("PaymentData")?.Attribute("PaymentType") == "Refund";
                        string no = Interlocked.Increment(ref transactionNo).ToString();
                        string time = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local);

                        Send(s, Request(header, "Display", new XElement("DisplayRequest",
                            new XElement("DisplayOutput", new XElement("OutputContent",
                                new XElement("OutputText", "Belopp " + Money(amount) + " " + currency),
                                new XElement("OutputText", "Sätt i eller blippa kort"))))));

                        bool ok = approve(amount);
                        string text = (refund ? "RETUR " : "KÖP ") + Money(amount) + " " + currency + "\n************4711\n"
                            + (ok ? (refund ? "GODKÄND" : "GODKÄNT") : "NEKAD") + "\nRef: " + no;
                        foreach (string copy in new[] { "CustomerReceipt", "CashierReceipt" })
                            Send(s, Request(header, "Print", new XElement("PrintRequest",
                                new XElement("PrintOutput", new XAttribute("DocumentQualifier", copy), new XAttribute("RequiredSignatureFlag", "false"),
                                    new XElement("OutputContent", new XAttribute("OutputFormat", "Text"), new XElement("OutputText",
                                        copy == "CashierReceipt" && ok && !refund ? text + "\nGodkännes för debitering" : text))),
                                new XElement("ReceiptData",
                                    new XElement("Transaction", new XAttribute("Status", ok ? "Authorised" : "Declined")),
                                    new XElement("BankAgentName", "STANDIN BANK"),
                                    new XElement("AcquirerReference", "1234567"),
                                    new XElement("TerminalId", "WEST0001"),
                                    new XElement("TransactionData", new XAttribute("Type", refund ? "Credit" : "Debit"),
                                        new XAttribute("DateTime", time), new XAttribute("CurrencyCode", currency),
                                        new XAttribute("Amount", Money(amount)), new XAttribute("Total", Money(amount)),
                                        new XAttribute("ReferenceNumber", no)),
                                    new XElement("CardData", new XAttribute("MaskedPan", "************4711"), new XAttribute("Name", "STANDIN CARD")),
                                    new XElement("EmvData", new XAttribute("ApplicationId", "A0000000031010"))))));

                        if (ok) lock (approved) approved[no] = refund ? -amount : amount;
                        Send(s, Response(header, new XElement("PaymentResponse",
                            Result(ok, ok ? null : "Declined"),
                            new XElement("POIData", new XElement("POITransactionID", new XAttribute("TransactionID", no), new XAttribute("TimeStamp", time))),
                            new XElement("PaymentResult", new XAttribute("PaymentType", refund ? "Refund" : "Normal"),
                                new XAttribute("AuthorizedAmount", ok ? Money(amount) : "0.00")))));
                        break;
                    }
                case "ReversalRequest":
                    {
                        XElement original = body.Element("OriginalPOITransaction").Element("POITransactionID");
                        string id = (string)original.Attribute("TransactionID");
                        bool ok;
                        lock (approved) ok = approved.Remove(id);
                        Send(s, Response(header, new XElement("ReversalResponse", Result(ok, ok ? null : "NotFound"),
                            new XElement("POIData", new XElement("POITransactionID", new XAttribute("TransactionID", id),
                                new XAttribute("TimeStamp", XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local)))))));
                        break;
                    }
                case "ReconciliationRequest":
                    {
                        List<decimal> amounts;
                        lock (approved) { amounts = approved.Values.ToList(); approved.Clear(); }
                        Send(s, Response(header, new XElement("ReconciliationResponse",
                            new XAttribute("ReconciliationType", (string)body.Attribute("ReconciliationType")),
                            new XAttribute("BatchID", transactionNo.ToString()),
                            Result(true),
                            new XElement("TransactionTotals", new XAttribute("CardBrand", "STANDIN CARD"), new XAttribute("AcquirerID", "1234567"), new XAttribute("PaymentCurrency", "SEK"),
                                Totals("Debit", amounts.Where(a => a >= 0)), Totals("Credit", amounts.Where(a => a < 0).Select(a => -a))))));
                        break;
                    }
            }
        }

        private static XElement Totals(string type, IEnumerable<decimal> amounts)
        {
            return new XElement("PaymentTotals", new XAttribute("TransactionType", type),
                new XAttribute("TransactionCount", amounts.Count()), new XAttribute("TransactionAmount", Money(amounts.Sum())));
        }

        private static XElement Result(bool ok, string errorCondition = null)
        {
            var r = new XElement("Response", new XAttribute("Result", ok ? "Success" : "Failure"));
            if (errorCondition != null)
            {
                r.Add(new XAttribute("ErrorCondition", errorCondition));
                r.Add(new XElement("AdditionalResponse", "Transaction declined"));
            }
            return r;
        }

        private static XElement Header(XElement request, string category, string type)
        {
            return new XElement("MessageHeader", new XAttribute("MessageClass", "Service"), new XAttribute("MessageCategory", category),
                new XAttribute("MessageType", type), new XAttribute("ServiceID", (string)request.Attribute("ServiceID")),
                new XAttribute("SaleID", (string)request.Attribute("SaleID")), new XAttribute("POIID", (string)request.Attribute("POIID")));
        }

        private static XElement Response(XElement requestHeader, XElement body)
        {
            return new XElement("SaleToPOIResponse", Header(requestHeader, (string)requestHeader.Attribute("MessageCategory"), "Response"), body);
        }

        private static XElement Request(XElement requestHeader, string category, XElement body)
        {
            return new XElement("SaleToPOIRequest", Header(requestHeader, category, "Request"), body);
        }

        private static string Money(decimal amount)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static void Send(Stream s, XElement message)
        {
            byte[] xml = Encoding.UTF8.GetBytes(message.ToString(SaveOptions.DisableFormatting));
            byte[] frame = new byte[] { (byte)(xml.Length >> 24), (byte)(xml.Length >> 16), (byte)(xml.Length >> 8), (byte)xml.Length }.Concat(xml).ToArray();
            lock (s) s.Write(frame, 0, frame.Length);
        }

        private static byte[] Read(Stream s, int n)
        {
            var buffer = new byte[n];
            int got = 0;
            while (got < n)
            {
                int r = s.Read(buffer, got, n - got);
                if (r <= 0) return null;
                got += r;
            }
            return buffer;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
