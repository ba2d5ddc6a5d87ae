namespace Dradario.Isupos.Client.CashierUI.Controls
{
    partial class ISUArticleListControl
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle netPriceCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.ArticleDataGrid = new System.Windows.Forms.DataGridView();
            this.DatastoreId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArticleNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArticleName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NetPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Vat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Barcode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ArticleDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ArticleDataGrid
            // 
            this.ArticleDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ArticleDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ArticleDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DatastoreId,
            this.ArticleNumber,
            this.ArticleName,
            this.NetPrice,
            this.Vat,
            this.Barcode});
            this.ArticleDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.ArticleDataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.ArticleDataGrid.Location = new System.Drawing.Point(0, 0);
            this.ArticleDataGrid.MultiSelect = false;
            this.ArticleDataGrid.Name = "ArticleDataGrid";
            this.ArticleDataGrid.ReadOnly = true;
            this.ArticleDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ArticleDataGrid.Size = new System.Drawing.Size(751, 277);
            this.ArticleDataGrid.TabIndex = 0;
            this.ArticleDataGrid.VirtualMode = true;
            this.ArticleDataGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ArticleDataGrid_CellContentClick);
            this.ArticleDataGrid.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ArticleDataGrid_Scroll);
            this.ArticleDataGrid.SelectionChanged += new System.EventHandler(this.ArticleDataGrid_SelectionChanged);
            this.ArticleDataGrid.DoubleClick += new System.EventHandler(this.ArticleDataGrid_DoubleClick);
            // 
            // DatastoreId
            // 
            this.DatastoreId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.DatastoreId.DataPropertyName = "DatastoreId";
            this.DatastoreId.HeaderText = "int.ID";
            this.DatastoreId.Name = "DatastoreId";
            this.DatastoreId.ReadOnly = true;
            this.DatastoreId.Visible = false;
            // 
            // ArticleNumber
            // 
            this.ArticleNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ArticleNumber.DataPropertyName = "ArticleNumber";
            this.ArticleNumber.FillWeight = 93.27411F;
            this.ArticleNumber.HeaderText = "Artikelnummer";
            this.ArticleNumber.Name = "ArticleNumber";
            this.ArticleNumber.ReadOnly = true;
            this.ArticleNumber.Width = 98;
            // 
            // ArticleName
            // 
            this.ArticleName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ArticleName.DataPropertyName = "Name";
            this.ArticleName.FillWeight = 93.27411F;
            this.ArticleName.HeaderText = "Namn";
            this.ArticleName.Name = "ArticleName";
            this.ArticleName.ReadOnly = true;
            // 
            // NetPrice
            // 
            this.NetPrice.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.NetPrice.DataPropertyName = "NetPrice";
            netPriceCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            netPriceCellStyle.Format = "C2";
            netPriceCellStyle.NullValue = null;
            this.NetPrice.DefaultCellStyle = netPriceCellStyle;
            this.NetPrice.FillWeight = 93.27411F;
            this.NetPrice.HeaderText = "Pris";
            this.NetPrice.Name = "NetPrice";
            this.NetPrice.ReadOnly = true;
            this.NetPrice.Width = 80;
            // 
            // Vat
            // 
            this.Vat.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Vat.DataPropertyName = "Vat";
            this.Vat.FillWeight = 126.9036F;
            this.Vat.HeaderText = "Moms";
            this.Vat.MinimumWidth = 45;
            this.Vat.Name = "Vat";
            this.Vat.ReadOnly = true;
            this.Vat.Width = 45;
            // 
            // Barcode
            // 
            this.Barcode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.Barcode.DataPropertyName = "Barcode";
            this.Barcode.FillWeight = 93.27411F;
            this.Barcode.HeaderText = "Streckkod";
            this.Barcode.Name = "Barcode";
            this.Barcode.ReadOnly = true;
            this.Barcode.Width = 81;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ISUArticleListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ArticleDataGrid);
            this.Name = "ISUArticleListControl";
            this.Size = new System.Drawing.Size(751, 277);
            ((System.ComponentModel.ISupportInitialize)(this.ArticleDataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView ArticleDataGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn DatastoreId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArticleNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ArticleName;
        private System.Windows.Forms.DataGridViewTextBoxColumn NetPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn Vat;
        private System.Windows.Forms.DataGridViewTextBoxColumn Barcode;
        private System.Windows.Forms.Timer timer1;
    }
}
