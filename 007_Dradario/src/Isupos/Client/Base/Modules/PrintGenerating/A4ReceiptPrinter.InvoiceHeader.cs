/*
 * Builds the header block of an A4 receipt into a container section supplied by the caller, adding
 * parts in a fixed order. First come the no-LIC info and the logotype, then a centred title and
 * rows for receipt number, date, register and cashier. Optional rows for customer, card, invoice
 * and order follow, taken from the class's receipt and receiptData fields, and a closing line ends
 * the header. A local flag records whether any optional row group was entered so that the spacer
 * before the line appears only then.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using Dradario.Bribera.Translation;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating
{
    public partial class A4ReceiptPrinter
    {
        /// <summary>
        /// Mutates h and returns that same instance; isStoreCopy changes only the title and the
        /// label of the receipt-number row.
        /// </summary>
        private ContainerSection GetInvoiceHeader(ContainerSection h, bool isStoreCopy = false)
        {
            // Overwrites any margin the caller had already set on the container.
            h.Margin = new Spacing(35, 35, 35, 5);

            AddNoLICInfo(h);
            AddLogotype(h);

            h.AddSectionRange(new List<IPrintSection>
            {
                new TextSection
                {
                    Align = Align.Center, Font = fontBoldXXL, Brush = brush,
                    Text = isStoreCopy ? Manager.Tr("FAKTURAUNDERLAG") : Manager.Tr("FÖLJESEDEL")
                },
                SpaceSection.Space(20),
                RowSection.Row(CellSection.Text(20, isStoreCopy ? Manager.Tr("Underlag") : Manager.Tr("Följesedel"), fontBoldM),
                    CellSection.Text(80, receipt.ReceiptNumber.ToString())),
                RowSection.Row(CellSection.Text(20, Manager.Tr("Datum och tid"), fontBoldM),
                    CellSection.Text(80, $"{receipt.Date:yyyy-MM-dd HH:mm}")),
                RowSection.Row(CellSection.Text(20, Manager.Tr("Kassa"), fontBoldM),
                    CellSection.Text(80, receipt.ClientDetails.RegisterNumber)),
                RowSection.Row(CellSection.Text(20, Manager.Tr("Säljare"), fontBoldM),
                    CellSection.Text(80, receipt.CashierName))
            });

            h.AddSection(SpaceSection.Space(5));

            var found = false;

            // Only the first customer of type Customer is used, and element is null when there is
            // none.
            var element = receipt.Customers.FirstOrDefault(e => e.CustomerType == CustomerType.Customer);

            // A value-card payment takes precedence: the card number replaces the customer-number
            // row, and the plain-customer branch is skipped even when a customer exists.
            if (receiptData.Payments.FirstOrDefault(e => e.PaymentType == ReceiptPaymentEnum.ValueCard) != null)
            {
                if (element != null && Cashier.ReceiptPrinter.PrintCustomerName)
                {
                    h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Kund"), fontBoldM),
                        CellSection.Text(80, element.Fullname)));
                    
                }

                if (!string.IsNullOrWhiteSpace(receiptData.CustomerNumber))
                {
                    h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Kortnummer"), fontBoldM),
                        CellSection.Text(80, receiptData.CustomerNumber)));
                    
                }

                var credit = receiptData.CreditLeftOnValueCard;
                // A value of -1 means unlimited credit. Zero or any other negative value prints no
                // balance row. For example, 150 prints as currency in the current culture, while 0
                // prints nothing.
                if (credit == -1)
                {
                    h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Kvar på kort"), fontBoldM),
                        CellSection.Text(80, Manager.Tr("Obegränsad kredit"))));
                    
                }
                else if (credit > 0)
                {
                    h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Kvar på kort"),fontBoldM),
                        CellSection.Text(80, $"{credit:C}")));
                }

                // Set even if none of the three rows above was added, so the spacer still appears
                // for a value-card payment that shows nothing.
                found = true;
            }
            else if (element != null)
            {
                if (Cashier.ReceiptPrinter.PrintCustomerName)
                {
                    h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Kund"), fontBoldM),
                        CellSection.Text(80, element.Fullname)));
                }

                // Unlike the name row, the customer number is printed regardless of
                // PrintCustomerName.
                h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Kundnummer"),fontBoldM),
                    CellSection.Text(80, element.CustomerNumber)));
                found = true;
            }

            if (!string.IsNullOrWhiteSpace(receiptData.KlarnaInvoiceID))
            {
                h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Klarna"), fontBoldM),
                    CellSection.Text(80, receiptData.KlarnaInvoiceID)));
                found = true;
            }

            // Both order numbers share one label, and the central number wins when it is positive,
            // so at most one order row appears.
            if (receiptData.CentralOrderNumber > 0)
            {
                h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Ordernummer"), fontBoldM),
                    CellSection.Text(80, receiptData.CentralOrderNumber.ToString())));
                found = true;
            }
            else if (receiptData.FortnoxOrderNumber > 0)
            {
                h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Ordernummer"), fontBoldM),
                    CellSection.Text(80, receiptData.FortnoxOrderNumber.ToString())));
                found = true;
            }

            // Checked independently of the order rows, so it can appear alongside either of them.
            if (receiptData.CentralServiceOrderNumber > 0)
            {
                h.AddSection(RowSection.Row(CellSection.Text(20, Manager.Tr("Service/bokning"), fontBoldM),
                    CellSection.Text(80, receiptData.CentralServiceOrderNumber.ToString())));
                found = true;

            }

            if (found)
            {
                h.AddSection(SpaceSection.Space(10));
            }

            // The closing line is added unconditionally, after the optional spacer.
            h.AddSection(LineSection.Line(lineS));

            return h;
        }
    }
}
