/*
 * Sets a discount on receipt rows from a value typed as a percent or an amount, and copies a note
 * to each discounted row. Article picks the row. Accept validates the value, takes that row or
 * every row of the current receipt, rewrites each through Discount and refreshes the receipt.
 * Discount starts from the stored article's net price, or the row's OrgNetPrice when there is
 * none, times the quantity. DiscountDialog_old only exposes the value, the unit, the note, the
 * insurance mark and the whole-receipt choice through its members.
 */
using Translation = Dradario.Bribera.Translation;
using System.Collections.Generic;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.CashierUI.Controls;

namespace Dradario.Isupos.Client.CashierUI.Dialogs
{
    /// <summary>
    /// Discount of the selected receipt row (Article), or of every row when no row is selected
    /// or "whole receipt" is ticked: a percent, or an amount off the row. A row is always
    /// discounted from its undiscounted price, so discounts never stack.
    /// </summary>
    public class DiscountDialog : DialogForm
    {
        private readonly Label articleLabel;
        private readonly TextBox value;
        private readonly RadioButton percent;
        private readonly RadioButton amount;
        private readonly CheckBox wholeReceipt;
        private readonly TextBox note;
        private readonly Label status;
        /// <summary>
        /// Null until Article is set; while null, Accept discounts the whole receipt whatever the
        /// check box says.
        /// </summary>
        private ReceiptArticleEntry article;

        public DiscountDialog() : base(Translation.Manager.Tr("Rabatt"), 380)
        {
            articleLabel = AddLabel("");
            articleLabel.Name = "ArticleLabel";
            AddLabel(Translation.Manager.Tr("Rabatt"));
            value = Add(new TextBox() { Name = "Value" }, 200);
            percent = Add(new RadioButton() { Name = "Percent", Text = "%", Checked = true }, 200);
            amount = Add(new RadioButton() { Name = "Amount", Text = Translation.Manager.Tr("Belopp") }, 200);
            wholeReceipt = Add(new CheckBox() { Name = "WholeReceipt", Text = Translation.Manager.Tr("Hela kvittot"), Checked = true, Width = 300 });
            AddLabel(Translation.Manager.Tr("Notering"));
            note = Add(new TextBox() { Name = "Note" });
            status = AddLabel("");
            ClientSize = new System.Drawing.Size(380, 380);
        }

        /// <summary>The row to discount; null discounts the whole receipt.</summary>
        public ReceiptArticleEntry Article
        {
            get { return article; }
            set
            {
                article = value;
                articleLabel.Text = value == null ? "" : value.Name;
                // Setting a row unticks whole receipt, so OK discounts just that row unless the
                // cashier ticks the box again.
                wholeReceipt.Checked = value == null;
                // An existing note is shown only when the row has one; otherwise the box keeps
                // whatever text it held.
                if (value != null && !string.IsNullOrEmpty(value.DiscountNote))
                    note.Text = value.DiscountNote;
            }
        }

        protected override bool Accept()
        {
            decimal d;
            // Dots are turned into commas first, so under a culture with a decimal comma "12.5"
            // reads as 12.5; the text as typed is the second try.
            if (!decimal.TryParse(value.Text.Replace('.', ','), out d) && !decimal.TryParse(value.Text, out d))
            {
                status.Text = Translation.Manager.Tr("Ange ett värde");
                return false;
            }
            // A percent must lie from 0 to 100; an amount only must not be negative.
            if (d < 0 || (percent.Checked && d > 100))
            {
                status.Text = Translation.Manager.Tr("Ogiltigt värde");
                return false;
            }
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            List<ReceiptArticleEntry> rows = wholeReceipt.Checked || article == null
                ? receipt.Articles : new List<ReceiptArticleEntry>() { article };
            foreach (ReceiptArticleEntry row in rows)
                Discount(row, d, percent.Checked);
            // Refresh runs once, after all rows are changed.
            receipt.Refresh();
            return true;
        }

