namespace Dradario.Isupos.Belrirex.Lib
{
    partial class SimpleTransactionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleTransactionForm));
            this.BailoutButton = new System.Windows.Forms.Button();
            this.terminalDisplay = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.option0 = new System.Windows.Forms.Button();
            this.option1 = new System.Windows.Forms.Button();
            this.option2 = new System.Windows.Forms.Button();
            this.option3 = new System.Windows.Forms.Button();
            this.option4 = new System.Windows.Forms.Button();
            this.BringToFrontTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // BailoutButton
            // 
            this.BailoutButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BailoutButton.Enabled = false;
            this.BailoutButton.Location = new System.Drawing.Point(534, 9);
            this.BailoutButton.Name = "BailoutButton";
            this.BailoutButton.Size = new System.Drawing.Size(149, 43);
            this.BailoutButton.TabIndex = 3;
            this.BailoutButton.Text = "Avbryt";
            this.BailoutButton.UseVisualStyleBackColor = true;
            this.BailoutButton.Click += new System.EventHandler(this.BailoutButton_Click);
            // 
            // terminalDisplay
            // 
            this.terminalDisplay.BackColor = System.Drawing.Color.Ivory;
            this.terminalDisplay.Font = new System.Drawing.Font("Arial", 27.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.terminalDisplay.Location = new System.Drawing.Point(12, 9);
            this.terminalDisplay.Name = "terminalDisplay";
            this.terminalDisplay.Size = new System.Drawing.Size(516, 290);
            this.terminalDisplay.TabIndex = 4;
            this.terminalDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(534, 9);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(149, 43);
            this.CloseButton.TabIndex = 6;
            this.CloseButton.Text = "Stäng";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // option0
            // 
            this.option0.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.option0.Location = new System.Drawing.Point(534, 58);
            this.option0.Name = "option0";
            this.option0.Size = new System.Drawing.Size(149, 43);
            this.option0.TabIndex = 7;
            this.option0.Text = "Opt1";
            this.option0.UseVisualStyleBackColor = true;
            this.option0.Visible = false;
            this.option0.Click += new System.EventHandler(this.option0_Click);
            // 
            // option1
            // 
            this.option1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.option1.Location = new System.Drawing.Point(534, 107);
            this.option1.Name = "option1";
            this.option1.Size = new System.Drawing.Size(149, 43);
            this.option1.TabIndex = 8;
            this.option1.Text = "Opt2";
            this.option1.UseVisualStyleBackColor = true;
            this.option1.Visible = false;
            this.option1.Click += new System.EventHandler(this.option1_Click);
            // 
            // option2
            // 
            this.option2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.option2.Location = new System.Drawing.Point(534, 156);
            this.option2.Name = "option2";
            this.option2.Size = new System.Drawing.Size(149, 43);
            this.option2.TabIndex = 9;
            this.option2.Text = "Opt3";
            this.option2.UseVisualStyleBackColor = true;
            this.option2.Visible = false;
            this.option2.Click += new System.EventHandler(this.option2_Click);
            // 
            // option3
            // 
            this.option3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.option3.Location = new System.Drawing.Point(534, 205);
            this.option3.Name = "option3";
            this.option3.Size = new System.Drawing.Size(149, 43);
            this.option3.TabIndex = 10;
            this.option3.Text = "Opt4";
            this.option3.UseVisualStyleBackColor = true;
            this.option3.Visible = false;
            this.option3.Click += new System.EventHandler(this.option3_Click);
            // 
            // option4
            // 
            this.option4.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.option4.Location = new System.Drawing.Point(534, 254);
            this.option4.Name = "option4";
            this.option4.Size = new System.Drawing.Size(149, 43);
            this.option4.TabIndex = 11;
            this.option4.Text = "Opt5";
            this.option4.UseVisualStyleBackColor = true;
            this.option4.Visible = false;
            this.option4.Click += new System.EventHandler(this.option4_Click);
            // 
            // BringToFrontTimer
            // 
            this.BringToFrontTimer.Interval = 1000;
            this.BringToFrontTimer.Tick += new System.EventHandler(this.BringToFrontTimer_Tick);
            // 
            // SimpleTransactionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(695, 308);
            this.ControlBox = false;
            this.Controls.Add(this.option4);
            this.Controls.Add(this.option3);
            this.Controls.Add(this.option2);
            this.Controls.Add(this.option1);
            this.Controls.Add(this.option0);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.terminalDisplay);
            this.Controls.Add(this.BailoutButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SimpleTransactionForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Kortbetalning";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SimpleTransactionForm_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.SimpleTransactionForm_VisibleChanged);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button BailoutButton;
        private System.Windows.Forms.Label terminalDisplay;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button option0;
        private System.Windows.Forms.Button option1;
        private System.Windows.Forms.Button option2;
        private System.Windows.Forms.Button option3;
        private System.Windows.Forms.Button option4;
        private System.Windows.Forms.Timer BringToFrontTimer;
    }
}
