/*
 * Builds the header and body of a printed note on an A4 page. It fills ContainerSection objects
 * that the caller passes in with text, rows, spacing and lines, and returns the same containers.
 * The header method adds the info and logo blocks, a title, identifying rows and, when present,
 * customer rows. The content method adds the table marker, header text rows and pause note. It
 * then adds the article table, articles, discounts, a labelled total, the VAT block, footer rows
 * and a closing notice. Both methods read the receipt, receiptData, font and brush fields shared
 * across the partial class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Isupos.Client.ReceiptPrinting.v2;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using Dradario.Bribera.Translation;
using static Dradario.Bribera.Translation.Manager;

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating
{
    public partial class A4ReceiptPrinter
    {
        /// <summary>
        ///     Get receiptheader.
        /// </summary>
        /// <returns></returns>
        private ContainerSection GetNoteHeader(ContainerSection h)
        {
            // The container is changed in place and also returned, so callers may use either
            // reference.
            h.Margin = new Spacing(35f, 35f, 35f, 5f);

            // These two calls run before the title is added, so their sections print above it.
            AddNoLICInfo(h);
            AddLogotype(h);

            // Each row splits the width 20/80 between a bold label and its value. The date format
            // gives a 24-hour time with minutes and no seconds.
            h.AddSectionRange(new List<IPrintSection>
            {
                new TextSection
                {
                    Align = Align.Center,
                    Font = fontBoldXXL,
                    Brush = brush,
                    Text = Tr("Nota")
                },
                SpaceSection.Space(20f),
                RowSection.Row(
                    CellSection.Text(20f, Tr("Nota"), fontBoldM),
                    CellSection.Text(80f, $"{receiptData.ProformaNumber}")),
                RowSection.Row(
                    CellSection.Text(20f, Tr("Datum och tid"), fontBoldM),
                    CellSection.Text(80f, $"{receipt.Date:yyyy-MM-dd HH:mm}")),
                RowSection.Row(
                    CellSection.Text(20f, Tr("Kassa"), fontBoldM),
                    CellSection.Text(80f, receipt.ClientDetails.RegisterNumber)),
                RowSection.Row(
                    CellSection.Text(20f, Tr("Säljare"), fontBoldM),
                    CellSection.Text(80f, receipt.CashierName))
            });

            h.AddSection(SpaceSection.Space(5f));

            // Records whether customer rows were written, so that the extra space below is added
            // only in that case.
            var addedCustomer = false;

            // Only the first entry typed as Customer is used, and other entries in Customers are
            // ignored. With none, no customer rows or extra space appear.
            var customer = receipt.Customers.FirstOrDefault(e => e.CustomerType == CustomerType.Customer);
            if (customer != null)
            {
                // Only the name row depends on this printer setting. The customer number row is
                // printed whenever a customer was found.
                if (Cashier.ReceiptPrinter.PrintCustomerName)
                {
                    h.AddSection(RowSection.Row(
                            CellSection.Text(20f, Tr("Kund"), fontBoldM),
                            CellSection.Text(80f, customer.Fullname)));
                }

                h.AddSection(RowSection.Row(
                            CellSection.Text(20f, Tr("Kundnummer"), fontBoldM),
                            CellSection.Text(80f, customer.CustomerNumber)));

                addedCustomer = true;
            }

            if (addedCustomer)
            {
                h.AddSection(SpaceSection.Space(10f));
            }

            // The line closes the header in every case, with or without customer rows.
            h.AddSection(LineSection.Line(lineS));

            return h;
        }

        /// <summary>
        ///     Get receipt content.
        /// </summary>
        /// <returns></returns>
        private ContainerSection GetNoteContent(ContainerSection c, bool isDebitNote = false)
        {
            c.Margin = new Spacing(35f, 5f, 35f, 5f);

            // A marker that is null, empty or whitespace skips the title and its following space
            // entirely.
            if (!string.IsNullOrWhiteSpace(receiptData.TableMarker))
            {
                // The match ignores case through ToLower. A takeaway marker is printed with its
                // own casing, while any other marker gets the translated table word and "#" in
                // front, so a marker of 12 prints as that word followed by " #12".
                if (receiptData.TableMarker.ToLower() == "takeaway")
                {
                    c.AddSection(new TextSection
                    {
                        Align = Align.Center,
                        Font = fontBoldXXL,
                        Brush = brush,
                        Text = receiptData.TableMarker
                    });
                }
                else
                {
                    c.AddSection(new TextSection
                    {
                        Align = Align.Center,
                        Font = fontBoldXXL,
                        Brush = brush,
                        Text = Tr("BORD") + " #" + receiptData.TableMarker
                    });
                }

                c.AddSection(SpaceSection.Space(10f));
            }

            // Header text rows print centered in RowNum order. The trailing space is added only
            // when at least one header row exists.
            if (receipt.TextRows.Count(e => e.RowType == TextRowType.Header) > 0)
            {
                foreach (var row in receipt.TextRows.Where(e => e.RowType == TextRowType.Header).OrderBy(e => e.RowNum))
                {
                    c.AddSection(new TextSection
                    {
                        Align = Align.Center,
                        Font = fontM,
                        Brush = brush,
                        Text = row.Text
                    });
                }

                c.AddSection(SpaceSection.Space(10f));
            }

            if (!string.IsNullOrWhiteSpace(receiptData.PauseNote))
            {
                c.AddSection(new TextSection
                {
                    Align = Align.Center,
                    Font = fontM,
                    Brush = brush,
                    Text = receiptData.PauseNote
                });

                c.AddSection(SpaceSection.Space(10f));
            }

            // Headings for the article table. The quantity and name columns take their widths from
            // the fields artCell1W and artCell3W, and the other three columns are fixed at 18.75.
            c.AddSection(RowSection.Row(
                CellSection.Text(artCell1W, Tr("Antal"), fontBoldM),
                CellSection.Text(18.75f, Tr("Artikelnummer"), fontBoldM),
                CellSection.Text(artCell3W, Tr("Namn"), fontBoldM),
                CellSection.Text(18.75f, Tr("Rabatt"), fontBoldM, Align.Right),
                CellSection.Text(18.75f, Tr("Total"), fontBoldM, Align.Right)));

            c.AddSection(LineSection.Line(lineXS));

            c.AddSection(SpaceSection.Space(8f));
            // Articles are added before discounts, so discount rows print below the article rows.
            AddArticles(c);

            AddDiscounts(c);

            c.AddSection(SpaceSection.Space(10f));

            c.AddSection(LineSection.Line(lineS));

            c.AddSection(SpaceSection.Space(10f));

            // A debit note always gets the SUMMA label whatever the sign. Otherwise a total of
            // zero or more is labelled ATT BETALA, and a negative total such as -50 is labelled
            // ÅTERKÖP. The amount uses the currency format C of the current culture.
            if (isDebitNote)
            {
                c.AddSection(RowSection.Row(
                CellSection.Text(50f, Tr("SUMMA"), fontBoldM),
                CellSection.Text(50f, $"{receipt.TotalPriceIncVat:C}", align: Align.Right)));
            }
            else if (receipt.TotalPriceIncVat >= 0)
            {
                c.AddSection(RowSection.Row(
                    CellSection.Text(50f, Tr("ATT BETALA"), fontBoldM),
                    CellSection.Text(50f, $"{receipt.TotalPriceIncVat:C}", align: Align.Right)));
            }
            else
            {
                c.AddSection(RowSection.Row(
                    CellSection.Text(50f, Tr("ÅTERKÖP"), fontBoldM),
                    CellSection.Text(50f, $"{receipt.TotalPriceIncVat:C}", align: Align.Right)));
            }


            c.AddSection(SpaceSection.Space(15f));

            // The VAT block follows the total and its space.
            AddVat(c);

            // Footer rows work like header rows. Here the space comes before the rows, and it is
            // added only when footer rows exist.
            if (receipt.TextRows.Count(e => e.RowType == TextRowType.Footer) > 0)
            {
                c.AddSection(SpaceSection.Space(15f));

                foreach (var row in receipt.TextRows.Where(e => e.RowType == TextRowType.Footer).OrderBy(e => e.RowNum))
                {
                    c.AddSection(new TextSection
                    {
                        Align = Align.Center,
                        Font = fontM,
                        Brush = brush,
                        Text = row.Text
                    });
                }
            }

            c.AddSection(SpaceSection.Space(15f));

            // The closing notice is always the last section, whatever the flags or data.
            c.AddSection(new TextSection
            {
                Align = Align.Center,
                Font = fontM,
                Brush = brush,
                Text = Tr("* OBS - EJ KVITTO *")
            });

            return c;
        }
    }
}
