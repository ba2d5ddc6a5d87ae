namespace Dradario.Isupos.Client.CashierUI.Controls
{
    partial class ISUCloseDayControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnCloseDay = new System.Windows.Forms.Button();
            this.ReceiptList = new System.Windows.Forms.DataGridView();
            this.receiptDate = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.articlesLabel = new System.Windows.Forms.Label();
            this.printCopy = new System.Windows.Forms.Button();
            this.copyLabel = new System.Windows.Forms.Label();
            this.previewPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.InvoiceList = new System.Windows.Forms.DataGridView();
            this.btnRepurchase = new System.Windows.Forms.Button();
            this.ReceiptNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Legal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Sum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InvoiceLegal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.ReceiptList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InvoiceList)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackColor = System.Drawing.Color.IndianRed;
            this.btnClose.BackgroundImage = global::Dradario.Isupos.Client.CashierUI.Properties.Resources.bg;
            this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(817, 580);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(112, 44);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Stäng";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnCloseDay
            // 
            this.btnCloseDay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCloseDay.BackColor = System.Drawing.Color.PaleGreen;
            this.btnCloseDay.BackgroundImage = global::Dradario.Isupos.Client.CashierUI.Properties.Resources.bg;
            this.btnCloseDay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCloseDay.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnCloseDay.Location = new System.Drawing.Point(817, 3);
            this.btnCloseDay.Name = "btnCloseDay";
            this.btnCloseDay.Size = new System.Drawing.Size(112, 45);
            this.btnCloseDay.TabIndex = 2;
            this.btnCloseDay.Text = "Gör dagsavslut";
            this.btnCloseDay.UseVisualStyleBackColor = false;
            this.btnCloseDay.Click += new System.EventHandler(this.btnCloseDay_Click);
            // 
            // ReceiptList
            // 
            this.ReceiptList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ReceiptList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReceiptList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ReceiptNumber,
            this.Legal,
            this.Sum});
            this.ReceiptList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.ReceiptList.Location = new System.Drawing.Point(3, 63);
            this.ReceiptList.MultiSelect = false;
            this.ReceiptList.Name = "ReceiptList";
            this.ReceiptList.RowHeadersVisible = false;
            this.ReceiptList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ReceiptList.Size = new System.Drawing.Size(424, 378);
            this.ReceiptList.TabIndex = 3;
            this.ReceiptList.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.ReceiptList_CellEnter);
            this.ReceiptList.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.ReceiptList_DataBindingComplete);
            // 
            // receiptDate
            // 
            this.receiptDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.receiptDate.Location = new System.Drawing.Point(141, 44);
            this.receiptDate.Name = "receiptDate";
            this.receiptDate.Size = new System.Drawing.Size(92, 20);
            this.receiptDate.TabIndex = 0;
            this.receiptDate.Value = new System.DateTime(2012, 1, 1, 0, 0, 0, 0);
            this.receiptDate.ValueChanged += new System.EventHandler(this.receiptDate_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(132, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Genförda försäljningar";
            // 
            // articlesLabel
            // 
            this.articlesLabel.AutoSize = true;
            this.articlesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.articlesLabel.Location = new System.Drawing.Point(430, 44);
            this.articlesLabel.Name = "articlesLabel";
            this.articlesLabel.Size = new System.Drawing.Size(107, 13);
            this.articlesLabel.TabIndex = 7;
            this.articlesLabel.Text = "Innehåll på Kvitto";
            // 
            // printCopy
            // 
            this.printCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.printCopy.BackColor = System.Drawing.Color.LightSteelBlue;
            this.printCopy.BackgroundImage = global::Dradario.Isupos.Client.CashierUI.Properties.Resources.bg;
            this.printCopy.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.printCopy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.printCopy.Location = new System.Drawing.Point(817, 54);
            this.printCopy.Name = "printCopy";
            this.printCopy.Size = new System.Drawing.Size(112, 46);
            this.printCopy.TabIndex = 1;
            this.printCopy.Text = "Skriv ut kopia";
            this.printCopy.UseVisualStyleBackColor = false;
            this.printCopy.Click += new System.EventHandler(this.printCopy_Click);
            // 
            // copyLabel
            // 
            this.copyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.copyLabel.AutoSize = true;
            this.copyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyLabel.ForeColor = System.Drawing.Color.Red;
            this.copyLabel.Location = new System.Drawing.Point(798, 103);
            this.copyLabel.Name = "copyLabel";
            this.copyLabel.Size = new System.Drawing.Size(131, 13);
            this.copyLabel.TabIndex = 9;
            this.copyLabel.Text = "Kopia redan utskriven";
            this.copyLabel.Visible = false;
            // 
            // previewPanel
            // 
            this.previewPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.previewPanel.AutoScroll = true;
            this.previewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.previewPanel.Location = new System.Drawing.Point(433, 63);
            this.previewPanel.Name = "previewPanel";
            this.previewPanel.Size = new System.Drawing.Size(315, 561);
            this.previewPanel.TabIndex = 10;
            // 
            // InvoiceList
            // 
            this.InvoiceList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.InvoiceList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.InvoiceList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.InvoiceLegal,
            this.dataGridViewTextBoxColumn2});
            this.InvoiceList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.InvoiceList.Location = new System.Drawing.Point(3, 447);
            this.InvoiceList.MultiSelect = false;
            this.InvoiceList.Name = "InvoiceList";
            this.InvoiceList.RowHeadersVisible = false;
            this.InvoiceList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.InvoiceList.Size = new System.Drawing.Size(424, 177);
            this.InvoiceList.TabIndex = 11;
            this.InvoiceList.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.InvoiceList_CellEnter);
            this.InvoiceList.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.InvoiceList_DataBindingComplete);
            // 
            // btnRepurchase
            // 
            this.btnRepurchase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRepurchase.BackColor = System.Drawing.Color.LightSteelBlue;
            this.btnRepurchase.BackgroundImage = global::Dradario.Isupos.Client.CashierUI.Properties.Resources.bg;
            this.btnRepurchase.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnRepurchase.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRepurchase.Location = new System.Drawing.Point(817, 147);
            this.btnRepurchase.Name = "btnRepurchase";
            this.btnRepurchase.Size = new System.Drawing.Size(112, 46);
            this.btnRepurchase.TabIndex = 12;
            this.btnRepurchase.Text = "Skapa återköpskvitto";
            this.btnRepurchase.UseVisualStyleBackColor = false;
            this.btnRepurchase.Click += new System.EventHandler(this.btnRepurchase_Click);
            // 
            // ReceiptNumber
            // 
            this.ReceiptNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ReceiptNumber.DataPropertyName = "ReceiptNumber";
            this.ReceiptNumber.HeaderText = "Kvitto";
            this.ReceiptNumber.Name = "ReceiptNumber";
            this.ReceiptNumber.Width = 59;
            // 
            // Legal
            // 
            this.Legal.HeaderText = "Bolag";
            this.Legal.Name = "Legal";
            this.Legal.ReadOnly = true;
            // 
            // Sum
            // 
            this.Sum.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Sum.DataPropertyName = "TotalNetPrice";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.Format = "C2";
            dataGridViewCellStyle6.NullValue = null;
            this.Sum.DefaultCellStyle = dataGridViewCellStyle6;
            this.Sum.HeaderText = "Summa";
            this.Sum.Name = "Sum";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "ReceiptNumber";
            this.dataGridViewTextBoxColumn1.HeaderText = "Fakturaunderlag";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 59;
            // 
            // InvoiceLegal
            // 
            this.InvoiceLegal.HeaderText = "Bolag";
            this.InvoiceLegal.Name = "InvoiceLegal";
            this.InvoiceLegal.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "TotalNetPrice";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "C2";
            dataGridViewCellStyle3.NullValue = null;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewTextBoxColumn2.HeaderText = "Summa";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // ISUCloseDayControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.btnRepurchase);
            this.Controls.Add(this.InvoiceList);
            this.Controls.Add(this.previewPanel);
            this.Controls.Add(this.copyLabel);
            this.Controls.Add(this.printCopy);
            this.Controls.Add(this.articlesLabel);
            this.Controls.Add(this.ReceiptList);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.receiptDate);
            this.Controls.Add(this.btnCloseDay);
            this.Controls.Add(this.btnClose);
            this.Name = "ISUCloseDayControl";
            this.Size = new System.Drawing.Size(932, 627);
            ((System.ComponentModel.ISupportInitialize)(this.ReceiptList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InvoiceList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnCloseDay;
        private System.Windows.Forms.DataGridView ReceiptList;
        private System.Windows.Forms.DateTimePicker receiptDate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label articlesLabel;
        private System.Windows.Forms.Button printCopy;
        private System.Windows.Forms.Label copyLabel;
        private System.Windows.Forms.FlowLayoutPanel previewPanel;
        private System.Windows.Forms.DataGridView InvoiceList;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReceiptNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn Legal;
        private System.Windows.Forms.DataGridViewTextBoxColumn Sum;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn InvoiceLegal;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.Button btnRepurchase;
        
    }
}
