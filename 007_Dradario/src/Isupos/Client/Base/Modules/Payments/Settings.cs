/*
 * Exposes payment-method and invoicing switches as static properties that read and write named
 * entries through Cashier.GetSetting and Cashier.SetSetting. Every access goes to that store,
 * since no value is kept in a field here. Each getter supplies the default used when nothing is
 * stored.
 */
namespace Dradario.Isupos.Client.Base.Modules.Payments
{
    public class Settings
    {
        /// <summary>
        /// Cash is stored inverted under CashPaymentDisabled: setting true writes false, and an
        /// absent entry reads as false. Cash payment is therefore enabled by default.
        /// </summary>
        public static bool CashPaymentEnabled
        {
            get { return !Cashier.GetSetting<bool>("CashPaymentDisabled", false); }
            set { Cashier.SetSetting("CashPaymentDisabled", !value); }
        }

        /// <summary>
        /// Card, debit, value card, other gift card and coupon each default to enabled when their
        /// key is absent.
        /// </summary>
        public static bool CardPaymentEnabled
        {
            get { return Cashier.GetSetting<bool>("Payment.Card.Enabled", true); }
            set { Cashier.SetSetting("Payment.Card.Enabled", value); }
        }

        public static bool DebitPaymentEnabled
        {
            get { return Cashier.GetSetting<bool>("Payment.Debit.Enabled", true); }
            set { Cashier.SetSetting("Payment.Debit.Enabled", value); }
        }

        public static bool ValueCardPaymentEnabled
        {
            get { return Cashier.GetSetting<bool>("Payment.ValueCard.Enabled", true); }
            set { Cashier.SetSetting("Payment.ValueCard.Enabled", value); }
        }

        public static bool OtherGiftcardPaymentEnabled
        {
            get { return Cashier.GetSetting<bool>("Payment.OtherGiftcard.Enabled", true); }
            set { Cashier.SetSetting("Payment.OtherGiftcard.Enabled", value); }
        }

        public static bool CouponPaymentEnabled
        {
            get { return Cashier.GetSetting<bool>("Payment.Coupon.Enabled", true); }
            set { Cashier.SetSetting("Payment.Coupon.Enabled", value); }
        }

        /// <summary>
        /// Invoicing follows the same default-true pattern, but its key sits outside the Payment.
        /// prefix.
        /// </summary>
        public static bool InvoicingEnabled
        {
            get { return Cashier.GetSetting<bool>("Invoicing.Enabled", true); }
            set { Cashier.SetSetting("Invoicing.Enabled", value); }
        }
    }
}
