/*
 * Shows customer details and a list of credit payment options for one amount, lets the cashier
 * pick an option and confirm a credit declaration, and turns the result into a payment action. The
 * constructor formats the amount. The caller then adds customer data through AddGovernmentId,
 * AddName and AddPhoneNumber, and fills the options through AddPaymentOptions, before calling
 * ShowDialogFormAction. ChosenPaymentMethod and IsLegalCustomer are the state shared between the
 * option radios, the checkbox handler and the final mapping. The Ok button starts disabled. It is
 * enabled only while the declaration checkbox is checked and no failed age check has marked the
 * customer as not legal.
 */
using Dradario.Isupos.UiManager.Gui;
using ResursBankPayments;
using ResursBankPayments.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ResursPayment
{
    public class ResursPaymentTransactionMethodDialog : ISUGuiForm, IResursPaymentTransactionMethodDialog
    {
        /// <summary>
        /// Point size used for every label and radio button created at run time.
        /// </summary>
        private const int BASE_FONT_SIZE = 10;
        /// <summary>
        /// Placeholder text shown when credit figures cannot be parsed.
        /// </summary>
        private const string NOT_AVAIL_TEXT = "N/A";

        #region GUI Variables

        private IContainer components;
        private Label titleLbl;
        private Label customerTitleLbl;
        private Label paymentOptionTitleLbl;
        private Button changeBuyerBtn;
        private FlowLayoutPanel paymentOptionsPnl;

        #endregion GUI Variables
        /// <summary>
        /// Stays null until an option starts checked or is clicked.
        /// </summary>
        public string ChosenPaymentMethod { get; private set; }
        /// <summary>
        /// Starts true and is cleared only by SetNotLegal, so a failed age check keeps Ok disabled
        /// even when the checkbox is ticked.
        /// </summary>
        bool IsLegalCustomer = true;

        public ResursPaymentTransactionMethodDialog(decimal amount)
        {
            InitializeComponent();
            InitializeISUGui();

            SetAmount(amount);
        }

        /// <summary>
        /// Builds the option text from the method name and, when an available amount is given, adds
        /// debt, purchase room and granted credit lines. For example, a credit limit of "10000" and
        /// an available amount of "2500" show a debt of 7500 in the current culture's currency
        /// format.
        /// </summary>
        public void AddPaymentOption((string methodName, string creditLimit, string availableAmount) method, bool isActive)
        {
            var textSb = new StringBuilder();
            textSb.Append(method.methodName);
            if (!string.IsNullOrEmpty(method.availableAmount))
            {
                textSb.Append("\r\n");
                textSb.Append("\r\n");
                var usedAmount = TryGetUsedAmount(method.creditLimit, method.availableAmount);
                textSb.Append("  ");
                textSb.Append(TrAndFormat("Aktuell skuld: {0}", usedAmount.usedCredit));
                textSb.Append(Environment.NewLine);
                textSb.Append("  ");
                textSb.Append(TrAndFormat("Akuellt köputrymme: {0}", usedAmount.availableAmount));
                textSb.Append(Environment.NewLine);
                textSb.Append("  ");
                textSb.Append(TrAndFormat("Beviljad Kredit: {0}", usedAmount.creditLimit));
            }
            textSb.Append(Environment.NewLine);
            textSb.Append("_____________________________");

            string text = textSb.ToString();

            RadioButton optionRadio = new RadioButton() { Checked = isActive, Text = textSb.ToString(), Font = new Font(DefaultFont.FontFamily, BASE_FONT_SIZE, FontStyle.Regular), AutoSize = true, CheckAlign = ContentAlignment.TopLeft };
            // The text is measured with the radio's own font and given 5 pixels of slack, so that
            // every line of the option text fits.
            optionRadio.Height = TextRenderer.MeasureText(text, optionRadio.Font).Height + 5;

            // ChosenPaymentMethod is written when an option is clicked, and for the option that
            // starts checked through isActive.
            if (isActive)
            {
                ChosenPaymentMethod = method.methodName;
            }
            // The lambda captures this option's own tuple, so each radio writes its own method
            // name.
            optionRadio.Click += (o, e) => { ChosenPaymentMethod = method.methodName; };
            paymentOptionsPnl.Controls.Add(optionRadio);

        }

        #region GUI Variables

        private FlowLayoutPanel customerPnl;
        private Panel panel1;
        private Label amountLbl;
        private Button abortBtn;
        private Button okBtn;
        private CheckBox approvedCreditChk;
        private Label notLegalLbl;
        private FlowLayoutPanel customerInfoPnl;
        private Panel panel2;

        void AddCustomerLabel(string text, bool bold)
        {
            var lbl = new Label { Text = text, Font = new Font(DefaultFont.FontFamily, BASE_FONT_SIZE, bold ? FontStyle.Bold : FontStyle.Regular), AutoSize = true };
            customerPnl.Controls.Add(lbl);
        }

        /// <summary>
        /// Adds the title in bold, the value in regular type, and then an empty label as a spacer,
        /// all to customerPnl in that order.
        /// </summary>
        void AddCustomerLabelPair(string title, string value)
        {
            AddCustomerLabel(title, true);
            AddCustomerLabel(value, false);
            AddExtraMargin();
        }

        void AddExtraMargin()
        {
            var lbl = new Label { Text = "", Font = new Font(DefaultFont.FontFamily, BASE_FONT_SIZE), AutoSize = true };
            customerPnl.Controls.Add(lbl);
        }

        /// <summary>
        /// Nothing in the dialog sets IsLegalCustomer back to true, so once this runs Ok stays
        /// disabled for the life of the form.
        /// </summary>
        void SetNotLegal()
        {
            notLegalLbl.Visible = true;
            okBtn.Enabled = false;
            IsLegalCustomer = false;
        }

        #endregion GUI Variables

        #region GUI events
        /// <summary>
        /// Retry is mapped to NewCustomer in ShowDialogFormAction.
        /// </summary>
        private void changeBuyerBtn_Click(object sender, EventArgs e)
        {
            SetDialogResultAndClose(DialogResult.Retry);
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            SetDialogResultAndClose(DialogResult.OK);
        }

        private void abortBtn_Click(object sender, EventArgs e)
        {
            SetDialogResultAndClose(DialogResult.Abort);
        }

        private void approvedCreditChk_CheckedChanged(object sender, EventArgs e)
        {
            // Both the checkbox and the age check must pass, so unchecking the box disables Ok
            // again.
            okBtn.Enabled = approvedCreditChk.Checked && IsLegalCustomer;
        }

        #endregion GUI events

        void SetDialogResultAndClose(DialogResult result)
        {
            DialogResult = result;
            Close();
        }

        void SetAmount(decimal amount)
        {
            // The text set in the designer ("Belopp:  {0}") serves as the format template, so it
            // is translated first and then the formatted amount is put into its placeholder.
            amountLbl.Text = TrAndFormat(amountLbl.Text, DecimalToCurrency(amount) ?? NOT_AVAIL_TEXT);
        }

        /// <summary>
        /// The translated template must keep its {0} placeholder, because string.Format fills it
        /// after translation.
        /// </summary>
        string TrAndFormat(string t, string amount) => string.Format(Dradario.Bribera.Translation.Manager.Tr(t), amount);

        (string creditLimit, string availableAmount, string usedCredit) TryGetUsedAmount(string creditLimit, string availableAmount)
        {
            // Both strings must parse, otherwise all three values become N/A. The used credit is
            // the credit limit minus the available amount.
            if (TryParse(availableAmount, out var availableAmountDecimal) && TryParse(creditLimit, out var creditLimitDecimal))
            {
                var usedCredit = creditLimitDecimal - availableAmountDecimal;

                var availableAmountStr = DecimalToCurrency(availableAmountDecimal);
                var creditLimitStr = DecimalToCurrency(creditLimitDecimal);
                var usedCreditStr = DecimalToCurrency(usedCredit);

                return (creditLimitStr, availableAmountStr, usedCreditStr);
            }
            else
            {
                return (NOT_AVAIL_TEXT, NOT_AVAIL_TEXT, NOT_AVAIL_TEXT);
            }
        }

        private bool TryParse(string s, out decimal d)
        {
            // NumberStyles.Any with the invariant culture reads "1,000.50" as 1000.50, with the
            // comma taken as a thousands separator.
            const NumberStyles numberFormat = NumberStyles.Any;

            if (decimal.TryParse(s, numberFormat, CultureInfo.InvariantCulture, out d))
            {
                return true;
            }

            d = default(decimal);
            return false;
        }

        /// <summary>
        /// Formats the value as currency in the culture from LocaleManager.Language and removes a
        /// zero fraction. For example, "$1,500.00" becomes "$1,500", and a pattern with the symbol
        /// after the number, such as "1500,00 kr", becomes "1500 kr".
        /// </summary>
        private string DecimalToCurrency(decimal d)
        {
            // Passing false ignores the user's overridden regional settings, so the format follows
            // only the culture's defaults.
            var culture = new CultureInfo(LocaleManager.Language, false);
            var numberFormat = culture.NumberFormat;

            string currency = d.ToString("C", numberFormat);

            //Assuming won't have any currencies with same separator
            if (currency.EndsWith(numberFormat.NumberDecimalSeparator + "00"))
            {
                currency = currency.Substring(0, currency.Length - 3);
            }

            string symbolPostfix = numberFormat.NumberDecimalSeparator + "00 " + numberFormat.CurrencySymbol;

            if (currency.EndsWith(symbolPostfix))
            {
                currency = currency.Substring(0, currency.Length - symbolPostfix.Length);
                currency = currency + " " + numberFormat.CurrencySymbol;
            }

            return currency;
        }

        public void AddGovernmentId(string governmentId)
        {
            // The label pair is added before the age check, so the number is shown even when the
            // customer is marked not legal.
            AddCustomerLabelPair("Personnummer", governmentId);
            if (!LocaleManager.IsLegalAge(governmentId))
            {
                SetNotLegal();
            }
        }

        public void AddName(string name)
        {
            AddCustomerLabelPair("Namn", name);
        }

        public void AddPhoneNumber(string phoneNumber)
        {
            AddCustomerLabelPair("Telefonnummer", phoneNumber);
        }

        /// <summary>
        /// Clears the old radios and preselects the first method with a non-blank credit limit.
        /// With methods A (limit "") and B (limit "5000"), B starts checked. If no method has a
        /// limit, the first one starts checked, and an empty list adds nothing.
        /// </summary>
        public void AddPaymentOptions(List<(string methodName, string creditLimit, string availableAmount)> methods)
        {
            CleanPaymentOptions();

            bool isFirst = true;

            var defaultVal = methods.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.creditLimit));

            foreach (var method in methods)
            {
                bool isActive;
                // A tuple whose three fields are all null is what FirstOrDefault returns when no
                // method matched.
                if (defaultVal.methodName == null && defaultVal.creditLimit == null && defaultVal.availableAmount == null)
                {
                    isActive = isFirst;
                }
                else
                {
                    // Every method equal to the default in all three fields gets isActive set.
                    isActive = method.methodName == defaultVal.methodName && method.creditLimit == defaultVal.creditLimit && method.availableAmount == defaultVal.availableAmount;
                }

                AddPaymentOption(method, isActive);

                if (isFirst)
                {
                    //First one is checked
                    isFirst = false;
                }
            }

            // Forces a repaint so the new radios show at once.
            this.Update();
        }

        /// <summary>
        /// Copies the controls to a list first, because removing controls while enumerating the
        /// live collection would change it. Only RadioButtons are removed, and ChosenPaymentMethod
        /// keeps its last value.
        /// </summary>
        void CleanPaymentOptions()
        {
            foreach (var control in paymentOptionsPnl.Controls.Cast<Control>().ToList())
            {
                if (control is RadioButton rbtn)
                {
                    paymentOptionsPnl.Controls.Remove(rbtn);
                }
            }
        }

        public (PaymentFormAction action, string paymentMethodNameId) ShowDialogFormAction()
        {
            PaymentFormAction action;
            string paymentMethodNameId = null;

            // ShowDialog blocks until one of the button handlers sets DialogResult and closes the
            // form.
            var formResult = ShowDialog();
            // OK gives ContinueWithPayment with the chosen method, Retry ("Byt köpare") gives
            // NewCustomer, and Abort gives AbortPayment. Any other result throws. The method name is null unless the result is
            // OK.
            switch (formResult)
            {
                case DialogResult.OK:
                    action = PaymentFormAction.ContinueWithPayment;
                    paymentMethodNameId = ChosenPaymentMethod;
                    break;

                case DialogResult.Retry:
                    action = PaymentFormAction.NewCustomer;
                    break;

                case DialogResult.Abort:
                    action = PaymentFormAction.AbortPayment;
                    break;

                default:
                    throw new InvalidOperationException($"Not implemented: {formResult}");
            }

            return (action, paymentMethodNameId);
        }

        /// <summary>
        /// Frees the designer component container before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        ///// <summary>
        ///// Required method for Designer support - do not modify
        ///// the contents of this method with the code editor.
        ///// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResursPaymentTransactionMethodDialog));
			this.titleLbl = new System.Windows.Forms.Label();
			this.customerTitleLbl = new System.Windows.Forms.Label();
			this.paymentOptionTitleLbl = new System.Windows.Forms.Label();
			this.changeBuyerBtn = new System.Windows.Forms.Button();
			this.notLegalLbl = new System.Windows.Forms.Label();
			this.paymentOptionsPnl = new System.Windows.Forms.FlowLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.approvedCreditChk = new System.Windows.Forms.CheckBox();
			this.amountLbl = new System.Windows.Forms.Label();
			this.abortBtn = new System.Windows.Forms.Button();
			this.okBtn = new System.Windows.Forms.Button();
			this.customerInfoPnl = new System.Windows.Forms.FlowLayoutPanel();
			this.customerPnl = new System.Windows.Forms.FlowLayoutPanel();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.customerInfoPnl.SuspendLayout();
			this.SuspendLayout();
			// 
			// titleLbl
			// 
			this.titleLbl.AutoSize = true;
			this.titleLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.titleLbl.Location = new System.Drawing.Point(286, 20);
			this.titleLbl.Name = "titleLbl";
			this.titleLbl.Size = new System.Drawing.Size(369, 37);
			this.titleLbl.TabIndex = 0;
			this.titleLbl.Text = "Resurs Bank Payments";
			// 
			// customerTitleLbl
			// 
			this.customerTitleLbl.AutoSize = true;
			this.customerTitleLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.customerTitleLbl.Location = new System.Drawing.Point(36, 85);
			this.customerTitleLbl.Name = "customerTitleLbl";
			this.customerTitleLbl.Size = new System.Drawing.Size(159, 25);
			this.customerTitleLbl.TabIndex = 1;
			this.customerTitleLbl.Text = "Kunduppgifter";
			// 
			// paymentOptionTitleLbl
			// 
			this.paymentOptionTitleLbl.AutoSize = true;
			this.paymentOptionTitleLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.paymentOptionTitleLbl.Location = new System.Drawing.Point(307, 85);
			this.paymentOptionTitleLbl.Name = "paymentOptionTitleLbl";
			this.paymentOptionTitleLbl.Size = new System.Drawing.Size(225, 25);
			this.paymentOptionTitleLbl.TabIndex = 2;
			this.paymentOptionTitleLbl.Text = "Debiteringsuppgifter";
			// 
			// changeBuyerBtn
			// 
			this.changeBuyerBtn.AutoSize = true;
			this.changeBuyerBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.changeBuyerBtn.Location = new System.Drawing.Point(13, 19);
			this.changeBuyerBtn.Name = "changeBuyerBtn";
			this.changeBuyerBtn.Padding = new System.Windows.Forms.Padding(10);
			this.changeBuyerBtn.Size = new System.Drawing.Size(106, 47);
			this.changeBuyerBtn.TabIndex = 0;
			this.changeBuyerBtn.Text = "Byt köpare";
			this.changeBuyerBtn.UseVisualStyleBackColor = true;
			this.changeBuyerBtn.Click += new System.EventHandler(this.changeBuyerBtn_Click);
			// 
			// notLegalLbl
			// 
			this.notLegalLbl.AutoSize = true;
			this.notLegalLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.notLegalLbl.ForeColor = System.Drawing.Color.Red;
			this.notLegalLbl.Location = new System.Drawing.Point(13, 69);
			this.notLegalLbl.Name = "notLegalLbl";
			this.notLegalLbl.Size = new System.Drawing.Size(221, 32);
			this.notLegalLbl.TabIndex = 1;
			this.notLegalLbl.Text = "Personen är inte myndig.\r\nEn annan person måste betala!";
			this.notLegalLbl.Visible = false;
			// 
			// paymentOptionsPnl
			// 
			this.paymentOptionsPnl.AutoSize = true;
			this.paymentOptionsPnl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.paymentOptionsPnl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.paymentOptionsPnl.Location = new System.Drawing.Point(19, 0);
			this.paymentOptionsPnl.Name = "paymentOptionsPnl";
			this.paymentOptionsPnl.Padding = new System.Windows.Forms.Padding(10);
			this.paymentOptionsPnl.Size = new System.Drawing.Size(278, 104);
			this.paymentOptionsPnl.TabIndex = 5;
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.paymentOptionsPnl);
			this.panel1.Location = new System.Drawing.Point(293, 126);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(650, 266);
			this.panel1.TabIndex = 6;
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.Controls.Add(this.approvedCreditChk);
			this.panel2.Controls.Add(this.amountLbl);
			this.panel2.Controls.Add(this.abortBtn);
			this.panel2.Controls.Add(this.okBtn);
			this.panel2.Location = new System.Drawing.Point(368, 5);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(281, 260);
			this.panel2.TabIndex = 6;
			// 
			// approvedCreditChk
			// 
			this.approvedCreditChk.AutoSize = true;
			this.approvedCreditChk.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.approvedCreditChk.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.approvedCreditChk.Location = new System.Drawing.Point(7, 3);
			this.approvedCreditChk.Name = "approvedCreditChk";
			this.approvedCreditChk.Size = new System.Drawing.Size(261, 72);
			this.approvedCreditChk.TabIndex = 5;
			this.approvedCreditChk.Text = "Jag försäkrar att kreditförmedlare\r\nlämnade uppgifter är korrekta och att\r\nkunden " +
    "har gett sitt tillstånd till en\r\neventuell kreditprövning";
			this.approvedCreditChk.UseVisualStyleBackColor = true;
			this.approvedCreditChk.CheckedChanged += new System.EventHandler(this.approvedCreditChk_CheckedChanged);
			// 
			// amountLbl
			// 
			this.amountLbl.AutoSize = true;
			this.amountLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
			this.amountLbl.Location = new System.Drawing.Point(3, 137);
			this.amountLbl.Name = "amountLbl";
			this.amountLbl.Size = new System.Drawing.Size(119, 24);
			this.amountLbl.TabIndex = 3;
			this.amountLbl.Text = "Belopp:  {0}";
			// 
			// abortBtn
			// 
			this.abortBtn.AutoSize = true;
			this.abortBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.abortBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.abortBtn.Location = new System.Drawing.Point(139, 210);
			this.abortBtn.Name = "abortBtn";
			this.abortBtn.Padding = new System.Windows.Forms.Padding(10);
			this.abortBtn.Size = new System.Drawing.Size(106, 47);
			this.abortBtn.TabIndex = 2;
			this.abortBtn.Text = "Avbryt";
			this.abortBtn.UseVisualStyleBackColor = true;
			this.abortBtn.Click += new System.EventHandler(this.abortBtn_Click);
			// 
			// okBtn
			// 
			this.okBtn.AutoSize = true;
			this.okBtn.Enabled = false;
			this.okBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.okBtn.Location = new System.Drawing.Point(3, 210);
			this.okBtn.Name = "okBtn";
			this.okBtn.Padding = new System.Windows.Forms.Padding(10);
			this.okBtn.Size = new System.Drawing.Size(106, 47);
			this.okBtn.TabIndex = 1;
			this.okBtn.Text = "Ok";
			this.okBtn.UseVisualStyleBackColor = true;
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// customerInfoPnl
			// 
			this.customerInfoPnl.AutoSize = true;
			this.customerInfoPnl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.customerInfoPnl.Controls.Add(this.customerPnl);
			this.customerInfoPnl.Controls.Add(this.changeBuyerBtn);
			this.customerInfoPnl.Controls.Add(this.notLegalLbl);
			this.customerInfoPnl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.customerInfoPnl.Location = new System.Drawing.Point(41, 126);
			this.customerInfoPnl.Name = "customerInfoPnl";
			this.customerInfoPnl.Padding = new System.Windows.Forms.Padding(10);
			this.customerInfoPnl.Size = new System.Drawing.Size(249, 113);
			this.customerInfoPnl.TabIndex = 7;
			// 
			// customerPnl
			// 
			this.customerPnl.AutoSize = true;
			this.customerPnl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.customerPnl.Location = new System.Drawing.Point(13, 13);
			this.customerPnl.Name = "customerPnl";
			this.customerPnl.Size = new System.Drawing.Size(0, 0);
			this.customerPnl.TabIndex = 4;
			// 
			// ResursPaymentTransactionMethodDialog
			// 
			this.AcceptButton = this.okBtn;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.CancelButton = this.abortBtn;
			this.ClientSize = new System.Drawing.Size(989, 456);
			this.ControlBox = false;
			this.Controls.Add(this.customerInfoPnl);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.paymentOptionTitleLbl);
			this.Controls.Add(this.customerTitleLbl);
			this.Controls.Add(this.titleLbl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ResursPaymentTransactionMethodDialog";
			this.Padding = new System.Windows.Forms.Padding(20, 20, 20, 40);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.customerInfoPnl.ResumeLayout(false);
			this.customerInfoPnl.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }


		#endregion
	}
}
