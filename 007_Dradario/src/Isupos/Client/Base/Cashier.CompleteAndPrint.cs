/*
 * Completes the current sale and carries out everything that follows it: checks, ticket booking,
 * storage, running totals, printing and hand-off to other systems. CompleteCurrentReceipt does
 * this in a fixed order. It validates and locks, books unbooked ticket groups, and closes any
 * aggregated order. It then stores the receipt and updates the grand totals, the journal and the
 * customer statistics. Only after that does it print the receipt, card slip, store copies and
 * refund slips, and finally notify Visma, Fortnox, central orders and the third-party invoice hub.
 * The store-copy and signature-copy printers reload the stored receipt by its number, which is why
 * storage comes before any printing. Print failures are shown and logged without stopping the
 * sale.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Customer;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.Base.LicenseHandler;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.AggregatedOrder;
using Dradario.Isupos.Client.Base.Modules.DrawerWatchdog;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.MonetPlus;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice;
using Dradario.Isupos.Client.Base.Modules.Orders;
using Dradario.Isupos.Client.Base.Modules.PrintGenerating;
using Dradario.Isupos.Client.Base.Modules.ReceiptSender;
using Dradario.Isupos.Client.ReceiptPrinting;
using Dradario.Isupos.Client.ReceiptPrinting.v2;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Dradario.Isupos.ISUVisma.ServiceLibrary;
using FenviFen.Cashier;
using FenviFen.Order;
using static Dradario.Bribera.Translation.Manager;

namespace Dradario.Isupos.Client.Base
	{
	public partial class Cashier
		{
		/// <summary>
		/// Returns false only when ticket booking fails. It throws for invoice or debit receipts,
		/// when no receipt printer is online, or when the aggregated order cannot be closed. The
		/// first two checks run before Lock, so they need no unlock.
		/// </summary>
		public static bool CompleteCurrentReceipt(string note)
			{
			VerifyUserAndStoreType();
			if (DS.CurrentReceipt.IsInvoice || DS.CurrentReceipt.IsDebitPurchase)
				{
				throw new Exception(Tr("Det går inte att avsluta denna transaktion som ett kvitto, då den är markerad som order/fakura"));
				}

			OverrideCurrentLegal = false;

			if (!IsAnyReceiptPrinterOnline())
				{
				throw new Exception(Tr("Ingen kontakt med kvittoskrivaren!") + Environment.NewLine + Tr("Se till att skrivaren är inkopplad och igång."));
				}

			// Each exit written in this method after this call, the return false, the
			// aggregated-order throw and the final return true, first calls DelayedUnlock.
			Lock();

			//Ticket order non reservation handling.
			if (AppsTicketOrder?.IsEnabled == true)
				{
				// Each dictionary is keyed by group guid. The first holds one article number per
				// whole unit to book, and the second holds the group's total price including VAT.
				Dictionary<string, List<string>> tOrderData = new Dictionary<string, List<string>>();
				Dictionary<string, decimal> tOrderSum = new Dictionary<string, decimal>();
				// Only non-reservation tickets with a group and no order reference are picked up.
				// Articles that already carry a reference are never booked twice.
				foreach (ReceiptArticleEntry receiptArticle in DS.CurrentReceipt.Articles.Where(e => e.TicketType == TicketTypeEnum.NonReservation && !string.IsNullOrWhiteSpace(e.GroupGuid) && string.IsNullOrWhiteSpace(e.TicketOrderRef)))
					{
					if (!tOrderData.ContainsKey(receiptArticle.GroupGuid))
						{
						tOrderData.Add(receiptArticle.GroupGuid, new List<string>());
						tOrderSum.Add(receiptArticle.GroupGuid, 0);
						}

					// The loop counts in whole steps up to the quantity. Quantity 2 adds two
					// entries, 2.5 adds three (i = 0, 1, 2), and a negative quantity adds none
					// while its price is still summed.
					for (decimal i = 0; i < receiptArticle.Quantity; i++)
						{
						tOrderData[receiptArticle.GroupGuid].Add(receiptArticle.ArticleNumber);
						}

					tOrderSum[receiptArticle.GroupGuid] += receiptArticle.PriceSumIncVat;
					}

				foreach (string key in tOrderData.Keys)
					{
					// A group with no units to book, such as one holding only a returned ticket, is
					// not booked.
					if (tOrderData[key].Count == 0)
						continue;
					// The async booking call runs on the thread pool and the caller blocks on
					// Result. Its continuation therefore does not need the blocked calling thread.
					CreatedOrderRefBack tOrderResp = Task.Run(async () => (await TicketOrderManager.AddNonReservationOrderToReceipt(key, tOrderData[key], tOrderSum[key]))).Result;
					if (tOrderResp != null)
						{
						// The same filter as the grouping pass, narrowed to this group, stamps the
						// returned order identifiers onto every unbooked article in it.
						foreach (ReceiptArticleEntry receiptArticle in DS.CurrentReceipt.Articles.Where(e => e.TicketType == TicketTypeEnum.NonReservation && e.GroupGuid == key && string.IsNullOrWhiteSpace(e.TicketOrderRef)))
							{
							receiptArticle.V3OrderOrigin = tOrderResp.OriginNumber;
							receiptArticle.V3OrderOriginType = tOrderResp.OriginType;
							receiptArticle.V3OrderOriginName = tOrderResp.OriginName;
							receiptArticle.TicketOrderRef = tOrderResp.OriginNumber;
							receiptArticle.TicketOrderGuid = tOrderResp.OriginGuid;
							}
						}
					else
						{
						// Groups booked before the failing one keep their TicketOrderRef. A later
						// attempt to complete the sale therefore books only the groups still
						// lacking one.
						DelayedUnlock();
						UI.AlertThem(Tr("Det gick inte att boka de valda biljetterna!"), Tr("Inga tillgängliga biljetter"), MessageIcon.None, false);

						return false;
						}
					}
				}

			bool centralServiceActive = IsCentralServiceActive;
			bool caspListEnabled = GetSetting<bool>("EnableCentralMemberCard");
			// The aggregated order is closed before the receipt is stored. If closing fails, the
			// receipt is neither stored nor printed.
			if (centralServiceActive && !string.IsNullOrWhiteSpace(DS.CurrentReceipt.AggregatedOrderId))
				{
				//When aggregated order complete, tell central to remove parked receipt.
				if (!AggregatedOrderManager.Close(DS.CurrentReceipt.AggregatedOrderId))
					{
					DelayedUnlock();
					throw new Exception(Tr("Kan inte ta bort parkerat kvitto från Apps."));
					}
				}

			bool printExtraVoucherForValidCustomer = false;
			if (centralServiceActive && caspListEnabled)
				{
				//Process card articles.
				foreach (ReceiptArticleEntry article in DS.CurrentReceipt.Articles)
					{
					//Register cards in ordinance list if they are personal or central.
					if (article.CardType != CardTypeEnum.None)
						{
						// Each article with a card type is registered centrally together with the
						// receipt's customer number.
						RegisterCardInCentral(article, DS.CurrentReceipt.CustomerNumber);
						}
					}
				}

			#region FIXA KORT

			DS.CurrentReceipt.PaymentNote = note;

			//Update card.name from card.account mapping
			foreach (ReceiptPayment cardPayment in DS.CurrentReceipt.Payments.Where(payment => payment.PaymentType == ReceiptPaymentEnum.CreditCard))
				{
				// A card payment with no bookkeeping account gets the AccountPaymentCard setting,
				// or 1920 if unset, plus a generic provider name. The name lookup below then has
				// an account to match on.
				if (!cardPayment.BookkeepingAccount.HasValue)
					{
					cardPayment.BookkeepingAccount = GetSetting<int>("AccountPaymentCard", 1920);
					cardPayment.ApplicationProviderName = "Unknown Debit/Credit card";
					}

				// Accounts are compared as strings and the first mapping that matches wins.
				// Without a match the payment keeps its existing name.
				CardPaymentInfo foundCard = CardPaymentName.FirstOrDefault(e => e.Account == cardPayment.BookkeepingAccount?.ToString());
				if (foundCard != null)
					{
					cardPayment.Name = foundCard.Name;
					}
				}

			//Store and print receipt
			DS.ReceiptDatastore.Store(DS.CurrentReceipt);
			// The number is read after Store. Every later print by number loads the stored receipt
			// through it.
			int receiptNumber = DS.CurrentReceipt.ReceiptNumber;

			decimal totSales = GetSetting<decimal>("__grandSales");
			decimal totReturn = GetSetting<decimal>("__grandReturn");

			// The net total is added as is, so a receipt with a negative net total lowers the
			// grand sales figure.
			totSales += DS.CurrentReceipt.TotalNetPrice;

			decimal ReturnGrossSum = 0;
			foreach (var art in DS.CurrentReceipt.Articles)
				{
				if (art.ReturnedArticle)
					{
					// Only returned articles count here. For example, a returned article with
					// NetPriceSum −40 gives ReturnGrossSum −40, lowers the return total by 40 and
					// passes true to the journal.
					ReturnGrossSum = ReturnGrossSum + art.NetPriceSum;
					}
				}

			totReturn += ReturnGrossSum;

			//Save total sales to register if somethings goes wrong with journaling the receipt.
			SetSetting("__grandSales", totSales);
			// Both totals are saved before journaling, so they survive a failure while the receipt
			// is being journaled.
			SetSetting("__grandReturn", totReturn);

			WriteReceiptToJournal(ReturnGrossSum < 0);

			EventManager.Log.SalesReceipt("");

			if (LocaleManager.Legal == "NO")
				{
				//Modul 2 stuff
				object VAT0 = GetSetting<DateTime?>("Vat0_FirstUsed");
				object VAT1 = GetSetting<DateTime?>("Vat1_FirstUsed");
				object VAT2 = GetSetting<DateTime?>("Vat2_FirstUsed");
				object VAT3 = GetSetting<DateTime?>("Vat3_FirstUsed");

				// Each first-use date is written once: only while its setting is still unset and
				// this receipt has a positive amount at that VAT rate (0, 10, 15 or 25).
				if (VAT0 == null && DS.CurrentReceipt.TotalAmountIncVatForVat(0) > 0)
					{
					SetSetting("Vat0_FirstUsed", DateTime.Now);
					}

				if (VAT1 == null && DS.CurrentReceipt.TotalAmountIncVatForVat(10) > 0)
					{
					SetSetting("Vat1_FirstUsed", DateTime.Now);
					}

				if (VAT2 == null && DS.CurrentReceipt.TotalAmountIncVatForVat(15) > 0)
					{
					SetSetting("Vat2_FirstUsed", DateTime.Now);
					}

				if (VAT3 == null && DS.CurrentReceipt.TotalAmountIncVatForVat(25) > 0)
					{
					SetSetting("Vat3_FirstUsed", DateTime.Now);
					}
				}

			SetSetting("__NO_SALE_DONE_SINCE_LAST_CLOSURE", false);

			//Store stats about the customer.
			if (CustomerDatasource != CustomerDatasourceEnum.VismaBusinessEmployee)
				{
				// Purchase count and net amount are added to the stored customer record, and only
				// when a matching customer entry is found.
				if (DS.CurrentReceipt.CustomerNumber?.Trim() != "")
					{
					//Quick and intrusive solution.
					CustomerEntry customer = DS.ArticleDatastore.GetCustomerEntry(DS.CurrentReceipt.CustomerNumber);
					if (customer != null)
						{
						customer.TotaltPurchaseCount++;
						customer.TotalPurchaseAmount += DS.CurrentReceipt.TotalNetPrice;
						DS.ArticleDatastore.StoreCustomer(customer);
						}
					}
				}

			// && binds tighter than ||, so this reads as: negative net total, OR (no PIN recorded
			// AND card auth info or a first transaction row present). A positive card sale with
			// auth info and an empty PIN therefore gives true.
			bool notHandledPrint = DS.CurrentReceipt.TotalNetPrice < 0 || (DS.CurrentReceipt.CardPinUsed == null || DS.CurrentReceipt.CardPinUsed.Trim() == "") && (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardAuthInfo) || !string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow0));
			PrinterInfo receiptPrinter = null;
			
			//Skriv ut kvitto
			if (printExtraVoucherForValidCustomer)
				{
				try
					{
					receiptPrinter = PrintReceipt(receiptNumber, DS.CurrentReceipt.CreditLeftOnValueCard, notHandledPrint);
					}
				catch (Exception e)
					{
					MessageBox.Show("Ett fel uppstod när kvittot skulle skrivas ut", "Utskriftsfel", MessageBoxButtons.OK, MessageBoxIcon.Error);
					log.Fatal(e);
					}
				}

			else
				{
				try
					{
					// If printing fails, receiptPrinter stays null. The later print methods then
					// look the printer up themselves.
					receiptPrinter = PrintReceipt(receiptNumber, notHandledPrint);
					}
				catch (Exception e)
					{
					MessageBox.Show("Ett fel uppstod när kvittot skulle skrivas ut", "Utskriftsfel", MessageBoxButtons.OK, MessageBoxIcon.Error);
					log.Fatal(e);
					}
				}

			// The terminal's customer slip is held only on the current receipt (the stored receipt
			// printed above does not keep it), so it prints beside the receipt. Terminals that
			// print their own slip leave an empty list.
			try
				{
				// Card slip errors are handled separately, so a failed receipt print does not stop
				// the slip and the reverse also holds.
				PrintCardReceipt(DS.CurrentReceipt.CardReciptContent);
				}
			catch (Exception e)
				{
				MessageBox.Show("Ett fel uppstod när kvittot skulle skrivas ut", "Utskriftsfel", MessageBoxButtons.OK, MessageBoxIcon.Error);
				log.Fatal(e);
				}

			// A store copy prints for a negative net total or when a merchant copy was asked for.
			// It is left out for a card refund when MonetPlus is enabled.
			if (DS.CurrentReceipt.TotalNetPrice < 0 || DS.CurrentReceipt.MerchantReceiptCopy)
				{
				//Skriv ut kvittokopia till butiken om manuell knapptryckning av kvittot
				if (DS.CurrentReceipt.PaymentCreditCardAmount < 0 && Modules.ExternalPayments.MonetPlus.Settings.Enabled)
					{
				    //no need to print two times
					}
				else
					{
					try
						{
						PrintReceiptStoreCopy(receiptNumber, receiptPrinter);
						}
					catch (Exception e)
						{
						MessageBox.Show("Ett fel uppstod när kvittot skulle skrivas ut", "Utskriftsfel", MessageBoxButtons.OK, MessageBoxIcon.Error);
						log.Fatal(e);
						}
					}
				}

			//Skriv ut kvittokopia till butiken och marker den som kvitto för kunden - Do NOT print for Baxi integration.
			else if (((DS.CurrentReceipt.CardPinUsed == null || DS.CurrentReceipt.CardPinUsed.Trim() == "") && DS.CurrentReceipt.PaymentCreditCardAmount > 0) || DS.CurrentReceipt.CustomerSignature)
				{
				if (GetSetting<bool>("BaxiActive") || GetSetting<bool>("BabsActive") || Modules.ExternalPayments.MonetPlus.Settings.Enabled)
					{
					// BAXI and MONETARY
					}
				else
					{
					try
						{
						// Babs and Baxi are already excluded here, and PrintReceiptStoreSign
						// itself returns early unless a terminal setting is active. In practice
						// only West, Paypoint, Payworks or Belrirex will lead to a print.
						PrintReceiptStoreSign(receiptNumber, false, receiptPrinter);
						}
					catch (Exception e)
						{
						MessageBox.Show("Ett fel uppstod när kvittot skulle skrivas ut", "Utskriftsfel", MessageBoxButtons.OK, MessageBoxIcon.Error);
						log.Fatal(e);
						}
					}
				}

			//Skriv ut extra kvitto för varje retursedel
			foreach (ReceiptArticleEntry article in DS.CurrentReceipt.Articles.Where(e => e.ArticleType == ArticleTypeEnum.CashRefundSlip))
				{
				List<ReceiptDocument.CardDataField> recieptInfo = new List<ReceiptDocument.CardDataField>();
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = Tr("Datum"), Value = String.Format("{0:yyyy-MM-dd}", DateTime.Now) });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = Tr("Tid"), Value = String.Format("{0:HH:mm}", DateTime.Now) });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });

				// The credit number row appears only when the article carries a card number.
				if (!string.IsNullOrWhiteSpace(article.CardNumber))
					{
					recieptInfo.Add(new ReceiptDocument.CardDataField { Name = Tr("Tillgodo nr"), Value = article.CardNumber });
					}

				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = Tr("Belopp"), Value = String.Format("{0:C}", article.CardAmount) });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = Tr("Giltig till"), Value = String.Format("{0:yyyy-MM-dd}", article.CardValidTo) });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = Tr("Kassör"), Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = Tr("Signatur"), Value = "___________________________________" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = "", Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = Tr("Kassör"), Value = "" });
				recieptInfo.Add(new ReceiptDocument.CardDataField { Name = Tr("Namn"), Value = "___________________________________" });

				try
					{
					PrintCashRefundSlip(recieptInfo, receiptPrinter);
					}
				catch (Exception e)
					{
					MessageBox.Show("Ett fel uppstod när kvittot skulle skrivas ut", "Utskriftsfel", MessageBoxButtons.OK, MessageBoxIcon.Error);
					log.Fatal(e);
					}
				}

			// Receipts with an order number produce a note instead of being sent to Visma, never
			// both.
			if (DS.CurrentReceipt.OrderNumber != null && DS.CurrentReceipt.OrderNumber.Trim() != "")
				{
				CreateNoteFromOrderReceipt();
				}
			else
				{
				SendToVisma();
				}

			//Notify fortnox receipt sender of the receipt if the receipt should be sent to fortnox.	
			if (DS.CurrentReceipt.FortnoxOrderNumber <= 0)
				{
				ReceiptSenderManager.SendReceipt(ReceiptMapper.GetReceipt(DS.CurrentReceipt));
				}

			//If the receipt was a closing of an pending order in fortnox, close the that order in fortnox.
			if (DS.CurrentReceipt.FortnoxOrderNumber > 0)
				{
				try
					{
					CloseFortnoxOrder(DS.CurrentReceipt.FortnoxOrderNumber, DS.CurrentReceipt.Articles);
					}
				catch (Exception e)
					{
					// A failure to close the order is logged only. The sale stays completed.
					log.Error("Unable to close Fornox order.", e);
					}
				}

			if (DS.CurrentReceipt.CentralOrderV2IdList != null && DS.CurrentReceipt.CentralOrderV2IdList.Count > 0)
				{
				OrderV2Manager oManager = new OrderV2Manager();
				// Orders are closed with the current user, the receipt number as text and the
				// completion time. ClosedV2Orders takes the response list, or null when the call
				// returns none.
				List<CloseCentralV2OrderResponse> responseList = oManager.CloseCentralV2Orders(DS.CurrentReceipt.CentralOrderV2IdList, DS.CurrentUser.Guid, DS.CurrentUser.Fullname, receiptNumber.ToString(), DS.CurrentReceipt.TransactionCompletedTime.Value, DS.CurrentReceipt.LegacyServeIT);
				if (responseList != null)
					{
					ClosedV2Orders = responseList;
					}
				else
					{
					ClosedV2Orders = null;
					}
				}

				// The callback, if one is set, receives the completed receipt.
				DS.CurrentReceipt.V3OrderReceiptCompleteAction?.Invoke( DS.CurrentReceipt );

				if (DS.CurrentReceipt.V3Orders != null)
					{
					// Only POS-ticket orders print here, one print per ticket entry. A failing
					// ticket is logged and the rest still print.
					foreach (TicketOrderEntry ticket in DS.CurrentReceipt.V3Orders.Where(e => e.OrderOriginType == V3OrderOriginTypeEnum.POSTicket))
						{
					
						foreach (TicketOrderRowEntry row in ticket.Rows)
							{
							foreach (TicketEntry ticketEntry in row.Tickets)
								{
								try
									{
									PrintTicket(ticketEntry, ticket.CustomerName, ticket.OrderNumber, ticket.ExternalReference, row.ArticleName, DS.CurrentReceipt.TicketEventType);
									}
								catch (Exception e)
									{
									log.Fatal(e);
									}
								}
							}
					
					}
					}

				if (DS.CurrentReceipt?.Payments != null)
					{
					// Third-party invoices attached to payments are collected and synced in one
					// call, and only if at least one exists.
					List<ThirdPartyInvoiceEntry> invoices = DS.CurrentReceipt.Payments.Where(e => e.ThirdPartyInvoice != null).Select(e => e.ThirdPartyInvoice).ToList();

					if (invoices != null && invoices.Count > 0)
						{
						Modules.ExternalPayments.ThirdPartyInvoice.Manager.SyncToHub(invoices);
						}
					}

			DelayedUnlock();

			return true;
			#endregion

			}

		/// <summary>
		/// A null printerInfo is resolved from the configured receipt printer. If the resolved
		/// printer has no name, nothing prints and no unlock happens.
		/// </summary>
		public static void PrintReceiptStoreCopy(int receiptNumber, PrinterInfo printerInfo)
			{
			printerInfo = printerInfo ?? ReceiptPrinter.GetReceiptPrinter();
			string receiptPrintName = printerInfo.PrinterName;
			PrinterType receiptPrinterType = printerInfo.PrinterType;
			string templateSuffix = ReceiptTemplateSuffix(receiptPrinterType);
			if (templateSuffix == "A4")
				{
				// Use regular receipt template if printing to an A4 "printer" from the old repository.
				templateSuffix = "80mm";
				}
			// The copy is built from the receipt stored under CurrentLegal, not from
			// DS.CurrentReceipt.
			ReceiptEntry receiptEntry = DS.ReceiptDatastore.GetReceiptEntry(receiptNumber, CurrentLegal);
			string xmlFilename = "templates\\ReceiptTemplate_" + templateSuffix + "_store.xml";

			if (receiptPrintName != null)
				{
				if (receiptPrinterType != PrinterType.A4)
					{
					// The drawer watchdog is suspended while waiting for the queue and printing,
					// and resumed afterwards.
					CashDrawerWatchdog.SuspendWatchdog();
					WaitForPrinterQueue(receiptPrintName);
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.Load(xmlFilename);
					ReceiptDocument receiptDocument = new ReceiptDocument(receiptPrintName, xmlDoc, string.Format(Tr("Kvitto {0}"), receiptNumber));
					receiptDocument.LogoFile = ReceiptPrinter.LogoFilename;
					receiptDocument.LogoMaxHeight = ReceiptPrinter.LogoMaxHeight;
					receiptDocument.LogoMaxWidth = ReceiptPrinter.LogoMaxWidth;

					AddPrintFields(receiptDocument, receiptEntry, ReceiptPrinter.PrintCustomerName);
					AddReceiptFields(receiptDocument, receiptEntry);
					AddPaymentFields(receiptDocument, receiptEntry);
					AddVatSummaryFields(receiptDocument, receiptEntry);
					AddMerchantCardDataFields(receiptDocument, receiptEntry);

					// This field is set on the store copy but not on the signature copy.
					receiptDocument.Fields.Add("UseCustomerNumber", receiptEntry.CustomerNumber);


					// A demo licence marks the document as unlicensed, and the application footer
					// is hidden either way.
					receiptDocument.IsLicenced = !LIC.IsDemoLicense;
					receiptDocument.ApplicationFooterVisible = false;
					try
						{
						receiptDocument.Print();
						}
					catch (Exception e)
						{
						// The error is rethrown with a translated prefix. In
						// CompleteCurrentReceipt the caller catches it and shows a dialog.
						throw new Exception(Tr("Oväntat fel vid utskrift") + "\n" + e.Message);
						}
					}
				else
					{
					new A4ReceiptPrinter(receiptEntry, receiptPrintName).Build(ReceiptTemplate.StoreCopy).Print();
					}
				CashDrawerWatchdog.ResumeWatchdog();
				UnlockNice();
				}
			}

		/// <summary>
		/// Unless brutusForce is set, the method returns without printing when no payment terminal
		/// setting is active or the licence is a demo. Example: only West active on a full licence
		/// prints, while the same on a demo licence returns.
		/// </summary>
		public static void PrintReceiptStoreSign(int receiptNumber, bool brutusForce, PrinterInfo printerInfo)
			{
			bool babsActive = GetSetting<bool>("BabsActive");
			bool westActive = GetSetting<bool>("WestActive");
			bool paypointActive = GetSetting<bool>("PaypointActive");
			bool payworksActive = GetSetting<bool>("PayworksActive");
			bool belrirexActive = GetSetting<bool>("BelrirexActive");
			bool BaxiActive = GetSetting<bool>("BaxiActive");
			bool demo_from_nu = LIC.IsDemoLicense;
			if (!brutusForce && ((((!babsActive && !westActive && !paypointActive && !payworksActive && !belrirexActive) && !BaxiActive)) || demo_from_nu))
				{
				return;
				}

			printerInfo = printerInfo ?? ReceiptPrinter.GetReceiptPrinter();
			string receiptPrintName = printerInfo.PrinterName;
			PrinterType receiptPrinterType = printerInfo.PrinterType;
			if (receiptPrintName != null)
				{
				ReceiptEntry receiptEntry = DS.ReceiptDatastore.GetReceiptEntry(receiptNumber, CurrentLegal);
				
				if (receiptPrinterType != PrinterType.A4)
					{
					string templateSuffix = ReceiptTemplateSuffix(receiptPrinterType);
					// The signature copy uses the _storeSign template variant for the printer's
					// suffix. A4 printers use the StoreSignCopy template of A4ReceiptPrinter
					// instead.
					string xmlFilename = "templates\\ReceiptTemplate_" + templateSuffix + "_storeSign.xml";
					CashDrawerWatchdog.SuspendWatchdog();
					WaitForPrinterQueue(receiptPrintName);
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.Load(xmlFilename);
					ReceiptDocument receiptDocument = new ReceiptDocument(receiptPrintName, xmlDoc, "Kvitto " + receiptNumber.ToString());
					receiptDocument.LogoFile = ReceiptPrinter.LogoFilename;
					receiptDocument.LogoMaxHeight = ReceiptPrinter.LogoMaxHeight;
					receiptDocument.LogoMaxWidth = ReceiptPrinter.LogoMaxWidth;

					AddPrintFields(receiptDocument, receiptEntry, ReceiptPrinter.PrintCustomerName);
					AddReceiptFields(receiptDocument, receiptEntry);
					AddPaymentFields(receiptDocument, receiptEntry);
					AddVatSummaryFields(receiptDocument, receiptEntry);
					AddMerchantCardDataFields(receiptDocument, receiptEntry);

					receiptDocument.IsLicenced = !LIC.IsDemoLicense;
					receiptDocument.ApplicationFooterVisible = false;
					try
						{
						receiptDocument.Print();
						}
					catch (Exception e)
						{
						throw new Exception(Tr("Oväntat fel vid utskrift") + "\n" + e.Message);
						}
					}
				else
					{
					new A4ReceiptPrinter(receiptEntry, receiptPrintName).Build(ReceiptTemplate.StoreSignCopy).Print();
					}
				CashDrawerWatchdog.ResumeWatchdog();
				UnlockNice();
				}
			}


		

		public static void PrintTestReceipt(string printerName)
			{
			// A null or empty printer name does nothing.
			if (!string.IsNullOrEmpty(printerName))
				{
				CashDrawerWatchdog.SuspendWatchdog();
				WaitForPrinterQueue(printerName);
				ReceiptTestPrint receiptTestPrint = new ReceiptTestPrint(printerName, "Test print");
				receiptTestPrint.Print();
				CashDrawerWatchdog.ResumeWatchdog();
				}
			}

		/// <summary>
		/// Forwards to the four-argument overload, with false in the third position and forcePrint
		/// passed through.
		/// </summary>
		public static PrinterInfo PrintReceipt(int receiptNumber, decimal creditLeft, bool forcePrint = false )
			{
			return PrintReceipt(receiptNumber, creditLeft, false, forcePrint);
			}
		}
	}
