/*
 * Builds the header of an acknowledgement page on an A4 receipt and fills a caller-supplied
 * container section with it. The header holds the margins, the sections from AddNoLICInfo and
 * AddLogotype, a centred title, the issue time and the current user's name. Optional customer,
 * card, invoice and order rows follow, read from the shared receipt and receiptData fields. Each
 * row is a bold label cell of width 20 beside a value cell of width 80. A flag records whether any
 * optional block was reached, so the extra space before the closing line appears only then.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;

using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.Receipt;
using static Dradario.Isupos.Client.Base.Cashier;

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating
{
	// Inside the namespace, so it is found before the namespace Dradario.Isupos.Client.ReceiptPrinting.
	using ReceiptPrinting = Dradario.Isupos.Client.ReceiptPrinting.v2;
	public partial class A4ReceiptPrinter
	{
		#region sections
		/// <summary>
		/// Mutates and returns the same section it is given; the order of the AddSection calls is
		/// the printed order from top to bottom.
		/// </summary>
		private ReceiptPrinting.Model.ContainerSection GetAcknowledgeHeader(ReceiptPrinting.Model.ContainerSection h)
		{
			h.Margin = new ReceiptPrinting.Model.Spacing(left: 35, top: 35, right: 35, bottom: 5);

			AddNoLICInfo(h);
			AddLogotype(h);
			
			// The issue time is DateTime.Now when the header is built, not a time stored on the
			// receipt.
			h.AddSectionRange(new List<ReceiptPrinting.Model.IPrintSection>()
			{
				new ReceiptPrinting.Model.TextSection(){ Align = ReceiptPrinting.Model.Align.Center, Font = fontBoldXXL, Brush = brush, Text = Translation.Manager.Tr("Kvittens")},
				ReceiptPrinting.Model.SpaceSection.Space(20),
				ReceiptPrinting.Model.RowSection.Row(
					ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Utlämnad den"),fontBoldM),
					ReceiptPrinting.Model.CellSection.Text(80, string.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Now))),
				ReceiptPrinting.Model.RowSection.Row(
					ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Utlämnad av"),fontBoldM),
					ReceiptPrinting.Model.CellSection.Text(80, Cashier.DS.CurrentUser.Fullname))
			});
			h.AddSection(ReceiptPrinting.Model.SpaceSection.Space(5));


			// Set by any optional block below; it only decides whether a 10-unit space comes
			// before the final line.
			bool hasPrinted = false;
			// Only the first contract customer is used, and customer is null when there is none.
			var customer = receipt.Customers.FirstOrDefault(e => e.CustomerType == CustomerType.ContractCustomer);

			// A value card payment takes precedence, so the customer-number row from the
			// else-branch is never printed for such receipts.
			if (receiptData.Payments.FirstOrDefault(e => e.PaymentType == ReceiptPaymentEnum.ValueCard) != null)
			{
				if (customer != null && Cashier.ReceiptPrinter.PrintCustomerName)
				{
					h.AddSection(ReceiptPrinting.Model.RowSection.Row(
						ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Kund"), fontBoldM),
						ReceiptPrinting.Model.CellSection.Text(80, customer.Fullname)));
				}

				if (!string.IsNullOrWhiteSpace(receiptData.CustomerNumber))
				{
					h.AddSection(ReceiptPrinting.Model.RowSection.Row(
					   ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Kortnummer"), fontBoldM),
					   ReceiptPrinting.Model.CellSection.Text(80, receiptData.CustomerNumber)));
				}

				decimal v = receiptData.CreditLeftOnValueCard;
				// -1 means unlimited credit and prints text instead of an amount; 0 or other
				// negatives add no row, while 150 prints as currency in the current culture.
				if (v == -1)
				{
					h.AddSection(ReceiptPrinting.Model.RowSection.Row(
						ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Kvar på kort"), fontBoldM),
						ReceiptPrinting.Model.CellSection.Text(80, Translation.Manager.Tr("Obegränsad kredit"))));
				}
				else if (v > 0)
				{
					h.AddSection(ReceiptPrinting.Model.RowSection.Row(
						ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Kvar på kort"), fontBoldM),
						ReceiptPrinting.Model.CellSection.Text(80, string.Format("{0:C}", v))));
				}
				// Set even when this branch added no rows, for example with no customer, no card
				// number and a balance of 0, so the extra space still appears.
				hasPrinted = true;
			}
			else if (customer != null )
			{
				if (Cashier.ReceiptPrinter.PrintCustomerName)
				{
					h.AddSection(ReceiptPrinting.Model.RowSection.Row(
						ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Kund"), fontBoldM),
						ReceiptPrinting.Model.CellSection.Text(80, customer.Fullname)));
				}
				// Printed whether or not PrintCustomerName is on; only the name row depends on
				// that setting.
				h.AddSection(ReceiptPrinting.Model.RowSection.Row(
					ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Kundnummer"), fontBoldM),
					ReceiptPrinting.Model.CellSection.Text(80, customer.CustomerNumber)));
				hasPrinted = true;
			}

			if (!string.IsNullOrWhiteSpace(receiptData.KlarnaInvoiceID))
			{
				h.AddSection(ReceiptPrinting.Model.RowSection.Row(
					ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Klarna"), fontBoldM),
					ReceiptPrinting.Model.CellSection.Text(80, receiptData.KlarnaInvoiceID)));
				hasPrinted = true;
			}

			// The central order number wins over the Fortnox one; both use the same label and at
			// most one is printed.
			if (receiptData.CentralOrderNumber > 0)
			{
				h.AddSection(ReceiptPrinting.Model.RowSection.Row(
					ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Ordernummer"), fontBoldM),
					ReceiptPrinting.Model.CellSection.Text(80, receiptData.CentralOrderNumber.ToString())));
				hasPrinted = true;
			}
			else if (receiptData.FortnoxOrderNumber > 0)
			{
				h.AddSection(ReceiptPrinting.Model.RowSection.Row(
					ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Ordernummer"), fontBoldM),
					ReceiptPrinting.Model.CellSection.Text(80, receiptData.FortnoxOrderNumber.ToString())));
				hasPrinted = true;
			}

			// Checked independently of the order numbers, so it can appear alongside either.
			if (receiptData.CentralServiceOrderNumber > 0)
			{
				h.AddSection(ReceiptPrinting.Model.RowSection.Row(
					ReceiptPrinting.Model.CellSection.Text(20, Translation.Manager.Tr("Service/bokning"), fontBoldM),
					ReceiptPrinting.Model.CellSection.Text(80, receiptData.CentralServiceOrderNumber.ToString())));
				hasPrinted = true;
			}

			if (hasPrinted)
			{
				h.AddSection(ReceiptPrinting.Model.SpaceSection.Space(10));
			}
			// The closing line is added in every case, after the optional space.
			h.AddSection(ReceiptPrinting.Model.LineSection.Line(lineS));

			return h;
		}
        #endregion sections
    }
}
