/*
 * Builds two parts of the A4 receipt layout from the shared receipt and receiptData fields, using
 * the printer's shared fonts, brush and line styles. GetFooter turns the merchant's details into a
 * grid of four columns, padding each column's list of strings so that every index it reads exists.
 * GetNormalContent fills the main body in a fixed sequence: table marker, header texts, the
 * article table, payments, VAT, control unit, payment details, optional signature fields, footer
 * texts and a closing line naming the copy. Both methods add sections to the container they are
 * given and return that same container.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Isupos.Client.ReceiptPrinting;
using Otp;
using Receipt = Dradario.Isupos.Client.Base.Data.WebAPI.Receipts.Receipt;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using log4net;
using Dradario.Isupos.Client.Base.Modules.PrintGenerating;
using static Dradario.Bribera.Translation.Manager;

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating
{
    public partial class A4ReceiptPrinter
    {
        /// <summary>
        /// Lays out merchant details as a grid. Each row reads one index from every column list, so
        /// each list is padded to at least the highest index its rows read.
        /// </summary>
        ContainerSection GetFooter(ContainerSection f)
        {
            f.Margin = new Spacing(35, 5, 35, 35);
            List<string> addressLines = new List<string>();

            // The translated label comes first so that row 0 is the bold heading row across all
            // columns.
            addressLines.Add(Tr("Adress"));
            if (!string.IsNullOrWhiteSpace(receipt.Merchant.Name))
            {
                addressLines.Add(receipt.Merchant.Name);
            }
            if (!string.IsNullOrWhiteSpace(receipt.Merchant.AddressLine1))
            {
                addressLines.Add(receipt.Merchant.AddressLine1);
            }
            if (!string.IsNullOrWhiteSpace(receipt.Merchant.AddressLine2))
            {
                addressLines.Add(receipt.Merchant.AddressLine2);
            }
            // Zip code and city share one line when both are present. If only one of them is
            // present, that value alone is added.
            if (!string.IsNullOrWhiteSpace(receipt.Merchant.ZipCode) && !string.IsNullOrWhiteSpace(receipt.Merchant.City))
            {
                addressLines.Add(receipt.Merchant.ZipCode + " " + receipt.Merchant.City);
            }
            else if (!string.IsNullOrWhiteSpace(receipt.Merchant.ZipCode))
            {
                addressLines.Add(receipt.Merchant.ZipCode);
            }
            else if (!string.IsNullOrWhiteSpace(receipt.Merchant.City))
            {
                addressLines.Add(receipt.Merchant.City);
            }
            if (!string.IsNullOrWhiteSpace(receipt.Merchant.Country))
            {
                addressLines.Add(receipt.Merchant.Country);
            }
            // The rows below read addressLines[0] to [5], so a shorter list would throw. For
            // example, a merchant with only a name and a city gives the label, the name and the
            // city, which is three entries, so three blanks are added.
            while (addressLines.Count < 6)
            {
                addressLines.Add("");
            }

            List<string> telephoneLines = new List<string>();
            if (!string.IsNullOrWhiteSpace(receipt.Merchant.Phone))
            {
                telephoneLines.Add(Tr("Telefon"));
                telephoneLines.Add(receipt.Merchant.Phone);
                telephoneLines.Add("");
            }
            else
            {
                telephoneLines.Add("");
                telephoneLines.Add("");
                telephoneLines.Add("");
            }
            if (!string.IsNullOrWhiteSpace(receipt.Merchant.Email))
            {
                telephoneLines.Add(Tr("E-post"));
                telephoneLines.Add(receipt.Merchant.Email);
                telephoneLines.Add("");
            }
            // This pads the list only when there is no email, because phone plus email already
            // makes six entries.
            while (telephoneLines.Count < 6)
            {
                telephoneLines.Add("");
            }

            // This list always has exactly three entries, and only indices 0 to 2 are read.
            List<string> webpageLines = new List<string>();
            if (!string.IsNullOrWhiteSpace(receipt.Merchant.HomePage))
            {
                webpageLines.Add(Tr("Hemsida"));
                webpageLines.Add(receipt.Merchant.HomePage);
                webpageLines.Add("");
            }
            else
            {
                webpageLines.Add("");
                webpageLines.Add("");
                webpageLines.Add("");
            }

            // This list also has exactly three entries, which match rows 0 to 2 of the grid.
            List<string> orgLines = new List<string>();
            if (!string.IsNullOrWhiteSpace(receipt.Merchant.CorporateIdentityNumber))
            {
                orgLines.Add(Tr("Organisationsnummer"));
                orgLines.Add(receipt.Merchant.CorporateIdentityNumber);
                orgLines.Add("");
            }
            else
            {
                orgLines.Add("");
                orgLines.Add("");
                orgLines.Add("");
            }

            // Rows 0 to 2 hold four cells of width 25. In rows 3 and 4 a single cell of width 75
            // beside the address takes the email label (bold) and the email value. Row 5 shows
            // only the last address line.
            f.AddSectionRange(new List<IPrintSection>() {
                LineSection.Line(lineS),
                SpaceSection.Space(10),
                RowSection.Row(
                        CellSection.Text(25, addressLines[0], fontBoldS),
                        CellSection.Text(25, telephoneLines[0], fontBoldS),
                        CellSection.Text(25, webpageLines[0], fontBoldS),
                        CellSection.Text(25, orgLines[0], fontBoldS)
                    ),
                RowSection.Row(
                        CellSection.Text(25, addressLines[1], fontS),
                        CellSection.Text(25, telephoneLines[1], fontS),
                        CellSection.Text(25, webpageLines[1], fontS),
                        CellSection.Text(25, orgLines[1], fontS)
                    ),
                RowSection.Row(
                        CellSection.Text(25, addressLines[2], fontS),
                        CellSection.Text(25, telephoneLines[2], fontS),
                        CellSection.Text(25, webpageLines[2], fontS),
                        CellSection.Text(25, orgLines[2], fontS)
                    ),
                RowSection.Row(
                        CellSection.Text(25, addressLines[3], fontS),
                        CellSection.Text(75, telephoneLines[3], fontBoldS)
                    ),
                RowSection.Row(
                        CellSection.Text(25, addressLines[4], fontS),
                        CellSection.Text(75, telephoneLines[4], fontS)
                    ),
                RowSection.Row(
                        CellSection.Text(25, addressLines[5], fontS)
                    ),
        });

            return f;
        }

        /// <summary>
        /// Builds the receipt body. isCustomerCopy and template decide only the signature block and
        /// the closing text, and everything else is the same for both copies.
        /// </summary>
        ContainerSection GetNormalContent(ContainerSection c, bool isCustomerCopy = true, ReceiptTemplate template = ReceiptTemplate.Normal)
        {
            c.Margin = new Spacing(35, 5, 35, 5);

            if (!string.IsNullOrWhiteSpace(receiptData.TableMarker))
            {
                // The marker is compared in lower case, so "TakeAway" also matches. In that case
                // the marker is printed as it was given.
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
                    // Any other marker is printed as a table number. For example, marker "12"
                    // gives Tr("BORD") followed by " #12".
                    c.AddSection(new TextSection
                    {
                        Align = Align.Center,
                        Font = fontBoldXXL,
                        Brush = brush,
                        Text = Tr("BORD") + " #" + receiptData.TableMarker
                    });
                }
                c.AddSection(SpaceSection.Space(10));
            }

            // Header rows are printed centred in RowNum order. The spacer after them is added only
            // if at least one header row exists.
            if (receipt.TextRows.Count(e => e.RowType == TextRowType.Header) > 0)
            {
                foreach (ReceiptTextRow textRow in receipt.TextRows.Where(e => e.RowType == TextRowType.Header).OrderBy(e => e.RowNum))
                {
                    c.AddSection(new TextSection
                    {
                        Align = Align.Center,
                        Font = fontM,
                        Brush = brush,
                        Text = textRow.Text
                    });
                }
                c.AddSection(SpaceSection.Space(10));
            }

            // Column headings for the article rows. The three fixed cells have width 18.75, and
            // the other two use the shared width fields.
            c.AddSection(RowSection.Row(
                CellSection.Text(artCell1W, Tr("Antal"), fontBoldM),
                CellSection.Text(18.75f, Tr("Artikelnummer"), fontBoldM),
                CellSection.Text(artCell3W, Tr("Namn"), fontBoldM),
                CellSection.Text(18.75f, Tr("Rabatt"), fontBoldM, Align.Right),
                CellSection.Text(18.75f, Tr("Total"), fontBoldM, Align.Right)
                ));
            c.AddSection(LineSection.Line(lineXS));
            c.AddSection(SpaceSection.Space(8));

            // Articles are listed before discounts, and both come before the separator line and
            // the payment totals.
            AddArticles(c);
            AddDiscounts(c);

            c.AddSection(SpaceSection.Space(10));
            c.AddSection(LineSection.Line(lineS));
            c.AddSection(SpaceSection.Space(10));
            AddPayments(c);
            AddVat(c);
            AddControlUnit(c);

            // Draws the separator only when a detailed payment section can follow: a Swish or
            // Soldatix BNPL payment, or a card payment with auth info. When receiptData.Payments
            // is null, the ?. yields null and null != 0 is true, so the line is still drawn.
            if (receiptData.Payments?.Count(e => e.SwishPayment != null || e.SoldatixBnplPayment != null) != 0 ||
                receipt.Payments.Count(e => !string.IsNullOrWhiteSpace(e.BankCardTransaction?.CardAuthInfo)) != 0)
            {
                c.AddSection(SpaceSection.Space(15));
                c.AddSection(LineSection.Line(lineS));
            }

            // These four detail methods are called in every case, whether or not the separator
            // above was drawn.
            AddCardDetails(c);
            AddSwishDetails(c);
            AddVippsDetails(c);
            AddBNPLDetails(c);

            // Signature fields appear only on a copy that is not the customer's. StoreCopy adds
            // the general signature fields and StoreSignCopy adds the payment signature fields,
            // while a customer copy gets neither, whatever its template.
            if (!isCustomerCopy && template == ReceiptTemplate.StoreCopy)
            {
                c.AddSection(SpaceSection.Space(35));
                AddSignatureFields(c);
            }
            else if (!isCustomerCopy && template == ReceiptTemplate.StoreSignCopy)
            {
                c.AddSection(SpaceSection.Space(35));
                AddPaymentSignatureFields(c);
            }

            // Footer rows are printed in RowNum order after any signature fields, with the spacer
            // added only when at least one footer row exists.
            if (receipt.TextRows.Count(e => e.RowType == TextRowType.Footer) > 0)
            {
                c.AddSection(SpaceSection.Space(15));
                foreach (ReceiptTextRow textRow in receipt.TextRows.Where(e => e.RowType == TextRowType.Footer).OrderBy(e => e.RowNum))
                {
                    c.AddSection(new TextSection
                    {
                        Align = Align.Center,
                        Font = fontM,
                        Brush = brush,
                        Text = textRow.Text
                    });
                }
            }

            c.AddSection(SpaceSection.Space(35));

            // The closing line depends only on isCustomerCopy, so a store copy with the Normal
            // template still says it is the store's copy.
            if (isCustomerCopy)
            {
                c.AddSection(new TextSection
                {
                    Align = Align.Center,
                    Font = fontM,
                    Brush = brush,
                    Text = Tr("SPARA KVITTOT - KUNDENS EXEMPLAR")
                });
            }
            else
            {
                c.AddSection(new TextSection
                {
                    Align = Align.Center,
                    Font = fontM,
                    Brush = brush,
                    Text = Tr("SPARA KVITTOT - BUTIKENS EXEMPLAR")
                });
            }

            return c;
        }
    }
}
