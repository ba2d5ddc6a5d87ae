/*
 * Shows a settings dialog that edits the shared ApplicationSettings.Instance. On Shown it loads
 * the username, password, two flags and five printer names into the controls. Each change handler
 * writes its new value back and calls Save at once, but skips the write when the value already
 * matches. The five printer boxes map to slots 0–4 through ChangePrinter, which ignores slots past
 * the end of PrinterNames. Closing the form restarts DataLoader.Instance after all edits; a
 * failure there is logged as fatal and the close goes on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    public class SettingsForm : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IContainer components;
        private TextBox txtUsername;
        private TextBox txtPassword;
        private ComboBox comboPrinter1;
        private CheckBox chkStartMinimized;
        private CheckBox chkNotifyWhenMinimized;
        private Label label2;
        private Label label3;
        private Label printer1Lbl;
        private Button button1;
        private Label printer2Lbl;
        private ComboBox comboPrinter2;
        private Label printer3Lbl;
        private ComboBox comboPrinter3;
        private Label printer4Lbl;
        private ComboBox comboPrinter4;
        private Label printer5Lbl;
        private ComboBox comboPrinter5;

        public SettingsForm()
        {
            InitializeComponent();

            // Only the first printer box is limited to list entries. Boxes 2–5 stay editable, so
            // their TextChanged is also wired to the same handlers, and typed names are saved as
            // well as picked ones, one Save per keystroke.
            this.comboPrinter1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboPrinter2.TextChanged += new System.EventHandler(this.comboPrinter2_SelectedIndexChanged);
            this.comboPrinter3.TextChanged += new System.EventHandler(this.comboPrinter3_SelectedIndexChanged);
            this.comboPrinter4.TextChanged += new System.EventHandler(this.comboPrinter4_SelectedIndexChanged);
            this.comboPrinter5.TextChanged += new System.EventHandler(this.comboPrinter5_SelectedIndexChanged);
        }

        private void SettingsForm_Shown(object sender, EventArgs e)
        {
            // Assigning these Text and Checked values raises the change handlers below. Each
            // handler compares against the stored value first, so loading the form writes nothing
            // back.
            txtUsername.Text = ApplicationSettings.Instance.Apps.Username;
            txtPassword.Text = ApplicationSettings.Instance.Apps.Password;
            chkNotifyWhenMinimized.Checked = ApplicationSettings.Instance.NotifyWhenMinimized;
            chkStartMinimized.Checked = ApplicationSettings.Instance.StartMinimized;
            comboPrinter1.Items.Clear();
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                comboPrinter1.Items.Add(printer);
                comboPrinter2.Items.Add(printer);
                comboPrinter3.Items.Add(printer);
                comboPrinter4.Items.Add(printer);
                comboPrinter5.Items.Add(printer);
            }
            // The item lists are filled before Text is set, so a stored name that matches an
            // installed printer becomes the selected entry.
            comboPrinter1.Text = ApplicationSettings.Instance.PrinterNames[0];
            comboPrinter2.Text = ApplicationSettings.Instance.PrinterNames[1];
            comboPrinter3.Text = ApplicationSettings.Instance.PrinterNames[2];
            comboPrinter4.Text = ApplicationSettings.Instance.PrinterNames[3];
            comboPrinter5.Text = ApplicationSettings.Instance.PrinterNames[4];
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void txtUsername_TextChanged(object sender, EventArgs e)
        {
            // Because of this comparison, the loads in SettingsForm_Shown and repeated identical
            // values skip Save. Every real edit still saves immediately, one keystroke at a time.
            if (ApplicationSettings.Instance.Apps.Username != txtUsername.Text)
            {
                ApplicationSettings.Instance.Apps.Username = txtUsername.Text;
                ApplicationSettings.Instance.Save();
            }
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            if (ApplicationSettings.Instance.Apps.Password != txtPassword.Text)
            {
                ApplicationSettings.Instance.Apps.Password = txtPassword.Text;
                ApplicationSettings.Instance.Save();
            }
        }

        private void comboPrinter1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangePrinter(0, comboPrinter1.Text);
        }

        private void comboPrinter2_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangePrinter(1, comboPrinter2.Text);
        }

        private void comboPrinter3_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangePrinter(2, comboPrinter3.Text);
        }

        private void comboPrinter4_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangePrinter(3, comboPrinter4.Text);
        }

        private void comboPrinter5_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangePrinter(4, comboPrinter5.Text);
        }

        private void chkStartMinimized_CheckedChanged(object sender, EventArgs e)
        {
            if (ApplicationSettings.Instance.StartMinimized != chkStartMinimized.Checked)
            {
                ApplicationSettings.Instance.StartMinimized = chkStartMinimized.Checked;
                ApplicationSettings.Instance.Save();
            }
        }

        private void chkNotifyWhenMinimized_CheckedChanged(object sender, EventArgs e)
        {
            if (ApplicationSettings.Instance.NotifyWhenMinimized != chkNotifyWhenMinimized.Checked)
            {
                ApplicationSettings.Instance.NotifyWhenMinimized = chkNotifyWhenMinimized.Checked;
                ApplicationSettings.Instance.Save();
            }
        }

        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Runs on every close path, including the Stäng button, which only calls Close. An
                // exception from Restart is logged as fatal and swallowed, so the form still
                // closes.
                DataLoader.Instance.Restart();
            }
            catch (Exception ex)
            {
                log.Fatal(ex);
            }
        }

        private void ChangePrinter(int index, string printerName)
        {
            // PrinterIndexExists guards the write. If PrinterNames is too short, for example
            // length 3 with index 4, the change is dropped and nothing is saved.
            if (PrinterIndexExists(index) && ApplicationSettings.Instance.PrinterNames[index] != printerName)
            {
                ApplicationSettings.Instance.PrinterNames[index] = printerName;
                ApplicationSettings.Instance.Save();
            }
        }

        private bool PrinterIndexExists(int index)
        {
            // True when index is less than Length. Callers pass only the fixed values 0 to 4.
            return ApplicationSettings.Instance.PrinterNames.Length > index;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components. The child controls are disposed by
            // base.Dispose through the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.comboPrinter1 = new System.Windows.Forms.ComboBox();
            this.chkStartMinimized = new System.Windows.Forms.CheckBox();
            this.chkNotifyWhenMinimized = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.printer1Lbl = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.printer2Lbl = new System.Windows.Forms.Label();
            this.comboPrinter2 = new System.Windows.Forms.ComboBox();
            this.printer3Lbl = new System.Windows.Forms.Label();
            this.comboPrinter3 = new System.Windows.Forms.ComboBox();
            this.printer4Lbl = new System.Windows.Forms.Label();
            this.comboPrinter4 = new System.Windows.Forms.ComboBox();
            this.printer5Lbl = new System.Windows.Forms.Label();
            this.comboPrinter5 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(108, 12);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(219, 20);
            this.txtUsername.TabIndex = 1;
            this.txtUsername.TextChanged += new System.EventHandler(this.txtUsername_TextChanged);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(108, 38);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(219, 20);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // comboPrinter1
            // 
            this.comboPrinter1.FormattingEnabled = true;
            this.comboPrinter1.Location = new System.Drawing.Point(108, 65);
            this.comboPrinter1.Name = "comboPrinter1";
            this.comboPrinter1.Size = new System.Drawing.Size(219, 21);
            this.comboPrinter1.TabIndex = 3;
            this.comboPrinter1.SelectedIndexChanged += new System.EventHandler(this.comboPrinter1_SelectedIndexChanged);
            // 
            // chkStartMinimized
            // 
            this.chkStartMinimized.AutoSize = true;
            this.chkStartMinimized.Location = new System.Drawing.Point(108, 236);
            this.chkStartMinimized.Name = "chkStartMinimized";
            this.chkStartMinimized.Size = new System.Drawing.Size(129, 17);
            this.chkStartMinimized.TabIndex = 4;
            this.chkStartMinimized.Text = "Starta i minimerat läge";
            this.chkStartMinimized.UseVisualStyleBackColor = true;
            this.chkStartMinimized.CheckedChanged += new System.EventHandler(this.chkStartMinimized_CheckedChanged);
            // 
            // chkNotifyWhenMinimized
            // 
            this.chkNotifyWhenMinimized.AutoSize = true;
            this.chkNotifyWhenMinimized.Location = new System.Drawing.Point(108, 260);
            this.chkNotifyWhenMinimized.Name = "chkNotifyWhenMinimized";
            this.chkNotifyWhenMinimized.Size = new System.Drawing.Size(190, 17);
            this.chkNotifyWhenMinimized.TabIndex = 5;
            this.chkNotifyWhenMinimized.Text = "Notifiera nya ordrar i minimerat läge";
            this.chkNotifyWhenMinimized.UseVisualStyleBackColor = true;
            this.chkNotifyWhenMinimized.CheckedChanged += new System.EventHandler(this.chkNotifyWhenMinimized_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Användarnamn";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 41);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Lösenord";
            // 
            // printer1Lbl
            // 
            this.printer1Lbl.AutoSize = true;
            this.printer1Lbl.Location = new System.Drawing.Point(10, 68);
            this.printer1Lbl.Name = "printer1Lbl";
            this.printer1Lbl.Size = new System.Drawing.Size(55, 13);
            this.printer1Lbl.TabIndex = 9;
            this.printer1Lbl.Text = "Skrivare 1";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(216, 300);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(111, 40);
            this.button1.TabIndex = 10;
            this.button1.Text = "Stäng";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // printer2Lbl
            // 
            this.printer2Lbl.AutoSize = true;
            this.printer2Lbl.Location = new System.Drawing.Point(10, 99);
            this.printer2Lbl.Name = "printer2Lbl";
            this.printer2Lbl.Size = new System.Drawing.Size(55, 13);
            this.printer2Lbl.TabIndex = 12;
            this.printer2Lbl.Text = "Skrivare 2";
            // 
            // comboPrinter2
            // 
            this.comboPrinter2.FormattingEnabled = true;
            this.comboPrinter2.Location = new System.Drawing.Point(108, 96);
            this.comboPrinter2.Name = "comboPrinter2";
            this.comboPrinter2.Size = new System.Drawing.Size(219, 21);
            this.comboPrinter2.TabIndex = 11;
            this.comboPrinter2.SelectedIndexChanged += new System.EventHandler(this.comboPrinter2_SelectedIndexChanged);
            // 
            // printer3Lbl
            // 
            this.printer3Lbl.AutoSize = true;
            this.printer3Lbl.Location = new System.Drawing.Point(10, 130);
            this.printer3Lbl.Name = "printer3Lbl";
            this.printer3Lbl.Size = new System.Drawing.Size(55, 13);
            this.printer3Lbl.TabIndex = 14;
            this.printer3Lbl.Text = "Skrivare 3";
            // 
            // comboPrinter3
            // 
            this.comboPrinter3.FormattingEnabled = true;
            this.comboPrinter3.Location = new System.Drawing.Point(108, 127);
            this.comboPrinter3.Name = "comboPrinter3";
            this.comboPrinter3.Size = new System.Drawing.Size(219, 21);
            this.comboPrinter3.TabIndex = 13;
            this.comboPrinter3.SelectedIndexChanged += new System.EventHandler(this.comboPrinter3_SelectedIndexChanged);
            // 
            // printer4Lbl
            // 
            this.printer4Lbl.AutoSize = true;
            this.printer4Lbl.Location = new System.Drawing.Point(10, 162);
            this.printer4Lbl.Name = "printer4Lbl";
            this.printer4Lbl.Size = new System.Drawing.Size(55, 13);
            this.printer4Lbl.TabIndex = 16;
            this.printer4Lbl.Text = "Skrivare 4";
            // 
            // comboPrinter4
            // 
            this.comboPrinter4.FormattingEnabled = true;
            this.comboPrinter4.Location = new System.Drawing.Point(108, 159);
            this.comboPrinter4.Name = "comboPrinter4";
            this.comboPrinter4.Size = new System.Drawing.Size(219, 21);
            this.comboPrinter4.TabIndex = 15;
            this.comboPrinter4.SelectedIndexChanged += new System.EventHandler(this.comboPrinter4_SelectedIndexChanged);
            // 
            // printer5Lbl
            // 
            this.printer5Lbl.AutoSize = true;
            this.printer5Lbl.Location = new System.Drawing.Point(10, 200);
            this.printer5Lbl.Name = "printer5Lbl";
            this.printer5Lbl.Size = new System.Drawing.Size(55, 13);
            this.printer5Lbl.TabIndex = 18;
            this.printer5Lbl.Text = "Skrivare 5";
            // 
            // comboPrinter5
            // 
            this.comboPrinter5.FormattingEnabled = true;
            this.comboPrinter5.Location = new System.Drawing.Point(108, 197);
            this.comboPrinter5.Name = "comboPrinter5";
            this.comboPrinter5.Size = new System.Drawing.Size(219, 21);
            this.comboPrinter5.TabIndex = 17;
            this.comboPrinter5.SelectedIndexChanged += new System.EventHandler(this.comboPrinter5_SelectedIndexChanged);
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(348, 361);
            this.Controls.Add(this.printer5Lbl);
            this.Controls.Add(this.comboPrinter5);
            this.Controls.Add(this.printer4Lbl);
            this.Controls.Add(this.comboPrinter4);
            this.Controls.Add(this.printer3Lbl);
            this.Controls.Add(this.comboPrinter3);
            this.Controls.Add(this.printer2Lbl);
            this.Controls.Add(this.comboPrinter2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.printer1Lbl);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkNotifyWhenMinimized);
            this.Controls.Add(this.chkStartMinimized);
            this.Controls.Add(this.comboPrinter1);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUsername);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Inställningar";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.Shown += new System.EventHandler(this.SettingsForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
