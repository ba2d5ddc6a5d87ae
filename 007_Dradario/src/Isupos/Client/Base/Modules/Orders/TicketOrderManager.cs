/*
 * Fetches, creates, closes and cancels ticket orders on a central server over REST, and turns a
 * loaded ticket order into rows on the cashier's current receipt. Public static methods build a
 * TicketOrderManager around an order guid, reference tag or empty string, then call a private
 * instance method that authenticates with the central service username and password as an API key
 * against an /api/ticketorder URL under ServerUrl. Adding a reservation loads the order by tag,
 * rejects finished orders, and lets CreateReceipt sync articles and add rows, discounts and texts.
 * Both add paths attach the order to the receipt's V3Orders and register a completion action, and
 * CloseAllInApps marks ticket orders paid, caching failures for resending. Server and network
 * errors are logged and come back as null or false rather than exceptions.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.Base.Modules.ArticleUpdater;
using Dradario.Bribera.Translation;
using FenviFen.Order;
using FenviFen.OrderPayment;
using FenviFen.TicketOrder;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.Orders
{
	public class TicketOrderManager : OrderManager
	{
		private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Tags every order, receipt article and discount this class produces, and CloseAllInApps
		/// filters the receipt's orders by it so only ticket orders are closed here.
		/// </summary>
		private const V3OrderOriginTypeEnum ORIGIN_TYPE = V3OrderOriginTypeEnum.TICKET;
		
		/// <summary>
		/// Only the static methods create instances; the guid may be a real order guid, a reference
		/// tag (resolved by LoadOrder) or empty (filled in by CreateOrder).
		/// </summary>
		private TicketOrderManager(string guid) : base(guid)
		{

		}

		/// <summary>
		/// Returns null on any exception; if the response has no entry, setting its origin type
		/// throws, the catch logs it and null is returned.
		/// </summary>
		private async Task<TicketOrderEntry> LoadOrder(bool byReferenceTag = false)
		{
			TicketOrderEntry result = null;

			ClientAuthentication auth = new ClientAuthentication
			{
				AuthenticationType = AuthenticationType.ApiKey,
				Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
				Password = Cashier.GetSetting<string>("CentralServicePassword", "")
			};

			// With a tag "ABC" the URL is ServerUrl + "/api/ticketorder/bytag/ABC"; otherwise
			// OrderGuid is used as the order id directly.
			string url = byReferenceTag ? ServerUrl + "/api/ticketorder/bytag/" + OrderGuid : ServerUrl + "/api/ticketorder/" + OrderGuid;

			try
			{
				var response = await new RestApiClient<GenericOrderResult<TicketOrderEntry>>(url, auth).Get();
				result = response.Entry;
				result.OrderOriginType = ORIGIN_TYPE;
				if (byReferenceTag)
				{
					// Replaces the tag with the resolved guid so later calls on this manager
					// address the real order.
					OrderGuid = response.Guid;
				}
			}
			catch (Exception e)
			{
				log.Error(e);
			}

			return result;
		}

		/// <summary>
		/// Posts show id, categories and total to create an order; on success OrderGuid is taken
		/// from the response, and a missing response or entry, or any exception, yields null.
		/// </summary>
		private async Task<TicketOrderEntry> CreateOrder(string showId, List<string> showCategories, decimal totalSumIncVat)
		{
			log.DebugFormat("Going to create order for " + showId);
			TicketOrderEntry result = null;

			ClientAuthentication auth = new ClientAuthentication
			{
				AuthenticationType = AuthenticationType.ApiKey,
				Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
				Password = Cashier.GetSetting<string>("CentralServicePassword", "")
			};

			string url = ServerUrl + "/api/ticketorder/create";

			try
			{
				var response = await new RestApiClient<CreateOrderRequest, GenericOrderResult<TicketOrderEntry>>(url, auth, true, true, true).Post(new CreateOrderRequest()
					{
						showId = showId,
						showCategories = showCategories,
						totalSumIncVat = totalSumIncVat,
					},
					false);
				if (response != null && response.Entry != null)
				{
					result = response.Entry;
					result.OrderOriginType = ORIGIN_TYPE;
					OrderGuid = response.Guid;
				}
			}
			catch (Exception e)
			{
				log.Error(e);
			}

			return result;
		}

		/// <summary>
		/// Works in place on the cashier's current receipt and returns it, or null after an
		/// unavailable-article alert or an exception. Rows with an article number and no receipt
		/// note become receipt articles; rows with a receipt note only feed the closing PostText.
		/// </summary>
		private ReceiptEntry CreateReceipt(TicketOrderEntry order)
		{
			var receipt = Cashier.GetCurrentReceipt();

			try
			{
				// Refresh every order article from Central and make sure it is available locally
				foreach (TicketOrderRowEntry row in order.Rows.Where(x => !string.IsNullOrWhiteSpace(x.ArticleNumber) && string.IsNullOrWhiteSpace(x.ReceiptNote)))
				{
					if (!string.IsNullOrWhiteSpace(row.ArticleNumber))
					{
						try
						{
							if (log.IsDebugEnabled)
							{
								log.DebugFormat("Updating article {0} from Central.", row.ArticleNumber);
							}
							// A sync failure is only logged; the local lookup below decides
							// whether the row can be used.
							new SingleArticleSynchronizer().Load(row.ArticleNumber);
						}
						catch (Exception e)
						{
							log.ErrorFormat("Error while updating one article from Central [{0}]", row.ArticleNumber);
							log.Error(e);
						}
						
						if (Cashier.DS.ArticleDatastore.GetArticleEntry(row.ArticleNumber) == null)
						{
							if (log.IsDebugEnabled)
							{
								log.DebugFormat("Article {0} is not current in Central.", row.ArticleNumber);
							}
							Cashier.UI.AlertThem(Manager.Tr("Artikeln ") + row.ArticleNumber + Manager.Tr(" är inte tillgänglig.")
								+ Environment.NewLine + Environment.NewLine + Manager.Tr("Om artikeln är nyligen skapa kan det ta lite tid innan den är tillgänglig för kassan.")
								+ Environment.NewLine + Manager.Tr("Prova om en liten stund igen."), Manager.Tr("Artikel inte tillgänglig"));
							
							// This check loop runs before anything on the receipt is changed, so
							// one missing article aborts the whole order without leaving partial
							// rows or customer data.
							return null;
						}
					}
				}

				// The customer is copied only while the receipt holds no V3 orders, so the first
				// order added decides the customer.
				if (order?.Customer != null && !(receipt.V3Orders?.Count > 0))
				{
					receipt.CustomerName = order?.Customer?.Name ?? "";
					receipt.CustomerNumber = order?.Customer?.CustomerNumber ?? "";
					receipt.Customer = GetCustomer(order.Customer);
				}

				receipt.NonAccumulativeReceipt = true;
				// Example: with 2 articles already on the receipt and 3 valid rows, this order's
				// rows land at indices 2, 3 and 4; PreText goes on index 2 and PostText on index
				// 4.
				int existingArticles = receipt.Articles.Count;
				int beginPrePostTextLoopAtIx = existingArticles;

				// A row is kept only if it has an article number, no receipt note and an article
				// now found locally.
				List<TicketOrderRowEntry> validRows = new List<TicketOrderRowEntry>();
				int articlesIx = existingArticles;
				foreach (TicketOrderRowEntry tor in order.Rows)
				{
					if (!string.IsNullOrWhiteSpace(tor.ArticleNumber) || string.IsNullOrWhiteSpace(tor.ReceiptNote))
					{
						if (!string.IsNullOrWhiteSpace(tor.ArticleNumber) && string.IsNullOrWhiteSpace(tor.ReceiptNote) && Cashier.DS.ArticleDatastore.GetArticleEntry(tor.ArticleNumber) != null)
						{
							validRows.Add(tor);
							articlesIx++;
						}
					}
				}

				foreach (TicketOrderRowEntry row in validRows)
				{
					if (!string.IsNullOrWhiteSpace(row.ArticleNumber) && string.IsNullOrWhiteSpace(row.ReceiptNote))
					{
						// The code assumes the new article is appended, so it sits at index
						// existingArticles; the lines after it adjust that entry.
						Cashier.AddArticleToCurrentReceiptAsNonAccumulative(row.ArticleNumber, row.Quantity.GetValueOrDefault(), false, row.ArticleName);
						// The sum passed is the price before discount: a row totalling 80 with a
						// 20 discount is priced at 100, and the 20 comes back as the amount
						// discount added below.
						receipt.Articles[existingArticles].SetNewNetPriceSum(row.UnitAmountExclVatExclDiscount, row.UnitAmountInclVatExclDiscount.GetValueOrDefault(), row.TotalAmountInclVatInclDiscount.GetValueOrDefault() + row.TotalDiscountAmount.GetValueOrDefault(), false);
						receipt.Articles[existingArticles].V3OrderOrigin = order.OrderNumber.ToString();
						receipt.Articles[existingArticles].V3OrderOriginType = ORIGIN_TYPE;
						receipt.Articles[existingArticles].V3OrderOriginName = string.Format("{0} {1}", Manager.Tr("Biljettbokning"), order.OrderNumber);
						receipt.Articles[existingArticles].TicketOrderGuid = order.Guid; // If order with no payment, use this guid to close
						// The discount points at the just-added article by its ArticleGuid and
						// records the pre-discount amount as OrginalAmount.
						if (row.TotalDiscountAmount.GetValueOrDefault() != 0)
						{
							var discounts = Cashier.DS.CurrentReceipt.Discount;
							discounts.Add(new ArticleDiscountEntry()
							{
								ArticleRefs = new List<string>() { receipt.Articles[existingArticles].ArticleGuid },
								DiscountType = DiscountType.Amount,
								Quantity = receipt.Articles[existingArticles].Quantity,
								OrginalAmount = row.TotalAmountInclVatInclDiscount.GetValueOrDefault() + row.TotalDiscountAmount.GetValueOrDefault(),
								Value = row.TotalDiscountAmount.GetValueOrDefault(),
								ArticleNumber = receipt.Articles[existingArticles].ArticleNumber,
								Name = string.Format(Manager.Tr("Rabatt"), receipt.Articles[existingArticles].Name, row.TotalDiscountAmount.GetValueOrDefault()),
								V3OrderDiscountInfo = Manager.Tr("Biljettbokning") + $" #{order.OrderNumber}",
								Note = "",
								NonAccumulativeArticle = true,
								V3OrderOrigin = order.OrderNumber.ToString()
							});
						}

						// Advances to the index the next appended article will get; after the loop
						// it equals the receipt's article count.
						existingArticles++;
					}
					// Discounts, campaigns and article sets are recomputed after every row, inside
					// the loop.
					Cashier.DiscountManager.RecalculateDiscount();
					Cashier.CampaignManager.ApplyCampaigns(receipt);
					Cashier.ArticleSetManager.ApplyCalculatedSets();
				}

				// Texts are set only when this order added at least one article.
				if (existingArticles > beginPrePostTextLoopAtIx)
				{
					receipt.Articles[beginPrePostTextLoopAtIx].PreText = Manager.Tr("Biljettbokning") + " " + order.OrderNumber.ToString();
					// All receipt notes of the order are joined with CRLF onto this order's last
					// added article.
					receipt.Articles[existingArticles - 1].PostText = string.Join("\r\n", order.Rows.Where(x => !string.IsNullOrWhiteSpace(x.ReceiptNote)).Select(x => x.ReceiptNote));
				}
				// An order-wide percent discount is added as one receipt discount carrying the
				// order's total discount, then discounts are recalculated.
				if (order.OrderDiscountPercent != null && order.OrderDiscountPercent != 0)
				{
					var discounts = Cashier.GetCurrentReceipt().Discount;
					discounts.Add(
					new V3OrderDiscountEntry()
					{
						DiscountType = DiscountType.Percent,
						Name = string.Format(Manager.Tr("Biljettbokning") + " {0} {1:0.##}% " + Manager.Tr("rabatt"), order.OrderNumber, order.OrderDiscountPercent),
						Value = order.OrderDiscountPercent.Value,
						Note = "",
						TotalOrderDiscount = order.TotalDiscount,
						V3OrderOrigin = order.OrderNumber.ToString(),
						V3OrderOriginType = ORIGIN_TYPE
					});
					Cashier.DiscountManager.RecalculateDiscount();
					
					
				}

				return receipt;
			}
			catch (Exception e)
			{
				log.Error(e);
			}
			return null;
		}

		/// <summary>
		/// Try to close all ticket orders associated with the receipt. Will not return until all orders have been dispatched.
		/// If one or more orders cannot be closed, they are persisted locally and resent later.
		/// </summary>
		/// <param name="receipt">The receipt to trigger</param>
		public static async Task CloseAllInApps(ReceiptEntry receipt)
		{
			string terminalId = Cashier.GetSettingString("CashierNumber");
			foreach (TicketOrderEntry order in receipt.V3Orders.Where(e => e.OrderOriginType == ORIGIN_TYPE))
			{
				// Every closed order is reported as paid in cash; e.g. terminal "3" and receipt
				// 1234 give the reference "3:1234", while an invoice receipt uses the translated
				// "Order/Faktura" prefix instead of the terminal id.
				var paymentData = new V3OrderCloseEntry()
				{
					OrderNumber = order.OrderNumber,
					PaymentOption = PaymentOption.CASH,
					PaymentOrigin = "LorbeDor",
					PaymentReference = (receipt.IsInvoice ? Manager.Tr("Order/Faktura") : terminalId) + ":" + receipt.ReceiptNumber,
					PaymentStatus = PaymentStatus.PAID
				};

				// Each order is closed in turn, awaiting the server before moving to the next.
				var manager = new TicketOrderManager(order.Guid);
				if (!await manager.CloseInApps(paymentData))
				{
					
					log.DebugFormat("Unable to close TicketOrder with id " + order.Guid + ". It will be cached to file and resent later.");
					// A failed close is handed to the base cache with its payment data and guid so
					// it can be sent again later.
					SaveToCache(ORIGIN_TYPE, paymentData, order.Guid);
				}
			}
		}

		/// <summary>
		/// PUTs the close data; returns true only when the server sends back an entry whose state
		/// is CLOSED, and false on any exception or missing entry.
		/// </summary>
		private async Task<bool> CloseInApps(V3OrderCloseEntry order)
		{
			TicketOrderEntry order1 = null;
			
			ClientAuthentication auth = new ClientAuthentication
			{
				AuthenticationType = AuthenticationType.ApiKey,
				Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
				Password = Cashier.GetSetting<string>("CentralServicePassword", "")
			};

			string url = ServerUrl + "/api/ticketorder/" + OrderGuid + "/close";

			try
			{
				var response = await new RestApiClient<V3OrderCloseEntry, GenericOrderResult<TicketOrderEntry>>(url, auth, true, true, true).Put(order);
				order1 = response.Entry;
			}
			catch (Exception e)
			{
				log.Error(e);
			}
			
			return order1 != null ? order1.State.GetValueOrDefault() == TicketOrderState.CLOSED : false;
		}
		
		/// <summary>
		/// Returns false with an alert when the order can't be loaded or is cancelled, closed or
		/// expired; when CreateReceipt returns null it returns false with only the alert
		/// CreateReceipt may have shown.
		/// </summary>
		public static async Task<bool> AddReservationOrderToReceipt(string referenceTag, TicketEventType eventType)
		{
			bool result = true;
			
			TicketOrderManager manager = new TicketOrderManager(referenceTag);
			
			// Loading by tag also swaps the manager's tag for the real guid.
			TicketOrderEntry orderEntry = await manager.LoadOrder(true);

			if (orderEntry == null)
			{
				result = false;
				Cashier.UI.AlertThem(Manager.Tr("Det gick inte att hämta biljettbokningen, den har inte skapats."), Manager.Tr("Något gick fel"));
			}
			else
			{
				if (orderEntry.State.GetValueOrDefault() == TicketOrderState.CANCELLED || orderEntry.State.GetValueOrDefault() == TicketOrderState.CLOSED)
				{
					result = false;
					Cashier.UI.AlertThem(Manager.Tr("Den här biljettbokningen är inte längre öppen."), Manager.Tr("Kvittering ej möjlig"));
				}
				else if (orderEntry.State.GetValueOrDefault() == TicketOrderState.EXPIRED)
				{
					result = false;
					Cashier.UI.AlertThem(Manager.Tr("Den här biljettbokningen är inte längre giltig, tiden för slutförande har gått ut."), Manager.Tr("Kvittering ej möjlig"));
				}
				else
				{
					ReceiptEntry receipt = manager.CreateReceipt(orderEntry);
					if (receipt != null)
					{
						if (receipt.V3Orders == null)
						{
							receipt.V3Orders = new List<V3OrderEntry>();
						}

						receipt.V3Orders.Add(orderEntry);
						receipt.TicketEventType = eventType;
						// The completion action is set only if none exists, so several orders on
						// one receipt share a single action.
						if (receipt.V3OrderReceiptCompleteAction == null)
						{
							receipt.V3OrderReceiptCompleteAction = async r =>
							{
								await CloseAllOrdersInApps(r);
							};
						}
						// Recalculated again now that the order is attached to the receipt.
						Cashier.DiscountManager.RecalculateDiscount();
						Cashier.CampaignManager.ApplyCampaigns(receipt);
						Cashier.ArticleSetManager.ApplyCalculatedSets();
					}
					else
					{
						result = false;
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// Creates the order on the server and attaches it to the current receipt without adding
		/// any articles; returns the new order's reference for the caller, or null if creation
		/// failed.
		/// </summary>
		public static async Task<CreatedOrderRefBack> AddNonReservationOrderToReceipt(string showId, List<string> showCategories, decimal totalSum)
		{
			CreatedOrderRefBack result = null;
			// The guid starts empty because CreateOrder sets OrderGuid from the server's response.
			TicketOrderManager manager = new TicketOrderManager("");
		
			TicketOrderEntry orderEntry = await manager.CreateOrder(showId, showCategories, totalSum);
			if (orderEntry != null)
			{
				result = new CreatedOrderRefBack()
				{
					OriginNumber = orderEntry.OrderNumber.ToString(),
					OriginType = ORIGIN_TYPE,
					OriginName = string.Format("{0} {1}", Manager.Tr("Biljettbokning"), orderEntry.OrderNumber),
					OriginGuid = orderEntry.Guid
				};
				
				var receipt = Cashier.DS.CurrentReceipt;
				if (receipt.V3Orders == null)
				{
					receipt.V3Orders = new List<V3OrderEntry>();
				}
				receipt.V3Orders.Add(orderEntry);
				if (receipt.V3OrderReceiptCompleteAction == null)
				{
					receipt.V3OrderReceiptCompleteAction = async r =>
					{
						await CloseAllOrdersInApps(r);
					};
				}
			}
		
			return result;
		}

		/// <summary>
		/// Returns true only when the server reports the order as CANCELLED.
		/// </summary>
		public static async Task<bool> CancelOrder(string guid)
		{
			var manager = new TicketOrderManager(guid);
			return await manager.CancelInApps();
		}
		
		private async Task<bool> CancelInApps()
		{
			TicketOrderEntry order = null;
			
			ClientAuthentication auth = new ClientAuthentication
			{
				AuthenticationType = AuthenticationType.ApiKey,
				Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
				Password = Cashier.GetSetting<string>("CentralServicePassword", "")
			};

			// Cancelling is a GET on the order's /cancel URL; the returned entry's state decides
			// the result.
			string url = ServerUrl + "/api/ticketorder/" + OrderGuid + "/cancel";

			try
			{
				var response = await new RestApiClient<GenericOrderResult<TicketOrderEntry>>(url, auth).Get();
				order = response.Entry;
				
			}
			catch (Exception e)
			{
				log.Error(e);
			}
			
			return order != null ? order.State.GetValueOrDefault() == TicketOrderState.CANCELLED : false;
		}

		/// <summary>
		/// Loads by guid rather than by tag, returning null on any failure.
		/// </summary>
		public static async Task<TicketOrderEntry> GetOrder(string guid)
		{
			var manager = new TicketOrderManager(guid);
			return await manager.LoadOrder();
		}
	}
}
