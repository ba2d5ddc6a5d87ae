/*
 * Builds the printed body of an A4 order acknowledgement by appending layout sections to a
 * container, top to bottom in the order they are added. GetAcknowledgeContent drives the page:
 * table marker, header text rows, pause note, a column header, the articles from AddArticles,
 * receipt-level discounts from AddDiscounts, totals, order number, footer texts and a closing "not
 * a receipt" line. AddArticles reads two parallel article lists by index, so their order must
 * match. AddLogotype separately loads a logo image file into an image section; if loading fails it
 * logs the error and adds nothing.
 */
using System;
using System.IO;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.ReceiptPrinting.v2;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using Dradario.Bribera.Translation;
using System.Drawing;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating {
    public partial class A4ReceiptPrinter {

        #region General methods

        /// <summary>
        /// Mutates the passed container, including its margin, and returns that same instance, so
        /// the caller's object changes even if the return value is ignored.
        /// </summary>
        private ContainerSection GetAcknowledgeContent(ContainerSection c) {
            c.Margin = new Spacing(35f, 5, 35f, 5);

            // Table marker
            if (!string.IsNullOrWhiteSpace(this.receiptData.TableMarker)) {
                // The comparison ignores case through ToLower, so "Takeaway" prints the marker
                // unchanged, while a marker such as "12" prints as the translated "BORD" followed
                // by " #12".
                if (this.receiptData.TableMarker.ToLower() == "takeaway") {
                    c.AddSection(new TextSection() {
                        Align = Align.Center,
                        Font = this.fontBoldXXL,
                        Brush = this.brush,
                        Text = this.receiptData.TableMarker
                    });
                } else {
                    c.AddSection(new TextSection() {
                        Align = Align.Center,
                        Font = this.fontBoldXXL,
                        Brush = this.brush,
                        Text = Manager.Tr("BORD") + " #" + this.receiptData.TableMarker
                    });
                }
                // The gap is added only when a marker was printed, so an empty marker leaves no
                // blank space at the top.
                c.AddSection(SpaceSection.Space(10));
            }

            // Row 5 - Pre articles text rows
            if (this.receipt.TextRows.Count(e => e.RowType == TextRowType.Header) > 0) {
                // Only header rows are printed here, ordered by RowNum rather than by list order;
                // the surrounding Count check makes sure the trailing gap appears only when at
                // least one row was printed.
                foreach (ReceiptTextRow row in this.receipt.TextRows.Where(e => e.RowType == TextRowType.Header).OrderBy(e => e.RowNum)) {
                    c.AddSection(new TextSection() {
                        Align = Align.Center,
                        Font = this.fontM,
                        Brush = this.brush,
                        Text = row.Text
                    });
                }
                c.AddSection(SpaceSection.Space(10));
            }

            // Pause note
            if (!string.IsNullOrWhiteSpace(this.receiptData.PauseNote)) {
                c.AddSection(new TextSection() {
                    Align = Align.Center,
                    Font = this.fontM,
                    Brush = this.brush,
                    Text = this.receiptData.PauseNote
                });
                // Each optional block adds its own trailing gap, so blocks that are skipped leave
                // no empty space.
                c.AddSection(SpaceSection.Space(10));
            }


            // Row 6 - Table header
            c.AddSection(RowSection.Row(
                CellSection.Text(A4ReceiptPrinter.artCell1W, Manager.Tr("Antal"), this.fontBoldM),
                CellSection.Text(18.75f, Manager.Tr("Artikelnummer"), this.fontBoldM),
                CellSection.Text(A4ReceiptPrinter.artCell3W, Manager.Tr("Namn"), this.fontBoldM),
                CellSection.Text(18.75f, Manager.Tr("Rabatt"), this.fontBoldM, Align.Right),
                CellSection.Text(18.75f, Manager.Tr("Total"), this.fontBoldM, Align.Right)
            ));
            // The thin rule and the 8-unit gap separate the column header from the first article
            // row.
            c.AddSection(LineSection.Line(A4ReceiptPrinter.lineXS));
            c.AddSection(SpaceSection.Space(8));


            // Row 7 - Articles
            this.AddArticles(c);

            // Row 8 - Discounts
            this.AddDiscounts(c);

            // Row 9 - Totals
            c.AddSection(SpaceSection.Space(10));
            c.AddSection(LineSection.Line(A4ReceiptPrinter.lineS));
            c.AddSection(SpaceSection.Space(10));
            // Both totals rows are formatted with the current culture's currency format.
            c.AddSection(RowSection.Row(
                CellSection.Text(50f, Manager.Tr("SUMMA"), this.fontBoldM),
                CellSection.Text(50f, string.Format("{0:C}", this.receipt.TotalPriceIncVat), align: Align.Right)
            ));
            // This row prints TotalPriceIncVat, the same value as the SUMMA row above it.
            c.AddSection(RowSection.Row(
                CellSection.Text(50f, Manager.Tr("Tidigare betalt"), this.fontM),
                CellSection.Text(50f, string.Format("{0:C}", this.receipt.TotalPriceIncVat), align: Align.Right)
            ));

            // Row 9.5 - Your order number
            c.AddSection(SpaceSection.Space(15));
            if (!string.IsNullOrWhiteSpace(this.receiptData.YourOrderNumber)) {
                // This gap comes on top of the unconditional 15-unit gap above, so an order number
                // is preceded by 30 units in total.
                c.AddSection(SpaceSection.Space(15));
                c.AddSection(new TextSection() {
                    Align = Align.Left,
                    Font = this.fontBoldM,
                    Brush = this.brush,
                    Text = Manager.Tr("Ert ordernummer")
                });
                c.AddSection(new TextSection() {
                    Align = Align.Left,
                    Font = this.fontM,
                    Brush = this.brush,
                    Text = this.receiptData.YourOrderNumber
                });
            }

            // Row 10 - Receipt footer
            if (!string.IsNullOrWhiteSpace(this.receiptData.ReceiptFooter)) {
                c.AddSection(SpaceSection.Space(15));
                c.AddSection(new TextSection() {
                    Align = Align.Left,
                    Font = this.fontBoldM,
                    Brush = this.brush,
                    Text = Manager.Tr("Ordertext")
                });
                c.AddSection(new TextSection() {
                    Align = Align.Left,
                    Font = this.fontM,
                    Brush = this.brush,
                    Text = this.receiptData.ReceiptFooter
                });
            }

            // Row 11 - Post articles text rows
            if (this.receipt.TextRows.Count(e => e.RowType == TextRowType.Footer) > 0) {
                // Footer rows get a single gap before the group and none between rows, and are
                // ordered by RowNum.
                c.AddSection(SpaceSection.Space(15));
                foreach (ReceiptTextRow row in this.receipt.TextRows.Where(e => e.RowType == TextRowType.Footer).OrderBy(e => e.RowNum)) {
                    c.AddSection(new TextSection() {
                        Align = Align.Center,
                        Font = this.fontM,
                        Brush = this.brush,
                        Text = row.Text
                    });
                }
            }

            // Row 12 - subtext
            c.AddSection(SpaceSection.Space(15));
            // This closing line is always added, whatever optional content was printed above it.
            c.AddSection(new TextSection() {
                Align = Align.Center,
                Font = this.fontM,
                Brush = this.brush,
                Text = Manager.Tr(" * EJ KVITTO * ")
            });

            return c;

        }

        /// <summary>
        /// Pairs receipt.Articles[i] with receiptData.Articles[i], so receiptData.Articles must
        /// hold at least as many entries, in the same order, as receipt.Articles.
        /// </summary>
        private void AddArticles(ContainerSection s) {
            // The flag stops a gap from being added before the first article's pre-text, so the
            // list starts directly under the column header.
            bool first = true;
            for (int i = 0; i < this.receipt.Articles.Count; i++) {
                Article a = this.receipt.Articles[i];
                ReceiptArticleEntry d = this.receiptData.Articles[i];

                if (!string.IsNullOrWhiteSpace(d.PreText)) {
                    if (!first) {
                        s.AddSection(SpaceSection.Space(5));
                    }
                    s.AddSection(new TextSection() {
                        Font = this.fontBoldM,
                        Brush = this.brush,
                        Text = d.PreText
                    });
                }

                // With no discounts the cell stays empty rather than showing a zero amount.
                string discount = "";
                if (a.Discounts != null && a.Discounts.Count > 0) {
                    // Discounts of 10 and 5 are summed and print as 15 in the current currency
                    // format.
                    discount = String.Format("{0:C}", a.Discounts.Sum(e => e.Amount));
                }

                // The "0.##" format drops trailing zeros, so 2 prints as "2", 1.5 as "1.5" and
                // 0.333 as "0.33".
                s.AddSection(RowSection.Row(
                    CellSection.Text(A4ReceiptPrinter.artCell1W, String.Format("{0:0.##}", a.Quantity)),
                    CellSection.Text(18.75f, a.ArticleNumber),
                    CellSection.Text(A4ReceiptPrinter.artCell3W, a.Name),
                    CellSection.Text(18.75f, discount, null, Align.Right),
                    CellSection.Text(18.75f, String.Format("{0:C}", a.TotalPriceIncVat), null, Align.Right)
                ));

                if (a.TextRows != null && a.TextRows.Count > 0) {
                    foreach (ArticleTextRow row in a.TextRows.OrderBy(e => e.RowNum)) {
                        // The empty first cell, artCell3W wide, pushes each article text row to
                        // the right, where it is printed in the small font.
                        s.AddSection(RowSection.Row(
                            CellSection.Text(A4ReceiptPrinter.artCell3W, ""),
                            CellSection.Text(68.75f, row.Text, this.fontS)
                        ));
                    }
                }

                // Attributes like serial numbers
                if (a.Attributes != null && a.Attributes.Count > 0) {
                    foreach (ReceiptArticleAttribute r in a.Attributes) {
                        // Only serial-number attributes are printed; attributes of any other type
                        // are skipped.
                        if (r.AttrbuteType == ReceiptArticleAttributeType.SerialNumber) {
                            s.AddSection(RowSection.Row(
                                CellSection.Text(A4ReceiptPrinter.artCell3W, ""),
                                CellSection.Text(68.75f, Manager.Tr("Serienummer") + ": " + r.Value, this.fontS)
                            ));
                        }

                    }

                }

                // The flag is cleared after every article, including articles without pre-text, so
                // any later pre-text gets a gap before it.
                first = false;
            }

        }


        private void AddDiscounts(ContainerSection s) {
            // The leading gap is added only when at least one receipt-level discount exists.
            if (this.receipt.Discounts.Count > 0) {
                s.AddSection(SpaceSection.Space(10));
                foreach (ReceiptDiscount d in this.receipt.Discounts) {
                    // The two cell widths add up to 100, the same total as the 50 + 50 totals
                    // rows. A minus sign is placed in front of the currency-formatted Amount, so
                    // an Amount of 20 prints as "-" followed by 20 in currency format.
                    s.AddSection(RowSection.Row(
                        CellSection.Text(81.25f, d.Description),
                        CellSection.Text(18.75f, String.Format("-{0:C}", d.Amount), align: Align.Right)
                    ));
                }
            }
        }

        private void AddLogotype(ContainerSection s) {
            // A blank filename or a file that does not exist makes the method return quietly,
            // leaving the container without a logo.
            string logoFilename = Cashier.ReceiptPrinter.LogoFilename;
            if (String.IsNullOrWhiteSpace(logoFilename) || !File.Exists(logoFilename))
                return;

            try {
                // The second argument tells Image.FromFile to apply the colour management
                // information embedded in the file.
                Image i = Image.FromFile(logoFilename, true);
                s.AddSection(
                    new ImageSection() {
                        Align = Align.Left,
                        ImageMaxHeight = Cashier.ReceiptPrinter.LogoMaxHeightDU,
                        ImageMaxWidth = Cashier.ReceiptPrinter.LogoMaxWidthDU,
                        Margin = new Spacing(0, 0, 0, 10),
                        Image = i
                    }
                );
            } catch (System.Exception e) {
                // A file that cannot be decoded is logged and skipped, so printing goes on without
                // a logo instead of failing.
                log.Error("Logotype file could not be loaded", e);
            }
        }

        #endregion
    }
}