        private void Discount(ReceiptArticleEntry row, decimal d, bool inPercent)
        {
            ArticleEntry entry = Cashier.DS.ArticleDatastore.GetArticleEntry(row.ArticleNumber);
            // The datastore price is used only when the article exists and its net price is above
            // zero; otherwise the row's OrgNetPrice is used.
            decimal unitPrice = entry == null || entry.NetPrice <= 0 ? row.OrgNetPrice : entry.NetPrice;
            decimal full = unitPrice * row.Quantity;
            decimal sum;
            // Example with unit price 100 and quantity 2, so full is 200: 10 percent gives 180, an
            // amount of 50 gives 150, and 250 gives 0. For a row at -200, 50 off gives -150.
            if (inPercent)
            {
                sum = full * (1 - d / 100);
                row.DiscountType = "Percent";
                row.DiscountPercent = d;
            }
            else
            {
                // An amount off moves the sum toward zero, and never past it.
                sum = full >= 0 ? System.Math.Max(0, full - d) : System.Math.Min(0, full + d);
                row.DiscountType = "Currency";
            }
            // When ISUNumericKeyboardControl.IsReturn is set, a negative sum is stored as its
            // positive value, e.g. -150 becomes 150.
            if (ISUNumericKeyboardControl.IsReturn && sum < 0)
                sum = -sum;
            // The gross price passed is the stored article's, or OrgNetPrice when the article is
            // not found.
            row.SetNewNetPriceSum(entry?.GrossPrice ?? row.OrgNetPrice, unitPrice, sum);
            // The note replaces any earlier note on each discounted row, even when the box is
            // empty.
            row.DiscountNote = note.Text;
        }
    }

    /// <summary>
    /// The earlier discount dialog: only asks for the value (percent or amount), the note, the
    /// insurance-refund mark and whether the whole receipt is meant. The sale view applies it.
    /// </summary>
    public class DiscountDialog_old : DialogForm
    {
        /// <summary>
        /// Public, so the caller reads and sets the whole-receipt choice directly.
        /// </summary>
        public readonly CheckBox chkWholeReceipt;
        public readonly TextBox Value;
        private readonly RadioButton percent;
        private readonly TextBox note;
        private readonly CheckBox insuranceRefund;

        public DiscountDialog_old() : base(Translation.Manager.Tr("Rabatt"), 360)
        {
            AddLabel(Translation.Manager.Tr("Rabatt"));
            Value = Add(new TextBox() { Name = "Value" }, 200);
            percent = Add(new RadioButton() { Name = "Percent", Text = "%", Checked = true }, 200);
            // The amount button is not kept in a field; ValueInPercent being false means it is
            // chosen.
            Add(new RadioButton() { Name = "Amount", Text = Translation.Manager.Tr("Belopp") }, 200);
            chkWholeReceipt = Add(new CheckBox() { Name = "chkWholeReceipt", Text = Translation.Manager.Tr("Hela kvittot"), Width = 300 });
            insuranceRefund = Add(new CheckBox() { Name = "InsuranceRefund", Text = Translation.Manager.Tr("Försäkringsersättning"), Width = 300 });
            AddLabel(Translation.Manager.Tr("Notering"));
            note = Add(new TextBox() { Name = "Note" });
            ClientSize = new System.Drawing.Size(360, 360);
        }

        /// <summary>The value typed, 0 when it is not a number.</summary>
        public decimal NumericValue
        {
            // The same two parse tries as the newer dialog; text that is not a number, including
            // empty text, reads as 0.
            get { decimal d; return decimal.TryParse(Value.Text.Replace('.', ','), out d) || decimal.TryParse(Value.Text, out d) ? d : 0; }
            // Shows at most two decimals: 12.5 shows as 12.5 and 10 as 10.
            set { Value.Text = value.ToString("0.##"); }
        }

        public bool ValueInPercent
        {
            get { return percent.Checked; }
        }

        public string DiscountNote
        {
            get { return note.Text; }
            set { note.Text = value ?? ""; }
        }

        public bool IsInsuranceRefund
        {
            get { return insuranceRefund.Checked; }
            set { insuranceRefund.Checked = value; }
        }
    }
}
