/*
 * Drives the till from end to end. Till.Open makes a datastore with two articles, a SaleWindow
 * rings up receipts, and each payment kind is paid through its key or its module against a local
 * server or terminal object. Modal dialogs block the thread that shows them. So WhenShown and Pay
 * watch Application.OpenForms from background threads and act on a matching form through Invoke,
 * while the test thread keeps the message loop running with Application.DoEvents. Settings live in
 * static Cashier and module state, which is why the class belongs to the Cashier collection; xUnit
 * does not run the members of one collection in parallel. A receipt gets its number only when it
 * completes, and one left open keeps 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices;
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ResursPayment;
using Dradario.Isupos.Client.CashierUI;
using FenviFen.LicenseHandler;
using Newtonsoft.Json.Linq;
using ResursBankPayments;
using ResursBankPayments.Interfaces;
using ResursBankPayments.Models;
using ResursBankPayments.Services;
using StandIns;
using Xunit;
using Bnpl = Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl;
using Council = Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ServeITCouncilContribution;
using CouncilState = Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ServeITCouncilContribution.ValidateCouncilContributionPaymentState;
using Invoice = Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice;
using MonetPlus = Dradario.Isupos.Client.Base.Modules.ExternalPayments.MonetPlus;
using Pax = Dradario.Isupos.Client.Base.Modules.CardPayments.PAX;
using Swish = Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish;
using Vipps = Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps;
using Web = Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;

namespace Tests
{
    /// <summary>
    /// The mobile and pay-later payment kinds of part 007 behind the start gates: the real Cashier on
    /// a fresh datastore (set up as in CashierCoreTests) and its window, each kind paid with the sale
    /// view's keys (which close through Cashier.CloseReceipt) or through its module the way the
    /// payment screen calls it, against its service's stand-in.
    /// </summary>
    [Collection("Cashier")]
    public class MobilePaymentsTests : IDisposable
    {
        /// <summary>
        /// Holds the datastore folder made by Till.Open. Dispose hands it back to Till.Close, and
        /// the pay-later check creates its cache folder inside it.
        /// </summary>
        private readonly string dir;

        public MobilePaymentsTests()
        {
            // The declines below ring up 1013 at 10.13, and the sales that go through ring up 1001
            // at 25.00.
            dir = Till.Open("mobile",
                new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", Text = "Bryggkaffe", GroupName = "Fika", NetPrice = 25.00M, Vat = 12M, Active = true },
                // The stand-ins decline an amount ending in 13 öre.
                new ArticleEntry { ArticleNumber = "1013", Name = "Bulle", GroupName = "Fika", NetPrice = 10.13M, Vat = 12M });
            // As Main makes it at start; printing pauses it.
            Cashier.CashDrawerWatchdog = new Dradario.Isupos.Client.Base.Modules.DrawerWatchdog.DrawerHandler();
            window = new SaleWindow();
        }

        private readonly SaleWindow window;

        public void Dispose()
        {
            window.Dispose();
            Till.Close(dir);
        }

        /// <summary>
        /// Points the till at a central server with its address and login; this must be set before
        /// any call that reaches the server.
        /// </summary>
        private static void Central(string url)
        {
            Cashier.SetSetting("CentralServiceUrl", url);
            Cashier.SetSetting("CentralServiceUsername", "till");
            Cashier.SetSetting("CentralServicePassword", "secret");
        }

        /// <summary>
        /// Does, from a thread of its own, what the cashier does with the first visible form that
        /// matches (within 30 s), as the modal dialogs block the thread that opened them.
        /// </summary>
        private static void WhenShown(Func<Form, bool> match, Action<Form> act)
        {
            // It runs as a background thread so that it does not keep the process alive when no
            // form matches within the 30 s.
            new Thread(() =>
            {
                for (var until = DateTime.Now.AddSeconds(30); DateTime.Now < until; Thread.Sleep(50))
                {
                    Form form;
                    // OpenForms is copied with ToList, because other threads may open or close
                    // forms while it is read. The InvalidOperationException this can raise is met
                    // by trying again on the next 50 ms round.
                    try { form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Visible && match(f)); }
                    catch (InvalidOperationException) { continue; }
                    if (form == null) continue;
                    // Invoke runs act on the form's own UI thread and waits for it to finish; the
                    // thread then ends, so act runs at most once.
                    form.Invoke((MethodInvoker)(() => act(form)));
                    return;
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Searches every level below parent; First throws when no control has that name.
        /// </summary>
        private static Control Find(Control parent, string name) => parent.Controls.Find(name, true).First();

        /// <summary>Runs the message loop until the task has ended.</summary>
        private static T Pump<T>(System.Threading.Tasks.Task<T> task)
        {
            // Unlike task.Wait, this loop keeps dispatching window messages, which any dialog the
            // task opens needs. After 60 s, Result blocks until the task ends and rethrows any
            // failure wrapped in AggregateException.
            for (var until = DateTime.Now.AddSeconds(60); !task.IsCompleted && DateTime.Now < until; Thread.Sleep(20))
                Application.DoEvents();
            return task.Result;
        }

        /// <summary>
        /// The sale view's payment key pressed with the amount typed (none: the rest to pay), with the
        /// message loop running until its close has ended and the message boxes it shows closed as
        /// the cashier would; their texts are returned.
        /// </summary>
        private List<string> Pay(string key, string typed = "")
        {
            var shown = new List<string>();
            // Boxes already open (left by earlier runs' threads) are not this close's.
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // The flag is read and written through Volatile so that the closer thread sees it once
            // it is cleared.
            bool running = true;
            var closer = new Thread(() =>
            {
                while (Volatile.Read(ref running))
                {
                    try
                    {
                        // Only visible message boxes, recognised by their type name, are handled.
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                        {
                            // HashSet.Add returns false for a box already recorded, so each box is
                            // recorded and answered only once.
                            if (!seen.Add(box)) continue;
                            // The text is taken from the box's private msgbox_text field when
                            // there is one and otherwise from its title; shown is filled under a
                            // lock.
                            lock (shown) shown.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box) ?? box.Text);
                            // A question (the terminal's "does the signature match?") is answered yes.
                            box.Invoke((MethodInvoker)(() =>
                            {
                                // Ampersands mark mnemonics and are dropped before the comparison
                                // with Yes or Ja; a box without such a button is simply closed.
                                Button yes = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes" || b.Text.Replace("&", "") == "Ja");
                                if (yes != null) yes.PerformClick(); else box.Close();
                            }));
                        }
                    }
                    catch (InvalidOperationException) { }
                    Thread.Sleep(50);
                }
            }) { IsBackground = true };
            closer.Start();
            try
            {
                // Closing stays true while the receipt's close is still running. It is checked
                // every 20 ms for up to 60 s, and a close still running after that fails the
                // assertion below.
                window.Pay(key, typed);
                for (var until = DateTime.Now.AddSeconds(60); window.Closing && DateTime.Now < until; Thread.Sleep(20))
                    Application.DoEvents();
                Assert.False(window.Closing);
            }
            finally
            {
                // The closer thread is stopped and joined before the method returns, so no box
                // text can be added after shown has been handed back.
                Volatile.Write(ref running, false);
                closer.Join();
            }
            return shown;
        }

        /// <summary>
        /// Produces one line per slip entry, with field and data joined by a space; a receipt
        /// without a slip gives an empty string.
        /// </summary>
        private static string Slip(ReceiptEntry receipt) =>
            string.Join("\n", receipt.CardReciptContent?.Select(r => r.Field + " " + r.Data) ?? new string[0]);

        /// <summary>
        /// PAX turned on at the terminal on the integrations tab and saved; on the tab opened again its
        /// pairing key is pressed and the code typed in the text dialog. Back on the sale view, the
        /// tab's status when pairing has ended is returned.
        /// </summary>
        private string PairPax(PaxTerminal terminal, string code)
        {
            // The Find calls below look up the PAX fields by name inside this tab.
            Control tab = window.IntegrationTab();
            ((CheckBox)Find(tab, "Integration.Card.PAX.Enable")).Checked = true;
            Find(tab, "Integration.Card.PAX.TransactionAddress").Text = terminal.Address;
            Find(tab, "Integration.Card.PAX.SerialNumber").Text = terminal.SerialNumber;
            ((Button)Find(tab, "btnSave")).PerformClick();
            // The watcher starts before the pairing key is pressed, because the code dialog that
            // key opens is modal and would hold up the click until it closed.
            WhenShown(f => f is TextKeyboardDialog, ask =>
            {
                ((TextKeyboardDialog)ask).FilterText = code;
                ((Button)Find(ask, "btnOk")).PerformClick();
            });
            Control status = Find(tab, "lblStatus");
            // The saved status must be showing before pairing starts, because the wait below ends
            // when that text changes.
            Assert.Equal("Inställningarna är sparade", status.Text);
            ((Button)Find(tab, "btnPaxPair")).PerformClick();
            // Waits up to 30 s, while pumping messages, for pairing to replace the status text.
            for (var until = DateTime.Now.AddSeconds(30); status.Text == "Inställningarna är sparade" && DateTime.Now < until; Thread.Sleep(20))
                Application.DoEvents();
            ((Button)Find(tab.FindForm(), "btnSales")).PerformClick();
            // The status is read after switching back to the sale view; the control still holds
            // the pairing result.
            return status.Text;
        }

        [Fact]
        public void PaxCardCompletesTheReceiptWithTheTerminalSlipADeclineLeavesItOpenAndARefundGoesBack()
        {
            Till.ReceiptPrinterIsACupsQueue();
            using (var terminal = new PaxTerminal())
            {
                // Accepts a certificate that has no errors, or one that is the terminal's own,
                // matched by its hash.
                RemoteCertificateValidationCallback trust = (o, cert, chain, errors) =>
                    errors == SslPolicyErrors.None || cert?.GetCertHashString() == terminal.Certificate.GetCertHashString();
                // ServicePointManager's callback applies to the whole process, so it is added for
                // this check only and removed in finally.
                ServicePointManager.ServerCertificateValidationCallback += trust;
                try
                {
                    Assert.Equal("PAX-terminalen är parkopplad", PairPax(terminal, terminal.PairingCode));

                    var sale = window.Receipt("1001");
                    Assert.Empty(Pay("btnCreditCard"));
                    // The first completed receipt gets number 1 and carries the terminal's slip
                    // with the amount on it.
                    Assert.Equal(1, sale.ReceiptNumber);
                    Assert.Contains("Belopp 25.00", Slip(sale));
                    Assert.NotNull(Cashier.GetReceipt(1));

                    var declined = window.Receipt("1013");
                    // A declined card shows exactly one message box, with the decline text.
                    Assert.Equal(new[] { "Kortbetalning genomfördes ej" }, Pay("btnCreditCard"));
                    Assert.Same(declined, Cashier.GetCurrentReceipt());
                    // The declined receipt stays current and without a number, with the whole
                    // 10.13 still to pay and no slip.
                    Assert.Equal(0, declined.ReceiptNumber);
                    Assert.Equal(10.13m, Cashier.StillToPay(false));
                    Assert.Null(declined.CardReciptContent);

                    var refund = window.Receipt("1001", true);
                    Pay("btnCreditCard");
                    // Numbering goes on from the sale: the declined receipt never took a number,
                    // so the refund is number 2.
                    Assert.Equal(2, refund.ReceiptNumber);
                    Assert.Contains("Belopp 25.00", Slip(refund));
                }
                finally
                {
                    ServicePointManager.ServerCertificateValidationCallback -= trust;
                }
            }
        }

        [Fact]
        public void PaxPairedWithAWrongCodeKeepsNoTokenAndASaleOnItIsToldToTheCashierAndLeftOpen()
        {
            using (var terminal = new PaxTerminal())
            {
                RemoteCertificateValidationCallback trust = (o, cert, chain, errors) =>
                    errors == SslPolicyErrors.None || cert?.GetCertHashString() == terminal.Certificate.GetCertHashString();
                ServicePointManager.ServerCertificateValidationCallback += trust;
                try
                {
                    // After a wrong code, Pax.Settings.AuthToken is empty, so a failed pairing
                    // leaves no token behind.
                    Assert.Equal("Parkopplingen med PAX-terminalen misslyckades", PairPax(terminal, "0000"));
                    Assert.Equal("", Pax.Settings.AuthToken);

                    var receipt = window.Receipt("1001");
                    // The card key then shows the refusal and leaves the receipt open, with 25
                    // still to pay and no number.
                    Assert.Equal(new[] { "PAX-terminalen nekade kassan. Parkoppla den under Inställningar, Integrationer." }, Pay("btnCreditCard"));
                    Assert.Same(receipt, Cashier.GetCurrentReceipt());
                    Assert.Equal(0, receipt.ReceiptNumber);
                    Assert.Equal(25m, Cashier.StillToPay(false));
                }
                finally
                {
                    ServicePointManager.ServerCertificateValidationCallback -= trust;
                }
            }
        }

        [Fact]
        public void MonetPlusCardCompletesTheReceiptWithTheTerminalSlipADeclineLeavesItOpenAndARefundGoesBack()
        {
            Till.ReceiptPrinterIsACupsQueue();
            using (var terminal = new MonetPlusTerminal())
            {
                // No pairing step comes first: enabling the module with the terminal's address and
                // SecureString is all the card key needs here.
                MonetPlus.Settings.Enabled = true;
                MonetPlus.Settings.TerminalAddress = terminal.Address;
                MonetPlus.Settings.SecureString = terminal.SecureString;

                var sale = window.Receipt("1001");
                Assert.Empty(Pay("btnCreditCard"));
                Assert.Equal(1, sale.ReceiptNumber);
                // CardMisc1 holds the terminal's result text and CardMisc4 holds the amount as
                // text.
                Assert.Contains("GODKÄNT", sale.CardMisc1);
                Assert.Equal("25.00", sale.CardMisc4);
                Assert.Equal("Visa", sale.Payments.Single().ApplicationProviderName);   // the brand from the chip's AID (EMV.Resolver)

                var declined = window.Receipt("1013");
                Pay("btnCreditCard");
                Assert.Equal(0, declined.ReceiptNumber);
                Assert.Equal(10.13m, Cashier.StillToPay(false));

                var refund = window.Receipt("1001", true);
                // A card refund asks whether the customer's signature matches. Pay's closer thread
                // answers yes, and the refund completes as number 2.
                Assert.Equal(new[] { "Stämmer kundens signatur?" }, Pay("btnCreditCard"));
                Assert.Equal(2, refund.ReceiptNumber);
                Assert.Equal("25.00", refund.CardMisc4);

                // The sale returned from the close-day view is a referral refund of its card payment.
                var back = window.Repurchase("1");
                Assert.Equal(new[] { "Stämmer kundens signatur?" }, Pay("btnCreditCard"));
                // The referral refund of receipt 1 completes as number 3 and carries the same
                // CardRefundId that the sale was given.
                Assert.Equal(3, back.ReceiptNumber);
                Assert.Equal("Referral", back.CardEntryMode);
                Assert.NotNull(sale.CardRefundId);
                Assert.Equal(sale.CardRefundId, back.CardRefundId);
            }
        }

        [Fact]
        public void TheCustomersReceiptShowsTheMonetPlusCardLinesNoneForCashAndThePublicIdUnderItsBarcode()
        {
            Till.ReceiptPrinterIsACupsQueue("CardLinesPDF");
            using (var terminal = new MonetPlusTerminal())
            {
                MonetPlus.Settings.Enabled = true;
                MonetPlus.Settings.TerminalAddress = terminal.Address;
                MonetPlus.Settings.SecureString = terminal.SecureString;
                // PDFs printed before this point are excluded when the PDFs of the two receipts
                // are looked up.
                string[] before = CashierCoreTests.PdfsNow();
                var card = window.Receipt("1001");
                Assert.Empty(Pay("btnCreditCard"));
                var cash = window.Receipt("1001");
                // Cash paid with exactly 25 typed in.
                Pay("btnCash", "25");

                // Each receipt's PDF is found by its PublicId, printed under its barcode.
                string text = CashierCoreTests.PrintedPdfText(before, Cashier.GetReceipt(card.ReceiptNumber).PublicId);
                Assert.Contains("Kort VISA", text);
                Assert.Contains("Kortnr ************0119 / 01", text);
                Assert.Contains("Auktorisationskod " + card.CardAuthInfo, text);
                text = CashierCoreTests.PrintedPdfText(before, Cashier.GetReceipt(cash.ReceiptNumber).PublicId);
                Assert.Contains("Kontant 25.00", text);
                // The cash receipt carries no card lines at all.
                Assert.DoesNotContain("Kortnr", text);
            }
        }

        [Fact]
        public void SwishSaleIsPaidOnTheReceiptADeclineLeavesNoPaymentAndTheRefundGoesBackThroughSwish()
        {
            Till.ReceiptPrinterIsACupsQueue();
            using (var central = new CentralSwish())
            {
                Central(central.BaseUrl);
                Cashier.SetSetting("Integration.Swish.CashierFeature", new CashierPaymentFeature { IsEnabled = true });
                Swish.Settings.MappedTo = ReceiptPaymentEnum.Check;

                // Swish is the tender it is mapped to (the check key): its dialog takes the sale (by
                // its QR code, the customer having no cellphone) as the receipt closes.
                var sale = window.Receipt("1001");
                Assert.Empty(Pay("btnCheck"));
                Assert.Equal(1, sale.ReceiptNumber);
                // The sale holds one payment, which carries the Swish record of the 25 paid.
                var payment = sale.Payments.Single();
                Assert.Equal(25m, payment.SwishPayment.Amount);

                var declined = window.Receipt("1013");
                Pay("btnCheck");
                Assert.Same(declined, Cashier.GetCurrentReceipt());
                // After the decline, the receipt still holds one payment entry, but there is no
                // Swish record on it.
                Assert.Null(declined.Payments.Single().SwishPayment);

                // The return of the Swish purchase, made from the close-day view, is paid back through
                // Swish as the receipt closes (the stand-in refunds only a payment it holds).
                var refund = window.Repurchase("1");
                Pay("btnCheck");
                Assert.Equal(2, refund.ReceiptNumber);
                // The Swish refund is found among the payments by its Swish record. Its amount is
                // a positive 25, and its refund type gives the direction.
                var back = refund.Payments.Single(p => p.SwishPayment != null).SwishPayment;
                Assert.Equal(TransactionType.Refund, back.TransType);
                Assert.Equal(25m, back.Amount);
            }
        }

        [Fact]
        public void VippsSaleIsCapturedARefusedStartShowsVippsErrorAndTheRefundGoesBackThroughVippsOnce()
        {
            Till.ReceiptPrinterIsACupsQueue();
            using (var central = new CentralVipps())
            {
                Central(central.BaseUrl);
                Cashier.SetSetting("Integration.Vipps.CashierFeature", new CashierPaymentFeature { IsEnabled = true });
                Vipps.Settings.MappedTo = ReceiptPaymentEnum.Check;

                // Vipps' dialog takes the sale, paid with the key of the tender it is mapped to.
                var sale = window.Receipt("1001");
                Assert.Empty(Pay("btnCheck"));
                Assert.Equal(1, sale.ReceiptNumber);
                var paid = sale.Payments.Single().VippsPayment;
                Assert.Equal(25m, paid.Amount);

                // The refused start leaves the dialog open with Vipps' message until the cashier closes it.
                string shown = null;
                // The watcher is set before Pay and matches the progress dialog only once its
                // close button is visible. It joins the texts of all controls with | so that the
                // message is found whichever control shows it.
                WhenShown(f => f is Vipps.ProgressDialog && f.Controls.Find("btnClose", true).Any(c => c.Visible),
                    f => { shown = string.Join("|", All(f).Select(c => c.Text)); f.Close(); });
                var declined = window.Receipt("1013");
                Pay("btnCheck");
                Assert.Contains("Ett fel har uppstått vid betalning", shown);
                Assert.Same(declined, Cashier.GetCurrentReceipt());

                // The return of the Vipps purchase, made from the close-day view, is paid back through
                // Vipps as the receipt closes.
                var refund = window.Repurchase("1");
                Pay("btnCheck");
                Assert.Equal(2, refund.ReceiptNumber);

                // Returned once more, the payment Vipps holds as refunded is not paid back again: the
                // return stays open.
                shown = null;
                WhenShown(f => f is Vipps.ProgressDialog && f.Controls.Find("btnClose", true).Any(c => c.Visible),
                    f => { shown = string.Join("|", All(f).Select(c => c.Text)); f.Close(); });
                var again = window.Repurchase("1");
                Pay("btnCheck");
                Assert.Contains("Kunde inte starta återköp", shown);
                Assert.Same(again, Cashier.GetCurrentReceipt());
                // The second return stays current, with no number.
                Assert.Equal(0, again.ReceiptNumber);
            }
        }

        [Fact]
        public void SoldatixPayLaterIsBookedForTheParkedOrderARefusedCreditFailsAndTheRefundGoesBackThroughSoldatix()
        {
            Till.ReceiptPrinterIsACupsQueue();
            using (var central = new CentralSoldatixBnpl())
            {
                Central(central.Url);
                // The poll interval is static; it is shortened so that the booking's status
                // polling does not hold up the check.
                Bnpl.TerminalPaymentTransaction.PollInterval = TimeSpan.FromMilliseconds(50);

                Bnpl.BnplTransactionResult booked;
                using (var terminal = new Bnpl.Terminal())
                {
                    // Pump keeps window messages flowing while the terminal transaction runs; the
                    // booking is for parked order agg-7 for 1500.
                    booked = Pump(terminal.Transaction(new AggregatedOrder { Guid = "agg-7" }, 1500m));
                    Assert.True(booked.Success);
                    Assert.Equal(ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models.BookedPayment.States.Done, booked.PaymentResult.State);
                    Assert.Equal(1500m, booked.PaymentResult.Payment.Amount);
                    Assert.Equal("agg-7", booked.PaymentResult.Payment.AggregatedOrderId);

                    // An amount ending in 13 öre is refused, giving Success false and an error
                    // text.
                    var refused = Pump(terminal.Transaction(new AggregatedOrder { Guid = "agg-8" }, 99.13m));
                    Assert.False(refused.Success);
                    Assert.False(string.IsNullOrEmpty(refused.Error));
                }

                // The return of a Soldatix purchase is paid back through Soldatix as the receipt
                // closes, by way of a parked order on the central server.
                Cashier.SetSetting("CentralServiceActive", true);
                // The data folder's cache, as the start leaves it (QuickButtonManager.Init makes it
                // before AggregatedOrderManager.Start keeps its order locks there).
                Directory.CreateDirectory(Path.Combine(dir, "cache"));
                // The pay-later tender is switched on and mapped to check, so btnCheck pays the
                // return through it.
                Bnpl.SoldatixBnplSettings.CashierFeature = new FenviFen.Cashier.CashierFeature { IsEnabled = true };
                Bnpl.SoldatixBnplSettings.MappedTo = ReceiptPaymentEnum.Check;
                // An app's sale paid with Soldatix, as the central server holds it, returned by its barcode.
                var appSale = Dradario.Isupos.Client.Base.Modules.AppsApi.SendReceipt(new Web.Receipt
                {
                    PublicId = "7350000000001", ReceiptNumber = 41,
                    Articles = new List<Web.Article> { new Web.Article { ArticleNumber = "1001", Name = "Kaffe", Quantity = 1, TotalPriceIncVat = 25m } },
                    Payments = new List<Web.Payment> { new Web.Payment { PaymentType = Web.PaymentType.SoldatixBNPL, Amount = 25m, BookedPaymentId = booked.PaymentResult.Payment.BookedPaymentId, TransactionId = booked.PaymentResult.Payment.OrderReference } }
                });
                // The return is made from the app receipt's PublicId and is linked to it through
                // OriginalReceiptId. That receipt's payment refers to the booking made above, so
                // the refund has a payment to pay back.
                var refund = window.Repurchase("7350000000001");
                Assert.Equal(appSale.Guid, refund.OriginalReceiptId);
                Assert.Empty(Pay("btnCheck"));
                // No receipt has completed earlier in this check, so the return gets number 1.
                Assert.Equal(1, refund.ReceiptNumber);
                var payment = refund.Payments.Single();
                Assert.Equal(TransactionType.Refund, payment.SoldatixBnplPayment.TransType);
                // The booked refund's amount goes back to the customer: no change.
                Assert.Equal(-25m, payment.Amount);
                Assert.Equal(0m, refund.Exchange);
                // The parked order the refund went through is removed as the receipt completes.
                Assert.Empty(central.AggregatedOrders);
            }
        }

        [Fact]
        public void KlarnaOrderIsCreatedForTheReceiptsRows()
        {
            using (var api = new KlarnaApi())
            {
                Cashier.SetSetting("KlarnaServerAddress", api.Url);
                Cashier.SetSetting("KlarnaMerchantID", "m1");
                Cashier.SetSetting("KlarnaSharedSecret", "s");
                // A new receipt with two of 1001 comes to 2 × 25.00 = 50.00, the KlarnaAmount the
                // dialog is given.
                Cashier.NewReceipt();
                Cashier.AddArticleToCurrentReceipt("1001", 2M, false);
                // As the sale view's Klarna key opens it (ISUSalesViewControl.AddOwnPayment).
                using (var dialog = new KlarnaRequestDialog { KlarnaAmount = 50m, ReceiptNumber = "1-1" })
                {
                    // ParseReceipt reads the current receipt into the dialog before it is shown.
                    dialog.ParseReceipt();
                    // The watcher is set before ShowDialog, which blocks until the watcher has
                    // pressed OK and the dialog has closed.
                    WhenShown(f => f == dialog, f =>
                    {
                        Find(f, "Cellphone").Text = "0701234567";
                        ((Button)Find(f, "btnOk")).PerformClick();
                    });
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                    Assert.Equal("Created 5000", dialog.StatusResponse.Message);
                }

                // A refused order leaves the dialog open with the refusal until the cashier gives up.
                Cashier.NewReceipt();
                Cashier.AddArticleToCurrentReceipt("1013", 1M, false);
                using (var dialog = new KlarnaRequestDialog { KlarnaAmount = 10.13m, ReceiptNumber = "1-2" })
                {
                    dialog.ParseReceipt();
                    string shown = null;
                    WhenShown(f => f == dialog, f =>
                    {
                        Find(f, "Cellphone").Text = "0701234567";
                        ((Button)Find(f, "btnOk")).PerformClick();
                    });
                    // This second watcher waits until OK is enabled again and Status holds text.
                    // It then keeps the refusal text and closes the dialog, which gives Cancel.
                    WhenShown(f => f == dialog && Find(f, "btnOk").Enabled && Find(f, "Status").Text != "", f => { shown = Find(f, "Status").Text; f.Close(); });
                    Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                    Assert.Equal("Unable to get Order Status", shown);
                    // No status response is kept for a refused order.
                    Assert.Null(dialog.StatusResponse);
                }
            }
        }

        [Fact]
        public void ResursCreditIsTakenWithTheMethodTheCashierPicks()
        {
            using (var hub = new ResursHub())
            {
                var service = new ResursPaymentTransactionService(new HubCredentials(hub.Url, "pos", "secret"));
                var customer = new PaymentCustomer(false, "19800101-0000", "NATURAL", "0701234567", "a@b.se", "Kund");
                var order = new PaymentOrder(new[] { new PaymentOrderLine(25m, "st", 1, 12, "NORMAL", "1001", "Kaffe") }, customer);
                var progress = new ResursProgress();
                using (var dialog = new ResursPaymentTransactionMethodDialog(25m))
                {
                    WhenShown(f => f == dialog, f =>
                    {
                        // The cashier's choice is the first radio button whose text starts with
                        // Delbetalning, followed by ticking the consent box and pressing OK.
                        All(f).OfType<RadioButton>().First(r => r.Text.StartsWith("Delbetalning")).PerformClick();
                        ((CheckBox)Find(f, "approvedCreditChk")).Checked = true;
                        ((Button)Find(f, "okBtn")).PerformClick();
                    });
                    // StartPayment takes the method from the dialog and reports progress to
                    // ResursProgress. It returns the form action and the payment id, and
                    // StartRefund takes that id.
                    var (action, id) = Pump(service.StartPayment(order, true, "kassa1", progress, dialog));
                    Assert.Equal(PaymentFormAction.ContinueWithPayment, action);
                    Assert.Contains(TransactionStatus.PaymentDone, progress.Statuses);
                    // A completed payment can be refunded straight away by its id.
                    Assert.True(Pump(service.StartRefund(id.Value)));
                }

                // A credit the hub rejects is aborted with no payment to refund.
                var rejected = new ResursProgress();
                using (var dialog = new ResursPaymentTransactionMethodDialog(10.13m))
                {
                    WhenShown(f => f == dialog, f =>
                    {
                        All(f).OfType<RadioButton>().First(r => r.Text.StartsWith("Faktura")).PerformClick();
                        ((CheckBox)Find(f, "approvedCreditChk")).Checked = true;
                        ((Button)Find(f, "okBtn")).PerformClick();
                    });
                    // The hub rejects the 10.13 order, so the payment is aborted with no id;
                    // progress saw a rejection but never PaymentDone.
                    var (action, id) = Pump(service.StartPayment(new PaymentOrder(new[] { new PaymentOrderLine(10.13m, "st", 1, 12, "NORMAL", "1013", "Bulle") }, customer), true, "kassa1", rejected, dialog));
                    Assert.Equal(PaymentFormAction.AbortPayment, action);
                    Assert.Null(id);
                    Assert.Contains(TransactionStatus.PaymentRejected, rejected.Statuses);
                    Assert.DoesNotContain(TransactionStatus.PaymentDone, rejected.Statuses);
                }
            }
        }

        /// <summary>The payment screen's progress window (not in the repository): records the statuses.</summary>
        private class ResursProgress : IResursPaymentTransactionDialog
        {
            /// <summary>
            /// Statuses are added under a lock, and UpdateStatus returns a finished task so that
            /// the service never waits on this window.
            /// </summary>
            public readonly List<TransactionStatus> Statuses = new List<TransactionStatus>();
            /// <summary>
            /// The accessors are empty, so no cancel handler is stored and cancel is never raised.
            /// </summary>
            public event EventHandler CancelRequested { add { } remove { } }
            public void ShowDiag() { }
            public System.Threading.Tasks.Task UpdateStatus(TransactionStatus status, TimeSpan? timeLeft = null, string url = null)
            {
                lock (Statuses) Statuses.Add(status);
                return System.Threading.Tasks.Task.CompletedTask;
            }
            public void DisableCancelButton() { }
        }

        [Fact]
        public void ThirdPartyInvoiceIsMadeOutToTheCustomerTheCashierEntersAndSentToTheHub()
        {
            Till.ReceiptPrinterIsACupsQueue();
            using (var central = new CentralServer())
            {
                Central(central.Url);
                Cashier.SetSetting("CentralServiceActive", true);
                Cashier.SetSetting("EnableCentralCustomers", true);
                // The central server knows customer K100, and the invoice sent later carries the
                // customer name from this record.
                central.Customers["K100"] = new JObject { ["CustomerNumber"] = "K100", ["Name"] = "Kund AB" };
                // The central API and links are started so that customer lookups reach the server;
                // finally stops them again.
                Cashier.StartCentralAPI();
                Till.Start("StartCentralLinks");
                try
                {
                    Invoice.Settings.ThirdPartyInvoiceEnabled = true;
                    Invoice.Settings.MappedTo = ReceiptPaymentEnum.Own1;
                    // With invoices enabled and mapped to Own1, that tender is recognised as an
                    // invoice payment.
                    Assert.True(Invoice.Manager.IsThirdPartyInvoicePayment(ReceiptPaymentEnum.Own1));

                    var draft = new ThirdPartyInvoiceEntry { Articles = new List<ThirdPartyInvoiceArticleEntry>() };
                    WhenShown(f => f is Invoice.InvoiceDraftDialog, f =>
                    {
                        // The customer number goes into the first text box below the form, and
                        // then its OK button is pressed.
                        f.Controls.Cast<Control>().SelectMany(All).OfType<TextBox>().First().Text = "K100";
                        f.Controls.Cast<Control>().SelectMany(All).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                    });
                    // GetInvoice shows the draft dialog and blocks until the watcher has confirmed
                    // it.
                    var invoice = Invoice.Manager.GetInvoice(draft, 25m);
                    Assert.Equal("K100", invoice.CustomerId);

                    // The receipt paid by the invoice is completed, and the queue the program
                    // starts (Main) sends the invoice to the hub.
                    // The invoice's payment as its screen adds it; the check key with 0 typed adds none
                    // and closes.
                    var receipt = window.Receipt("1001");
                    // The payment carries the invoice itself and covers the whole 25, so the check
                    // key, with 0 typed, only closes the receipt.
                    receipt.Payments.Add(new ReceiptPayment { PaymentType = ReceiptPaymentEnum.Own1, Amount = 25m, Reference = "", ThirdPartyInvoice = invoice });
                    Pay("btnCheck", "0");
                    Assert.Equal(1, receipt.ReceiptNumber);
                    // The sender queue is started only after the receipt has completed; the loop
                    // then waits up to 30 s for the invoice to reach the server.
                    Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice.InvoiceSender.SenderManager.Start();
                    for (var until = DateTime.Now.AddSeconds(30); central.Invoices.IsEmpty && DateTime.Now < until; Thread.Sleep(100)) { }
                    var sent = central.Invoices.Single();
                    Assert.Equal("K100", (string)sent["MemberNo"]);
                    Assert.Equal("Kund AB", (string)sent["CustomerName"]);
                }
                finally
                {
                    // These are stopped in finally so that the synchroniser and the central API
                    // started above do not run on into the next check, and Central is cleared for
                    // the same reason.
                    Dradario.Isupos.Client.Base.Modules.ArticleUpdater.ArticleSynchronizer.Stop();
                    Cashier.Central?.Stop();
                    Cashier.Central = null;
                }
            }
        }

        [Fact]
        public void CouncilContributionIsInvoicedToTheCouncilForAChildWithinTheAges()
        {
            // The contribution rules are ages 6 to 20 and at least 10 per payment, invoiced to
            // customer K-KOMMUN with article 1001.
            Cashier.SetSetting("Integration.CouncilContribution.Enabled", true);
            Cashier.SetSetting("Integration.CouncilContribution.MinAge", 6);
            Cashier.SetSetting("Integration.CouncilContribution.MaxAge", 20);
            Cashier.SetSetting("Integration.CouncilContribution.MinAmount", 10M);
            Cashier.SetSetting("Integration.CouncilContribution.InvoiceCustomerNumber", "K-KOMMUN");
            Cashier.SetSetting("Integration.CouncilContribution.ArticleNumber", "1001");
            var child = new CustomerEntry { Name = "Elev", CorporateIdentity = "20100101-0006" };
            // 5 falls under the minimum of 10, while 25 passes for this child.
            Assert.Equal(CouncilState.UnderMinimumAmount, Council.Manager.ValidateCouncilContributionPayment(child, 5m));
            Assert.Equal(CouncilState.Valid, Council.Manager.ValidateCouncilContributionPayment(child, 25m));

            // The draft dialog is confirmed as shown, without any edit.
            WhenShown(f => f is Invoice.InvoiceDraftDialog, f => All(f).OfType<Button>().First(b => b.Text == "OK").PerformClick());
            var invoice = Council.Manager.GetInvoice(child, 25m);
            Assert.Equal("K-KOMMUN", invoice.CustomerId);
            Assert.Equal(25m, invoice.TotalInvoiceAmount);
            // The invoice row names the child together with the identity number it was checked
            // against.
            Assert.Equal("Kommunbidrag avser Elev, 20100101-0006", invoice.Articles[0].ArticleText);
        }

        /// <summary>
        /// Yields c first and then every descendant, depth first.
        /// </summary>
        private static IEnumerable<Control> All(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All));

        [Fact]
        public void ResursCreditIsTakenWithThePreselectedMethodWhenTheCashierPicksNone()
        {
            using (var hub = new ResursHub())
            {
                var service = new ResursPaymentTransactionService(new HubCredentials(hub.Url, "pos", "secret"));
                var customer = new PaymentCustomer(false, "19800101-0000", "NATURAL", "0701234567", "a@b.se", "Kund");
                var order = new PaymentOrder(new[] { new PaymentOrderLine(25m, "st", 1, 12, "NORMAL", "1001", "Kaffe") }, customer);
                var progress = new ResursProgress();
                using (var dialog = new ResursPaymentTransactionMethodDialog(25m))
                {
                    // The first method with a credit limit starts checked; the cashier only ticks the consent.
                    WhenShown(f => f == dialog, f =>
                    {
                        ((CheckBox)Find(f, "approvedCreditChk")).Checked = true;
                        ((Button)Find(f, "okBtn")).PerformClick();
                    });
                    // With no method clicked, the preselected method is used and the payment goes
                    // through.
                    var (action, id) = Pump(service.StartPayment(order, true, "kassa1", progress, dialog));
                    Assert.Equal(PaymentFormAction.ContinueWithPayment, action);
                    Assert.Contains(TransactionStatus.PaymentDone, progress.Statuses);
                }
            }
        }
    }
}
