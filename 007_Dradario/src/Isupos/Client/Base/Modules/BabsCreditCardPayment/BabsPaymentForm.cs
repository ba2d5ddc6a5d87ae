using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dradario.Bribera.Translation;
using Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment.Protocol;
using Dradario.Isupos.Client.ReceiptPrinting;

namespace Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment
{
    /// <summary>
    /// The card dialog of the Babs Paylink terminal. ShowDialog runs one payment (or, for a
    /// negative Amount, a refund) of Amount/Vat/CashBack in öre through BabsPaylink: it closes with
    /// OK when the terminal approves, after the customer receipt has been put on the current
    /// receipt, and with Cancel when it declines or the cashier cancels. CloseBatch runs the
    /// terminal's batch closing (the card Z report); AutomatZReport is true until it has ended.
    /// </summary>
    public class BabsPaymentForm : Form
    {
        private const int TransPurchase = (int)CommandTypeEnum.Purchase;
        private const int TransRefund = (int)CommandTypeEnum.Refund;
        private const int TransCloseBatch = (int)CommandTypeEnum.Closebatch;

        private readonly Label lblDisplay = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 14f) };
        private readonly Button btnCancel = new Button { Text = "Avbryt", Dock = DockStyle.Bottom, Height = 44 };
        private BabsPaylink paylink;
        private bool printBatch;

        public int Amount { get; set; }

        public int Vat { get; set; }

        public int CashBack { get; set; }

        /// <summary>When true the dialog closes by itself once the terminal has answered.</summary>
        public bool AutoHide { get; set; }

        /// <summary>True while an automatic batch closing (card Z report) is running.</summary>
        public bool AutomatZReport { get; private set; }

        /// <summary>The terminal's answer text of the last operation.</summary>
        public string ResultText { get; private set; }

        public BabsPaymentForm()
        {
            Text = "Kortbetalning";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            TopMost = true;
            ClientSize = new Size(420, 200);
            btnCancel.Click += (s, e) =>
            {
                if (paylink != null)
                    paylink.Cancel();
                if (Visible)
                    DialogResult = DialogResult.Cancel;
            };
            Controls.Add(lblDisplay);
            Controls.Add(btnCancel);
            Manager.Initialize(this);
        }

        /// <summary>Connects to the terminal on first use with the Babs settings.</summary>
        private BabsPaylink Terminal()
        {
            if (paylink == null)
            {
                var link = new BabsPaylink
                {
                    LanAddress = Cashier.GetSettingString("BabsLanAddress"),
                    LanPort = Convert.ToInt32(Cashier.GetSetting("BabsLanPort")),
                    ComPort = Convert.ToInt32(Cashier.GetSetting("BabsComPort")),
                    RS232ConfigString = Cashier.GetSettingString("BabsRs232Config"),
                    ConnectionMethod = (bool)Cashier.GetSetting("BabsUseLan") ? ConnectionType.Lan : ConnectionType.RS232,
                    UI = this
                };
                link.Init();
                link.eventSink.Display += text => Ui(() => lblDisplay.Text = text);
                link.eventSink.Print += OnPrint;
                link.eventSink.Result += OnResult;
                link.Open();
                paylink = link;
            }
            return paylink;
        }

        private void Ui(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke((MethodInvoker)(() => action()));
            else
                action();
        }

        /// <summary>The operation starts once the dialog's message loop runs, so the terminal's answer can close it.</summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            BeginInvoke((MethodInvoker)StartOperation);
        }

        private void StartOperation()
        {
            ResultText = null;
            BabsPaylink.CustomerReceipt = new Receipt { Type = ReceiptType.Customer };
            BabsPaylink.MerchantReceipt = new Receipt { Type = ReceiptType.Merchant };
            try
            {
                if (Amount < 0)
                    Terminal().Refund(-Amount, -Vat, 0);
                else
                    Terminal().Pay(Amount, Vat, CashBack);
            }
            catch (Exception ex)
            {
                ResultText = ex.Message;
                lblDisplay.Text = ex.Message;
                if (AutoHide)
                    DialogResult = DialogResult.Cancel;
            }
        }

        private void OnPrint(int receiptType, string line)
        {
            Receipt receipt;
            switch ((ReceiptType)receiptType)
            {
                case ReceiptType.Customer: receipt = BabsPaylink.CustomerReceipt; break;
                case ReceiptType.Merchant: receipt = BabsPaylink.MerchantReceipt; break;
                case ReceiptType.Batch: receipt = BabsPaylink.BatchReceipt; break;
                default: receipt = BabsPaylink.OtherReceipt; break;
            }
            receipt?.Lines.Add(line);
        }

        private void OnResult(int transType, int result, string text)
        {
            ResultText = text;
            if (transType == TransCloseBatch)
            {
                if (printBatch && BabsPaylink.BatchReceipt != null)
                    Cashier.PrintCardZReport(ToEntries(BabsPaylink.BatchReceipt), null, "Kortintegration Z-Dagrapport");
                AutomatZReport = false;
                return;
            }
            if (transType != TransPurchase && transType != TransRefund)
                return;

            if (result == 0)
                Cashier.GetCurrentReceipt().CardReciptContent = ToEntries(BabsPaylink.CustomerReceipt);
            Ui(() =>
            {
                lblDisplay.Text = text;
                if (!Visible)
                    return;
                if (result == 0)
                    DialogResult = DialogResult.OK;
                else if (AutoHide)
                    DialogResult = DialogResult.Cancel;
                else
                {
                    btnCancel.Text = Manager.Tr("Stäng");
                    btnCancel.Enabled = true;
                }
            });
        }

        private static List<CardZReportEntry> ToEntries(Receipt receipt) =>
            receipt.Lines.Select(l => new CardZReportEntry { Data = string.IsNullOrEmpty(l) ? " " : l }).ToList();

        /// <summary>Runs the terminal's batch closing; the batch receipt is printed when print is true.</summary>
        public void CloseBatch(bool print)
        {
            printBatch = print;
            AutomatZReport = true;
            try
            {
                Terminal().CloseBatch();
            }
            catch (Exception)
            {
                AutomatZReport = false;
                throw;
            }
        }

        /// <summary>Closes the terminal connection at program end.</summary>
        public void Cleanup()
        {
            if (paylink != null)
            {
                paylink.Terminate();
                paylink = null;
            }
        }
    }
}
