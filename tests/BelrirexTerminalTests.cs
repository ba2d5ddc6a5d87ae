using System;
using System.Threading;
using System.Windows.Forms;
using Dradario.Isupos.Belrirex.Lib;
using Dradario.Isupos.Belrirex.Lib.DataModel;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Belrirex (Connect2T over TCP) through the library the way 007's BelrirexTerminal drives it,
    /// against the stand-in terminal (declines amounts ending in 13 öre).
    /// </summary>
    public class BelrirexTerminalTests
    {
        private static TransactionEndedEventArgs Run(Terminal t, Action start)
        {
            TransactionEndedEventArgs result = null;
            EventHandler<TransactionEndedEventArgs> done = (s, e) => result = e;
            t.TransactionCompleted += done;
            t.TransactionFailed += done;
            t.OngoingTransaction = 1;
            start();
            // As BelrirexTerminal.Transaction: wait, pumping window messages, until an end event.
            for (int i = 0; i < 200 && result == null; i++)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }
            t.TransactionCompleted -= done;
            t.TransactionFailed -= done;
            return result;
        }

        [Fact]
        public void PurchaseAndRefundApprovedWithReceiptAndDeclinedAmount()
        {
            using (var standIn = new BelrirexTerminalStandIn())
            {
                var terminal = new Terminal();
                terminal.ClientInfo = new ClientInformation
                {
                    ConnectionType = TerminalConnectionType.Ethernet,
                    IpAddress = "127.0.0.1",
                    Port = standIn.Port,
                    CurrencyCode = "SEK"
                };
                terminal.Connect();
                Assert.True(terminal.ConnectionStatus());

                var purchase = Run(terminal, () => terminal.Transaction(125.50m));
                Assert.True(purchase.TransactionSuccessful);
                Assert.Equal("payment", purchase.TransactionType);
                Assert.Equal(125.50m, purchase.BaseAmount);
                Assert.Contains("KÖP 125.50 SEK", purchase.ReceiptData);
                Assert.Contains("GODKÄNT", purchase.ReceiptData);
                Assert.False(string.IsNullOrEmpty(terminal.LastInternalReference));

                var refund = Run(terminal, () => terminal.Refund(40m));
                Assert.True(refund.TransactionSuccessful);
                Assert.Equal("refund", refund.TransactionType);
                Assert.Contains("RETUR 40.00 SEK", refund.ReceiptData);

                var declined = Run(terminal, () => terminal.Transaction(99.13m));
                Assert.False(declined.TransactionSuccessful);
                Assert.Equal((int)TransactionResult.Denied, declined.TransactionResult);
                Assert.Contains("NEKAD", declined.ReceiptData);

                terminal.Disconnect();
            }
        }
    }
}
