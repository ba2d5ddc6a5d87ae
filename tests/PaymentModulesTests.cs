/*
 * Tests the till's payment modules against the static Cashier. The constructor replaces Cashier.DS
 * with a new Datastore that holds an in-memory settings store and an empty receipt "1". Settings
 * written through Set and the slip lines read back by SlipText therefore live in per-test state.
 * The class is in the "Cashier" xUnit collection, so it never runs in parallel with other classes
 * in that collection. Each test writes its terminal or account settings first, then drives the
 * payment form or the EMV resolver, and checks what reached the current receipt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment;
using Xunit;
using Council = Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ServeITCouncilContribution;

namespace Tests
{
    /// <summary>
    /// The payment modules of the till (part 007) as Cashier.CloseReceipt calls them, on a till
    /// whose settings live in memory, against the terminals' stand-ins (PAX, MonetPlus, Swish,
    /// Vipps and the pay-later kinds: MobilePaymentsTests).
    /// </summary>
    [Collection("Cashier")]
    public class PaymentModulesTests
    {
        /// <summary>The till's settings store, in memory.</summary>
        private class Settings : IMatrixButtonDatastore
        {
            /// <summary>
            /// Entries are keyed by SettingsEntry.Key, so a second SetSetting with the same key
            /// replaces the first, and GetSetting gives null for an unknown key instead of
            /// throwing.
            /// </summary>
            private readonly Dictionary<string, SettingsEntry> values = new Dictionary<string, SettingsEntry>();
            public SettingsEntry GetSetting(string key) => values.TryGetValue(key, out var e) ? e : null;
            public void SetSetting(SettingsEntry setting) => values[setting.Key] = setting;
            public void DeleteSetting(SettingsEntry setting) => values.Remove(setting.Key);
            public List<string> GetSettingsList(bool includeAll = false) => values.Keys.ToList();
            /// <summary>
            /// The matrix-button half of the interface holds no state: lookups give null or an
            /// empty list, and Store, Delete, Connect and Disconnect do nothing.
            /// </summary>
            public MatrixButtonEntry GetMatrixButtonEntry(int datastoreId) => null;
            public List<MatrixButtonEntry> GetMatrixButtonEntryList() => new List<MatrixButtonEntry>();
            public MatrixButtonEntry NewMatrixButtonEntry() => new MatrixButtonEntry();
            public void Store(MatrixButtonEntry entry) { }
            public void Connect() { }
            public void Disconnect() { }
            public void Delete(MatrixButtonEntry entry) { }
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts with an empty settings
        /// store and a new current receipt.
        /// </summary>
        public PaymentModulesTests()
        {
            Cashier.DS = new Datastore { MatrixButtonDatastore = new Settings(), CurrentReceipt = new ReceiptEntry("1") };
        }

        private static void Set(string key, object value) => Cashier.SetSetting(key, value);

        /// <summary>
        /// Each slip row becomes Field followed by Data, one row per line; a receipt with no slip
        /// content gives an empty string, so the Contains checks fail instead of throwing.
        /// </summary>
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
            // Amounts are in hundredths: the Amount 12500 shows up as "BELOPP 125.00" on the slip.
            using (var form = new BabsPaymentForm { Amount = 12500, Vat = 2500, CashBack = 0, AutoHide = true })
            {
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Contains("BELOPP 125.00", SlipText());
                Assert.Contains("GODKÄND", SlipText());

                // The receipt is replaced before the decline, so the null check below passes only
                // if the declined payment wrote no slip; without this, the approved payment's slip
                // would still be there.
                Cashier.DS.CurrentReceipt = new ReceiptEntry("1");
                form.Amount = 9913;
                // The test expects this amount to be declined, with the dialog returning Cancel
                // and ResultText holding the decline text.
                Assert.Equal(DialogResult.Cancel, form.ShowDialog());
                Assert.Equal("NEKAD", form.ResultText);
                Assert.Null(Cashier.GetCurrentReceipt().CardReciptContent);

                // A refund (negative amount) goes back through the same terminal.
                form.Amount = -5000;
                // The VAT turns negative together with the amount, keeping the same 1-to-5 ratio
                // as the first payment.
                form.Vat = -1000;
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Contains("RETUR", SlipText());
                // Cleanup runs once, after all three dialogs have reused the same form.
                form.Cleanup();
            }
        }

        [Fact]
        public void CardBrandAndAccountComeFromTheChipApplicationId()
        {
            // The test expects this value to appear later as the card payment's
            // BookkeepingAccount.
            Set("AccountPaymentCard", 1920);
            var card = new ReceiptPayment { PaymentType = ReceiptPaymentEnum.CreditCard, Amount = 100m };
            Cashier.GetCurrentReceipt().Payments.Add(card);

            // The resolver is given only the AID, yet the assertions read the provider name and
            // account from the payment object added above, so the resolver writes them onto the
            // credit-card payment already on the current receipt.
            Dradario.Isupos.Client.Base.Modules.EMV.Resolver.SetAccountFromAID("A0000000251010");
            Assert.Equal("American Express", card.ApplicationProviderName);
            Assert.Equal(1920, card.BookkeepingAccount);

            // An RID with no known provider gets the generic card name instead of an exception.
            Assert.Equal("Unknown Debit/Credit card", Dradario.Isupos.Client.Base.Modules.EMV.Resolver.GetRIDInfo("B000000000").Provider);
        }

        [Theory]
        [InlineData("20100101-0006", true)]   // within the ages, check digit right
        [InlineData("20100101-0008", false)]  // wrong check digit
        [InlineData("19500101-0007", false)]  // too old
        public void CouncilContributionNeedsAValidIdentityNumberWithinTheAges(string ssn, bool valid)
        {
            // The bounds are read through the settings store, so each InlineData case is checked
            // against 6 to 20 years.
            Set("Integration.CouncilContribution.MinAge", 6);
            Set("Integration.CouncilContribution.MaxAge", 20);
            Assert.Equal(valid, Council.Manager.ValidAge(ssn));
        }
    }
}
