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
        /// wait for TerminalReady) and queues every print text and transaction result it raises.
        /// </summary>
        private class Till
        {
            public readonly Terminal Baxi;
            private readonly BlockingCollection<string> printed = new BlockingCollection<string>();
            private readonly BlockingCollection<TransactionEndedEventArgs> ended = new BlockingCollection<TransactionEndedEventArgs>();
            private readonly BlockingCollection<string> ready = new BlockingCollection<string>();

            public Till()
            {
                Baxi = new Terminal("3", "1234", new ConnectionSettings
                {
                    ConnectionType = ConnectionTypeEnum.TcpIpServer,
                    ComPort = 0,
                    LogPath = System.IO.Path.GetTempPath(),
                    Environment = EnvironmentEnum.PROD,
                    OperationalCountry = CountryEnum.Other,
                    SocketListenerPort = 6001
                });
                Baxi.PrintText += (s, e) => printed.Add(e.Text);
                Baxi.TransactionCompleted += (s, e) => ended.Add(e);
                Baxi.TransactionFailed += (s, e) => ended.Add(e);
                Baxi.TerminalReady += (s, e) => ready.Add("ready");
                Baxi.Connect();
                Next(ready);
            }

            /// <summary>Runs one request; returns its result and receipt once the terminal is ready again.</summary>
            public Tuple<TransactionEndedEventArgs, string> Run(Action request)
            {
                request();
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
        }

        [Fact]
        public void PurchaseAndRefundAreApprovedWithReceipt_DeclinedAmountFails()
        {
            StandInTerminal.DeclineAmountsEndingIn = "13";
            var till = new Till();
            Assert.True(till.Baxi.IsOpen);

            // 007 BaxiTerminal.Transaction(125.00m, 0): a sale of 12500 öre.
            var sale = till.Run(() => till.Baxi.Transaction(12500, 0));
            Assert.Equal(TransactionResultEnum.FinancialTransactionOK, sale.Item1.Result);
            Assert.Equal(TransactionTypeEnum.Purchase, sale.Item1.TransactionType);
            Assert.Equal(12500, sale.Item1.TotalAmount);
            Assert.False(string.IsNullOrEmpty(sale.Item1.AID));
            Assert.Contains("KÖP", sale.Item2);
            Assert.Contains("125.00", sale.Item2);
            Assert.Contains("GODKÄND", sale.Item2);

            // BaxiTerminal.Transaction(-50.00m, 0) goes to Refund with the sign flipped.
            var refund = till.Run(() => till.Baxi.Refund(5000));
            Assert.Equal(TransactionResultEnum.FinancialTransactionOK, refund.Item1.Result);
            Assert.Equal(TransactionTypeEnum.Refund, refund.Item1.TransactionType);
            Assert.Contains("RETUR", refund.Item2);
            Assert.Contains("GODKÄND", refund.Item2);

            var declined = till.Run(() => till.Baxi.Transaction(10013, 0));
            Assert.Equal(TransactionResultEnum.TransactionRejected, declined.Item1.Result);
            Assert.Contains("NEKAD", declined.Item2);
        }
    }
}
