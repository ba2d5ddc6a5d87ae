using System;
using System.Threading;
using Dradario.Bribera.BelnoBexLib;
using Dradario.Bribera.BelnoBexLib.DataModel;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// WestInt (ePAS XML over TCP) through the library the way 007's WestInt module drives it,
    /// against the stand-in terminal (declines amounts ending in 13 öre).
    /// </summary>
    public class WestIntTerminalTests
    {
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(50);
        }

        /// <summary>As WestInt.Transaction: a negative amount is a refund of its absolute value.</summary>
        private static PaymentResponseEventArgs Pay(Terminal wt, decimal amount, out PrintRequestEventArgs customerReceipt)
        {
            PaymentResponseEventArgs response = null;
            PrintRequestEventArgs receipt = null;
            EventHandler<PrintRequestEventArgs> onPrint = (s, e) => { if (e.DocumentQualifier == "CustomerReceipt") receipt = e; };
            EventHandler<PaymentResponseEventArgs> onPayment = (s, e) => response = e;
            wt.PrintRequestRecieved += onPrint;
            wt.PaymentResponseRecieved += onPayment;
            if (amount < 0) wt.Transaction("SEK", Math.Abs(amount), 0, true);
            else wt.Transaction("SEK", amount, 0, false);
            WaitFor(() => response != null);
            wt.PrintRequestRecieved -= onPrint;
            wt.PaymentResponseRecieved -= onPayment;
            customerReceipt = receipt;
            return response;
        }

        [Fact]
        public void PurchaseAndRefundApprovedWithReceiptAndDeclinedAmount()
        {
            using (var standIn = new WestIntTerminalStandIn())
            {
                var wt = new Terminal { Host = "127.0.0.1", Port = standIn.Port.ToString(), PoiID = "POI1" };
                bool loggedIn = false;
                // As WestInt.OnConnected: log in as soon as the connection is up.
                wt.Connected += (s, e) => { wt.TxnAddress = "txn.local"; wt.ConfigAddress = "config.local"; wt.Language = "sv"; wt.Login(); };
                wt.LoggedIn += (s, e) => loggedIn = true;
                wt.Connect();
                WaitFor(() => loggedIn);
                Assert.True(loggedIn);
                Assert.Throws<AlreadyConnectedException>(() => wt.Connect());

                PrintRequestEventArgs receipt;
                var purchase = Pay(wt, 125.50m, out receipt);
                Assert.Equal(PaymentResultEnum.Success, purchase.Result);
                Assert.Equal(125.50m, purchase.AuthorizedAmount);
                Assert.Equal(TransactionStatusEnum.Authorized, receipt.TransactionStatus.Status);
                Assert.Equal("Debit", receipt.Transaction.Type);
                Assert.Contains("KÖP 125.50 SEK", receipt.OutputText);
                Assert.Contains("GODKÄNT", receipt.OutputText);

                var refund = Pay(wt, -40m, out receipt);
                Assert.Equal(PaymentResultEnum.Success, refund.Result);
                Assert.Equal(PaymentTypeEnum.Refund, refund.PaymentType);
                Assert.Equal("Credit", receipt.Transaction.Type);
                Assert.Contains("RETUR 40.00 SEK", receipt.OutputText);

                var declined = Pay(wt, 99.13m, out receipt);
                Assert.Equal(PaymentResultEnum.Failure, declined.Result);
                Assert.Equal(TransactionStatusEnum.Declined, receipt.TransactionStatus.Status);
                Assert.Contains("NEKAD", receipt.OutputText);

                wt.Disconnect();
            }
        }
    }
}
