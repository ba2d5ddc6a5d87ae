using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment;
using StandIns;
using Xunit;
using Pax = Dradario.Isupos.Client.Base.Modules.CardPayments.PAX;
using MonetPlus = Dradario.Isupos.Client.Base.Modules.ExternalPayments.MonetPlus;
using Bnpl = Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl;
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using Council = Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ServeITCouncilContribution;

namespace Tests
{
    /// <summary>
    /// The payment modules of the till (part 007) as Cashier.CloseReceipt calls them, on a till
    /// whose settings live in memory, against the terminals' stand-ins.
    /// </summary>
    [Collection("Cashier")]
    public class PaymentModulesTests
    {
        /// <summary>The till's settings store, in memory.</summary>
        private class Settings : IMatrixButtonDatastore
        {
            private readonly Dictionary<string, SettingsEntry> values = new Dictionary<string, SettingsEntry>();
            public SettingsEntry GetSetting(string key) => values.TryGetValue(key, out var e) ? e : null;
            public void SetSetting(SettingsEntry setting) => values[setting.Key] = setting;
            public void DeleteSetting(SettingsEntry setting) => values.Remove(setting.Key);
            public List<string> GetSettingsList(bool includeAll = false) => values.Keys.ToList();
            public MatrixButtonEntry GetMatrixButtonEntry(int datastoreId) => null;
            public List<MatrixButtonEntry> GetMatrixButtonEntryList() => new List<MatrixButtonEntry>();
            public MatrixButtonEntry NewMatrixButtonEntry() => new MatrixButtonEntry();
            public void Store(MatrixButtonEntry entry) { }
            public void Connect() { }
            public void Disconnect() { }
            public void Delete(MatrixButtonEntry entry) { }
        }

        public PaymentModulesTests()
        {
            Cashier.DS = new Datastore { MatrixButtonDatastore = new Settings(), CurrentReceipt = new ReceiptEntry("1") };
        }

        private static void Set(string key, object value) => Cashier.SetSetting(key, value);

        private static string SlipText() =>
            string.Join("\n", Cashier.GetCurrentReceipt().CardReciptContent?.Select(r => r.Field + r.Data) ?? new string[0]);

        [Fact]
        public void BabsCardPaymentPutsTheTerminalReceiptOnTheReceiptAndADeclineCancels()
        {
            Set("BabsLanAddress", "127.0.0.1");
            Set("BabsLanPort", 2000);
            Set("BabsComPort", 1);
            Set("BabsRs232Config", "");
            Set("BabsUseLan", true);
            using (var form = new BabsPaymentForm { Amount = 12500, Vat = 2500, CashBack = 0, AutoHide = true })
            {
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Contains("BELOPP 125.00", SlipText());
                Assert.Contains("GODKÄND", SlipText());

                Cashier.DS.CurrentReceipt = new ReceiptEntry("1");
                form.Amount = 9913;
                Assert.Equal(DialogResult.Cancel, form.ShowDialog());
                Assert.Equal("NEKAD", form.ResultText);
                Assert.Null(Cashier.GetCurrentReceipt().CardReciptContent);

                // A refund (negative amount) goes back through the same terminal.
                form.Amount = -5000;
                form.Vat = -1000;
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Contains("RETUR", SlipText());
                form.Cleanup();
            }
        }

        [Fact]
        public void PaxSaleIsApprovedOnTheTerminalAndADeclineLeavesNoCardSlip()
        {
            using (var terminal = new PaxTerminal())
            {
                RemoteCertificateValidationCallback trust = (s, cert, chain, errors) =>
                    errors == SslPolicyErrors.None || cert?.GetCertHashString() == terminal.Certificate.GetCertHashString();
                ServicePointManager.ServerCertificateValidationCallback += trust;
                try
                {
                    Pax.Settings.Enabled = true;
                    Pax.Settings.TransactionAddress = terminal.Address;
                    Pax.Settings.SerialNumber = terminal.SerialNumber;
                    Pax.Settings.AuthToken = terminal.Token;

                    Assert.True(new Pax.Terminal().Transaction(150m, 0, 0));
                    Assert.Contains("150.00", SlipText());

                    Cashier.DS.CurrentReceipt = new ReceiptEntry("1");
                    Assert.False(new Pax.Terminal().Transaction(99.13m, 0, 0));
                    Assert.Null(Cashier.GetCurrentReceipt().CardReciptContent);
                }
                finally
                {
                    ServicePointManager.ServerCertificateValidationCallback -= trust;
                }
            }
        }

        [Fact]
        public void MonetPlusSaleGoesThroughTheTerminalDialog()
        {
            using (var terminal = new MonetPlusTerminal())
            {
                MonetPlus.Settings.Enabled = true;
                MonetPlus.Settings.TerminalAddress = terminal.Address;
                MonetPlus.Settings.SecureString = terminal.SecureString;
                MonetPlus.Settings.CurrencyCode = 752;

                Assert.True(new MonetPlus.Terminal().Transaction(123.45m, 0, 0));
                Assert.NotNull(Cashier.GetCurrentReceipt().CardReciptContent);

            }
        }

        [Fact]
        public void SoldatixPayLaterIsBookedForTheParkedOrderAndARefusedCreditFails()
        {
            using (var central = new CentralSoldatixBnpl())
            {
                Set("CentralServiceUrl", central.BaseUrl);
                Set("CentralServiceUsername", "till");
                Set("CentralServicePassword", "secret");
                Bnpl.TerminalPaymentTransaction.PollInterval = TimeSpan.FromMilliseconds(50);

                using (var terminal = new Bnpl.Terminal())
                {
                    var booked = terminal.Transaction(new AggregatedOrder { Guid = "agg-7" }, 1500m).Result;
                    Assert.True(booked.Success);
                    Assert.Equal(ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models.BookedPayment.States.Done, booked.PaymentResult.State);
                    Assert.Equal(1500m, booked.PaymentResult.Payment.Amount);
                    Assert.Equal("agg-7", booked.PaymentResult.Payment.AggregatedOrderId);

                    var refused = terminal.Transaction(new AggregatedOrder { Guid = "agg-8" }, 99.13m).Result;
                    Assert.False(refused.Success);
                    Assert.False(string.IsNullOrEmpty(refused.Error));
                }
            }
        }

        [Fact]
        public void CardBrandAndAccountComeFromTheChipApplicationId()
        {
            Set("AccountPaymentCard", 1920);
            var card = new ReceiptPayment { PaymentType = ReceiptPaymentEnum.CreditCard, Amount = 100m };
            Cashier.GetCurrentReceipt().Payments.Add(card);

            Dradario.Isupos.Client.Base.Modules.EMV.Resolver.SetAccountFromAID("A0000000251010");
            Assert.Equal("American Express", card.ApplicationProviderName);
            Assert.Equal(1920, card.BookkeepingAccount);

            Assert.Equal("Unknown Debit/Credit card", Dradario.Isupos.Client.Base.Modules.EMV.Resolver.GetRIDInfo("B000000000").Provider);
        }

        [Theory]
        [InlineData("20100101-0006", true)]   // within the ages, check digit right
        [InlineData("20100101-0008", false)]  // wrong check digit
        [InlineData("19500101-0007", false)]  // too old
        public void CouncilContributionNeedsAValidIdentityNumberWithinTheAges(string ssn, bool valid)
        {
            Set("Integration.CouncilContribution.MinAge", 6);
            Set("Integration.CouncilContribution.MaxAge", 20);
            Assert.Equal(valid, Council.Manager.ValidAge(ssn));
        }
    }
}
