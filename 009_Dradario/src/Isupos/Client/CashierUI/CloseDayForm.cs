/*
 * Runs the day closing in a modal dialog. "Genomför dagsavslut" creates a Z report, starts the
 * card terminal's automatic Z report and waits for it to finish. It then reports the new report
 * number, or explains why no report was made. The X-report button prints without closing the day.
 * The receipt-printer choice is read from the ZReportPreferedPrinter setting when the form is
 * built and written back on every close.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dradario.Isupos.UiManager.Gui;
using Dradario.Isupos.Client.Base;
using System.Reflection;
using Dradario.Isupos.UiManager;
using log4net;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.CashierUI
{
    public class CloseDayForm : ISUGuiForm
    {
        private static readonly ILog log = LogManager.GetLogger
            (MethodBase.GetCurrentMethod().DeclaringType);

        public CloseDayForm()
        {
            InitializeComponent();
            Translation.Manager.Initialize(this);
            // Must follow InitializeComponent, because it overrides the checkbox's designer
            // default of checked.
            SetPrinterCheckbox();
            richTextBox1.Text = Translation.Manager.Tr("Vill du göra ett dagsavslut?\n\nDu kan välja att inte skriva ut någon Z-Dagrapport. Rapporten sparas och\nkan skrivas ut vid ett senare tillfälle.\n\nDu kan även välja att skriva ut en X-Dagrapport. Inget dagsavslut kommer då att ske.");
            InitializeISUGui();
        }

        private void btnCloseDay_Click(object sender, EventArgs e)
        {

            Client.Base.Data.Reports.ReportEntry rep
                = Cashier.GenerateNewZReport(printZ.Checked,chkReceiptPrinter.Checked);
            Cashier.AutomaticCreditCardZReport(printZ.Checked);

            // Polls every 100 ms while the terminal reports AutomatZReport. DoEvents keeps the
            // form painting and processing messages during the wait, which can last indefinitely
            // if the flag never clears.
            while (Cashier.CTerm.AutomatZReport)
            {
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }

            // A null report means nothing was created. The form stays open, so the user can cancel
            // or print an X report.
            if (rep == null)
            {
                MessageBox.Show(this, Translation.Manager.Tr("Inget dagsavslut är gjort eftersom det inte har skapats några nya kvitton sedan föregående dagsavslut."));
                return;
            }
            else
            {
                MessageBox.Show(this, string.Format(Translation.Manager.Tr("En Z-Dagrapport är skapad. Den har löpnummer: {0}"), rep.ReportNumber));
                Cashier.SetSetting("__NO_SALE_DONE_SINCE_LAST_CLOSURE", true);
            }
            // Reached only after a Z report was created.
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Exceptions are logged and swallowed, and the form stays open either way.
                Cashier.GenerateNewXReport(chkReceiptPrinter.Checked);
            }
            catch (Exception ex)
            {
                log.Error("Error while generating X report.", ex);
            }
        }

        private void SetPrinterCheckbox()
        {
            object obj = Cashier.GetSetting("ZReportPreferedPrinter");
            if(obj != null)
            {
                // The stored value must be a bool, or the cast throws. A missing setting leaves
                // the box checked.
                chkReceiptPrinter.Checked = (bool)obj;
            }
        }

        private void CloseDayForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saved on every close, including Cancel and Esc, not only after a successful closing.
            Cashier.SetSetting("ZReportPreferedPrinter", chkReceiptPrinter.Checked);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnCancel is both AcceptButton and CancelButton, so Enter and Esc both cancel. The
        /// constructor replaces richTextBox1's resource text with a translated string.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CloseDayForm));
            this.printZ = new CheckBox();
            this.button1 = new Button();
            this.btnCloseDay = new Button();
            this.btnCancel = new Button();
            this.richTextBox1 = new RichTextBox();
            this.chkReceiptPrinter = new CheckBox();
            this.SuspendLayout();

            this.printZ.AutoSize = true;
            this.printZ.Checked = true;
            this.printZ.CheckState = CheckState.Checked;
            this.printZ.Location = new Point(25, 144);
            this.printZ.Name = "printZ";
            this.printZ.Size = new Size(128, 17);
            this.printZ.TabIndex = 0;
            this.printZ.Text = "Skriv ut Z-Dagrapport";
            this.printZ.UseVisualStyleBackColor = true;

            this.button1.Location = new Point(307, 152);
            this.button1.Name = "button1";
            this.button1.Size = new Size(128, 31);
            this.button1.TabIndex = 1;
            this.button1.Text = "Skriv ut X-Dagrapport";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);

            this.btnCloseDay.Location = new Point(307, 189);
            this.btnCloseDay.Name = "btnCloseDay";
            this.btnCloseDay.Size = new Size(129, 35);
            this.btnCloseDay.TabIndex = 2;
            this.btnCloseDay.Text = "Genomför dagsavslut";
            this.btnCloseDay.UseVisualStyleBackColor = true;
            this.btnCloseDay.Click += new EventHandler(this.btnCloseDay_Click);

            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(25, 190);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(85, 33);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Avbryt";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            this.richTextBox1.BackColor = SystemColors.Control;
            this.richTextBox1.BorderStyle = BorderStyle.None;
            this.richTextBox1.Location = new Point(12, 12);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new Size(423, 111);
            this.richTextBox1.TabIndex = 4;
            this.richTextBox1.Text = resources.GetString("richTextBox1.Text");

            this.chkReceiptPrinter.AutoSize = true;
            this.chkReceiptPrinter.Checked = true;
            this.chkReceiptPrinter.CheckState = CheckState.Checked;
            this.chkReceiptPrinter.Location = new Point(25, 167);
            this.chkReceiptPrinter.Name = "chkReceiptPrinter";
            this.chkReceiptPrinter.Size = new Size(149, 17);
            this.chkReceiptPrinter.TabIndex = 5;
            this.chkReceiptPrinter.Text = "Skriv ut på kvittoskrivaren";
            this.chkReceiptPrinter.UseVisualStyleBackColor = true;

            this.AcceptButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(448, 236);
            this.Controls.Add(this.chkReceiptPrinter);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCloseDay);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.printZ);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CloseDayForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Dagsavslut";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.CloseDayForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private CheckBox printZ;
        private Button button1;
        private Button btnCloseDay;
        private Button btnCancel;
        private RichTextBox richTextBox1;
        private CheckBox chkReceiptPrinter;

    }
}
