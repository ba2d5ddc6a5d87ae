namespace LorbeDor.Apps.Vouhcer.Printing
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.orderGridView = new System.Windows.Forms.DataGridView();
            this.OrderNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MemberNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CustomerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalIncVat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PrintedDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ManualPrint = new System.Windows.Forms.DataGridViewButtonColumn();
            this.chkAutomaticPrint = new System.Windows.Forms.CheckBox();
            this.chkShowPrinted = new System.Windows.Forms.CheckBox();
            this.errorLabel = new System.Windows.Forms.Label();
            this.settingsLink = new System.Windows.Forms.LinkLabel();
            this.chkManagePayedOnly = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.orderGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(66, 66);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(84, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(187, 37);
            this.label1.TabIndex = 1;
            this.label1.Text = "HUB Ordrar";
            // 
            // orderGridView
            // 
            this.orderGridView.AllowUserToAddRows = false;
            this.orderGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.orderGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.orderGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.OrderNumber,
            this.MemberNumber,
            this.CustomerName,
            this.TotalIncVat,
            this.PrintedDate,
            this.ManualPrint});
            this.orderGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.orderGridView.Location = new System.Drawing.Point(12, 72);
            this.orderGridView.MultiSelect = false;
            this.orderGridView.Name = "orderGridView";
            this.orderGridView.ReadOnly = true;
            this.orderGridView.RowHeadersVisible = false;
            this.orderGridView.RowHeadersWidth = 51;
            this.orderGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.orderGridView.Size = new System.Drawing.Size(919, 468);
            this.orderGridView.TabIndex = 2;
            this.orderGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.orderGridView_CellContentClick);
            // 
            // OrderNumber
            // 
            this.OrderNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.OrderNumber.DataPropertyName = "OrderNumber";
            this.OrderNumber.HeaderText = "Order nummer";
            this.OrderNumber.MinimumWidth = 6;
            this.OrderNumber.Name = "OrderNumber";
            this.OrderNumber.ReadOnly = true;
            this.OrderNumber.Width = 98;
            // 
            // MemberNumber
            // 
            this.MemberNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.MemberNumber.DataPropertyName = "MemberNumber";
            this.MemberNumber.HeaderText = "Kundnummer";
            this.MemberNumber.MinimumWidth = 6;
            this.MemberNumber.Name = "MemberNumber";
            this.MemberNumber.ReadOnly = true;
            this.MemberNumber.Width = 94;
            // 
            // CustomerName
            // 
            this.CustomerName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.CustomerName.DataPropertyName = "CustomerName";
            this.CustomerName.HeaderText = "Kundnamn";
            this.CustomerName.MinimumWidth = 6;
            this.CustomerName.Name = "CustomerName";
            this.CustomerName.ReadOnly = true;
            // 
            // TotalIncVat
            // 
            this.TotalIncVat.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.TotalIncVat.DataPropertyName = "TotalIncVat";
            dataGridViewCellStyle1.Format = "C";
            this.TotalIncVat.DefaultCellStyle = dataGridViewCellStyle1;
            this.TotalIncVat.HeaderText = "Orderbelopp";
            this.TotalIncVat.MinimumWidth = 6;
            this.TotalIncVat.Name = "TotalIncVat";
            this.TotalIncVat.ReadOnly = true;
            this.TotalIncVat.Width = 90;
            // 
            // PrintedDate
            // 
            this.PrintedDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.PrintedDate.DataPropertyName = "PrintedDate";
            dataGridViewCellStyle2.Format = "yyyy-MM-dd HH:mm:ss";
            dataGridViewCellStyle2.NullValue = "Ej utskriven";
            this.PrintedDate.DefaultCellStyle = dataGridViewCellStyle2;
            this.PrintedDate.HeaderText = "Utskriftstid";
            this.PrintedDate.MinimumWidth = 6;
            this.PrintedDate.Name = "PrintedDate";
            this.PrintedDate.ReadOnly = true;
            this.PrintedDate.Width = 81;
            // 
            // ManualPrint
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(2);
            this.ManualPrint.DefaultCellStyle = dataGridViewCellStyle3;
            this.ManualPrint.HeaderText = "";
            this.ManualPrint.MinimumWidth = 6;
            this.ManualPrint.Name = "ManualPrint";
            this.ManualPrint.ReadOnly = true;
            this.ManualPrint.Text = "Skriv ut";
            this.ManualPrint.UseColumnTextForButtonValue = true;
            this.ManualPrint.Width = 150;
            // 
            // chkAutomaticPrint
            // 
            this.chkAutomaticPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkAutomaticPrint.AutoSize = true;
            this.chkAutomaticPrint.Location = new System.Drawing.Point(76, 546);
            this.chkAutomaticPrint.Name = "chkAutomaticPrint";
            this.chkAutomaticPrint.Size = new System.Drawing.Size(112, 17);
            this.chkAutomaticPrint.TabIndex = 3;
            this.chkAutomaticPrint.Text = "Automatisk utskrift";
            this.chkAutomaticPrint.UseVisualStyleBackColor = true;
            this.chkAutomaticPrint.CheckedChanged += new System.EventHandler(this.chkAutomaticPrint_CheckedChanged);
            // 
            // chkShowPrinted
            // 
            this.chkShowPrinted.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkShowPrinted.AutoSize = true;
            this.chkShowPrinted.Location = new System.Drawing.Point(362, 546);
            this.chkShowPrinted.Name = "chkShowPrinted";
            this.chkShowPrinted.Size = new System.Drawing.Size(154, 17);
            this.chkShowPrinted.TabIndex = 5;
            this.chkShowPrinted.Text = "Visa utskrivna ordrar i listan";
            this.chkShowPrinted.UseVisualStyleBackColor = true;
            this.chkShowPrinted.CheckedChanged += new System.EventHandler(this.chkShowPrinted_CheckedChanged);
            // 
            // errorLabel
            // 
            this.errorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.errorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.errorLabel.ForeColor = System.Drawing.Color.Red;
            this.errorLabel.Location = new System.Drawing.Point(359, 547);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(572, 23);
            this.errorLabel.TabIndex = 6;
            this.errorLabel.Text = "[ERROR]";
            this.errorLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // settingsLink
            // 
            this.settingsLink.AutoSize = true;
            this.settingsLink.Location = new System.Drawing.Point(12, 546);
            this.settingsLink.Name = "settingsLink";
            this.settingsLink.Size = new System.Drawing.Size(63, 13);
            this.settingsLink.TabIndex = 7;
            this.settingsLink.TabStop = true;
            this.settingsLink.Text = "Inställningar";
            this.settingsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.settingsLink_LinkClicked);
            // 
            // chkManagePayedOnly
            // 
            this.chkManagePayedOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkManagePayedOnly.AutoSize = true;
            this.chkManagePayedOnly.Location = new System.Drawing.Point(194, 546);
            this.chkManagePayedOnly.Name = "chkManagePayedOnly";
            this.chkManagePayedOnly.Size = new System.Drawing.Size(156, 17);
            this.chkManagePayedOnly.TabIndex = 8;
            this.chkManagePayedOnly.Text = "Hantera bara betalda ordrar";
            this.chkManagePayedOnly.UseVisualStyleBackColor = true;
            this.chkManagePayedOnly.CheckedChanged += new System.EventHandler(this.chkShowPayedOnly_CheckedChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(943, 572);
            this.Controls.Add(this.chkShowPrinted);
            this.Controls.Add(this.chkManagePayedOnly);
            this.Controls.Add(this.settingsLink);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.chkAutomaticPrint);
            this.Controls.Add(this.orderGridView);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "HUB Orderutskrift";
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.orderGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView orderGridView;
        private System.Windows.Forms.CheckBox chkAutomaticPrint;
        private System.Windows.Forms.CheckBox chkShowPrinted;
        private System.Windows.Forms.DataGridViewTextBoxColumn OrderNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn MemberNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn CustomerName;
        private System.Windows.Forms.DataGridViewTextBoxColumn TotalIncVat;
        private System.Windows.Forms.DataGridViewTextBoxColumn PrintedDate;
        private System.Windows.Forms.DataGridViewButtonColumn ManualPrint;
        private System.Windows.Forms.Label errorLabel;
        private System.Windows.Forms.LinkLabel settingsLink;
        private System.Windows.Forms.CheckBox chkManagePayedOnly;
    }
}
