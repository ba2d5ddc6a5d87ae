namespace Dradario.Isupos.Client.CashierUI.Controls
{
    partial class ISUSmallReceiptContent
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ReceiptArticleListGrid = new System.Windows.Forms.DataGridView();
            this.colDatastoreId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArticleName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Quantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NetPriceSum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.ReceiptArticleListGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ReceiptArticleListGrid
            // 
            this.ReceiptArticleListGrid.AllowUserToAddRows = false;
            this.ReceiptArticleListGrid.AllowUserToDeleteRows = false;
            this.ReceiptArticleListGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ReceiptArticleListGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReceiptArticleListGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDatastoreId,
            this.ArticleName,
            this.Quantity,
            this.NetPriceSum});
            this.ReceiptArticleListGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReceiptArticleListGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.ReceiptArticleListGrid.Location = new System.Drawing.Point(0, 0);
            this.ReceiptArticleListGrid.MultiSelect = false;
            this.ReceiptArticleListGrid.Name = "ReceiptArticleListGrid";
            this.ReceiptArticleListGrid.RowHeadersVisible = false;
            this.ReceiptArticleListGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ReceiptArticleListGrid.Size = new System.Drawing.Size(310, 283);
            this.ReceiptArticleListGrid.TabIndex = 0;
            this.ReceiptArticleListGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ReceiptArticleListGrid_CellDoubleClick);
            // 
            // colDatastoreId
            // 
            this.colDatastoreId.DataPropertyName = "DatastoreId";
            this.colDatastoreId.HeaderText = "DatastoreId";
            this.colDatastoreId.Name = "colDatastoreId";
            this.colDatastoreId.Visible = false;
            // 
            // ArticleName
            // 
            this.ArticleName.DataPropertyName = "Name";
            this.ArticleName.FillWeight = 50F;
            this.ArticleName.HeaderText = "Artikel";
            this.ArticleName.Name = "ArticleName";
            this.ArticleName.ReadOnly = true;
            // 
            // Quantity
            // 
            this.Quantity.DataPropertyName = "Quantity";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.Quantity.DefaultCellStyle = dataGridViewCellStyle1;
            this.Quantity.FillWeight = 20F;
            this.Quantity.HeaderText = "Antal";
            this.Quantity.Name = "Quantity";
            this.Quantity.ReadOnly = true;
            // 
            // NetPriceSum
            // 
            this.NetPriceSum.DataPropertyName = "NetPriceSum";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.Format = "C2";
            dataGridViewCellStyle2.NullValue = null;
            this.NetPriceSum.DefaultCellStyle = dataGridViewCellStyle2;
            this.NetPriceSum.FillWeight = 30F;
            this.NetPriceSum.HeaderText = "Summa";
            this.NetPriceSum.MinimumWidth = 75;
            this.NetPriceSum.Name = "NetPriceSum";
            this.NetPriceSum.ReadOnly = true;
            // 
            // ISUSmallReceiptContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ReceiptArticleListGrid);
            this.Name = "ISUSmallReceiptContent";
            this.Size = new System.Drawing.Size(310, 283);
            ((System.ComponentModel.ISupportInitialize)(this.ReceiptArticleListGrid)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView ReceiptArticleListGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDatastoreId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArticleName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Quantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn NetPriceSum;
    }
}
