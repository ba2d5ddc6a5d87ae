/*
 * Builds an A4 receipt as a DocumentPrinter document with header, footer and content sections, in
 * one of several templates. The constructor opens the document for the named printer, maps the
 * ReceiptEntry to a Receipt, and sets shared cell defaults. DebitNoteCreditLeft may then be
 * chained, and Build picks the template whose Build method fills doc.Header, doc.Footer and
 * doc.Content. GetHeader stacks its sections top to bottom in call order: copy info, logo, title,
 * receipt details, then optional customer and order rows, a space and a separator line.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Isupos.Client.Base.Modules.ReceiptSender;
using Dradario.Isupos.Client.ReceiptPrinting.v2;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Translation = Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating {
    public partial class A4ReceiptPrinter {
        private const String FONT_FAMILY = "Arial";
        /// <summary>
        /// Font point sizes, combined with FONT_FAMILY to create the regular and bold font fields
        /// below.
        /// </summary>
        private const Int32 XS = 7;       // Extra small
        private const Int32 S = 8;        // Small
        private const Int32 M = 10;       // Medium (normal)
        private const Int32 L = 12;       // Large
        private const Int32 XL = 16;      // Extra large
        private const Int32 XXL = 20;     // Double Extra large

        /// <summary>
        /// Line thicknesses for LineSection; the header's closing separator uses lineS.
        /// </summary>
        private const Single lineXS = 0.3f;
        private const Single lineS = 1.1f;
        private const Single lineM = 2f;
        private const Single lineL = 3f;

        /// <summary>
        /// Column widths for article rows; they add up to 12.5 + 18.75 + 31.25 + 18.75 + 18.75 =
        /// 100, the same total as the 20/80 label and value rows in the header.
        /// </summary>
        private const Single artCell1W = 12.5f;
        private const Single artCell2W = 18.75f;
        private const Single artCell3W = 31.25f;
        private const Single artCell4W = 18.75f;
        private const Single artCell5W = 18.75f;

        DocumentPrinter doc;
        ReceiptEntry receiptData;
        Receipt receipt;

        Brush brush = new SolidBrush(Color.Black);

        Font fontXS = new Font(FONT_FAMILY, XS, FontStyle.Regular);
        Font fontS = new Font(FONT_FAMILY, S, FontStyle.Regular);
        Font fontM = new Font(FONT_FAMILY, M, FontStyle.Regular);
        Font fontL = new Font(FONT_FAMILY, L, FontStyle.Regular);
        Font fontXL = new Font(FONT_FAMILY, XL, FontStyle.Regular);
        Font fontXXL = new Font(FONT_FAMILY, XXL, FontStyle.Regular);
        Font fontBoldXS = new Font(FONT_FAMILY, XS, FontStyle.Bold);
        Font fontBoldS = new Font(FONT_FAMILY, S, FontStyle.Bold);
        Font fontBoldM = new Font(FONT_FAMILY, M, FontStyle.Bold);
        Font fontBoldL = new Font(FONT_FAMILY, L, FontStyle.Bold);
        Font fontBoldXL = new Font(FONT_FAMILY, XL, FontStyle.Bold);
        Font fontBoldXXL = new Font(FONT_FAMILY, XXL, FontStyle.Bold);

        /// <summary>
        /// The receipt is mapped once here, so later edits to receiptToPrint are not seen through
        /// receipt. Header code reads both the mapped receipt and the raw receiptData.
        /// </summary>
        public A4ReceiptPrinter(ReceiptEntry receiptToPrint, string printerName) {
            doc = new DocumentPrinter(printerName, 1);

            receiptData = receiptToPrint;
            receipt = ReceiptMapper.GetReceipt(receiptData);

            // These defaults are set on the CellSection type rather than on this instance, so they
            // apply to every printer built afterwards. They are assigned before Build creates any
            // cell.
            CellSection.DefaultAlign = Align.Left;
            CellSection.DefaultBrush = brush;
            CellSection.DefaultFont = fontM;
        }

        /// <summary>
        /// Holds -1 until DebitNoteCreditLeft is called. It returns this so the call can be chained
        /// before Build.
        /// </summary>
        private decimal debitNoteCreditLeft = -1;
        public A4ReceiptPrinter DebitNoteCreditLeft(decimal creditLeft) {
            debitNoteCreditLeft = creditLeft;
            return this;
        }

        /// <summary>
        /// ReceiptTemplate.Normal and any value not listed fall through to BuildNormal. Returning
        /// this allows construction, template choice and further calls in one expression.
        /// </summary>
        public A4ReceiptPrinter Build(ReceiptTemplate template) {
            switch (template) {
                case ReceiptTemplate.Acknowledgement: BuildAcknowledgement(); break;
                case ReceiptTemplate.Invoice: BuildInvoice(); break;
                case ReceiptTemplate.InvoiceStore: BuildInvoiceStore(); break;
                case ReceiptTemplate.DebitNote: BuildDebitNote(); break;
                case ReceiptTemplate.Note: BuildNote(); break;
                case ReceiptTemplate.StoreCopy: BuildStoreCopy(); break;
                case ReceiptTemplate.StoreSignCopy: BuildStoreSignCopy(); break;
                case ReceiptTemplate.Normal:
                default: BuildNormal(); break;
            }
            return this;
        }

        /// <summary>
        /// Only the normal receipt passes true as GetNormalContent's second argument; both store
        /// copies pass false.
        /// </summary>
        private void BuildNormal() {
            doc.Header = GetHeader(doc.Header);
            doc.Footer = GetFooter(doc.Footer);
            doc.Content = GetNormalContent(doc.Content, true, ReceiptTemplate.Normal);
        }

        /// <summary>
        /// Store copies pass noCopyInfo = true, so their header skips AddCopyInfo.
        /// </summary>
        private void BuildStoreCopy() {
            doc.Header = GetHeader(doc.Header, true);
            doc.Footer = GetFooter(doc.Footer);
            doc.Content = GetNormalContent(doc.Content, false, ReceiptTemplate.StoreCopy);
        }

        private void BuildStoreSignCopy() {
            doc.Header = GetHeader(doc.Header, true);
            doc.Footer = GetFooter(doc.Footer);
            doc.Content = GetNormalContent(doc.Content, false, ReceiptTemplate.StoreSignCopy);
        }

        /// <summary>
        /// Note and debit note share GetNoteContent and differ only in the flag and the header
        /// method.
        /// </summary>
        private void BuildNote() {
            doc.Header = GetNoteHeader(doc.Header);
            doc.Footer = GetFooter(doc.Footer);
            doc.Content = GetNoteContent(doc.Content, false);
        }

        private void BuildDebitNote() {
            doc.Header = GetDebitNoteHeader(doc.Header);
            doc.Footer = GetFooter(doc.Footer);
            doc.Content = GetNoteContent(doc.Content, true);
        }

        /// <summary>
        /// The invoice and its store version differ only in the bool given to both header and
        /// content.
        /// </summary>
        private void BuildInvoice() {
            doc.Header = GetInvoiceHeader(doc.Header, false);
            doc.Footer = GetFooter(doc.Footer);
            doc.Content = GetInvoiceContent(doc.Content, false);
        }

        private void BuildInvoiceStore() {
            doc.Header = GetInvoiceHeader(doc.Header, true);
            doc.Footer = GetFooter(doc.Footer);
            doc.Content = GetInvoiceContent(doc.Content, true);
        }

        private void BuildAcknowledgement() {
            doc.Header = GetAcknowledgeHeader(doc.Header);
            doc.Footer = GetFooter(doc.Footer);
            doc.Content = GetAcknowledgeContent(doc.Content);
        }

        /// <summary>
        /// Fills the given container and returns the same instance, which the Build methods assign
        /// back to doc.Header.
        /// </summary>
        private ContainerSection GetHeader(ContainerSection h, bool noCopyInfo = false) {
            h.Margin = new Spacing(35f, 35f, 35f, 5f);

            // Sections appear in the order they are added, so this info comes above the copy info
            // and the logo.
            AddNoLICInfo(h);

            if (!noCopyInfo)
                AddCopyInfo(h);

            AddLogotype(h);

            // Each row pairs a 20-wide bold label with an 80-wide value. The date is formatted as
            // yyyy-MM-dd HH:mm, for example 2 p.m. shows as 14:00.
            h.AddSectionRange(new List<IPrintSection> {
                new TextSection() { Align = Align.Center, Font = fontBoldXXL, Brush = brush, Text = Translation.Manager.Tr("Kvitto") },
                SpaceSection.Space(20f),

                RowSection.Row(
                    CellSection.Text(20f, Translation.Manager.Tr("Kvittonummer"), fontBoldM),
                    CellSection.Text(80f, receipt.ReceiptNumber.ToString())),

                RowSection.Row(
                    CellSection.Text(20f, Translation.Manager.Tr("Datum och tid"), fontBoldM),
                    CellSection.Text(80f, String.Format("{0:yyyy-MM-dd HH:mm}", receipt.Date))),

                RowSection.Row(
                    CellSection.Text(20f, Translation.Manager.Tr("Kassa"), fontBoldM),
                    CellSection.Text(80f, receipt.ClientDetails.RegisterNumber)),

                RowSection.Row(
                    CellSection.Text(20f, Translation.Manager.Tr("Säljare"), fontBoldM),
                    CellSection.Text(80f, receipt.CashierName)),
            });

            h.AddSection(SpaceSection.Space(5f));

            // Set whenever an optional customer or order row may have been added, so that the
            // extra 10-point gap appears only then.
            Boolean addedBlankSpace = false;

            // The first customer of type Customer, or null if there is none.
            Customer receiptCustomer = receipt.Customers.FirstOrDefault(e => e.CustomerType == CustomerType.Customer);
            // A value card payment takes precedence. In that case the customer's own number is not
            // printed; instead the card number comes from receiptData.CustomerNumber.
            if (receiptData.Payments.FirstOrDefault(e => e.PaymentType == ReceiptPaymentEnum.ValueCard) != null) {
                // The name needs both a customer and the cashier's PrintCustomerName setting.
                if (receiptCustomer != null && Cashier.ReceiptPrinter.PrintCustomerName) {
                    h.AddSection(
                        RowSection.Row(
                            CellSection.Text(20f, Translation.Manager.Tr("Kund"), fontBoldM),
                            CellSection.Text(80f, receiptCustomer.Fullname)));
                }
                if (!String.IsNullOrWhiteSpace(receiptData.CustomerNumber))
                    h.AddSection(
                        RowSection.Row(
                            CellSection.Text(20f, Translation.Manager.Tr("Kortnummer"), fontBoldM),
                            CellSection.Text(80f, receiptData.CustomerNumber)));

                decimal creditLeft = receiptData.CreditLeftOnValueCard;
                // -1 means unlimited credit and prints that text. Any positive amount prints in
                // currency format, so 150.5 shows as 150.50 with the current culture's symbol.
                // Zero and other negative values add no row.
                if (creditLeft == -1) {
                    h.AddSection(
                        RowSection.Row(
                            CellSection.Text(20f, Translation.Manager.Tr("Kvar på kort"), fontBoldM),
                            CellSection.Text(80f, Translation.Manager.Tr("Obegränsad kredit"))));
                }
                else if (creditLeft > 0M) {
                    h.AddSection(
                        RowSection.Row(
                            CellSection.Text(20f, Translation.Manager.Tr("Kvar på kort"), fontBoldM),
                            CellSection.Text(80f, String.Format("{0:C}", creditLeft))));
                }
                // Set even if none of the rows above were printed, so a value card payment always
                // adds the gap.
                addedBlankSpace = true;
            }
            else if (receiptCustomer != null) {
                // Without a value card, the customer number row is always printed, while the name
                // still depends on the setting.
                if (Cashier.ReceiptPrinter.PrintCustomerName) {
                    h.AddSection(
                        RowSection.Row(
                            CellSection.Text(20f, Translation.Manager.Tr("Kund"), fontBoldM),
                            CellSection.Text(80f, receiptCustomer.Fullname)));
                }
                h.AddSection(
                    RowSection.Row(
                        CellSection.Text(20f, Translation.Manager.Tr("Kundnummer"), fontBoldM),
                        CellSection.Text(80f, receiptCustomer.CustomerNumber)));
                addedBlankSpace = true;
            }
            // An external invoice ID is added independently of the customer branches above.
            if (!String.IsNullOrWhiteSpace(receiptData.KlarnaInvoiceID)) {
                h.AddSection(
                        RowSection.Row(
                            CellSection.Text(20f, Translation.Manager.Tr("Klarna"), fontBoldM),
                            CellSection.Text(80f, receiptData.KlarnaInvoiceID)));
                addedBlankSpace = true;
            }

            // Both order fields share the Ordernummer label. The second field is used only when
            // CentralOrderNumber is 0 or less, so at most one order number row appears.
            if (receiptData.CentralOrderNumber > 0) {
                h.AddSection(
                    RowSection.Row(
                        CellSection.Text(20f, Translation.Manager.Tr("Ordernummer"), fontBoldM),
                        CellSection.Text(80f, receiptData.CentralOrderNumber.ToString())));
                addedBlankSpace = true;
            }
            else if (receiptData.FortnoxOrderNumber > 0) {
                h.AddSection(
                    RowSection.Row(
                        CellSection.Text(20f, Translation.Manager.Tr("Ordernummer"), fontBoldM),
                        CellSection.Text(80f, receiptData.FortnoxOrderNumber.ToString())));
                addedBlankSpace = true;
            }

            // The service or booking number is independent of the order number and can appear
            // alongside it.
            if (receiptData.CentralServiceOrderNumber > 0) {
                h.AddSection(
                    RowSection.Row(
                        CellSection.Text(20f, Translation.Manager.Tr("Service/bokning"), fontBoldM),
                        CellSection.Text(80f, receiptData.CentralServiceOrderNumber.ToString())));
                addedBlankSpace = true;
            }

            if (addedBlankSpace)
                h.AddSection(SpaceSection.Space(10f));

            // A thin separator always ends the header, whether or not optional rows were added.
            h.AddSection(LineSection.Line(lineS));

            return h;
        }
    }
}
