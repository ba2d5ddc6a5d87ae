using System;
using System.Collections.Generic;
using System.Linq;
using Dradario.Isupos.Client.ReceiptPrinting;
using FenviFen.Cashier;
using Dradario.Bribera.Translation;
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

        /// <summary>
        /// Connects the cash machine at start when the till has one (setting EnableCashGuard, on
        /// the port CashGuardPort); the register number identifies the till to it.
        /// </summary>
        public static void StartCashGuard()
        {
            if (!GetSetting<bool>("EnableCashGuard", false))
                return;
            string register = GetSettingString("CashierNumber");
            CashGuard = new Dradario.Bribera.Client.Component.CashGuard.Integration(GetSettingString("CashGuardPort"), register, register);
            CashGuard.Init();
            CashGuard.AsyncLogin();
        }

        /// <summary>The Visma eAccounting feature; when on, council contribution invoices go there.</summary>
        public static CashierFeature VismaEAccounting => GetSetting("Integration.VismaEAccounting.CashierFeature", new CashierFeature { IsEnabled = false, ProductName = "", ShortName = "" });

        /// <summary>The JDE feature; when on, article-control goods restrict the payment methods.</summary>
        public static CashierFeature JDE => GetSetting("Integration.JDE.CashierFeature", new CashierFeature { IsEnabled = false, ProductName = "", ShortName = "" });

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

        /// <summary>
        /// Prints a card terminal's slip or report (rows of field and data) on the given receipt
        /// printer, or on the till's receipt printer when none is given, and returns the printer
        /// used (null when the till has none), so a following slip can go to the same one.
        /// </summary>
        public static PrinterInfo PrintCardZReport(List<CardZReportEntry> rows, PrinterInfo printer, string documentName)
        {
            printer = printer ?? ReceiptPrinter.GetReceiptPrinter();
            if (rows == null || rows.Count == 0 || printer?.PrinterName == null)
                return printer;
            var fields = rows.Select(r => new ReceiptDocument.CardDataField { Name = r.Field ?? "", Value = r.Data ?? "" }).ToList();
            PrintSlip(printer, "card", Manager.Tr(documentName), fields);
            return printer;
        }
    }
}
