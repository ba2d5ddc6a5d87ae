/*
 * Turns the articles of the current receipt into rows of display strings. Each read of EntryList
 * builds a new list, formatting the VAT-inclusive sum as currency and the quantity with at most
 * two decimals, so 2.50 shows as "2.5".
 */
using System;
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base.Modules
{
	public class ISUCustomerReceiptViewEntry
	{
		public string Price { get; set; }
		public string Text { get; set; }
		public string Quantity { get; set; }

		public static List<ISUCustomerReceiptViewEntry> EntryList
		{
			get
			{
				List<ISUCustomerReceiptViewEntry> list = new List<ISUCustomerReceiptViewEntry>();

				foreach (ReceiptArticleEntry e in Cashier.GetCurrentReceipt().Articles)
				{
					list.Add(new ISUCustomerReceiptViewEntry()
					{
						Price = String.Format("{0:C}", e.PriceSumIncVat),
						Text = e.Name,
						Quantity = String.Format("{0:0.##}", e.Quantity)
					});
				}
				return list;
			}
		}
	}
}
