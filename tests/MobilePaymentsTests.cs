using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using FenviFen.LicenseHandler;
using StandIns;
using Xunit;
using Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices;
using Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ResursPayment;
using Dradario.Isupos.Client.CashierUI;
using ResursBankPayments;
using ResursBankPayments.Interfaces;
using ResursBankPayments.Models;
using ResursBankPayments.Services;
using Swish = Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish;
using Vipps = Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps;
using Invoice = Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice;

namespace Tests
{
    /// <summary>
    /// The mobile and pay-later payment kinds of part 007 behind the start gates: the real Cashier on
    /// a fresh datastore (set up as in CashierCoreTests), each kind through its module the way
    /// Cashier.CloseReceipt (or the payment screen) calls it, against its service's stand-in.
    /// </summary>
    [Collection("Cashier")]
    public class MobilePaymentsTests : IDisposable
    {
        private readonly string dir;

        public MobilePaymentsTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "mobile-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Type type = Type.GetType("Fentelor.DbManager.Datastore, Fentelor.DbManager", true);
            Cashier.DS = (Datastore)Activator.CreateInstance(type, dir);
            Cashier.ConnectToDatabase();
            Cashier.CommonAppDataPath = dir;
            Cashier.LIC = new ISULicense("", "5566778899");
            typeof(Main).GetMethod("PresetSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            typeof(Main).GetMethod("PresetAccountSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Cashier.SetSetting("CompanyOrgNr", "5566778899");
            Cashier.SetSetting("CashierNumber", "1");
            Cashier.SetVatAndAccounts();
            ReceiptEntry.RoundingType = LocaleManager.RoundingType;
            Cashier.CB = new Dradario.Isupos.Client.ControlBox.NoneControlBox();
            Cashier.DS.ArticleDatastore.Store(new ArticleEntry { ArticleNumber = "1001", Name = "Kaffe", GroupName = "Fika", NetPrice = 25.00M, Vat = 12M });
            Cashier.Login("1", "1");
            Cashier.NewReceipt();
        }

        public void Dispose()
        {
            Cashier.DS.CurrentUser = null;
            Cashier.DisconnectFromDatabase();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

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
            new Thread(() =>
            {
                for (var until = DateTime.Now.AddSeconds(30); DateTime.Now < until; Thread.Sleep(50))
                {
                    Form form;
                    try { form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Visible && match(f)); }
                    catch (InvalidOperationException) { continue; }
                    if (form == null) continue;
                    form.Invoke((MethodInvoker)(() => act(form)));
                    return;
                }
            }) { IsBackground = true }.Start();
        }

        private static Control Find(Control parent, string name) => parent.Controls.Find(name, true).First();

        /// <summary>Runs the message loop until the task has ended.</summary>
        private static T Pump<T>(System.Threading.Tasks.Task<T> task)
        {
            for (var until = DateTime.Now.AddSeconds(60); !task.IsCompleted && DateTime.Now < until; Thread.Sleep(20))
                Application.DoEvents();
            return task.Result;
        }

        [Fact]
        public void SwishSaleIsPaidAndADeclinedOneLeavesNoSwishPayment()
        {
            using (var central = new CentralSwish())
            {
                Central(central.BaseUrl);
                var payment = new ReceiptPayment { PaymentType = ReceiptPaymentEnum.Check, Amount = 25m };
                Assert.Equal(Swish.CancelationReason.None, new Swish.Terminal().Transaction(payment, null, null, true));
                Assert.Equal(25m, payment.SwishPayment.Amount);
                Assert.Equal(TransactionType.Payment, payment.SwishPayment.TransType);

                var declined = new ReceiptPayment { PaymentType = ReceiptPaymentEnum.Check, Amount = 99.13m };
                new Swish.Terminal().Transaction(declined, null, null, true);
                Assert.Null(declined.SwishPayment);
            }
        }

        [Fact]
        public void VippsSaleIsCapturedAndARefusedStartFails()
        {
            using (var central = new CentralVipps())
            {
                Central(central.BaseUrl);
                using (var terminal = new Vipps.Terminal())
                {
                    var paid = Pump(terminal.Transaction(25m, "Kvitto 1-1", "tag-1", "1-1", true, null));
                    Assert.Equal(Vipps.CancelationReason.None, paid.CancellationReason);
                    Assert.Equal(25m, paid.Payment.Amount);
                }
                using (var terminal = new Vipps.Terminal())
                {
                    // The refused start leaves the dialog open with Vipps' message until the cashier closes it.
                    string shown = null;
                    WhenShown(f => f is Vipps.ProgressDialog && f.Controls.Find("btnClose", true).Any(c => c.Visible),
                        f => { shown = string.Join("|", All(f).Select(c => c.Text)); f.Close(); });
                    var refused = Pump(terminal.Transaction(99.13m, "Kvitto 1-2", "tag-2", "1-2", true, null));
                    Assert.Null(refused.Payment);
                    Assert.Contains("Ett fel har uppstått vid betalning", shown);
                }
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
                Cashier.AddArticleToCurrentReceipt("1001", 2M, false);
                // As the sale view's Klarna key opens it (ISUSalesViewControl.AddOwnPayment).
                using (var dialog = new KlarnaRequestDialog { KlarnaAmount = 50m, ReceiptNumber = "1-1" })
                {
                    dialog.ParseReceipt();
                    WhenShown(f => f == dialog, f =>
                    {
                        Find(f, "Cellphone").Text = "0701234567";
                        ((Button)Find(f, "btnOk")).PerformClick();
                    });
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                    Assert.Equal("Created 5000", dialog.StatusResponse.Message);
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
                        All(f).OfType<RadioButton>().First(r => r.Text.StartsWith("Delbetalning")).PerformClick();
                        ((CheckBox)Find(f, "approvedCreditChk")).Checked = true;
                        ((Button)Find(f, "okBtn")).PerformClick();
                    });
                    var (action, id) = Pump(service.StartPayment(order, true, "kassa1", progress, dialog));
                    Assert.Equal(PaymentFormAction.ContinueWithPayment, action);
                    Assert.Contains(TransactionStatus.PaymentDone, progress.Statuses);
                    Assert.True(Pump(service.StartRefund(id.Value)));
                }
            }
        }

        /// <summary>The payment screen's progress window (not in the repository): records the statuses.</summary>
        private class ResursProgress : IResursPaymentTransactionDialog
        {
            public readonly System.Collections.Generic.List<TransactionStatus> Statuses = new System.Collections.Generic.List<TransactionStatus>();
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
        public void ThirdPartyInvoiceIsMadeOutToTheCustomerTheCashierEnters()
        {
            Invoice.Settings.ThirdPartyInvoiceEnabled = true;
            Invoice.Settings.MappedTo = ReceiptPaymentEnum.Own1;
            Assert.True(Invoice.Manager.IsThirdPartyInvoicePayment(ReceiptPaymentEnum.Own1));

            var draft = new ThirdPartyInvoiceEntry { Articles = new System.Collections.Generic.List<ThirdPartyInvoiceArticleEntry>() };
            WhenShown(f => f is Invoice.InvoiceDraftDialog, f =>
            {
                f.Controls.Cast<Control>().SelectMany(All).OfType<TextBox>().First().Text = "K100";
                f.Controls.Cast<Control>().SelectMany(All).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
            var invoice = Invoice.Manager.GetInvoice(draft, 25m);
            Assert.Equal("K100", invoice.CustomerId);
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All));
    }
}
