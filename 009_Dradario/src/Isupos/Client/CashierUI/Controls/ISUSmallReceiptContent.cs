/*
 * Shows the articles of the current receipt in a read-only grid, with one row per entry. The
 * cashier screen uses it to refresh the list, read which row is selected and clear the selection.
 * Columns are bound by DataPropertyName to ReceiptArticleEntry properties.
 */
using System.Windows.Forms;
using System.Collections.Generic;

using Dradario.Isupos.Client.Base;
using static Dradario.Isupos.Client.Base.Cashier;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    public partial class ISUSmallReceiptContent : UserControl
    {
        public ISUSmallReceiptContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the row index of the first selected cell, or -1 if nothing is selected;
        /// MultiSelect is off, so selecting the third row gives 2.
        /// </summary>
        public int GetSelectedArticle()
        {
            if (ReceiptArticleListGrid.SelectedCells.Count > 0)
            {
                return ReceiptArticleListGrid.SelectedCells[0].RowIndex;
            }
            return -1;
        }

        public void ReloadReceiptContent()
        {
            try
            {
                List<ReceiptArticleEntry> receiptArticleEntries = Cashier.GetCurrentReceipt().Articles;

                // Only the designer's columns are shown. Nulling the source first makes
                // reassigning the same list rebind the grid to its current entries.
                ReceiptArticleListGrid.AutoGenerateColumns = false;
                ReceiptArticleListGrid.DataSource = null;
               
                // An empty receipt leaves the grid unbound and blank.
                if (receiptArticleEntries.Count > 0)
                {
                    ReceiptArticleListGrid.DataSource = receiptArticleEntries;
                    
                    // Column 1 is used because column 0 is hidden and cannot hold the current
                    // cell. This scrolls to the newest entry, then unselects it so no row looks
                    // chosen.
                    ReceiptArticleListGrid.CurrentCell = ReceiptArticleListGrid[1, ReceiptArticleListGrid.Rows.Count - 1];
                    ReceiptArticleListGrid.CurrentRow.Selected = false;
                }

            }

        catch { MessageBox.Show("Now thats was unexpected!"); }



        }

        public void ClearSelectedRow()
        {
            // With no rows, indexing Rows.Count - 1 would ask for row -1, so it returns early.
            if (ReceiptArticleListGrid.Rows.Count == 0)
            {
                return;
            }
            ReceiptArticleListGrid.CurrentCell = ReceiptArticleListGrid[1, ReceiptArticleListGrid.Rows.Count - 1];
            ReceiptArticleListGrid.CurrentRow.Selected = false;
        }
        

        private void ReceiptArticleListGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Unlike ClearSelectedRow, this leaves the current cell where it is.
        /// </summary>
        public void ClearSelection()
        {
            ReceiptArticleListGrid.ClearSelection();
        }
    }
}
