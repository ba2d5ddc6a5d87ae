/*
 * Runs a card purchase and then its reversal through PaypointIntegration on one connection.
 * Connect names the terminal driver type in PAYPOINT_DRIVER, opens a serial connection and blocks
 * until Connected fires or the wait runs out. Both completion handlers set the same
 * AutoResetEvent, so each WaitOne consumes one completion and the purchase must finish before
 * Reversal is called. Reversal takes no arguments, yet its data repeats the purchase's amount and
 * retailer id, which ties it to the last approved transaction.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;
using Paypoint = Dradario.Bribera.PaypointIntegration;

namespace Tests
{
    /// <summary>
    /// Card payments through 016's PaypointIntegration the way 007's Modules/PayPoint.cs drives it,
    /// with the stubs/PayPointTerminal stand-in in place of the COM driver and terminal.
    /// </summary>
    public class PaypointIntegrationTests
    {
        /// <summary>
        /// The retailer id passed to Transaction; both completion events must echo it back.
        /// </summary>
        private const string Bax = "4455667";
        /// <summary>
        /// The upper bound for each wait on a terminal event, so a silent terminal fails an
        /// assertion after 15 seconds instead of hanging the run.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

        private static Paypoint.PaypointIntegration Connect()
        {
            Environment.SetEnvironmentVariable("PAYPOINT_DRIVER", typeof(PayPointTerminal.Terminal).AssemblyQualifiedName);
            var terminal = new Paypoint.PaypointIntegration();
            var connected = new ManualResetEventSlim();
            terminal.Connected += (s, e) => connected.Set();
            terminal.Connect(Paypoint.DataModel.ConnectionTypeEnum.Serial, "COM1:115200", ".", Path.GetTempPath());
            // Connect returns before the link is up; the test only proceeds once the Connected
            // event has set the flag.
            Assert.True(connected.Wait(Wait), "not connected");
            return terminal;
        }

        [Fact]
        public void PurchaseThenReversalCompleteWithTheirData()
        {
            // DeclineFrom is static on the terminal type, so it is reset here and a value set
            // elsewhere cannot turn this purchase into a decline.
            PayPointTerminal.Terminal.DeclineFrom = null;
            using (var terminal = Connect())
            {
                Paypoint.DataModel.TransactionCompletedEventArgs purchase = null;
                Paypoint.DataModel.ReversalCompletedEventArgs reversal = null;
                var done = new AutoResetEvent(false);
                terminal.TransactionCompleted += (s, e) => { purchase = e; done.Set(); };
                terminal.ReversalCompleted += (s, e) => { reversal = e; done.Set(); };

                terminal.Transaction(Bax, 125.50m, 0m);
                Assert.True(done.WaitOne(Wait), "no TransactionCompleted");
                Assert.Equal(Paypoint.DataModel.LocalModeData.Results.Ok, purchase.LocalModeData.Result);
                Assert.Equal(125.50m, purchase.LocalModeData.Amount);
                Assert.Equal(Bax, purchase.LocalModeData.RetailerId);
                Assert.Equal(Paypoint.DataModel.LocalModeData.TransactionTypes.Purchase, purchase.LocalModeData.TransactionType);
                Assert.False(string.IsNullOrEmpty(purchase.PrintNormal));
                // The approved purchase leaves its amount in LastApprovedAmount, and that state is
                // what the argument-less Reversal below acts on.
                Assert.Equal(125.50m, terminal.LastApprovedAmount);

                terminal.Reversal();
                Assert.True(done.WaitOne(Wait), "no ReversalCompleted");
                Assert.Equal(125.50m, reversal.LocalModeData.Amount);
                Assert.Equal(Bax, reversal.LocalModeData.RetailerId);
                Assert.Equal(Paypoint.DataModel.LocalModeData.TransactionTypes.Reversal, reversal.LocalModeData.TransactionType);
                Assert.False(string.IsNullOrEmpty(reversal.PrintNormal));
            }
        }
    }
}
