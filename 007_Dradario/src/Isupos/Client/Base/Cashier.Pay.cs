using System;
using FenviFen.Cashier;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The cash machine and the card terminals' day closing.
    /// </summary>
    public partial class Cashier
    {
        /// <summary>The cash machine; null when the till has none.</summary>
        public static Dradario.Bribera.Client.Component.CashGuard.Integration CashGuard { get; set; }

        /// <summary>The Swish feature of the till (off until a feature is saved).</summary>
        public static CashierFeature SwishPayment => GetSetting("Integration.Swish.CashierFeature", new CashierFeature { IsEnabled = false, ProductName = "", ShortName = "" });

        /// <summary>The Vipps feature of the till; its ExtraInformation carries the service's options.</summary>
        public static CashierFeature VippsPayment => GetSetting("Integration.Vipps.CashierFeature", new CashierFeature { IsEnabled = false, ProductName = "", ShortName = "" });

        /// <summary>The Soldatix pay-later feature of the till.</summary>
        public static CashierFeature SoldatixBnpl => Modules.ExternalPayments.SoldatixBnpl.SoldatixBnplSettings.CashierFeature;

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
