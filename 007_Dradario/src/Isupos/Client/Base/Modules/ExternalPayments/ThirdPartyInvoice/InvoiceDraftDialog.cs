/*
 * Shows the draft's article rows in a four-column list with its total, and fills the customer
 * number from the draft. OK runs Accept. If a check fails, Accept writes a translated message into
 * lblError and the dialog stays open. If both checks pass, it builds InvoiceDraft and sets
 * DialogResult to OK. Cancel, or Escape through CancelButton, closes with Cancel, and InvoiceDraft
 * stays null.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TrManager = Dradario.Bribera.Translation.Manager;
using Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice
{
    /// <summary>
    /// Shows an invoice draft (its rows and total) and asks for the customer it is sent to. OK is
    /// accepted only with a customer number and a total within the maximum amount; InvoiceDraft is
    /// then a copy of the draft with the customer and the maximum amount set.
    /// </summary>
    public class InvoiceDraftDialog : Form
    {
        private readonly ThirdPartyInvoiceEntry draft;
        private readonly decimal maxAmount;
        private readonly TextBox txtCustomerNumber = new TextBox { Width = 220 };
        private readonly TextBox txtCustomerName = new TextBox { Width = 220 };
        private readonly Label lblError = new Label { AutoSize = true, ForeColor = Color.DarkRed };

        public Label Caption { get; } = new Label { AutoSize = true, Font = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold), Text = "Faktura" };

        public Label CustomerNameLabel { get; } = new Label { AutoSize = true, Text = "Kundnamn:" };

        public Label CustomerNumberLabel { get; } = new Label { AutoSize = true, Text = "Kundnummer:" };

        public ThirdPartyInvoiceEntry InvoiceDraft { get; private set; }

        public InvoiceDraftDialog(ThirdPartyInvoiceEntry draft, decimal maxAmount)
        {
            this.draft = draft;
            this.maxAmount = maxAmount;
            Text = "Faktura";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 420);

            var rows = new ListView { View = View.Details, FullRowSelect = true, Width = 520, Height = 200 };
            rows.Columns.Add("Artikel", 250);
            rows.Columns.Add("Antal", 70);
            rows.Columns.Add("À-pris", 90);
            rows.Columns.Add("Summa", 90);
            // A null draft or a null Articles list gives an empty list. The quantity uses "0.##",
            // so 2 shows as "2" and 2.50 as "2.5", with the current culture's decimal separator.
            foreach (var a in draft?.Articles ?? Enumerable.Empty<ThirdPartyInvoiceArticleEntry>())
                rows.Items.Add(new ListViewItem(new[] { a.ArticleText, a.Quantity.ToString("0.##"), a.UnitPriceText, a.TotalPriceText }));
            // Empty when there is no draft or the draft has no CustomerId.
            txtCustomerNumber.Text = draft?.CustomerId ?? "";

            // OK has no DialogResult, so clicking it does not close the form by itself; only
            // Accept decides whether it closes.
            var btnOk = new Button { Text = "OK", Width = 110, Height = 40 };
            var btnCancel = new Button { Text = "Avbryt", Width = 110, Height = 40, DialogResult = DialogResult.Cancel };
            btnOk.Click += (s, e) => Accept();
            CancelButton = btnCancel;

            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10), WrapContents = false };
            layout.Controls.Add(Caption);
            layout.Controls.Add(rows);
            // A null draft shows a total of 0. The currency format follows the current culture.
            layout.Controls.Add(new Label { AutoSize = true, Text = string.Format("{0}: {1:C}", TrManager.Tr("Totalt"), draft?.TotalInvoiceAmount ?? 0M) });
            layout.Controls.Add(CustomerNumberLabel);
            layout.Controls.Add(txtCustomerNumber);
            layout.Controls.Add(CustomerNameLabel);
            layout.Controls.Add(txtCustomerName);
            layout.Controls.Add(lblError);
            // With RightToLeft flow, Cancel is added first and ends up rightmost, with OK to its
            // left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 50, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            // The buttons panel is added last, so it is docked first along the bottom, and the
            // filled layout takes the space that is left.
            Controls.Add(layout);
            Controls.Add(buttons);
            TrManager.Initialize(this);
        }

        /// <summary>
        /// The checks run in order and the first one that fails sets the only message shown. Each
        /// attempt overwrites the previous error text.
        /// </summary>
        private void Accept()
        {
            if (string.IsNullOrWhiteSpace(txtCustomerNumber.Text))
            {
                lblError.Text = TrManager.Tr("Ange kundnummer");
                return;
            }
            // A total equal to the maximum passes: 1000 against a maximum of 1000 is accepted,
            // 1000.01 is refused.
            if (draft.TotalInvoiceAmount > maxAmount)
            {
                lblError.Text = string.Format(TrManager.Tr("Beloppet får vara högst {0:C}"), maxAmount);
                return;
            }
            // The new entry gets the draft's SendToHubAs and these three values. Articles is a new
            // list holding the same article objects. The customer number is trimmed, so " 123 "
            // becomes "123".
            InvoiceDraft = new ThirdPartyInvoiceEntry(draft.SendToHubAs)
            {
                Articles = draft.Articles.ToList(),
                CustomerId = txtCustomerNumber.Text.Trim(),
                MaxInvoiceAmount = maxAmount
            };
            // On a modal form, setting DialogResult closes it.
            DialogResult = DialogResult.OK;
        }
    }
}
