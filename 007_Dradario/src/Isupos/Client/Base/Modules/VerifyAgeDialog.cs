/*
 * A modal touch-screen dialog where the operator enters a birth date or personal ID number, by
 * keypad buttons or keyboard, to check that a customer has reached RequiredAge. Every change to
 * the text box runs ValidateAge. A valid, old-enough birth date shows the approved status and
 * enables the done button; otherwise the known button stays available as a manual override. The
 * result reaches the caller through DialogResult: OK from done or known, Cancel from cancel.
 * Handlers for the text box and keys are attached in the Shown handler, not in
 * InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using log4net.Repository;
using System.Globalization;
using Dradario.Isupos.Client.Base.Data;
using Dradario.Bribera.Translation;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.Modules
{
    public class VerifyAgeDialog : Form
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel buttonPanel;
        private Button btn5;
        private Button btnClear;
        private Button btn0;
        private Button btnDone;
        private Button btn3;
        private Button btn2;
        private Button btn7;
        private Button btn1;
        private Button btn8;
        private Button btn6;
        private Button btn9;
        private Button btn4;
        private Button cancel;
        private Button known;
        private Label label1;
        private Label statusLabel;
        private Panel panel1;
        private TextBox IdNumber;

        /// <summary>
        /// Age in years that the customer must have reached; it feeds the prompt and every check.
        /// Set it before the dialog is shown. At 0, any date that parses and lies in the past
        /// passes.
        /// </summary>
        public int RequiredAge { get; set; }

        public VerifyAgeDialog()
        {
            InitializeComponent();

        }

        private void btn0_Click(object sender, EventArgs e)
        {
            // A click raised with the shared EventArgs.Empty object adds no digit. EventArgs does
            // not override Equals, so this is a reference comparison.
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "0";
            
        }

        private void btn1_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "1";

        }

        private void btn2_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "2";
            
        }

        private void btn3_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "3";

        }

        private void btn4_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "4";
            
        }

        private void btn5_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "5";

        }

        private void btn6_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "6";

        }

        private void btn7_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "7";

        }

        private void btn8_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "8";

        }

        private void btn9_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            IdNumber.Text += "9";

        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            // Acts as backspace: it drops the last character and does nothing when the text is
            // empty.
            if (IdNumber.Text.Length > 0)
                IdNumber.Text = IdNumber.Text.Substring(0,IdNumber.Text.Length - 1);
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            if (e.Equals(EventArgs.Empty))
                return;

            // The done button is enabled only after ValidateAge has approved the input, so OK from
            // here always follows a passed check.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void VerifyAgeDialog_Shown(object sender, EventArgs e)
        {
            label1.Text = Manager.Tr("Kontrollera att kunden är minst") + String.Format(" {0} ", RequiredAge) + Manager.Tr("år") + "\n"
                        + Manager.Tr("Mata in födelsedatum eller scanna ID kort");
            // This clears the designer's sample text before TextChanged is subscribed, so the
            // clearing does not trigger validation.
            IdNumber.Text = "";
            IdNumber.ShortcutsEnabled = false;
            IdNumber.KeyDown += IdNumber_KeyDown;
            KeyPress += VerifyAgeDialog_KeyPress;
            // KeyPreview lets the form's KeyPress handler see every key before the focused control
            // does.
            KeyPreview = true;
            IdNumber.TextChanged += IdNumber_TextChanged;
            btnDone.Enabled = false;
            ShowNotOk();
        }

        private void IdNumber_TextChanged(object sender, EventArgs e)
        {
            ValidateAge();
        }

        private void IdNumber_KeyDown(object sender, KeyEventArgs e)
        {
            // Return is swallowed so that it neither reaches the text box nor adds anything to it.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void VerifyAgeDialog_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Non-digit printable characters are blocked. Control characters such as backspace
            // pass. If the text box lacks focus, a typed digit is appended here; when it has
            // focus, the box inserts the digit itself, so nothing is doubled.
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);

            if (char.IsDigit(e.KeyChar) && !IdNumber.Focused)
                IdNumber.Text += e.KeyChar.ToString();
        }

        private void known_Click(object sender, EventArgs e)
        {
            // Manual approval that skips the date check entirely.
            ShowOk();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ShowOk()
        {
            statusLabel.Text = Manager.Tr("Godkänd");
            statusLabel.ForeColor = Color.DarkGreen;
        }

        private void ShowNotOk()
        {
            statusLabel.Text = Manager.Tr("Ej Godkänd");
            statusLabel.ForeColor = Color.Red;
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ValidateAge()
        {
            DateTime birthdate;
            // A birth date counts as old enough when date plus RequiredAge is strictly before now.
            // That time is midnight of the birthday, so any later moment that day passes. Legal
            // values other than SE and NO always fall through to not approved.
            switch (LocaleManager.Legal)
            {
                case "SE":
                    // For "197001011122", the yyMMdd parse of "197001" fails on month 70. The
                    // else-if then parses "19700101" as yyyyMMdd. The else-if runs whenever this
                    // whole condition is false, including a six-digit date that parsed but was too
                    // young.
                    if (IdNumber.Text.Length >= 6 && DateTime.TryParseExact(IdNumber.Text.Substring(0, 6), "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthdate)
                        && birthdate.AddYears(RequiredAge) < DateTime.Now)
                    {
                        ShowOk();
                        btnDone.Enabled = true;
                        known.Enabled = false;
                        return;
                    }
                    else if (IdNumber.Text.StartsWith("19") || IdNumber.Text.StartsWith("20"))
                    {
                        if (IdNumber.Text.Length >= 8 && DateTime.TryParseExact(IdNumber.Text.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthdate)
                            && birthdate.AddYears(RequiredAge) < DateTime.Now)
                        {
                            ShowOk();
                            btnDone.Enabled = true;
                            known.Enabled = false;
                            return;
                        }
                    }
                    break;
                case "NO":
                    // Norwegian input begins day-first, so the first six characters are read as
                    // ddMMyy.
                    if (IdNumber.Text.Length >= 6 && DateTime.TryParseExact(IdNumber.Text.Substring(0, 6), "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthdate)
                        && birthdate.AddYears(RequiredAge) < DateTime.Now)
                    {
                        ShowOk();
                        btnDone.Enabled = true;
                        known.Enabled = false;
                        return;
                    }
                    break;
            }
            // Any failed or partial input resets the state: done is disabled and known is enabled
            // again.
            ShowNotOk();
            btnDone.Enabled = false;
            known.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null unless something assigns it, hence the guard.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid has seven columns, two of them 10-pixel spacers, and five rows. The text box
        /// panel spans all of row 0, btn0 spans three columns and btnDone spans two rows. The
        /// sample text set here is cleared when the dialog is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonPanel = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.IdNumber = new TextBox();
            this.btn5 = new Button();
            this.btnClear = new Button();
            this.btn0 = new Button();
            this.btnDone = new Button();
            this.btn3 = new Button();
            this.btn2 = new Button();
            this.btn7 = new Button();
            this.btn1 = new Button();
            this.btn8 = new Button();
            this.btn6 = new Button();
            this.btn9 = new Button();
            this.btn4 = new Button();
            this.cancel = new Button();
            this.known = new Button();
            this.label1 = new Label();
            this.statusLabel = new Label();
            this.buttonPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonPanel.AutoSize = true;
            this.buttonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonPanel.ColumnCount = 7;
            this.buttonPanel.ColumnStyles.Add(new ColumnStyle());
            this.buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.buttonPanel.ColumnStyles.Add(new ColumnStyle());
            this.buttonPanel.ColumnStyles.Add(new ColumnStyle());
            this.buttonPanel.ColumnStyles.Add(new ColumnStyle());
            this.buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.buttonPanel.ColumnStyles.Add(new ColumnStyle());
            this.buttonPanel.Controls.Add(this.panel1, 0, 0);
            this.buttonPanel.Controls.Add(this.btn5, 3, 2);
            this.buttonPanel.Controls.Add(this.btnClear, 6, 1);
            this.buttonPanel.Controls.Add(this.btn0, 2, 4);
            this.buttonPanel.Controls.Add(this.btnDone, 6, 3);
            this.buttonPanel.Controls.Add(this.btn3, 4, 3);
            this.buttonPanel.Controls.Add(this.btn2, 3, 3);
            this.buttonPanel.Controls.Add(this.btn7, 2, 1);
            this.buttonPanel.Controls.Add(this.btn1, 2, 3);
            this.buttonPanel.Controls.Add(this.btn8, 3, 1);
            this.buttonPanel.Controls.Add(this.btn6, 4, 2);
            this.buttonPanel.Controls.Add(this.btn9, 4, 1);
            this.buttonPanel.Controls.Add(this.btn4, 2, 2);
            this.buttonPanel.Location = new Point(2, 53);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.RowCount = 5;
            this.buttonPanel.RowStyles.Add(new RowStyle());
            this.buttonPanel.RowStyles.Add(new RowStyle());
            this.buttonPanel.RowStyles.Add(new RowStyle());
            this.buttonPanel.RowStyles.Add(new RowStyle());
            this.buttonPanel.RowStyles.Add(new RowStyle());
            this.buttonPanel.Size = new Size(424, 463);
            this.buttonPanel.TabIndex = 19;
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonPanel.SetColumnSpan(this.panel1, 7);
            this.panel1.Controls.Add(this.IdNumber);
            this.panel1.Location = new Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(418, 53);
            this.panel1.TabIndex = 19;
            // 
            // IdNumber
            // 
            this.IdNumber.Font = new Font("Microsoft Sans Serif", 21.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.IdNumber.Location = new Point(13, 10);
            this.IdNumber.Name = "IdNumber";
            this.IdNumber.Size = new Size(401, 40);
            this.IdNumber.TabIndex = 20;
            this.IdNumber.Text = "197001011122";
            // 
            // btn5
            // 
            this.btn5.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn5.Location = new Point(114, 163);
            this.btn5.Name = "btn5";
            this.btn5.Size = new Size(95, 95);
            this.btn5.TabIndex = 4;
            this.btn5.Text = "5";
            this.btn5.UseVisualStyleBackColor = true;
            this.btn5.Click += new EventHandler(this.btn5_Click);
            // 
            // btnClear
            // 
            this.btnClear.Font = new Font("Microsoft Sans Serif", 26.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnClear.Location = new Point(326, 62);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(95, 95);
            this.btnClear.TabIndex = 16;
            this.btnClear.Text = "⌫";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // btn0
            // 
            this.buttonPanel.SetColumnSpan(this.btn0, 3);
            this.btn0.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn0.Location = new Point(13, 365);
            this.btn0.Name = "btn0";
            this.btn0.Size = new Size(297, 95);
            this.btn0.TabIndex = 9;
            this.btn0.Text = "0";
            this.btn0.UseVisualStyleBackColor = true;
            this.btn0.Click += new EventHandler(this.btn0_Click);
            // 
            // btnDone
            // 
            this.btnDone.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnDone.Location = new Point(326, 264);
            this.btnDone.Name = "btnDone";
            this.buttonPanel.SetRowSpan(this.btnDone, 2);
            this.btnDone.Size = new Size(95, 196);
            this.btnDone.TabIndex = 15;
            this.btnDone.Text = "Klar";
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new EventHandler(this.btnDone_Click);
            // 
            // btn3
            // 
            this.btn3.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn3.Location = new Point(215, 264);
            this.btn3.Name = "btn3";
            this.btn3.Size = new Size(95, 95);
            this.btn3.TabIndex = 8;
            this.btn3.Text = "3";
            this.btn3.UseVisualStyleBackColor = true;
            this.btn3.Click += new EventHandler(this.btn3_Click);
            // 
            // btn2
            // 
            this.btn2.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn2.Location = new Point(114, 264);
            this.btn2.Name = "btn2";
            this.btn2.Size = new Size(95, 95);
            this.btn2.TabIndex = 7;
            this.btn2.Text = "2";
            this.btn2.UseVisualStyleBackColor = true;
            this.btn2.Click += new EventHandler(this.btn2_Click);
            // 
            // btn7
            // 
            this.btn7.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn7.Location = new Point(13, 62);
            this.btn7.Name = "btn7";
            this.btn7.Size = new Size(95, 95);
            this.btn7.TabIndex = 0;
            this.btn7.Text = "7";
            this.btn7.UseVisualStyleBackColor = true;
            this.btn7.Click += new EventHandler(this.btn7_Click);
            // 
            // btn1
            // 
            this.btn1.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn1.Location = new Point(13, 264);
            this.btn1.Name = "btn1";
            this.btn1.Size = new Size(95, 95);
            this.btn1.TabIndex = 6;
            this.btn1.Text = "1";
            this.btn1.UseVisualStyleBackColor = true;
            this.btn1.Click += new EventHandler(this.btn1_Click);
            // 
            // btn8
            // 
            this.btn8.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn8.Location = new Point(114, 62);
            this.btn8.Name = "btn8";
            this.btn8.Size = new Size(95, 95);
            this.btn8.TabIndex = 1;
            this.btn8.Text = "8";
            this.btn8.UseVisualStyleBackColor = true;
            this.btn8.Click += new EventHandler(this.btn8_Click);
            // 
            // btn6
            // 
            this.btn6.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn6.Location = new Point(215, 163);
            this.btn6.Name = "btn6";
            this.btn6.Size = new Size(95, 95);
            this.btn6.TabIndex = 5;
            this.btn6.Text = "6";
            this.btn6.UseVisualStyleBackColor = true;
            this.btn6.Click += new EventHandler(this.btn6_Click);
            // 
            // btn9
            // 
            this.btn9.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn9.Location = new Point(215, 62);
            this.btn9.Name = "btn9";
            this.btn9.Size = new Size(95, 95);
            this.btn9.TabIndex = 2;
            this.btn9.Text = "9";
            this.btn9.UseVisualStyleBackColor = true;
            this.btn9.Click += new EventHandler(this.btn9_Click);
            // 
            // btn4
            // 
            this.btn4.Font = new Font("Microsoft Sans Serif", 27.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btn4.Location = new Point(13, 163);
            this.btn4.Name = "btn4";
            this.btn4.Size = new Size(95, 95);
            this.btn4.TabIndex = 3;
            this.btn4.Text = "4";
            this.btn4.UseVisualStyleBackColor = true;
            this.btn4.Click += new EventHandler(this.btn4_Click);
            // 
            // cancel
            // 
            this.cancel.Font = new Font("Microsoft Sans Serif", 21.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.cancel.Location = new Point(15, 584);
            this.cancel.Name = "cancel";
            this.cancel.Size = new Size(194, 83);
            this.cancel.TabIndex = 20;
            this.cancel.Text = "Avbryt";
            this.cancel.UseVisualStyleBackColor = true;
            this.cancel.Click += new EventHandler(this.cancel_Click);
            // 
            // known
            // 
            this.known.Font = new Font("Microsoft Sans Serif", 21.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.known.Location = new Point(229, 584);
            this.known.Name = "known";
            this.known.Size = new Size(194, 83);
            this.known.TabIndex = 21;
            this.known.Text = "Känd";
            this.known.UseVisualStyleBackColor = true;
            this.known.Click += new EventHandler(this.known_Click);
            // 
            // label1
            // 
            this.label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(2, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(424, 44);
            this.label1.TabIndex = 22;
            this.label1.Text = "Information";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // statusLabel
            // 
            this.statusLabel.BackColor = Color.White;
            this.statusLabel.BorderStyle = BorderStyle.FixedSingle;
            this.statusLabel.FlatStyle = FlatStyle.Flat;
            this.statusLabel.Font = new Font("Microsoft Sans Serif", 24F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.statusLabel.ForeColor = SystemColors.WindowText;
            this.statusLabel.Location = new Point(18, 526);
            this.statusLabel.Margin = new Padding(3, 10, 3, 10);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(405, 45);
            this.statusLabel.TabIndex = 23;
            this.statusLabel.Text = "Status okänd";
            this.statusLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // VerifyAgeDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(437, 675);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.known);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "VerifyAgeDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ID Kontroll";
            this.Shown += new EventHandler(this.VerifyAgeDialog_Shown);
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
