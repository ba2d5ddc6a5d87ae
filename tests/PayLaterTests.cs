/*
 * Tests pay-later clients against local HTTP servers. A Klarna connector creates an order and
 * reports a failed refund for an unknown invoice. The Resurs payment service approves, refunds and
 * declines payments, and also survives a status poll the hub fails. The connector reports outcomes
 * through events, so each outcome feeds a TaskCompletionSource that the test waits on with a
 * timeout. The Resurs service is handed a Dialog that records status updates and chooses a payment
 * method.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorbeDor.Klarna.Lib;
using LorbeDor.Klarna.Lib.Models;
using LorbeDor.Klarna.Lib.Models.Event;
using ResursBankPayments;
using ResursBankPayments.Interfaces;
using ResursBankPayments.Models;
using ResursBankPayments.Services;
using StandIns;
using Xunit;

namespace Tests
{
    public class PayLaterTests
    {
        [Fact]
        public void KlarnaOrderIsCreatedAndAnUnknownInvoiceRefundFails()
        {
            using (var api = new KlarnaApi())
            using (var connector = new Connector(new Settings { MerchantID = "m1", SharedSecret = "s", TerminalID = "t1", ServerAddress = api.Url }))
            {
                var created = new TaskCompletionSource<OrderCreatedEventArgs>();
                var refundFailed = new TaskCompletionSource<ErrorEventArgs>();
                // TrySet means only the first outcome counts, and OrderFailed is turned into an
                // exception so the wait fails with its message instead of timing out.
                connector.OrderCreated += (s, e) => created.TrySetResult(e);
                connector.OrderFailed += (s, e) => created.TrySetException(new Exception(e.ErrorMessage));
                connector.InvoiceRefundFailed += (s, e) => refundFailed.TrySetResult(e);

                // The lines total 2×2500 + 1×1500 = 6500, the figure checked in the response
                // message below.
                connector.NewOrder(new OrderRequest
                {
                    Currency = "SEK",
                    OrderLines = new List<OrderLine>
                    {
                        new OrderLine { Name = "Kaffe", UnitPrice = 2500, Quantity = 2, TaxRate = 1200 },
                        new OrderLine { Name = "Bulle", UnitPrice = 1500, Quantity = 1, TaxRate = 1200 }
                    }
                });
                // Wait returns false after 10 seconds, so a missing event fails the assert instead
                // of hanging.
                Assert.True(created.Task.Wait(10000));
                Assert.Equal("ord-1", created.Task.Result.Response.ID);
                Assert.Equal("Created 6500", created.Task.Result.Response.Message);

                // The invoice ID is unknown to the API, so the refund is expected to fail with
                // 404.
                connector.RefundInvoice(new RefundRequest { InvoiceID = "inv-unknown", RefundedAmount = 100 });
                Assert.True(refundFailed.Task.Wait(10000));
                Assert.Equal(404, refundFailed.Task.Result.HttpResponseCode);
            }
        }

        /// <summary>
        /// One object serves as both the transaction dialog and the method dialog passed to
        /// StartPayment.
        /// </summary>
        class Dialog : IResursPaymentTransactionDialog, IResursPaymentTransactionMethodDialog
        {
            public readonly List<TransactionStatus> Statuses = new List<TransactionStatus>();
            public event EventHandler CancelRequested;
            public void ShowDiag() { }
            /// <summary>
            /// Updates may come from other threads, so Statuses is locked while adding.
            /// </summary>
            public Task UpdateStatus(TransactionStatus status, TimeSpan? timeLeft = null, string url = null) { lock (Statuses) Statuses.Add(status); return Task.CompletedTask; }
            public void DisableCancelButton() { }
            public void AddName(string name) { }
            public void AddGovernmentId(string governmentId) { }
            public void AddPhoneNumber(string phoneNumber) { }
            List<(string methodName, string creditLimit, string availableAmount)> _methods;
            public void AddPaymentOptions(List<(string methodName, string creditLimit, string availableAmount)> methods) => _methods = methods;
            /// <summary>
            /// Always picks the second offered method, so AddPaymentOptions must run first with at
            /// least two methods, or this throws.
            /// </summary>
            public (PaymentFormAction action, string paymentMethodNameId) ShowDialogFormAction() => (PaymentFormAction.ContinueWithPayment, _methods[1].methodName);
        }

        [Fact]
        public void ResursPaymentIsApprovedAndRefunded()
        {
            using (var hub = new ResursHub())
            {
                var service = new ResursPaymentTransactionService(new HubCredentials(hub.Url, "pos", "secret"));
                var customer = new PaymentCustomer(false, "", "NATURAL", "0701234567", "a@b.se", "Kund");
                var order = new PaymentOrder(new[] { new PaymentOrderLine(149.50m, "st", 1, 25, "NORMAL", "1001", "Jacka") }, customer);
                var dialog = new Dialog();

                // Result blocks until the payment flow ends with the chosen action and the payment
                // id.
                var (action, id) = service.StartPayment(order, false, "kassa1", dialog, dialog).Result;

                Assert.Equal(PaymentFormAction.ContinueWithPayment, action);
                Assert.NotNull(id);
                Assert.Contains(TransactionStatus.PaymentDone, dialog.Statuses);
                Assert.True(service.StartRefund(id.Value).Result);

                // The hub is expected to decline this amount, as the asserts show.
                var declined = new PaymentOrder(new[] { new PaymentOrderLine(10.13m, "st", 1, 25, "NORMAL", "1002", "Mössa") }, customer);
                var (declinedAction, declinedId) = service.StartPayment(declined, false, "kassa1", dialog, dialog).Result;
                Assert.Equal(PaymentFormAction.AbortPayment, declinedAction);
                Assert.Null(declinedId);
                // Statuses collects updates from both payments, so Contains is used.
                Assert.Contains(TransactionStatus.PaymentRejected, dialog.Statuses);
            }
        }

        [Fact]
        public void ResursPaymentIsApprovedAfterAPollTheHubCouldNotAnswer()
        {
            // The hub takes the payment, fails the first status poll, then reports it accepted.
            string id = null;
            // Requests may arrive on different threads, so polls is counted with Interlocked.
            var polls = 0;
            using (var hub = new HttpServer((method, path, body, request) =>
            {
                // Two methods are returned so Dialog's index 1 is valid.
                if (path.EndsWith("/payment-methods"))
                    return (200, "{\"Success\":true,\"Items\":[{\"Id\":\"m0\",\"Name\":\"Faktura\"},{\"Id\":\"m1\",\"Name\":\"Delbetalning\"}]}");
                if (method == "POST")
                {
                    // Echoes the client's RequestId as the payment id and keeps it so the returned
                    // id can be compared with it.
                    id = (string)Newtonsoft.Json.Linq.JObject.Parse(body)["RequestId"];
                    return (200, "{\"Success\":true,\"Payment\":{\"Id\":\"" + id + "\",\"TimeToLiveInMinutes\":5}}");
                }
                // Every request that is neither a POST nor a methods call counts as a poll. Poll 1
                // gets a 503, and later polls get ACCEPTED.
                return Interlocked.Increment(ref polls) == 1 ? (503, "") : (200, "{\"Success\":true,\"Payment\":{\"Id\":\"" + id + "\",\"Status\":\"ACCEPTED\"}}");
            }))
            {
                var service = new ResursPaymentTransactionService(new HubCredentials(hub.Url, "pos", "secret"));
                var customer = new PaymentCustomer(false, "", "NATURAL", "0701234567", "a@b.se", "Kund");
                var order = new PaymentOrder(new[] { new PaymentOrderLine(149.50m, "st", 1, 25, "NORMAL", "1001", "Jacka") }, customer);
                var dialog = new Dialog();

                var (action, paid) = service.StartPayment(order, false, "kassa1", dialog, dialog).Result;

                Assert.Equal(PaymentFormAction.ContinueWithPayment, action);
                // The returned id must equal the RequestId the service posted.
                Assert.Equal(id, paid.ToString());
                Assert.Contains(TransactionStatus.PaymentDone, dialog.Statuses);
            }
        }
    }
}
