/*
 * Loads an order from a central server, copies its rows, notes and discounts onto the cashier's
 * current receipt, and reports the order closed back to the server. Each public static method
 * makes one manager for an order guid and calls LoadOrder. Some paths attach the order to the
 * receipt, so it is closed later through the receipt's V3OrderReceiptCompleteAction. Others
 * confirm with a dialog, build the receipt, send a close entry through CloseInApps, print an
 * acknowledgement and start a new receipt. A failed close is saved with SaveToCache and can be
 * resent through CloseCachedOrder; the shared state throughout is the current receipt, which
 * CreateReceipt changes in place.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dradario.Isupos.Client.Base.Data.Order;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.Base.Modules.ArticleUpdater;
using Dradario.Bribera.Translation;
using FenviFen.Order;
using FenviFen.OrderPayment;
using log4net;
using System.Reflection;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.Orders
{
	/// <summary>
	/// Contains functionality related to orders from Apps.
	/// </summary>
	public class AppsOrderManager : OrderManager
	{
		/// <summary>
		/// Tags loaded orders, receipt rows, discounts and cache entries, so CloseAllInApps and
		/// CloseCachedOrder act only on entries of this origin.
		/// </summary>
		private const V3OrderOriginTypeEnum ORIGIN_TYPE = V3OrderOriginTypeEnum.AppsOrder;    

		/// <summary>
		/// Setting used to store if an acknowledgement should be printed when the order is closed.
		/// </summary>
		const string PRINT_ACC_ON_CLOSE_SETTING = "AppsOrder.PrintAcknowledgement.OnAck";

		/// <summary>
		/// Private, so instances exist only inside the static methods here, one per order guid
		/// passed to the base constructor.
		/// </summary>
		private AppsOrderManager(string guid) : base(guid)
		{
			
		}

		/// <summary>
		/// Closes a held order from apps.
		/// </summary>
		/// <param name="orderGuid">The guid of the order to close.</param>
		public static async Task<bool> CloseOrder(string orderGuid)
		{
			// Stays true unless a branch rejects the order; true means the order was closed or
			// attached to the receipt.
			var result = true;
			var manager = new AppsOrderManager(orderGuid);

			// Shown before the network call, so every return path below has to call
			// PleaseDontWait.
			Cashier.UI.PleaseWait(Translation.Manager.Tr("Hämtar orderinformation"));
			// Load order from central
			var order = await manager.LoadOrder();
			// LoadOrder yields null on any request failure and has already logged it, so no alert
			// is shown here.
			if (order == null)
			{
				Cashier.UI.PleaseDontWait();
				return false;
			}
			// Set before branching so that in the unpaid branch the later close entry built by
			// CloseAllInApps carries OrderStatus COMPLETED.
			order.Status = OrderStatus.COMPLETED;
			// A paid order is refused while the receipt already holds rows, because CreateReceipt
			// adds the order to that same receipt and this path then calls NewReceipt.
			if (order.PaymentStatus == PaymentStatus.PAID && Cashier.GetCurrentReceipt().Articles.Count > 0)
			{
				result = false;
				Cashier.UI.AlertThem($"{Translation.Manager.Tr("Du kan inte kvittera en order när du har ett pågående kvitto.")}{Environment.NewLine}{Environment.NewLine}{Translation.Manager.Tr("Avsluta kvittot och försök igen.")}",
					Translation.Manager.Tr("Kan ej kvittera order"));
			}
			else if (order.PaymentStatus == PaymentStatus.PAID)
			{
				// Order is paid, so just inform and register close on server
				Cashier.UI.PleaseDontWait();
				// The using block disposes the dialog form; the dialog also lets the user change
				// the print setting read below.
				using (var msgBox = new ConfirmCloseOrder() { PrintSettingsKey = PRINT_ACC_ON_CLOSE_SETTING, AskforPrintText = $"{Translation.Manager.Tr("Skriv ut kvittens när")} {Translation.Manager.Tr("ordern")} {Translation.Manager.Tr("stängs")}?", MessageText = $"{Translation.Manager.Tr("Den här")} {Translation.Manager.Tr("order")} {Translation.Manager.Tr("är redan betald")}.\n\n{Translation.Manager.Tr("Vill du stänga och markera den som utförd?")}" })
				{
					if (msgBox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						// The order's rows are put on the current receipt so the acknowledgement
						// can be printed from it, and discounts are recalculated after the
						// discount entries are added.
						var receipt = manager.CreateReceipt(order);
						Cashier.DiscountManager.RecalculateDiscount();
						// Null means an article was unavailable (the user was already alerted) or
						// an exception occurred; the server is not contacted.
						if (receipt == null) 
						{ 
							result = false;
							Cashier.UI.PleaseDontWait();
							return result;
						}

						Cashier.UI.PleaseWait(Translation.Manager.Tr("Stänger order"));

						// No payment fields are sent, since this branch handles orders that are
						// already paid.
						var data = new V3OrderCloseEntry()
						{
							OrderNumber = order.OrderNumber,
							OrderStatus = OrderStatus.COMPLETED,
						};

						// CloseInApps returns false on any exception, which leads to the cached
						// branch below.
						if (await manager.CloseInApps(data))
						{
							if (Cashier.GetSetting<bool>(PRINT_ACC_ON_CLOSE_SETTING, true))
							{
								Cashier.PrintV3OrderAcknowledgement(receipt, $"AppsOrder #{order.OrderNumber}");
							}
							Cashier.UI.AlertThem($"{Translation.Manager.Tr("Order")} {order.OrderNumber} {Translation.Manager.Tr("är nu stängd och kvitterad")}.", Translation.Manager.Tr("Order stängd"));
						}
						else
						{
							//Cache not sent to server 
							if (Cashier.GetSetting<bool>(PRINT_ACC_ON_CLOSE_SETTING, true))
							{
								// The acknowledgement is printed even when the server close
								// failed, because the close is queued rather than dropped.
								Cashier.PrintV3OrderAcknowledgement(receipt, $"AppsOrder #{order.OrderNumber}");
							}

							// Empty receipt
							Cashier.NewReceipt();
							Cashier.UI.AlertThem(Translation.Manager.Tr("Det gick inte att stänga ordern i Apps.") + Environment.NewLine + Environment.NewLine + Translation.Manager.Tr("Ordern är köad för stängning och kommer att stängas automatiskt "),
								Translation.Manager.Tr("Ordern kvitterad"));

							log.DebugFormat($"Unable to close AppsOrder with id {order.OrderNumber}. It will be cached to file and resent later.");

							// The entry is stored with the original guid so CloseCachedOrder can
							// rebuild the same close URL from the cache file's Id.
							SaveToCache(ORIGIN_TYPE, data, orderGuid);
						}

						// Empty the receipt.
						Cashier.NewReceipt();
					}
					else
					{
						// Cancelling the dialog leaves the receipt untouched, since CreateReceipt
						// was not called.
						result = false;
					}
				}
			}
			else
			{
				// Unpaid order
				var receipt = manager.CreateReceipt(order);

				if (receipt != null)
				{
					// The unpaid order is kept on the receipt so it is closed only once the
					// receipt completes.
					if (receipt.V3Orders == null)
						receipt.V3Orders = new List<V3OrderEntry>();
					receipt.V3Orders.Add(order);
					// Assigned only when empty, so a receipt with several orders keeps a single
					// completion callback.
					if (receipt.V3OrderReceiptCompleteAction == null)
						receipt.V3OrderReceiptCompleteAction = (async r => await OrderManager.CloseAllOrdersInApps(r));
				}
				else
				{
					result = false;
				}
			}

			// Reached by every branch that did not return early, including the refused paid order.
			Cashier.UI.PleaseDontWait();
			return result;
		}

		/// <summary>
		/// Attaches the loaded order to the current receipt with no UI and no article rows. Status
		/// is not set to COMPLETED here, so CloseAllInApps adds OrderStatus only if the server
		/// already sent COMPLETED.
		/// </summary>
		public static async Task<bool> CloseOrderSilent(string orderGuid)
		{
			var result = true;
			var manager = new AppsOrderManager(orderGuid);
			var order = await manager.LoadOrder();
			if (order == null)
				return false;
			// Expects a current receipt to exist; no null check is made.
			var receipt = Cashier.GetCurrentReceipt();
			if (receipt.V3Orders == null)
				receipt.V3Orders = new List<V3OrderEntry>();
			receipt.V3Orders.Add(order);
			if (receipt.V3OrderReceiptCompleteAction == null)
				receipt.V3OrderReceiptCompleteAction = (async r => await OrderManager.CloseAllOrdersInApps(r));

			return result;
		}

		/// <summary>
		/// Loads an unpaid order and adds it to the current receipt for payment.
		/// </summary>
		/// <param name="orderGuid">The guid of the order to pay.</param>
		public static async Task<bool> PayOrder(string orderGuid)
		{
			// Like the unpaid branch of CloseOrder, but Status is left as loaded, so the later
			// close entry marks completion only if the order already was.
			var result = true;
			var manager = new AppsOrderManager(orderGuid);

			Cashier.UI.PleaseWait(Translation.Manager.Tr("Hämtar orderinformation"));
			// Load order from central
			var entry = await manager.LoadOrder();
			if (entry == null)
			{
				Cashier.UI.PleaseDontWait();
				return false;
			}
			// Both paid cases return false with no alert to the user.
			if (entry.PaymentStatus == PaymentStatus.PAID && Cashier.GetCurrentReceipt().Articles.Count > 0)
			{
				result = false;
			}
			else if (entry.PaymentStatus == PaymentStatus.PAID)
			{
				result = false;
			}
			else
			{
				// Unpaid order
				var receipt = manager.CreateReceipt(entry);

				if (receipt != null)
				{
					if (receipt.V3Orders == null)
						receipt.V3Orders = new List<V3OrderEntry>();

					receipt.V3Orders.Add(entry);

					if (receipt.V3OrderReceiptCompleteAction == null)
						receipt.V3OrderReceiptCompleteAction = (async r => await OrderManager.CloseAllOrdersInApps(r));
				}
				else
				{
					result = false;
				}
			}

			Cashier.UI.PleaseDontWait();
			return result;
		}

		/// <summary>
		/// Mirrors CloseOrder for unpaid orders, closing them on the server as invoiced instead of
		/// paid.
		/// </summary>
		public static async Task<bool> InvoiceOrder(string orderGuid)
		{
			var result = true;
			var manager = new AppsOrderManager(orderGuid);

			Cashier.UI.PleaseWait(Translation.Manager.Tr("Hämtar orderinformation"));
			// Load order from central
			var order = await manager.LoadOrder();
			if (order == null)
			{
				Cashier.UI.PleaseDontWait();
				return false;
			}
			order.Status = OrderStatus.COMPLETED;
			// A paid order matches neither branch below and falls through to return true with
			// nothing done.
			if (order.PaymentStatus != PaymentStatus.PAID && Cashier.GetCurrentReceipt().Articles.Count > 0)
			{
				result = false;
				Cashier.UI.AlertThem($"{Translation.Manager.Tr("Du kan inte lämna ut en order mot faktura när du har ett pågående kvitto.")}{Environment.NewLine}{Environment.NewLine}{Translation.Manager.Tr("Avsluta kvittot och försök igen.")}",
					Translation.Manager.Tr("Kan ej lämna ut order"));
			}
			else if (order.PaymentStatus != PaymentStatus.PAID)
			{
				// Order is not paid, so hand it out against invoice and register close on server
				Cashier.UI.PleaseDontWait();
				using (var msgBox = new ConfirmCloseOrder() { PrintSettingsKey = PRINT_ACC_ON_CLOSE_SETTING, AskforPrintText = $"{Translation.Manager.Tr("Skriv ut kvittens när")} {Translation.Manager.Tr("ordern")} {Translation.Manager.Tr("lämnas ut")}?", MessageText = $"{Translation.Manager.Tr("Den här")} {Translation.Manager.Tr("ordern")} {Translation.Manager.Tr("är inte betald")}.\n\n{Translation.Manager.Tr("Vill du lämna ut orden mot faktura?")}" })
				{
					if (msgBox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						var receipt = manager.CreateReceipt(order);
						Cashier.DiscountManager.RecalculateDiscount();
						if (receipt == null)
						{
							result = false;
							Cashier.UI.PleaseDontWait();
							return result;
						}

						Cashier.UI.PleaseWait(Translation.Manager.Tr("Stänger order"));

						// Unlike CloseOrder, the entry records invoice payment, so the server
						// marks the order invoiced as well as completed.
						var data = new V3OrderCloseEntry()
						{
							OrderNumber = order.OrderNumber,
							OrderStatus = OrderStatus.COMPLETED,
							PaymentOption = PaymentOption.INVOICE,
							PaymentStatus = PaymentStatus.INVOICED
						};

						if (await manager.CloseInApps(data))
						{
							if (Cashier.GetSetting<bool>(PRINT_ACC_ON_CLOSE_SETTING, true))
							{
								Cashier.PrintV3OrderAcknowledgement(receipt, $"AppsOrder #{order.OrderNumber}");
							}
							Cashier.UI.AlertThem($"{Translation.Manager.Tr("Order")} {order.OrderNumber} {Translation.Manager.Tr("är nu utlämnad mot faktura")}.", Translation.Manager.Tr("Order utlämnad"));
						}
						else
						{
							//Cache not sent to server 
							if (Cashier.GetSetting<bool>(PRINT_ACC_ON_CLOSE_SETTING, true))
							{
								Cashier.PrintV3OrderAcknowledgement(receipt, $"AppsOrder #{order.OrderNumber}");
							}

							// Empty receipt
							Cashier.NewReceipt();
							Cashier.UI.AlertThem(Translation.Manager.Tr("Det gick inte att lämna ut ordern mot faktyda i Apps.") + Environment.NewLine + Environment.NewLine + Translation.Manager.Tr("Ordern är köad för utlämning och kommer att markeras som utlämnad automatiskt "),
								Translation.Manager.Tr("Ordern kvitterad"));

							log.DebugFormat($"Unable to close AppsOrder with id {order.OrderNumber}. It will be cached to file and resent later.");

							SaveToCache(ORIGIN_TYPE, data, orderGuid);
						}

						// Empty the receipt.
						Cashier.NewReceipt();
					}
					else
					{
						result = false;
					}
				}
			}

			Cashier.UI.PleaseDontWait();
			return result;
		}

		/// <summary>
		/// Loads the order details.
		/// </summary>
		/// <returns>OrderEntry, could be null</returns>
		private async Task<OrderEntry> LoadOrder()
		{
			OrderEntry result = null;
			// Basic authentication from settings, falling back to empty credentials when they are
			// unset.
			var auth = new ClientAuthentication()
			{
				AuthenticationType = AuthenticationType.BASIC,
				Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
				Password = Cashier.GetSetting<string>("CentralServicePassword", ""),
			};
			var requestUrl = $"{this.ServerUrl}/api/order/{this.OrderGuid}";
			try
			{

				// RestApiClient.Get deserialises the response into an OrderEntry.
				result = await new RestApiClient<OrderEntry>(requestUrl, auth).Get();
				result.OrderOriginType = ORIGIN_TYPE;
				// The guid is replaced by the order number, so managers later built from
				// order.Guid address the order by its number.
				result.Guid = result.OrderNumber.ToString();
			}
			catch (Exception e)
			{
				log.Error(e);
			}
			return result;
		}

		/// <summary>
		/// Creates a receipt.
		/// </summary>
		/// <param name="order">The order details</param>
		/// <returns>ReceiptEntry, could be null</returns>
		private ReceiptEntry CreateReceipt(OrderEntry order)
		{
			// The current receipt is changed in place and returned, so callers and
			// Cashier.GetCurrentReceipt see the same object.
			var receipt = Cashier.GetCurrentReceipt();

			try
			{
				// First pass: each referenced article is synced from central and checked locally;
				// the receipt is not modified until all of them are found.
				foreach (var row in order.Articles.Where(x => !String.IsNullOrWhiteSpace(x.ArticleNumber) && !x.IsTextRow))
				{
					if (!string.IsNullOrWhiteSpace(row.ArticleNumber))
					{
						try
						{
							if (log.IsDebugEnabled)
							{
								log.DebugFormat("Updating article {0} from Central.", row.ArticleNumber);
							}
							// A sync error is only logged; the datastore lookup below decides
							// whether the article is usable.
							new SingleArticleSynchronizer().Load(row.ArticleNumber);
						}
						catch (Exception e)
						{
							log.ErrorFormat("Error while updating one article from Central [{0}]", row.ArticleNumber);
							log.Error(e);
						}
						var centralArticle = Cashier.DS.ArticleDatastore.GetArticleEntry(row.ArticleNumber);
						if (centralArticle == null)
						{
							if (log.IsDebugEnabled)
							{
								log.DebugFormat("Article {0} is not current in Central.", row.ArticleNumber);
							}
							Cashier.UI.AlertThem(Translation.Manager.Tr("Artikeln ") + row.ArticleNumber + Translation.Manager.Tr(" är inte tillgänglig.") + Environment.NewLine + Environment.NewLine + Translation.Manager.Tr("Om artikeln är nyligen skapa kan det ta lite tid innan den är tillgänglig för kassan.") + Environment.NewLine + Translation.Manager.Tr("Prova om en liten stund igen."),
								   Translation.Manager.Tr("Artikel inte tillgänglig"));
							// Returning here leaves the receipt unchanged, since the first pass
							// makes no edits.
							return null;
						}
					}
				}

				if (order?.MemberNo != null)
				{
					//Customer is not set by a previously loaded order
					if (!(receipt.V3Orders?.Count > 0))
					{
						receipt.Customer = this.GetCustomer(order?.MemberNo);
						// When no customer is found, the existing name and number are kept.
						if (receipt.Customer == null)
						{
							receipt.CustomerName = receipt.CustomerName;
							receipt.CustomerNumber = receipt.CustomerNumber;
						}
						else
						{
							receipt.CustomerName = receipt.Customer?.Name ?? "";
							receipt.CustomerNumber = receipt.Customer?.CustomerNumber ?? "";
						}
					}
				}

				// Set customer extra information.
				receipt.NonAccumulativeReceipt = true;
				// Order number and our reference are copied so the receipt can be traced back to
				// the order.
				receipt.CentralOrderNumber = order.OrderNumber;
				receipt.CentralOrderOurReference = order.OurReference;

				//Set customer prefered delivertype from order
				receipt.TakeawayEnabled = order.TakeawayEnabled;
				receipt.ServiceRepairEnabled = order.ServiceReparEnabled;

				// Second pass: text rows become notes and the remaining rows are collected for
				// adding.
				List<OrderArticleEntry> addedArticles = new List<OrderArticleEntry>();
				var oldArticlesPos = receipt.Articles.Count;
				int addedArticlesCounter = 0;

				//Add Notes and collect articles
				foreach (var o in order.Articles)
				{
					if (o.IsTextRow)
					{
						// Each note is placed after the rows already on the receipt plus the
						// non-text order rows before it. Example: 2 existing rows and order rows
						// [A, text, B] give AfterArticle 3.
						Cashier.GetCurrentReceipt().ReceiptNotes.Add(new ReceiptNote() { AfterArticle = addedArticlesCounter + oldArticlesPos, Note = o.ArticleName });
					}
					else
					{
						//Filter not existing article
						if (Cashier.DS.ArticleDatastore.GetArticleEntry(o.ArticleNumber) != null)
						{
							addedArticles.Add(o);
						}
						// Counted even for rows filtered out, so note positions include unknown
						// articles.
						++addedArticlesCounter;
					}
				}

                //Add Articles to Receipt
                int newArticlesPos = oldArticlesPos;
				// Rows are addressed by index, relying on each add appending exactly one row at
				// the end of receipt.Articles.
				foreach (var orderArticle in addedArticles)
				{
					var article = Cashier.DS.ArticleDatastore.GetArticleEntry(orderArticle.ArticleNumber);
					// Quantity is rounded to four decimals through the format string, e.g. 1.23456
					// becomes 1.2346.
					Cashier.AddArticleToCurrentReceiptAsNonAccumulative(orderArticle.ArticleNumber,
						Convert.ToDecimal(orderArticle.Quantity.ToString("0.####")), false, orderArticle.ArticleName);

					receipt.Articles[newArticlesPos].IgnoreSetsAndCampaigns = true;
					receipt.Articles[newArticlesPos].V3OrderOrigin = order.OrderNumber.ToString();
					receipt.Articles[newArticlesPos].V3OrderOriginType = ORIGIN_TYPE;
					receipt.Articles[newArticlesPos].V3OrderOriginName = $"{Translation.Manager.Tr("Order")} {order.OrderNumber}";

					// When the central price differs, the order's price wins: net is RetailPrice
					// minus Vat rounded to 2 decimals, and the row sum is passed with Discount
					// added back, since the discount is added as separate entries below.
					if (article.NetPrice != orderArticle.RetailPrice)
					{
						receipt.Articles[newArticlesPos].SetNewNetPriceSum(Math.Round(orderArticle.RetailPrice - orderArticle.Vat, 2), orderArticle.RetailPrice, orderArticle.RowSum + orderArticle.Discount);
					}

					//Discount ony on full articlequantity added
					for (int i = 0; i < orderArticle.Quantity; i++)
					{
						// One entry per started unit, each worth min(1, Quantity - i) times
						// Discount / Quantity. Example: Quantity 2.5 and Discount 10 give 4, 4 and
						// 2, a total of 10.
						if (orderArticle.Discount != 0)
						{
							Cashier.GetCurrentReceipt().Discount.Add(new ArticleDiscountEntry()
							{
								ArticleRefs = new List<string>() {
										receipt.Articles[newArticlesPos].ArticleGuid
									},
								DiscountType = DiscountType.Amount,
								OrginalAmount = orderArticle.RetailPrice,
								Value = Math.Min(1, orderArticle.Quantity - i) * (orderArticle.Discount / orderArticle.Quantity),
								ArticleNumber = receipt.Articles[newArticlesPos].ArticleNumber,
								Name = "Rabatt",
								Note = ""
							});
						}
					}

					// Moves to the next appended row, in step with the order of addedArticles.
					++newArticlesPos;
				}

				// If the order has a discount on it apply that discount to the non-accumulative artciles

				if (order.Discount != 0)
				{
					// The order-level discount is a percent entry carrying the order's total
					// discount and origin, so it can be tied back to this order.
					Cashier.GetCurrentReceipt().Discount.Add(new V3OrderDiscountEntry()
					{
						DiscountType = DiscountType.Percent,
						Name = $"{Translation.Manager.Tr("Order")} {order.OrderNumber} {order.Discount:0.##}% {Translation.Manager.Tr("rabatt")}",
						Value = order.Discount,
						Note = "",
						TotalOrderDiscount = order.TotalDiscount,
						V3OrderOrigin = order.OrderNumber.ToString(),
						V3OrderOriginType = ORIGIN_TYPE
					});
				}
				log.Debug("Successfully loaded order details.");
				return receipt;
			}
			catch (Exception e)
			{
				// Any exception is logged and yields null; changes already made to the receipt are
				// kept.
				log.Error(e);
			}
			return null;
		}

		/// <summary>
		/// Closes the order in Apps.
		/// </summary>
		/// <returns>True if the order was closed.</returns>
		/// <param name="order">Order.</param>
		private async Task<bool> CloseInApps(V3OrderCloseEntry order)
		{
			// True only when the PUT completes without throwing; the response body is not used.
			bool result = false;
			var auth = new ClientAuthentication()
			{
				AuthenticationType = AuthenticationType.BASIC,
				Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
				Password = Cashier.GetSetting<string>("CentralServicePassword", ""),
			};
			// Paths start with "/" because the server url does not end with "/"
			var requestUrl = $"{this.ServerUrl}/api/order/{this.OrderGuid}/close/withpayment";
			try
			{
				await new RestApiClient<V3OrderCloseEntry, object>(requestUrl, auth, true, true, true).Put(order);
				result = true;
			}
			catch (Exception e)
			{
				log.Error(e);
			}
			return result;
		}

		/// <summary>
		/// Closes the saved AppsOrders.
		/// </summary>
		/// <param name="receipt">The receipt to use</param>
		public static async Task CloseAllInApps(ReceiptEntry receipt)
		{
			// Used in the payment reference; e.g. terminal 3 and receipt 1205 give "3:1205", while
			// invoice receipts use a translated label in place of the terminal number.
			var terminalId = Cashier.GetSettingString("CashierNumber");
			// Only orders of this origin are closed; receipt.V3Orders is expected to be non-null.
			foreach (OrderEntry order in receipt.V3Orders.Where(e=>e.OrderOriginType == ORIGIN_TYPE))
			{
				// Every order is sent as paid, with the same payment option and origin whatever
				// the receipt was paid with.
				var data = new V3OrderCloseEntry()
				{
					OrderNumber = order.OrderNumber,
					PaymentOption = PaymentOption.SWISH,
					PaymentOrigin = "LorbeDor",
					PaymentReference = ((receipt.IsInvoice) ? Translation.Manager.Tr("Order/Faktura") : terminalId) + ":" + receipt.ReceiptNumber.ToString(),
					PaymentStatus = PaymentStatus.PAID
				};

				// OrderStatus is sent only for orders marked COMPLETED, which CloseOrder does
				// before attaching them.
				if (order.Status == OrderStatus.COMPLETED)
				{
					data.OrderStatus = OrderStatus.COMPLETED;
				}

				// order.Guid holds the order number set in LoadOrder, so the close URL uses the
				// number.
				var manager = new AppsOrderManager(order.Guid);
				if (!await manager.CloseInApps(data))
				{
					log.DebugFormat($"Unable to close AppsOrder with id {order.Guid}. It will be cached to file and resent later.");

					// A failed close is queued and the remaining orders are still processed.
					SaveToCache(ORIGIN_TYPE, data, order.Guid);
				}
			}
		}

		/// <summary>
		/// Closes a cached order
		/// </summary>
		/// <returns>The cached order.</returns>
		/// <param name="cacheFile">Cache file.</param>
		public static async Task<bool> CloseCachedOrder(OrderCacheFile cacheFile)
		{
			bool result = false;
			// A null file, another origin type or missing data returns false without any request.
			if (cacheFile != null && cacheFile.FileType == ORIGIN_TYPE && cacheFile.Data != null)
			{
				log.DebugFormat($"Resending Close for Apps Order {cacheFile?.Data?.OrderNumber}");
				// The cached Id is used as the order guid in the close URL.
				result = await new AppsOrderManager(cacheFile.Id).CloseInApps(cacheFile.Data);
			}

			return result;
		}

		/// <summary>
		/// The logger is named after this class and shared by all static and instance methods here.
		/// </summary>
		static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
