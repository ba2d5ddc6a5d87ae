namespace Dradario.Bribera.BelnoBexLib
{
    partial class ControlPanelForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.connectButton = new System.Windows.Forms.Button();
            this.disconnectButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.statusPanel = new System.Windows.Forms.Panel();
            this.statusLabel = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.controlTab = new System.Windows.Forms.TabPage();
            this.eventTab = new System.Windows.Forms.TabPage();
            this.eventLogTextBox = new System.Windows.Forms.RichTextBox();
            this.eventTab_2 = new System.Windows.Forms.TabPage();
            this.notificationTextBox = new System.Windows.Forms.RichTextBox();
            this.terminalDisplay = new System.Windows.Forms.RichTextBox();
            this.loginButton = new System.Windows.Forms.Button();
            this.logoutButton = new System.Windows.Forms.Button();
            this.reversalButton = new System.Windows.Forms.Button();
            this.reconciliationButton = new System.Windows.Forms.Button();
            this.statusPanel.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.controlTab.SuspendLayout();
            this.eventTab.SuspendLayout();
            this.eventTab_2.SuspendLayout();
            this.SuspendLayout();
            // 
            // connectButton
            // 
            this.connectButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.connectButton.Location = new System.Drawing.Point(450, 6);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new System.Drawing.Size(109, 43);
            this.connectButton.TabIndex = 0;
            this.connectButton.Text = "Anslut";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new System.EventHandler(this.connectButton_Click);
            // 
            // disconnectButton
            // 
            this.disconnectButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.disconnectButton.Location = new System.Drawing.Point(565, 6);
            this.disconnectButton.Name = "disconnectButton";
            this.disconnectButton.Size = new System.Drawing.Size(109, 44);
            this.disconnectButton.TabIndex = 1;
            this.disconnectButton.Text = "Koppla ifrån";
            this.disconnectButton.UseVisualStyleBackColor = true;
            this.disconnectButton.Click += new System.EventHandler(this.disconnectButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.closeButton.Location = new System.Drawing.Point(565, 352);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(109, 44);
            this.closeButton.TabIndex = 4;
            this.closeButton.Text = "Stäng";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // statusPanel
            // 
            this.statusPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.statusPanel.BackColor = System.Drawing.Color.Red;
            this.statusPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.statusPanel.Controls.Add(this.statusLabel);
            this.statusPanel.Location = new System.Drawing.Point(12, 459);
            this.statusPanel.Name = "statusPanel";
            this.statusPanel.Size = new System.Drawing.Size(688, 23);
            this.statusPanel.TabIndex = 5;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusLabel.Location = new System.Drawing.Point(4, 4);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(121, 13);
            this.statusLabel.TabIndex = 0;
            this.statusLabel.Text = "Status: Frånkopplad";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.controlTab);
            this.tabControl1.Controls.Add(this.eventTab);
            this.tabControl1.Controls.Add(this.eventTab_2);
            this.tabControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl1.Location = new System.Drawing.Point(12, 13);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(688, 440);
            this.tabControl1.TabIndex = 6;
            // 
            // controlTab
            // 
            this.controlTab.Controls.Add(this.reconciliationButton);
            this.controlTab.Controls.Add(this.reversalButton);
            this.controlTab.Controls.Add(this.loginButton);
            this.controlTab.Controls.Add(this.logoutButton);
            this.controlTab.Controls.Add(this.terminalDisplay);
            this.controlTab.Controls.Add(this.connectButton);
            this.controlTab.Controls.Add(this.disconnectButton);
            this.controlTab.Controls.Add(this.closeButton);
            this.controlTab.Location = new System.Drawing.Point(4, 34);
            this.controlTab.Name = "controlTab";
            this.controlTab.Padding = new System.Windows.Forms.Padding(3);
            this.controlTab.Size = new System.Drawing.Size(680, 402);
            this.controlTab.TabIndex = 0;
            this.controlTab.Text = "Kontrollpanel";
            this.controlTab.UseVisualStyleBackColor = true;
            // 
            // eventTab
            // 
            this.eventTab.Controls.Add(this.eventLogTextBox);
            this.eventTab.Location = new System.Drawing.Point(4, 34);
            this.eventTab.Name = "eventTab";
            this.eventTab.Padding = new System.Windows.Forms.Padding(3);
            this.eventTab.Size = new System.Drawing.Size(680, 402);
            this.eventTab.TabIndex = 1;
            this.eventTab.Text = "Eventlog";
            this.eventTab.UseVisualStyleBackColor = true;
            // 
            // eventLogTextBox
            // 
            this.eventLogTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.eventLogTextBox.Location = new System.Drawing.Point(7, 7);
            this.eventLogTextBox.Name = "eventLogTextBox";
            this.eventLogTextBox.ReadOnly = true;
            this.eventLogTextBox.Size = new System.Drawing.Size(667, 389);
            this.eventLogTextBox.TabIndex = 0;
            this.eventLogTextBox.Text = "";
            // 
            // eventTab_2
            // 
            this.eventTab_2.Controls.Add(this.notificationTextBox);
            this.eventTab_2.Location = new System.Drawing.Point(4, 34);
            this.eventTab_2.Name = "eventTab_2";
            this.eventTab_2.Padding = new System.Windows.Forms.Padding(3);
            this.eventTab_2.Size = new System.Drawing.Size(680, 402);
            this.eventTab_2.TabIndex = 2;
            this.eventTab_2.Text = "Notifieringar";
            this.eventTab_2.UseVisualStyleBackColor = true;
            // 
            // notificationTextBox
            // 
            this.notificationTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.notificationTextBox.Location = new System.Drawing.Point(7, 7);
            this.notificationTextBox.Name = "notificationTextBox";
            this.notificationTextBox.ReadOnly = true;
            this.notificationTextBox.Size = new System.Drawing.Size(667, 389);
            this.notificationTextBox.TabIndex = 1;
            this.notificationTextBox.Text = "";
            // 
            // terminalDisplay
            // 
            this.terminalDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.terminalDisplay.Location = new System.Drawing.Point(6, 6);
            this.terminalDisplay.Name = "terminalDisplay";
            this.terminalDisplay.Size = new System.Drawing.Size(419, 236);
            this.terminalDisplay.TabIndex = 5;
            this.terminalDisplay.Text = "";
            // 
            // loginButton
            // 
            this.loginButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loginButton.Location = new System.Drawing.Point(450, 57);
            this.loginButton.Name = "loginButton";
            this.loginButton.Size = new System.Drawing.Size(109, 43);
            this.loginButton.TabIndex = 6;
            this.loginButton.Text = "Logga in";
            this.loginButton.UseVisualStyleBackColor = true;
            this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
            // 
            // logoutButton
            // 
            this.logoutButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.logoutButton.Location = new System.Drawing.Point(565, 56);
            this.logoutButton.Name = "logoutButton";
            this.logoutButton.Size = new System.Drawing.Size(109, 44);
            this.logoutButton.TabIndex = 7;
            this.logoutButton.Text = "Logga ut";
            this.logoutButton.UseVisualStyleBackColor = true;
            this.logoutButton.Click += new System.EventHandler(this.logoutButton_Click);
            // 
            // reversalButton
            // 
            this.reversalButton.Enabled = false;
            this.reversalButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.reversalButton.Location = new System.Drawing.Point(450, 137);
            this.reversalButton.Name = "reversalButton";
            this.reversalButton.Size = new System.Drawing.Size(224, 44);
            this.reversalButton.TabIndex = 8;
            this.reversalButton.Text = "Ångra senaste transaktion";
            this.reversalButton.UseVisualStyleBackColor = true;
            this.reversalButton.Click += new System.EventHandler(this.reversalButton_Click);
            // 
            // reconciliationButton
            // 
            this.reconciliationButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.reconciliationButton.Location = new System.Drawing.Point(450, 198);
            this.reconciliationButton.Name = "reconciliationButton";
            this.reconciliationButton.Size = new System.Drawing.Size(224, 44);
            this.reconciliationButton.TabIndex = 9;
            this.reconciliationButton.Text = "Genomför dagsavslut";
            this.reconciliationButton.UseVisualStyleBackColor = true;
            this.reconciliationButton.Click += new System.EventHandler(this.reconciliationButton_Click);
            // 
            // ControlPanelForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(712, 494);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ControlPanelForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WestInt";
            this.TopMost = true;
            this.statusPanel.ResumeLayout(false);
            this.statusPanel.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.controlTab.ResumeLayout(false);
            this.eventTab.ResumeLayout(false);
            this.eventTab_2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button connectButton;
        private System.Windows.Forms.Button disconnectButton;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Panel statusPanel;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage controlTab;
        private System.Windows.Forms.TabPage eventTab;
        private System.Windows.Forms.RichTextBox eventLogTextBox;
        private System.Windows.Forms.TabPage eventTab_2;
        private System.Windows.Forms.RichTextBox notificationTextBox;
        private System.Windows.Forms.RichTextBox terminalDisplay;
        private System.Windows.Forms.Button reversalButton;
        private System.Windows.Forms.Button loginButton;
        private System.Windows.Forms.Button logoutButton;
        private System.Windows.Forms.Button reconciliationButton;
    }
}
