using System;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The payment devices of the till: the cash machine and the integrated card terminals Main
    /// creates at start, which CloseReceipt pays through.
    /// </summary>
    public partial class Cashier
    {
        /// <summary>The cash machine; null when the till has none.</summary>
        public static Dradario.Bribera.Client.Component.CashGuard.Integration CashGuard { get; set; }

        /// <summary>The Babs Paylink card dialog.</summary>
        public static BabsPaymentForm CTerm { get; set; }

        public static WestInt WestTerminal { get; set; }

        public static PayPoint PaypointTerminal { get; set; }

        public static PayworksTerminal PayworksTerminal { get; set; }

        public static BelrirexTerminal BelrirexTerminal { get; set; }

        public static BaxiTerminal BaxiTerminal { get; set; }

        /// <summary>
        /// The day's closing on every active card terminal (the card Z report). The Babs closing
        /// runs on the terminal's events: CTerm.AutomatZReport stays true until it has ended.
        /// </summary>
        public static void AutomaticCreditCardZReport(bool print)
        {
            if (GetSetting<bool>("BabsActive"))
                CTerm.CloseBatch(print);
            if (GetSetting<bool>("WestActive"))
                WestTerminal.CloseBatch(print);
            if (GetSetting<bool>("PaypointActive"))
                PaypointTerminal.CloseBatch(print);
            if (GetSetting<bool>("BelrirexActive"))
                BelrirexTerminal.CloseBatch(print);
            if (GetSetting<bool>("BaxiActive"))
                BaxiTerminal.CloseBatch(print);
            if (Modules.ExternalPayments.MonetPlus.Settings.Enabled)
                new Modules.ExternalPayments.MonetPlus.Terminal().CloseBatch(print);
        }
    }
}
