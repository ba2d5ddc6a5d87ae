using System;
using System.Collections.Concurrent;
using BBS.BAXI;
using LorbeDor.Integration.Baxi.Lib;
using Xunit;

namespace Tests
{
    // WinForms under Mono must not run from two test threads at once.
    [Collection("WinForms")]
    public class BaxiTerminalTests
    {
        /// <summary>
        /// Opens the library's Terminal the way 007's BaxiTerminal module does (settings, Connect,
        /// wait for TerminalReady), runs one request and returns its result and printed receipt.
        /// A new Terminal per request: under Mono a modal form shown once on a worker thread cannot
        /// be shown again from another thread (see report).
        /// </summary>
        private static Tuple<TransactionEndedEventArgs, string> Run(Action<Terminal> request)
        {
            StandInTerminal.DeclineAmountsEndingIn = "13";
            var printed = new BlockingCollection<string>();
            var ended = new BlockingCollection<TransactionEndedEventArgs>();
            var ready = new BlockingCollection<string>();
            var baxi = new Terminal("3", "1234", new ConnectionSettings
            {
                ConnectionType = ConnectionTypeEnum.TcpIpServer,
                ComPort = 0,
                LogPath = System.IO.Path.GetTempPath(),
                Environment = EnvironmentEnum.PROD,
                OperationalCountry = CountryEnum.Other,
                SocketListenerPort = 6001
            });
            baxi.PrintText += (s, e) => printed.Add(e.Text);
            baxi.TransactionCompleted += (s, e) => ended.Add(e);
            baxi.TransactionFailed += (s, e) => ended.Add(e);
            baxi.TerminalReady += (s, e) => ready.Add("ready");
            baxi.Connect();
            Next(ready);
            Assert.True(baxi.IsOpen);

            request(baxi);
            var receipt = Next(printed);
            var result = Next(ended);
            Next(ready);
            return Tuple.Create(result, receipt);
        }

        private static T Next<T>(BlockingCollection<T> queue)
        {
            Assert.True(queue.TryTake(out T item, TimeSpan.FromSeconds(10)), "terminal did not answer");
            return item;
        }

        [Fact]
        public void PurchaseAndRefundAreApprovedWithReceipt_DeclinedAmountFails()
        {
            // 007 BaxiTerminal.Transaction(125.00m, 0): a sale of 12500 öre.
            var sale = Run(t => t.Transaction(12500, 0));
            Assert.Equal(TransactionResultEnum.FinancialTransactionOK, sale.Item1.Result);
            Assert.Equal(TransactionTypeEnum.Purchase, sale.Item1.TransactionType);
            Assert.Equal(12500, sale.Item1.TotalAmount);
            Assert.False(string.IsNullOrEmpty(sale.Item1.AID));
            Assert.Contains("KÖP", sale.Item2);
            Assert.Contains("125.00", sale.Item2);
            Assert.Contains("GODKÄND", sale.Item2);

            // BaxiTerminal.Transaction(-50.00m, 0) goes to Refund with the sign flipped.
            var refund = Run(t => t.Refund(5000));
            Assert.Equal(TransactionResultEnum.FinancialTransactionOK, refund.Item1.Result);
            Assert.Equal(TransactionTypeEnum.Refund, refund.Item1.TransactionType);
            Assert.Contains("RETUR", refund.Item2);
            Assert.Contains("GODKÄND", refund.Item2);

            var declined = Run(t => t.Transaction(10013, 0));
            Assert.Equal(TransactionResultEnum.TransactionRejected, declined.Item1.Result);
            Assert.Contains("NEKAD", declined.Item2);
        }
    }
}
