/*
 * Builds the header block of an A4 debit note printout by filling a caller-supplied container
 * section with print sections. It reads state shared across the partial class: receiptData,
 * receipt, fonts, brush, lineS and debitNoteCreditLeft. In order, it appends the NoLIC info, the
 * logotype, a centered title, a label/value table and optional customer and credit rows. A
 * separator line closes the block, and the same container is returned.
 */
using Translation = Dradario.Bribera.Translation;
using System.Collections.Generic;
using A = Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.ReceiptPrinting;
using Dradario.Isupos.Client.ReceiptPrinting.v2;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using Font = System.Drawing.Font;

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating
{
    public partial class A4ReceiptPrinter
    {
        private ContainerSection GetDebitNoteHeader(ContainerSection h)
        {
            h.Margin = new Spacing(35, 35, 35, 5);
            // The NoLIC info and the logotype are added before the title so they print above it.
            AddNoLICInfo(h);
            AddLogotype(h);
            var sections = new List<IPrintSection>
            {
                new TextSection
                {
                    Align = Align.Center, Font = fontBoldXXL, Brush = brush,
                    Text = Translation.Manager.Tr("Nota")
                },
                SpaceSection.Space(20)
            };
            // Each row pairs a bold label cell of width 20 with a value cell of width 80, and
            // every row in this header uses that split.
            sections.Add(RowSection.Row(CellSection.Text(20, Translation.Manager.Tr("Nota"),
                    fontBoldM),
                CellSection.Text(80, $"{receiptData.ReceiptNumber}")));
            // The date uses a fixed year-month-day, 24-hour pattern rather than the culture's date
            // format.
            sections.Add(RowSection.Row(CellSection.Text(20,
                    Translation.Manager.Tr("Datum och tid"),
                    fontBoldM),
                CellSection.Text(80, $"{receipt.Date:yyyy-MM-dd HH:mm}")));
            sections.Add(RowSection.Row(CellSection.Text(20, Translation.Manager.Tr("Kassa"),
                    fontBoldM),
                CellSection.Text(80, receipt.ClientDetails.RegisterNumber)));
            sections.Add(RowSection.Row(CellSection.Text(20, Translation.Manager.Tr("Säljare"),
                    fontBoldM),
                CellSection.Text(80, receipt.CashierName)));
            h.AddSectionRange(sections);

            h.AddSection(SpaceSection.Space(5));

            // Records whether any optional customer or credit row was added, since only then does
            // extra space go before the separator.
            bool a = false;
            // The name row needs both a non-blank name and the printer setting, while the
            // card-number row below needs only a non-blank number.
            if (!string.IsNullOrWhiteSpace(receiptData.CustomerName) && Cashier.ReceiptPrinter.PrintCustomerName)
            {
                h.AddSection(RowSection.Row(CellSection.Text(20,
                        Translation.Manager.Tr("Kund"), fontBoldM),
                    CellSection.Text(80, receiptData.CustomerName)));
                a = true;
            }
            
            if (!string.IsNullOrWhiteSpace(receiptData.CustomerNumber))
            {
                h.AddSection(RowSection.Row(CellSection.Text(20,
                        Translation.Manager.Tr("Kortnummer"), fontBoldM),
                    CellSection.Text(80, receiptData.CustomerNumber)));
                a = true;
            }

            // Zero or more prints as currency in the current culture, so 150 gives that culture's
            // currency text for 150. Exactly -1 prints the unlimited-credit text, and any other
            // negative value prints no credit row.
            if (debitNoteCreditLeft >= 0)
            {
                h.AddSection(RowSection.Row(CellSection.Text(20,
                        Translation.Manager.Tr("Kredit kvar"), fontBoldM),
                    CellSection.Text(80, $"{debitNoteCreditLeft:C}")));
                a = true;
            }
            else if (debitNoteCreditLeft == -1)
            {
                h.AddSection(RowSection.Row(CellSection.Text(20,
                        Translation.Manager.Tr("Kredit kvar"), fontBoldM),
                    CellSection.Text(80, Translation.Manager.Tr("Obegränsad lredit"))));
                a = true;
            }

            if (a)
            {
                h.AddSection(SpaceSection.Space(10));
            }

            // The separator line is always added last, whether or not any optional rows appeared.
            h.AddSection(LineSection.Line(lineS));

            return h;
        }
    }
}
