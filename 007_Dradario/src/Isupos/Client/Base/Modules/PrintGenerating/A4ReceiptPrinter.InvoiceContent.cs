/*
 * Builds the body of an A4 invoice by appending print sections, top to bottom, to a container and
 * returning that container. Table marker, pause note, order number and order text come from
 * receiptData. Header and footer text rows, the total and its sign come from receipt. The article,
 * discount, VAT and signature blocks come from AddArticles, AddDiscounts, AddVat and
 * AddSignatureFields, called at fixed points. This places them between the column heading row and
 * the closing texts. The isStoreCopy flag adds signature lines and switches the closing label.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using System;
using System.Drawing;
using System.Linq;
using System.Drawing.Imaging;

using Dradario.Bribera.Translation;
using System.Drawing.Text;

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating
{
    public partial class A4ReceiptPrinter
    {
        /// <summary>
        /// Mutates the passed container and returns that same instance. The margin is set through a
        /// cast to PrintSection, so a container of another type throws InvalidCastException here.
        /// The default isStoreCopy of false produces the customer copy.
        /// </summary>
        private ContainerSection GetInvoiceContent(ContainerSection c, bool isStoreCopy = false)
        {
            ((PrintSection) c).Margin = new Spacing(35, 5, 35, 5);

            if (!string.IsNullOrWhiteSpace(this.receiptData.TableMarker))
            {
                // The comparison is case-insensitive through ToLower. For example, "TakeAway" is
                // printed as given, while a marker such as "12" becomes the translated "BORD"
                // followed by " #12".
                if (this.receiptData.TableMarker.ToLower() == "takeaway")
                {
                    c.AddSection(new TextSection()
                    {
                        Align = Align.Center,
                        Font = this.fontBoldXXL,
                        Brush = this.brush,
                        Text = this.receiptData.TableMarker
                    });
                }
                else
                {
                    c.AddSection(new TextSection()
                    {
                        Align = Align.Center,
                        Font = this.fontBoldXXL,
                        Brush = this.brush,
                        Text = Manager.Tr("BORD") + " #" + this.receiptData.TableMarker
                    });
                }

                // This gap is added only when a marker was printed, so a receipt without a table
                // marker starts directly with the header rows.
                c.AddSection(SpaceSection.Space(10f));
            }
                // Header text rows are centered and printed in RowNum order. The trailing gap is
                // added only when at least one header row exists.
                if (receipt.TextRows.Where(e => e.RowType == TextRowType.Header).Count() > 0)
                {
                    foreach (var row in receipt.TextRows.Where(e => e.RowType == TextRowType.Header).OrderBy(e => e.RowNum))
                    {
                        c.AddSection(new TextSection()
                        {
                            Align = Align.Center,
                            Font = this.fontM,
                            Brush = this.brush,
                            Text = row.Text
                        });
                    }

                    c.AddSection(SpaceSection.Space(10f));
                }

            // A blank or whitespace-only pause note is skipped entirely, gap included.
            if (!string.IsNullOrWhiteSpace(this.receiptData.PauseNote))
            {
                c.AddSection(new TextSection()
                {
                    Align = Align.Center,
                    Font = this.fontM,
                    Brush = this.brush,
                    Text = this.receiptData.PauseNote
                });

                c.AddSection(SpaceSection.Space(10f));
            }

            
                // Hårdkodning som avser presentera artikelrubrik endast en gång.

               c.AddSection(RowSection.Row(CellSection.Text(A4ReceiptPrinter.artCell1W, Manager.Tr("Antal"), this.fontBoldM, default(Align?)), CellSection.Text(18.75f, Manager.Tr("Artikelnummer"), this.fontBoldM, default(Align?)), CellSection.Text(A4ReceiptPrinter.artCell3W, Manager.Tr("Namn"), this.fontBoldM, default(Align?)), CellSection.Text(18.75f, Manager.Tr("Rabatt"), this.fontBoldM, new Align?(Align.Right), (Brush)null), CellSection.Text(18.75f, Manager.Tr("Total"), this.fontBoldM, new Align?(Align.Right), (Brush)null), (CellSection)null));
   
                // This thin rule separates the column headings from the article rows that follow.
                c.AddSection(LineSection.Line(0.3f));
                c.AddSection(SpaceSection.Space(8f));

            // Articles must come before discounts, and both come before the heavier rule and the
            // total, so the printed order matches the reading order of the invoice.
            AddArticles(c);
            AddDiscounts(c);
            c.AddSection(SpaceSection.Space(10f));
            c.AddSection(LineSection.Line(1.1f));
            c.AddSection(SpaceSection.Space(10f));

            
                // A zero total counts as an amount to pay. A negative total, such as -150, is
                // labelled with the translated "ÅTERKÖP" and printed as a negative amount. "{0:C}"
                // formats using the current culture's currency settings.
                if (receipt.TotalPriceIncVat >= 0)
                    c.AddSection(RowSection.Row(CellSection.Text(50f, Manager.Tr("ATT BETALA"), this.fontBoldM, default(Align?)), CellSection.Text(50f, string.Format("{0:C}", receipt.TotalPriceIncVat), (Font)null, new Align?(Align.Right), (Brush)null), (CellSection) null, (CellSection) null, (CellSection) null, (CellSection) null));
                else
                    c.AddSection(RowSection.Row(CellSection.Text(50f, Manager.Tr("ÅTERKÖP"), this.fontBoldM, default(Align?)), CellSection.Text(50f, string.Format("{0:C}", receipt.TotalPriceIncVat), (Font)null, new Align?(Align.Right), (Brush)null), (CellSection) null, (CellSection) null, (CellSection) null, (CellSection) null));
            
            c.AddSection(SpaceSection.Space(15f));
            // The VAT breakdown follows the total, separated by the 15-unit gap above.
            AddVat(c);

            // The order number heading and value are printed only when an order number is present.
            if (!string.IsNullOrWhiteSpace(this.receiptData.YourOrderNumber))
            {
                c.AddSection(SpaceSection.Space(15f));

                c.AddSection(new TextSection()
                {
                    Align = Align.Left,
                    Font = this.fontBoldM,
                    Brush = this.brush,
                    Text = Manager.Tr("Ert ordernummer")
                });

                c.AddSection(new TextSection()
                {
                    Align = Align.Left,
                    Font = this.fontM,
                    Brush = this.brush,
                    Text = this.receiptData.YourOrderNumber
                });
            }

            // The receipt footer text is printed under the translated "Ordertext" heading,
            // left-aligned like the order number block.
            if (!string.IsNullOrWhiteSpace(receiptData.ReceiptFooter))
            {
                c.AddSection(SpaceSection.Space(15f));

                c.AddSection(new TextSection()
                {
                    Align = Align.Left,
                    Font = this.fontBoldM,
                    Brush = this.brush,
                    Text = Manager.Tr("Ordertext")
                });

                c.AddSection(new TextSection()
                {
                    Align = Align.Left,
                    Font = this.fontM,
                    Brush = this.brush,
                    Text = this.receiptData.ReceiptFooter
                });
            }

            // Signature fields appear only on the store copy, with 35 units of space above and 15
            // below.
            if (isStoreCopy)
            {
                //Add Signature lines
                c.AddSection(SpaceSection.Space(35));
                AddSignatureFields(c);
                c.AddSection(SpaceSection.Space(15));
            }

            // Footer text rows mirror the header handling, but the gap is placed before the rows
            // rather than after them.
            if (receipt.TextRows.Where(e => e.RowType == TextRowType.Footer).Count() > 0)
            {
                c.AddSection(SpaceSection.Space(15f));

                foreach (var row in receipt.TextRows.Where(e => e.RowType == TextRowType.Footer).OrderBy(e => e.RowNum))
                {
                    c.AddSection(new TextSection()
                    {
                        Align = Align.Center,
                        Font = this.fontM,
                        Brush = this.brush,
                        Text = row.Text
                    });
                }
            }

            c.AddSection(SpaceSection.Space(15f));

            // The last line identifies the copy: store copies get the translated "Butikens
            // exemplar", and customer copies get the "not a receipt" notice.
            if (isStoreCopy)
            {
                c.AddSection(new TextSection()
                {
                    Align = Align.Center,
                    Font = this.fontM,
                    Brush = this.brush,
                    Text = Manager.Tr("Butikens exemplar")
                });
            }
            else
            {
                c.AddSection(new TextSection()
                {
                    Align = Align.Center,
                    Font = this.fontM,
                    Brush = this.brush,
                    Text = Manager.Tr(" * OBS - EJ KVITTO * ")
                });
            }

            

            // Returns the same container it received, now holding every appended section.
            return c;
        }
    }
}
