/*
 * Starts a Klarna pay-later order for the current receipt and waits in the dialog for the outcome.
 * The caller sets KlarnaAmount and ReceiptNumber and calls ParseReceipt before showing it. Each OK
 * builds a new Connector from the settings, wires its events and sends the order, while Accept
 * returns false so the dialog stays open. Answer moves connector events onto the UI thread: a
 * created order closes the dialog with OK, and a failure or error re-enables the send button.
 * Closing with Cancel cancels a requested order, and the connector is disposed.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using LorbeDor.Klarna.Lib;
using LorbeDor.Klarna.Lib.Models;
using LorbeDor.Klarna.Lib.Models.Event;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Pay later with Klarna: the customer's mobile number is entered, the order (the receipt's
    /// rows, ParseReceipt) is sent to Klarna, which texts the customer a link; the dialog waits
    /// for Klarna's answer: OK with StatusResponse when the order was created; a refusal is shown
    /// and may be sent again; Cancel when the cashier gives up (a started order is cancelled).
    /// Settings Klarna*: merchant, secret, test environment, server address, sender, text.
    /// </summary>
    public class KlarnaRequestDialog : DialogForm
    {
        private readonly TextBox cellphone;
        private readonly Label status;
        private Connector connector;
        private string orderId;
        /// <summary>
        /// Empty until ParseReceipt runs; without that call the order is sent with no lines.
        /// </summary>
        private List<OrderLine> lines = new List<OrderLine>();

        public decimal KlarnaAmount { get; set; }
        public string ReceiptNumber { get; set; }
        public StatusResponse StatusResponse { get; private set; }

        public KlarnaRequestDialog() : base("Klarna", 380)
        {
            AddLabel(Translation.Manager.Tr("Kundens mobilnummer"));
            cellphone = Add(new TextBox() { Name = "Cellphone" });
            status = AddLabel("");
            status.Name = "Status";
            status.Height = 80;
            btnOk.Text = Translation.Manager.Tr("Skicka");
            ClientSize = new System.Drawing.Size(380, 240);
            FormClosing += (s, e) =>
            {
                // orderId is set only by OrderRequested and cleared by OrderFailed, so only a
                // pending order is cancelled; a non-null orderId means a connector was built.
                if (DialogResult == DialogResult.Cancel && orderId != null)
                    connector.CancelOrder(orderId);
                connector?.Dispose();
            };
        }

        /// <summary>The order lines of the current receipt, in minor units.</summary>
        public void ParseReceipt()
        {
            lines = new List<OrderLine>();
            foreach (ReceiptArticleEntry row in Cashier.GetCurrentReceipt().Articles)
            {
                // Quantities are rounded to whole units, at least 1: 2.5 rounds to 2 (to even) and
                // 0.4 gives 1.
                int quantity = (int)Math.Max(1, Math.Round(row.Quantity));
                // The unit price is the row sum split over the rounded quantity, in minor units: a
                // sum of 99.90 over 3 gives 3330.
                lines.Add(new OrderLine()
                {
                    Name = row.Name,
                    Reference = row.ArticleNumber,
                    Quantity = quantity,
                    UnitPrice = (int)Math.Round(row.NetPriceSum / quantity * 100),
                    TaxRate = (int)Math.Round(row.Vat)
                });
            }
        }

        protected override bool Accept()
        {
            if (cellphone.Text.Trim() == "")
            {
                status.Text = Translation.Manager.Tr("Ange mobilnummer");
                return false;
            }
            // A new send disposes the connector of the previous attempt before building a fresh
            // one with its own handlers.
            connector?.Dispose();
            connector = new Connector(new Settings()
            {
                MerchantID = Cashier.GetSettingString("KlarnaMerchantID"),
                SharedSecret = Cashier.GetSettingString("KlarnaSharedSecret"),
                TestEnvironment = Cashier.GetSetting<bool>("KlarnaTestEnvironment", false),
                ServerAddress = Cashier.GetSettingString("KlarnaServerAddress"),
                CustomerLocale = Cashier.GetSettingString("KlarnaCustomerLocale"),
                SmsSenderID = Cashier.GetSettingString("KlarnaSmsSenderID"),
                TerminalID = Cashier.GetSettingString("CashierNumber")
            });
            // Keeps the order id so that closing with Cancel can cancel the order.
            connector.OrderRequested += (s, e) => orderId = e.Response?.ID;
            connector.OrderCreated += (s, e) => Answer(() => { StatusResponse = e.Response; DialogResult = DialogResult.OK; Close(); });
            // A failed order clears the id, so closing does not cancel it; an error keeps the id.
            connector.OrderFailed += (s, e) => Answer(() => { status.Text = e.ErrorMessage; btnOk.Enabled = true; orderId = null; });
            connector.Error += (s, e) => Answer(() => { status.Text = e.ErrorMessage; btnOk.Enabled = true; });
            connector.NewOrder(new OrderRequest()
            {
                TerminalID = Cashier.GetSettingString("CashierNumber"),
                Cellphone = cellphone.Text.Trim(),
                Reference1 = ReceiptNumber,
                Currency = Cashier.GetSettingString("KlarnaCurrency"),
                PurchaseCountry = Cashier.GetSettingString("KlarnaPurchaseCountry"),
                Locale = Cashier.GetSettingString("KlarnaCustomerLocale"),
                OrderLines = lines,
                SmsSenderID = Cashier.GetSettingString("KlarnaSmsSenderID"),
                SmsText = Cashier.GetSettingString("KlarnaSmsText"),
                AutoActivate = true
            });
            // The send button stays disabled while Klarna answers; only a failure or an error
            // enables it again.
            btnOk.Enabled = false;
            status.Text = string.Format(Translation.Manager.Tr("Väntar på kunden ({0:C})..."), KlarnaAmount);
            // Always false: only the OrderCreated handler closes the dialog with OK.
            return false;
        }

        private void Answer(Action action)
        {
            // An answer that arrives after the form is disposed is dropped.
            if (IsDisposed) return;
            // Connector events may arrive on another thread; BeginInvoke runs the action on the UI
            // thread without waiting for it.
            if (InvokeRequired) BeginInvoke((MethodInvoker)(() => action()));
            else action();
        }
    }
}
