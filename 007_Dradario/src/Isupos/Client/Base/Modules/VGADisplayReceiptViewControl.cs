/*
 * Draws the current receipt as a three-column list of name, quantity and sum, with two total
 * labels beneath it. ReloadReceiptContent rebuilds the list and totals from Cashier's current
 * receipt on each call. ResizeFont rescales from the font captured at construction, and
 * ShowTotalSumFields only switches which totals are visible.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base.Modules
{
  /// <summary>
  /// The receipt part of the customer window (VGADisplay): the rows of the current receipt and the
  /// total sum rows, with and without rounding.
  /// </summary>
  public class VGADisplayReceiptViewControl : UserControl
  {
    private readonly ListView rows = new ListView();
    private readonly Label totalRounding = new Label();
    private readonly Label totalNoRounding = new Label();
    /// <summary>
    /// Captured once, so each ResizeFont call scales from the starting size: with a 10 pt base, 150
    /// gives 15 pt and a later 50 gives 5 pt, not 7.5 pt.
    /// </summary>
    private readonly Font baseFont;

    public VGADisplayReceiptViewControl()
    {
      baseFont = Font;
      rows.View = View.Details;
      rows.HeaderStyle = ColumnHeaderStyle.None;
      rows.FullRowSelect = true;
      rows.Dock = DockStyle.Fill;
      rows.Columns.Add("Name");
      rows.Columns.Add("Quantity", -2, HorizontalAlignment.Right);
      rows.Columns.Add("Sum", -2, HorizontalAlignment.Right);
      totalNoRounding.Dock = DockStyle.Bottom;
      totalNoRounding.TextAlign = ContentAlignment.MiddleRight;
      totalRounding.Dock = DockStyle.Bottom;
      totalRounding.TextAlign = ContentAlignment.MiddleRight;
      // Docked controls are laid out last-added first, so totalRounding sits at the very bottom,
      // totalNoRounding above it, and rows fills only what is left.
      Controls.Add(rows);
      Controls.Add(totalNoRounding);
      Controls.Add(totalRounding);
    }

    /// <summary>Scales the font of rows and totals to the given percent of the normal size.</summary>
    public void ResizeFont(int percent)
    {
      Font = new Font(baseFont.FontFamily, baseFont.Size * percent / 100f, baseFont.Style);
      totalRounding.Height = totalNoRounding.Height = Font.Height + 6;
    }

    public void ShowTotalSumFields(bool showTotalRounding, bool showTotalNoRounding)
    {
      totalRounding.Visible = showTotalRounding;
      totalNoRounding.Visible = showTotalNoRounding;
    }

    /// <summary>Refills the rows and totals from the cashier's current receipt.</summary>
    public void ReloadReceiptContent()
    {
      ReceiptEntry receipt = Cashier.GetCurrentReceipt();
      rows.BeginUpdate();
      rows.Items.Clear();
      // With no current receipt the list stays empty and both totals show zero.
      if (receipt != null)
      {
        foreach (ReceiptArticleEntry article in receipt.VirtualArticleList)
        {
          // Quantity keeps up to three decimals and drops trailing zeros: 2 shows as 2, 1.5 as 1.5
          // and 0.3333 as 0.333.
          rows.Items.Add(new ListViewItem(new[] { article.Name, article.Quantity.ToString("0.###", CultureInfo.CurrentCulture), article.NetPriceSum.ToString("C", CultureInfo.CurrentCulture) }));
        }
      }
      rows.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
      rows.EndUpdate();
      decimal total = receipt != null ? receipt.TotalNetPriceDisplay : 0M;
      decimal rounding = receipt != null ? receipt.Rounding : 0M;
      totalNoRounding.Text = Dradario.Bribera.Translation.Manager.Tr("Totalt") + " " + total.ToString("C", CultureInfo.CurrentCulture);
      // The amount payable is the total plus rounding: 99.60 with rounding 0.40 shows 100.00.
      totalRounding.Text = Dradario.Bribera.Translation.Manager.Tr("Att betala") + " " + (total + rounding).ToString("C", CultureInfo.CurrentCulture);
    }
  }
}
