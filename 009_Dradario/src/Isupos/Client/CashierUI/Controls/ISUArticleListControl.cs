/*
 * Shows the article catalogue in a read-only, single-row-select grid and lets the cashier add the
 * selected article to the current receipt. Both ReloadArticleList overloads take the list from
 * Cashier.GetArticleList and bind it to the grid: one binds the whole list, the other a filtered,
 * sorted copy. Selecting a row stores its article number in SelectedArticleNumber. A double-click
 * or AddArticle then reads that number and DataValue, adds the article to the receipt and raises
 * AddArticleToReceipt.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.CashierUI;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    public partial class ISUArticleListControl : UserControl 
    {
        public string SelectedArticleNumber { get; set; }
        /// <summary>
        /// Quantity for the next add: only values above zero are used, otherwise one unit is added.
        /// </summary>
        public decimal? DataValue { get; set; }
        public event AddArticleToReceiptHandler AddArticleToReceipt;
        private bool _filterActive = false;

        protected virtual void OnAddArticleToReceipt()
        {
            // With no subscribers nothing is raised.
            if (AddArticleToReceipt != null)
            {
                AddArticleToReceipt();
            }
        }

        public delegate void AddArticleToReceiptHandler();
        public ISUArticleListControl()
        {
            // Starts empty, so an add before any selection passes "" rather than null.
            this.SelectedArticleNumber = "";
            InitializeComponent();

            this.ReloadArticleList();
        }

        /// <summary>
        /// True after the filtered overload runs, false after the unfiltered one.
        /// </summary>
        public Boolean FilterActive
        {
            get { return _filterActive; }
        }

        public void ReloadArticleList()
        {
            try
            {
                this.ArticleDataGrid.VirtualMode = false;
                this.ArticleDataGrid.AutoGenerateColumns = false;
                this.ArticleDataGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;

                // Clearing the source first makes the grid drop its old binding before the new
                // list is assigned.
                this.ArticleDataGrid.DataSource = null;
                this.ArticleDataGrid.DataSource = Cashier.GetArticleList();
                _filterActive = false;
                // Starts the debounce timer, so columns are resized to the new rows after 500 ms.
                this.ArticleDataGrid_Scroll(null, null);
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Case-insensitive substring match on the chosen field, e.g. "ABC" becomes "abc" and
        /// matches an article named "Xabcx". A null filterText throws before the try block. An
        /// exception inside the try leaves the grid unbound.
        /// </summary>
        public void ReloadArticleList(string filterText, ArticleFilterField filterOption)
        {
            filterText = filterText.ToLower();
            try
            {
                this.ArticleDataGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
                this.ArticleDataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                this.ArticleDataGrid.AutoGenerateColumns = false;
                this.ArticleDataGrid.DataSource = null;

                var TempSource = Cashier.GetArticleList();

                ArticleFilterField opt = filterOption;

                switch (opt)
                {
                    case ArticleFilterField.AllFields:
                        // AllFields checks four fields, but not Attributes, and sorts by article
                        // number. Each other case sorts by the field it searches.
                        this.ArticleDataGrid.DataSource = TempSource.Where(x =>
                            x.Name.ToLower().Contains(filterText) ||
                            x.ArticleNumber.ToLower().Contains(filterText) ||
                            x.Barcode.ToLower().Contains(filterText) ||
                            x.ProductModel.ToLower().Contains(filterText) 
                        ).OrderBy(x => x.ArticleNumber).ToList();
                        break;
                    case ArticleFilterField.ArticleName:
                        this.ArticleDataGrid.DataSource = TempSource.Where(x =>
                            x.Name.ToLower().Contains(filterText)
                        ).OrderBy(x => x.Name).ToList();
                        break;
                    case ArticleFilterField.ArticleNumber:
                        this.ArticleDataGrid.DataSource = TempSource.Where(x =>
                            x.ArticleNumber.ToLower().Contains(filterText)
                        ).OrderBy(x => x.ArticleNumber).ToList();
                        break;
                    case ArticleFilterField.Barcode:
                        this.ArticleDataGrid.DataSource = TempSource.Where(x =>
                            x.Barcode.ToLower().Contains(filterText)
                        ).OrderBy(x => x.Barcode).ToList();
                        break;
                    case ArticleFilterField.ProductModel:
                        this.ArticleDataGrid.DataSource = TempSource.Where(x =>
                            x.ProductModel.ToLower().Contains(filterText)
                        ).OrderBy(x => x.ProductModel).ToList();
                        break;
                    case ArticleFilterField.Attribute:
                        this.ArticleDataGrid.DataSource = TempSource.Where(x =>
                            x.Attributes.ToLower().Contains(filterText)
                        ).OrderBy(x => x.Attributes).ToList();
                        break;
                }

                // Set even when filterOption matches no case and the grid stays unbound.
                _filterActive = true;
                // Resizes at once here instead of through the timer.
                this.ArticleDataGrid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
            }
            catch 
            {
            }
        }

        private void ArticleDataGrid_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Throws when no row is selected or the cell is null, and the catch then clears
                // the number.
                this.SelectedArticleNumber = this.ArticleDataGrid.SelectedRows[0].Cells["ArticleNumber"].Value.ToString();
            }
            catch 
            {
                this.SelectedArticleNumber = "";
            }
        }

        private void ArticleDataGrid_DoubleClick(object sender, EventArgs e)
        {
            if (Base.Modules.VGADisplay.ExternalMonitor != null)
            {
                Base.Modules.VGADisplay.ExternalMonitor.ResetToStatus(Isupos.Client.Base.Modules.StatusEnum.Working);
            }

            // DataValue 3 adds three units. Null, 0 or a negative value adds one.
            if ( (this.DataValue != null) && (this.DataValue > 0) )
            {
                Cashier.AddArticleToCurrentReceipt(this.SelectedArticleNumber, (decimal)this.DataValue, ISUNumericKeyboardControl.IsReturn, false);
            }        
            else
            {
                Cashier.AddArticleToCurrentReceipt(this.SelectedArticleNumber, (decimal)1, ISUNumericKeyboardControl.IsReturn, false);
            }
            
            // Raised only after Cashier has added the article, so listeners see the updated
            // receipt.
            this.OnAddArticleToReceipt();
        }

        public void AddArticle()
        {
            // The handler ignores its arguments, so null EventArgs is fine.
            this.ArticleDataGrid_DoubleClick(this,null);
        }

        private void ArticleDataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void ArticleDataGrid_Scroll(object sender, ScrollEventArgs e)
        {
            // Restarting on every scroll event means the resize in timer1_Tick runs once, 500 ms
            // after scrolling stops.
            timer1.Stop();
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping makes the tick one-shot until the next scroll or reload starts it again.
            timer1.Stop();
            this.ArticleDataGrid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
        }
    }
}
