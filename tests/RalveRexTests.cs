/*
 * Tests the payment connectors of the ralveRex library end to end, each against a local HTTP
 * server that plays the payment service or card terminal. Every test starts its own server in a
 * using block, so no state passes between tests except static state, which one test clears itself.
 * Connectors report results through callbacks or tasks, and the tests collect these in a
 * BlockingCollection or a TaskCompletionSource and wait with timeouts, so a connector that stops
 * reporting fails the test instead of hanging it. Every service except the PAX terminal is
 * expected to decline the amount 99.13, and the PAX terminal reports a declined sale for it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Helper;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Models;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models;
using ralveRex.Lib.Std.RestApiClient;
using StandIns;
using Xunit;
using Bnpl = ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models;
using MonetPlus = ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus;
using Swish = ralveRex.Lib.Std.Integrations.PaymentMethods.Swish;

namespace Tests
{
    public class RalveRexTests
    {
        /// <summary>
        /// Basic credentials shared by the connectors that take a ClientAuthentication.
        /// </summary>
        private static readonly ClientAuthentication Pos = new ClientAuthentication { AuthenticationType = AuthenticationType.Basic, Username = "pos", Password = "secret" };

        // Starts a Swish payment and returns the status that ended the connector's polling.
        private static ISwishStatusResult SwishPayment(string baseUrl, decimal amount, string mobileNo = null)
        {
            // Collects each status the connector reports. A failed start is wrapped as an error
            // result, so the loop below sees it like any other status.
            var statuses = new BlockingCollection<ISwishStatusResult>();
            var connector = new Swish.Connector
            {
                Settings = new SwishSettings
                {
                    BaseUrl = baseUrl, Credentials = Pos, UseQRPayment = mobileNo == null,
                    TransactionStarted = r => { if (!r.Success) statuses.Add(new SwishErrorResult(r.ExtraInformation)); },
                    PaymentStatusUpdated = r => statuses.Add(r)
                }
            };
            connector.StartPayment(amount, mobileNo);
            ISwishStatusResult status;
            // Each wait is capped at 15 s and asserted. Null statuses and Created are skipped, so
            // the first status that is neither is returned.
            do Assert.True(statuses.TryTake(out status, 15000));
            while (status == null || status.ResultStatus == ResultStatus.Created);
            return status;
        }

        [Fact]
        public void SwishPaymentIsPaidAndAnAmountEndingIn13OreIsDeclined()
        {
            using (var central = new CentralSwish())
            {
                var paid = SwishPayment(central.BaseUrl, 125.50m);
                Assert.Equal(ResultStatus.Paid, paid.ResultStatus);
                Assert.Equal(125.50m, paid.Amount);
                Assert.NotNull(paid.DatePaid);

                Assert.Equal(ResultStatus.Declined, SwishPayment(central.BaseUrl, 99.13m).ResultStatus);
            }
        }

        [Fact]
        public void SwishStartRefusedByTheServerReportsItsReason()
        {
            using (var central = new CentralSwish())
            {
                // The central server refuses the number; the connector turns the error body into
                // a failed start result.
                var refused = SwishPayment(central.BaseUrl, 50m, "0701234567");
                Assert.Equal(ResultStatus.Error, refused.ResultStatus);
                Assert.Equal("Ogiltigt mobilnummer", refused.SwishErrorMessage);
            }
        }

        [Fact]
        public void VippsPaymentIsReservedAndCapturedAndADeclinedStartGivesTheConnectorsError()
        {
            using (var central = new CentralVipps())
            {
                var vipps = new VippsConnector(new VippsSettings(central.BaseUrl, Pos, VippsSettings.VippsCurrency.NOK));
                var start = vipps.StartPayment(new StartPaymentRequest(250m, "kassa1-1", "NOK", "kvitto 1", "Kvitto 1", true)).Result;
                Assert.True(start.Success);
                Assert.NotNull(start.QRCode);

                // Polled like the till does: until the newest successful operation is Reserve.
                PaymentDetailsResponse details = null;
                // Polls at most 10 times. On the first pass details is null, so the
                // null-conditional makes the condition true and at least one poll happens. Polling
                // stops once the newest successful operation is Reserve.
                for (int i = 0; i < 10 && details?.TransactionLogHistory.Where(o => o.OperationSuccess).OrderByDescending(o => o.TimeStamp).First().Operation != VippsTransactionOperations.Reserve; i++)
                    details = vipps.GetPaymentDetails("kassa1-1").Result;
                Assert.Equal(VippsPaymentStatus.RESERVE, details.Status);

                var capture = vipps.CapturePayment("kassa1-1", new CapturePaymentRequest(250m, "NOK", "Kvitto 1")).Result;
                Assert.True(capture.Success);
                Assert.Equal(250m, capture.TransactionSummary.CapturedAmount);
                Assert.Equal(VippsPaymentStatus.CAPTURE, vipps.GetPaymentDetails("kassa1-1").Result.Status);

                // The amount 99.13 is expected to be declined with HTTP 400, and the connector
                // reports it as a failed start.
                var declined = vipps.StartPayment(new StartPaymentRequest(99.13m, "kassa1-2", "NOK", "kvitto 2", "Kvitto 2", true)).Result;
                Assert.False(declined.Success);
                Assert.Equal(400, declined.ErrorCode);
                Assert.Contains("BadRequest", declined.ExtraInformation.Single());
            }
        }

        [Fact]
        public void SoldatixBnplPaymentIsBookedUntilDoneAndADeclinedCreditGivesTheConnectorsError()
        {
            using (var central = new CentralSoldatixBnpl())
            {
                var bnpl = new SoldatixBnplConnector(new SoldatixBnplSettings(central.Url, Pos));
                var created = bnpl.CreatePayment(new Bnpl.CreatePaymentRequest("agg-1", 1500m)).Result;
                Assert.True(created.Success);
                Assert.Equal(1500m, created.CreditAmount);

                Bnpl.PaymentDetailsResponse payment;
                int polls = 0;
                // Calls GetPayment at most 10 times: after the 10th call ++polls reaches 10 and
                // the loop ends even if the payment is still Pending.
                do payment = bnpl.GetPayment(created.BookedPaymentId).Result;
                while (payment.BookedPayment.State == Bnpl.BookedPayment.States.Pending && ++polls < 10);
                Assert.Equal(Bnpl.BookedPayment.States.Done, payment.BookedPayment.State);
                Assert.Equal("agg-1", payment.BookedPayment.AggregatedOrderId);

                var declined = bnpl.CreatePayment(new Bnpl.CreatePaymentRequest("agg-2", 99.13m)).Result;
                Assert.False(declined.Success);
                Assert.Equal(400, declined.ErrorCode);
                // A declined credit gives no booked payment id.
                Assert.Null(declined.BookedPaymentId);
            }
        }

        /// <summary>
        /// Runs one sale and waits up to 20 s for the connector's TransactionEnded callback.
        /// TrySetResult keeps only the first report, so a second report cannot throw.
        /// </summary>
        private static (bool Approved, ResultResponse Response) MonetPlusSale(MonetPlus.Settings settings, decimal amount)
        {
            var connector = new MonetPlus.Connector(settings);
            var ended = new TaskCompletionSource<(bool, ResultResponse)>();
            connector.TransactionEnded = (ok, response) => ended.TrySetResult((ok, response));
            Action cancel = null;
            // The cancel action is passed by ref and is never used here.
            connector.Sale(amount, 0, 0, ref cancel);
            Assert.True(ended.Task.Wait(20000));
            return ended.Task.Result;
        }

        [Fact]
        public void MonetPlusSaleIsApprovedAndConfirmedAndADeclineEndsTheTransaction()
        {
            using (var terminal = new MonetPlusTerminal())
            {
                var settings = new MonetPlus.Settings { Enabled = true, TerminalAddress = terminal.Address, SecureString = terminal.SecureString, CurrencyCode = 752 };

                var paid = MonetPlusSale(settings, 123.45m);
                Assert.True(paid.Approved);
                // The terminal reports the amount in hundredths: 123.45 becomes 12345.
                Assert.Equal(12345, paid.Response.Amount);
                Assert.True(ResultCodeParser.IsSuccess(paid.Response.ResponseCode));

                var declined = MonetPlusSale(settings, 99.13m);
                Assert.False(declined.Approved);
                Assert.Equal("DeclinedUnableToAuthorize", declined.Response.ResponseCode);
            }
        }

        [Fact]
        public void MonetPlusReversalWithNoEarlierTransactionEndsAsNotDone()
        {
            using (var terminal = new MonetPlusTerminal())
            {
                // The till has just started: no Connector was made before this one.
                ((System.Collections.IList)typeof(MonetPlus.Connector).GetField("transactionBucket", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
                var connector = new MonetPlus.Connector(new MonetPlus.Settings { Enabled = true, TerminalAddress = terminal.Address, SecureString = terminal.SecureString, CurrencyCode = 752 });
                var ended = new TaskCompletionSource<bool>();
                connector.TransactionEnded = (ok, response) => ended.TrySetResult(ok);
                connector.MalfunctionReversal();
                Assert.True(ended.Task.Wait(10000));
                // With no earlier transaction, the reversal ends with false.
                Assert.False(ended.Task.Result);
            }
        }

        [Fact]
        public void PaxTerminalIsPairedAndASaleIsApprovedAndADeclineIsReported()
        {
            using (var terminal = new PaxTerminal())
            {
                // The till trusts the certificate of the terminal it pairs with; here that is the
                // stand-in's own self-signed one.
                RemoteCertificateValidationCallback trust = (s, cert, chain, errors) =>
                    errors == SslPolicyErrors.None || cert?.GetCertHashString() == terminal.Certificate.GetCertHashString();
                // ServicePointManager's callback is process-wide, so it is removed in the finally
                // block even when an assert fails.
                ServicePointManager.ServerCertificateValidationCallback += trust;
                try
                {
                    var settings = new PaxSettings { Enabled = true, Language = "sv" };
                    var pax = new PaxConnector(settings);
                    var paired = new TaskCompletionSource<(bool, PairResponse)>();
                    pax.PairCompleted = (ok, response) => paired.TrySetResult((ok, response));
                    pax.Pair(terminal.Address, terminal.SerialNumber, terminal.PairingCode);
                    Assert.True(paired.Task.Wait(10000));
                    Assert.True(paired.Task.Result.Item1);
                    // The token from pairing goes into the settings before any sale is made.
                    settings.AuthToken = paired.Task.Result.Item2.AuthToken;

                    (bool, TransactionResponse) Sale(decimal amount)
                    {
                        var ended = new TaskCompletionSource<(bool, TransactionResponse)>();
                        pax.TransactionEnded = (ok, response) => ended.TrySetResult((ok, response));
                        Action cancel = null;
                        pax.Sale(amount, 0, 0, ref cancel);
                        Assert.True(ended.Task.Wait(20000));
                        return ended.Task.Result;
                    }

                    var (approved, sale) = Sale(150m);
                    Assert.True(approved);
                    // 150.00 becomes 15000, the amount in hundredths.
                    Assert.Equal(15000, sale.AmountTrans);
                    Assert.Equal(TransactionResponse.TransTypeEnum.SALE, sale.TransType);

                    var (declinedOk, declined) = Sale(99.13m);
                    Assert.False(declinedOk);
                    Assert.False(declined.TransApproved);
                    Assert.Equal("05", declined.ResponseCode);
                }
                finally
                {
                    ServicePointManager.ServerCertificateValidationCallback -= trust;
                }
            }
        }

        [Fact]
        public void MonetPlusSaleWhoseTerminalStopsAnsweringStatusEndsTheTransaction()
        {
            // The terminal takes the payment, then answers its status polls with an error.
            using (var terminal = new HttpServer((method, path, body, request) => path.EndsWith("/payment")
                ? (200, "{\"isStarted\":true,\"status\":\"Started\"}")
                : (503, "{\"message\":\"Restarting\"}")))
            {
                // The terminal address is the host:port part of the server's URL.
                var settings = new MonetPlus.Settings { Enabled = true, TerminalAddress = new Uri(terminal.Url).Authority, SecureString = "terminal-secret", CurrencyCode = 752 };
                // The sale is expected to end, not approved, once the status polls keep failing.
                Assert.False(MonetPlusSale(settings, 50m).Approved);
            }
        }
    }
}
