using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dradario.Isupos.PayworksLib;
using Dradario.Isupos.PayworksLib.DataModel;
using PayworksPayServer;
using Xunit;

namespace Tests
{
    // WinForms under Mono must not run from two test threads at once.
    [Collection("WinForms")]
    public class PayworksTerminalTests
    {
        /// <summary>
        /// Drives the library's Terminal the way 007's PayworksTerminal module does: ClientInfo from
        /// the till settings (PayServer host/port pointing at the stand-in), Connect(""), then one
        /// request and a DoEvents wait loop until an end event. A refund gets its PIN typed into
        /// the waiting window.
        /// </summary>
        private static List<string> Run(PayServerStandIn server, Action<Terminal> request, string refundPin, out TransactionEndedEventArgs result)
        {
            var events = new List<string>();
            TransactionEndedEventArgs ended = null;
            bool done = false;
            var miura = new Terminal();
            miura.Connected += (s, e) => events.Add("Connected");
            miura.TransactionCompleted += (s, e) => { ended = e; events.Add("TransactionCompleted"); done = true; };
            miura.TransactionFailed += (s, e) => { ended = e; events.Add("TransactionFailed"); done = true; };
            miura.ForcedCancel += (s, e) => { events.Add("ForcedCancel"); done = true; };
            miura.InvalidRefundPin += (s, e) => { events.Add("InvalidRefundPin"); done = true; };
            miura.TransactionFormHidden += (s, e) => events.Add("FormHidden");
            miura.ClientInfo = new ClientInformation
            {
                CardReaderId = "READER01",
                Environment = PayworksEnvironment.Test,
                MerchantId = "M-1",
                MerchantKey = "K-1",
                ServerHost = server.Host,
                ServerPort = server.Port,
                RefundPin = "4321",
                SubMerchants = new Dictionary<string, SubMerchant>()
            };
            miura.Connect("");

            request(miura);
            var until = DateTime.Now.AddSeconds(10);
            while (!done && DateTime.Now < until)
            {
                if (refundPin != null)
                {
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "PayworksTransactionForm" && f.Visible);
                    var pin = form?.Controls.Find("_refundPin", true).FirstOrDefault();
                    if (pin != null && pin.Visible)
                    {
                        pin.Text = refundPin;
                        ((Button)form.Controls.Find("_pinOk", true)[0]).PerformClick();
                        refundPin = null;
                    }
                }
                Application.DoEvents();
                Thread.Sleep(50);
            }
            result = ended;
            return events;
        }

        [Fact]
        public void PurchaseAndRefundAreApprovedWithReceipt_DeclinedAmountFails()
        {
            using (var server = PayServerStandIn.Start("13"))
            {
                TransactionEndedEventArgs e;
                Terminal.SetCurrency("SEK");

                // 007 PayworksTerminal.Transaction(125.00m, legal): a payment.
                var events = Run(server, t => t.Transaction(125.00m, "", "556000-0001"), null, out e);
                Assert.Equal(new[] { "Connected", "FormHidden", "TransactionCompleted" }, events);
                Assert.Equal("Payment", e.TransactionType);
                Assert.Equal(125.00m, e.TotalAmount);
                Assert.Equal("SEK", e.CurrencyCode);
                Assert.Equal("M-1", e.MerchantId);
                Assert.Equal(2, e.PWID.Length);
                Assert.Contains("GODKÄND", e.MerchantReceiptString);
                Assert.Contains("**** **** **** 0010", e.CustomerReceiptString);

                // A negative amount: Refund(-amount) after the cashier types the refund PIN.
                events = Run(server, t => t.Refund(50.00m, "", "556000-0001"), "4321", out e);
                Assert.Equal(new[] { "Connected", "FormHidden", "TransactionCompleted" }, events);
                Assert.Equal("Refund", e.TransactionType);
                Assert.Contains("GODKÄND", e.CustomerReceiptString);

                events = Run(server, t => t.Transaction(100.13m, "", "556000-0001"), null, out e);
                Assert.Equal(new[] { "Connected", "FormHidden", "TransactionFailed" }, events);
                Assert.Contains("NEKAD", e.CustomerReceiptString);
            }
        }

        [Fact]
        public void WrongRefundPinEndsTheRefundUnsent()
        {
            using (var server = PayServerStandIn.Start(null))
            {
                TransactionEndedEventArgs e;
                var events = Run(server, t => t.Refund(50.00m, "", null), "0000", out e);
                Assert.Equal(new[] { "Connected", "FormHidden", "InvalidRefundPin" }, events);
                Assert.Null(e);
            }
        }
    }
}
