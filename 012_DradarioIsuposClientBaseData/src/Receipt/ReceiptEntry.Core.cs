/*
 * Models one point-of-sale receipt: its article rows, discounts, payments, card terminal data and
 * totals, and keeps those totals consistent as rows change. AddArticle builds a row from a catalog
 * article and either merges it into an existing row or appends it. It then applies campaign and
 * inherited discounts and calls RebuildSums, which recomputes net, gross and per-rate VAT totals
 * from _articles, _discounts and Payments; rows subscribed to AmountChanged call it again when
 * their amounts change. Price totals, rounding and change due are computed on read from the rows
 * and payments, using the shared static RoundingType. Once Status becomes TransactionComplete or
 * TransactionFailure, ValidateChange makes guarded setters and row edits throw. The class
 * serializes itself through ISerializable under fixed key names, while article rows are fetched
 * through the LoadArticles event.
 */
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Order.v2;
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.ReceiptPrinting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
	/// <summary>
	/// With ISerializable implemented, GetObjectData and the SerializationInfo constructor decide
	/// what is stored, so a new field persists only if it is added to both.
	/// </summary>
	[Serializable]
	public class ReceiptEntry
		: DataEntry, ISerializable
	{
		/// <summary>
		/// Key under which ResursBankInfo is written in GetObjectData and matched in the
		/// deserializing constructor's switch; changing it stops stored receipts from restoring
		/// that value.
		/// </summary>
		private const string ResursBankPaymentSerializingName = "ResursBankPayments";

		/// <summary>
		/// Total quantity across rows when ArticleCountChanged was last raised;
		/// RaiseArticleCountChanged compares against it so the event fires only when the summed
		/// quantity differs.
		/// </summary>
		private decimal _previousArticleCount;
		protected string _createdByUsername;
		protected string _transactionCompletedByUsername;
		protected string _pausedByUsername;
		protected int _customerId;
		protected CustomerEntry _customer;
		/// <summary>
		/// Backing list for Articles; null until the username constructor creates it or the
		/// Articles getter loads it through LoadArticles. AddArticle, DeleteArticle and RebuildSums
		/// use this field directly, bypassing the lazy load.
		/// </summary>
		protected List<ReceiptArticleEntry> _articles;
		/// <summary>
		/// Backing list for Discount; the getter creates it on demand, but RebuildSums and
		/// GetObjectData read this field directly.
		/// </summary>
		protected List<DiscountEntry> _discounts;
		/// <summary>
		/// Receipts start as New; TransactionComplete and TransactionFailure make the receipt
		/// read-only through ValidateChange.
		/// </summary>
		protected ReceiptEntryStatus _status;
		protected int _receiptNumber;
		protected string _controlID;
		/// <summary>
		/// Sum of NetPriceSum over all rows before discounts, filled by RebuildSums and exposed as
		/// TotalNetPriceNoDiscount.
		/// </summary>
		protected decimal _totalNetPrice;
		protected decimal _totalGrossPrice;
		/// <summary>
		/// VAT amount per VAT rate, rebuilt by RebuildSums and stored under the key _totalVat2.
		/// </summary>
		protected SortedDictionary<decimal, decimal> _totalVat;
		/// <summary>
		/// Integer-keyed VAT table; TotalVAT copies it into _totalVat with decimal keys when
		/// _totalVat is null.
		/// </summary>
		protected SortedDictionary<int, decimal> _totalVatOld;
		/// <summary>
		/// Sum of the rounded per-row VAT from RebuildSums; margin and commission rows add nothing
		/// to it.
		/// </summary>
		protected decimal _totalVATSum;
		protected DateTime _createdTime;
		protected DateTime? _pauseTime;
		protected int _customerID;
		protected DateTime? _transactionCompletedTime;
		/// <summary>
		/// Incremented by Print and restored by deserialization.
		/// </summary>
		protected int _printedCopies;
		/// <summary>
		/// Row count, not summed quantity, set at the end of RebuildSums.
		/// </summary>
		protected int _articleCount;
		protected string _pauseNote;
		protected decimal _paymentCreditCardAmount;
		protected decimal _paymentCashAmount;
		protected decimal _paymentCheckAmount;
		protected decimal _paymentIntermalGiftCard;
		protected decimal _paymentExternalGiftCard;
		protected decimal _paymentCoupon;
		protected string _paymentNote;
		protected decimal _rounding;
		protected string _controlBoxIdentity;
		protected string _cardBank;
		protected string _cardMerchantId;
		protected string _cardTerminalId;
		protected string _cardPinUsed;
		protected string _cardCardNumber;
		protected string _cardValidTo;
		protected string _cardProduct;
		protected string _cardAccountType;
		protected string _cardAuthInfo;
		protected string _cardReferenceNo;
		protected string _cardAID;
		protected string _cardTVR;
		protected string _cardTSI;
		protected string _cardMisc1;
		protected string _cardMisc2;
		protected string _cardMisc3;
		protected string _cardMisc4;
		protected string _cardMisc5;
		protected string _cardMisc6;
		protected string _cardMisc7;
		protected string _cardMisc8;
		protected string _cardMisc9;
		protected string _cardPSN;
		protected string _cardAcquirerId;
		protected string _cardTransactionId;
		protected string _receiptFooter;
		protected bool _isInvoice;
		protected string _customerName;
		protected string _customerNumber;
		protected string _orderNumber;
		protected bool _noteCreated;
		protected bool _isDebitPurchase;
		protected decimal _creditLeftOnValueCard;
		protected int _proformaNumber;
		protected string _legal;
		protected decimal _gratuity;

		/// <summary>
		/// Consulted by the Articles getter only while _articles is null; its result becomes the
		/// row list.
		/// </summary>
		public event LoadArticlesHandler LoadArticles;
		public event LoadCreatedByUserEntryHandler LoadCreatedByUserEntry;
		public event LoadTransactionCompletedByUserEntryHandler LoadTransactionCompletedByUserEntry;
		public event LoadHoldedByUserEntryHandler LoadHoldedByUserEntry;
		public event PrintReceiptHandler PrintReceipt;
		/// <summary>
		/// Invoked by the Status setter for Hold and TransactionComplete to record the acting
		/// username.
		/// </summary>
		public event GetCurrentUserEntryHandler GetCurrentUserEntry;
		/// <summary>
		/// Raised from RaiseArticleCountChanged at the end of RebuildSums, and only when its
		/// conditions hold, not on every row change.
		/// </summary>
		public event EventHandler ArticleCountChanged;

		public int CentalEntryId { get; set; }
		public string CentralArticleGuid { get; set; }

		public string PaymentCheckAlias { get; set; }
		public string PaymentOwn0Alias { get; set; }
		public string PaymentOwn1Alias { get; set; }
		public string PaymentOwn2Alias { get; set; }
		public string PaymentOwn3Alias { get; set; }

		public List<CardZReportEntry> CardReciptContent { get; set; }
		public int CentralOrderNumber { get; set; }
		public int CentralServiceOrderNumber { get; set; }
		public string CentralOrderOurReference { get; set; }
		public string CentralServicePerformedBy { get; set; }
		public int FortnoxOrderNumber { get; set; }
		public int ExternalOrderOrginalRowCount { get; set; }
		public bool ExternalOrderHasVatIncludedOnArticles { get; set; }
		public bool NonAccumulativeReceipt { get; set; }
		public string TableMarker { get; set; }
		public List<ReceiptSetPartEntry> SetParts { get; set; }
		public bool CustomerRequired { get; set; }
		public bool TakeawayEnabled { get; set; }
		public bool ServiceRepairEnabled { get; set; }
		public string SendReceiptTo { get; set; }
		public bool SendReceiptAsEmail { get; set; }
		public bool SendReceiptAsSMS { get; set; }
		public List<ReceiptNote> ReceiptNotes { get; set; }

		/// <summary>
		/// Flattens rows into unit rows built from clones, so edits to the result do not touch
		/// Articles. An accumulative row of quantity 2.5 yields rows of 1, 1 and 0.5; a row with
		/// quantity 0 or below yields none; non-accumulative rows are copied once with their full
		/// quantity.
		/// </summary>
		public List<ReceiptArticleEntry> VirtualArticleList
		{
			get
			{
				List<ReceiptArticleEntry> articleList = new List<ReceiptArticleEntry>();
				foreach (ReceiptArticleEntry outerEntry in Articles)
				{
					if (outerEntry.NonAccumulative)
					{
						articleList.Add((ReceiptArticleEntry)outerEntry.Clone());
					}
					else
					{
						decimal quantity = outerEntry.Quantity;
						// Peels off whole units while more than one remains; the last piece keeps
						// the remainder, which may be below 1.
						while (quantity > 0M)
						{
							ReceiptArticleEntry clone = (ReceiptArticleEntry)outerEntry.Clone();
							if (quantity > 1M)
							{
								quantity -= 1M;
								clone.Quantity = 1M;
								articleList.Add(clone);
								continue;
							}
							else
							{
								clone.Quantity = quantity;
								articleList.Add(clone);
								quantity = 0M;
							}
						}
					}
				}
				// Each article set discount consumes one unit row per referenced article number
				// and adds a single set row priced at the set's PriceIncVat. Only rows with
				// quantity exactly 1 match, so a 0.5 remainder row is never consumed; when no
				// match exists the set row is still added.
				foreach (ArticleSetDiscountEntry outerEntry in Discount.Where(e => e is ArticleSetDiscountEntry).ToList())
				{
					foreach (ArticleSetDiscountReferenceEntry art in outerEntry.ReferencedArticles)
					{
						// FirstOrDefault picks the first matching unit row, which stems from the
						// earliest matching row in Articles.
						ReceiptArticleEntry artEntry = articleList.FirstOrDefault(e => e.Quantity == 1 && e.ArticleNumber == art.articleNumber);
						if (artEntry != null)
						{
							articleList.Remove(artEntry);
						}
					}
					// The set row takes the discount's Id as ArticleGuid, so it can be traced back
					// to the set discount that produced it.
					articleList.Add(new ReceiptArticleEntry
					{
						ArticleNumber = outerEntry.ArticleNumber,
						Quantity = 1M,
						NetPrice = outerEntry.PriceIncVat,
						ArticleType = ArticleTypeEnum.ArticleSet,
						ArticleGuid = outerEntry.Id
					});
				}

				return articleList;
			}
		}

		/// <summary>
		/// Same expansion and set substitution as VirtualArticleList, but producing
		/// VirtualArticleEntry copies through CloneFrom.
		/// </summary>
		public ICollection<VirtualArticleEntry> VirtualReceipt
		{
			get
			{
				List<VirtualArticleEntry> articleList = new List<VirtualArticleEntry>();
				foreach (ReceiptArticleEntry outerEntry in Articles)
				{
					if (outerEntry.NonAccumulative)
					{
						articleList.Add(VirtualArticleEntry.CloneFrom(outerEntry));
					}
					else
					{
						decimal quantity = outerEntry.Quantity;
						while (quantity > 0M)
						{
							VirtualArticleEntry clone = VirtualArticleEntry.CloneFrom(outerEntry);
							if (quantity > 1M)
							{
								quantity -= 1M;
								clone.Quantity = 1M;
								articleList.Add(clone);
								continue;
							}
							else
							{
								clone.Quantity = quantity;
								articleList.Add(clone);
								quantity = 0M;
							}
						}
					}
				}
				foreach (ArticleSetDiscountEntry outerEntry in Discount.Where(e => e is ArticleSetDiscountEntry).ToList())
				{
					foreach (ArticleSetDiscountReferenceEntry art in outerEntry.ReferencedArticles)
					{
						VirtualArticleEntry artEntry = articleList.FirstOrDefault(e => e.Quantity == 1 && e.ArticleNumber == art.articleNumber);
						if (artEntry != null)
						{
							articleList.Remove(artEntry);
						}
					}
					articleList.Add(new VirtualArticleEntry
					{
						ArticleNumber = outerEntry.ArticleNumber,
						Quantity = 1M,
						NetPrice = outerEntry.PriceIncVat,
						ArticleType = ArticleTypeEnum.ArticleSet,
						ArticleGuid = outerEntry.Id
					});
				}

				return articleList;
			}
		}
		public string CardEntryMode { get; set; }
		public string CardVerificationMode { get; set; }
		public bool MerchantSignature { get; set; }
		public bool CustomerSignature { get; set; }
		public string KlarnaOrderID { get; set; }
		public string KlarnaInvoiceID { get; set; }
		public bool CardHasDcc { get; set; }
		public decimal CardDccAmount { get; set; }
		public int CardDccCurrencyExponent { get; set; }
		public string CardDccCurrencyCode { get; set; }
		public string CardDccCurrencySymbol { get; set; }
		public decimal CardDccExchangeRate { get; set; }
		public decimal CardDccMarginRate { get; set; }
		public string CardDccMerchantDisclaimer { get; set; }
		public string CardDccCardholderDisclaimer { get; set; }
		public string YourOrderNumber { get; set; }
		public string OrginalReceiptNumber { get; set; }
		public List<PrepayInformation> UsedPrepayments { get; set; }
		public bool LegacyServeIT { get; set; }
		/// <summary>
		/// Shared by every receipt in the process: 1 rounds to whole units from .5 up, 2 to the
		/// nearest half unit, 3 leaves the value, and any other value rounds up; see
		/// DoRoundingOnPositiveValue.
		/// </summary>
		public static int RoundingType { get; set; }

		public List<CardReceiptDataEntry> CustomerCardReceiptData { get; set; }
		public List<CardReceiptDataEntry> MerchantCardReceiptData { get; set; }

		public ResursBankPaymentInfo ResursBankInfo { get; set; }
		public List<V3OrderEntry> V3Orders { get; set; }
		public Action<ReceiptEntry> V3OrderReceiptCompleteAction { get; set; }
		public TicketEventType TicketEventType { get; set; }

		/// <summary>
		/// ValidateChange runs first, so a completed or failed receipt cannot change status, not
		/// even back to Working. Working clears the pause stamp, Hold stamps pause time and user,
		/// TransactionComplete stamps completion time and user; other values only store the status.
		/// </summary>
		public ReceiptEntryStatus Status
		{
			get
			{
				return _status;
			}
			set
			{
				ValidateChange();
				switch (value)
				{
					case ReceiptEntryStatus.Working:
						_pauseTime = null;
						_pausedByUsername = "";
						break;
					case ReceiptEntryStatus.Hold:
						_pauseTime = DateTime.Now;
						// Invoking a null event throws NullReferenceException, so
						// GetCurrentUserEntry needs a subscriber before a receipt is put on hold
						// or completed.
						_pausedByUsername = GetCurrentUserEntry.Invoke().Username;
						break;
					case ReceiptEntryStatus.TransactionComplete:
						_transactionCompletedTime = DateTime.Now;
						_transactionCompletedByUsername = GetCurrentUserEntry.Invoke().Username;
						break;
				}
				_status = value;
			}
		}

		public int ReceiptNumber
		{
			get
			{
				return _receiptNumber;
			}
			set
			{
				// Guarded, so the number has to be assigned before the receipt completes or fails.
				ValidateChange();
				_receiptNumber = value;
			}
		}

		public string PublicId { get; set; }

		public int ProformaNumber
		{
			get
			{
				return _proformaNumber;
			}
			set
			{
				_proformaNumber = value;
			}
		}

		public string ControlID
		{
			get
			{
				return _controlID;
			}
			set
			{
				_controlID = value;
			}
		}

		/// <summary>
		/// Row total (sum of PriceSumIncVat), rounded only when the receipt qualifies; see
		/// GetTotalNetPrice.
		/// </summary>
		public decimal TotalNetPrice
		{
			get
			{
				return GetTotalNetPrice(false);
			}
		}

		/// <summary>
		/// Value left by the last RebuildSums, not recomputed on read.
		/// </summary>
		public decimal TotalNetPriceNoDiscount
		{
			get
			{
				return _totalNetPrice;
			}
		}

		/// <summary>
		/// Same row total rounded with RoundingType regardless of payments, for showing on screen.
		/// </summary>
		public decimal TotalNetPriceDisplay
		{
			get
			{
				return GetTotalNetPrice(true);
			}
		}

		/// <summary>
		/// Chooses the rounding mode: display uses RoundingType; otherwise the value stays exact
		/// (mode 3) unless FortnoxOrderNumber is positive or some payment's type has enum value 0.
		/// Example: RoundingType 1 and a raw total of 87.30 gives 87 for display, but 87.30 for
		/// TotalNetPrice when every payment has a nonzero type.
		/// </summary>
		private decimal GetTotalNetPrice(bool forDisplay)
		{

			int roundtype = 3;

			if (forDisplay)
			{
				roundtype = RoundingType;
			}
			else
			{
				roundtype = 3;
				if (FortnoxOrderNumber > 0)
				{
					roundtype = RoundingType;

				}
				else
				{
					// One payment whose type equals the enum's zero value is enough; the loop does
					// not stop early but the outcome is the same.
					foreach (ReceiptPayment payment in Payments)
					{
						if (payment.PaymentType == 0)
						{
							roundtype = RoundingType;
						}
					}
				}
			}

			return DoRounding(roundtype);
		}


		/// <summary>
		/// Rounds the magnitude and restores the sign, so negative totals from returns round
		/// symmetrically: -87.30 with mode 1 becomes -87.
		/// </summary>
		private decimal DoRounding(int roundType)
		{
			decimal finTot = 0.00M;
			decimal calcTotal = __TotalNetPrice;


			if (calcTotal < 0)
			{
				calcTotal = calcTotal * (-1.00M);
			}
			finTot = DoRoundingOnPositiveValue(roundType, calcTotal);

			if (__TotalNetPrice < 0)
			{
				finTot = finTot * (-1.00M);
			}
			return finTot;

		}

		/// <summary>
		/// Meant for non-negative input, which DoRounding provides by passing the magnitude. Mode
		/// 1: 87.49 gives 87, 87.50 gives 88. Mode 2: a fraction from 0.3 to 0.7 inclusive gives
		/// .5, above 0.7 the next whole unit, below 0.3 the floor, so 87.25 gives 87, 87.30 gives
		/// 87.5 and 87.71 gives 88. Mode 3 returns the input; any other mode rounds up, so 87.01
		/// gives 88.
		/// </summary>
		private decimal DoRoundingOnPositiveValue(int roundType, decimal posTotNetPrice)
		{
			switch (roundType)
			{
				case 1:
					// Runda till hela kronor, uppåt från 0,5 kr
					if ((posTotNetPrice - Math.Floor(posTotNetPrice)) < 0.5000M)
					{
						return (decimal)Math.Floor(posTotNetPrice);
					}
					else
					{
						return (decimal)Math.Ceiling(posTotNetPrice);
					}
				case 2:
					// Runda till 0,5 kr
					decimal decVal = posTotNetPrice - Math.Floor(posTotNetPrice);
					if (decVal >= 0.3M && decVal <= 0.7M)
					{
						return (decimal)Math.Floor(posTotNetPrice) + 0.5M;
					}
					else if (decVal > 0.7M)
					{
						return (decimal)Math.Ceiling(posTotNetPrice);
					}
					else
					{
						return (decimal)Math.Floor(posTotNetPrice);
					}
				case 3:
					// Ingen avrundning
					return posTotNetPrice;
				default:
					// Runda uppåt
					return (decimal)Math.Ceiling(posTotNetPrice);
			}
		}

		/// <summary>
		/// Raw total of PriceSumIncVat over all rows, read through Articles so it may trigger
		/// LoadArticles; 0 when no row list can be obtained.
		/// </summary>
		private decimal __TotalNetPrice
		{
			get
			{
				if (Articles == null)
				{
					return 0.00M;
				}

				return Articles.Sum(a => a.PriceSumIncVat);
			}
		}
		/// <summary>
		/// Truncates toward zero at two decimals instead of rounding: 125.00 - 25.004 = 99.996
		/// gives 99.99, and -99.996 gives -99.99.
		/// </summary>
		public decimal TotalGrossPriceEx2
		{
			get
			{
				return Math.Truncate((TotalNetPrice - TotalVATSum) * 100) / 100;
			}
		}

		/// <summary>
		/// Converts the integer-keyed table when only that exists, and otherwise calls Refresh when
		/// the table is null or empty. Refresh is skipped whenever _totalVatOld is set, so an empty
		/// table is returned as it is in that case.
		/// </summary>
		public SortedDictionary<decimal, decimal> TotalVAT
		{
			get
			{
				if (_totalVat == null && _totalVatOld != null)
				{
					_totalVat = new SortedDictionary<decimal, decimal>();
					foreach (int key in _totalVatOld.Keys)
					{
						// Integer rate 25 becomes decimal key 25, matching the decimal rates
						// RebuildSums uses.
						Decimal d = (Decimal)key;
						Decimal value = _totalVatOld[key];
						_totalVat.Add(d, value);
					}
				}
				else if (_totalVat == null || (_totalVat != null && _totalVat.Count <= 0))
				{
					if (_totalVatOld == null)
					{
						Refresh();
					}
				}
				return _totalVat;
			}
		}

		/// <summary>
		/// Value from the last RebuildSums; it does not follow row changes until the next rebuild.
		/// </summary>
		public decimal TotalVATSum
		{
			get
			{
				return _totalVATSum;
			}
		}

		public DateTime CreatedTime
		{
			get
			{
				return _createdTime;
			}
		}

		public DateTime? TransactionCompletedTime
		{
			get
			{
				return _transactionCompletedTime;
			}
		}

		public string CreatedBy
		{
			get
			{
				return _createdByUsername;
			}
		}

		public string TransactionCompletedBy
		{
			get
			{
				return _transactionCompletedByUsername;
			}
		}

		public DateTime? PausedTime
		{
			get
			{
				return _pauseTime;
			}
		}

		public string PausedBy
		{
			get
			{
				return _pausedByUsername;
			}
		}

		public string CustomerNumber
		{
			get
			{
				return _customerNumber;
			}
			set
			{
				// Customer fields are frozen once the receipt completes or fails.
				ValidateChange();
				_customerNumber = value;
			}
		}

		public string CustomerName
		{
			get
			{
				return _customerName;
			}
			set
			{
				ValidateChange();
				_customerName = value;
			}
		}

		public int ArticleCount
		{
			get
			{
				return _articleCount;
			}
		}

		/// <summary>
		/// Loads rows through LoadArticles only while _articles is null; with no subscriber it
		/// stays null. The setter is guarded and recomputes totals, but does not subscribe
		/// RebuildSums to the new rows' AmountChanged; ReconnectAmmountChangedEventSubscribers does
		/// that.
		/// </summary>
		public List<ReceiptArticleEntry> Articles
		{
			get
			{
				if (_articles == null && LoadArticles != null)
				{
					_articles = LoadArticles.Invoke(this);
				}
				return _articles;
			}
			set
			{
				ValidateChange();
				_articles = value;
				RebuildSums();
			}
		}

		/// <summary>
		/// Never returns null: a null list, including one assigned through the setter, is replaced
		/// by an empty list on read. The setter is not guarded by ValidateChange and does not
		/// rebuild totals, so totals stay as they were until RebuildSums runs.
		/// </summary>
		public List<DiscountEntry> Discount
		{
			get
			{
				if (_discounts == null)
				{
					_discounts = new List<DiscountEntry>();
				}

				return _discounts;
			}
			set
			{
				_discounts = value;
			}
		}

		public int PrintedCopies
		{
			get
			{
				return _printedCopies;
			}
		}

		public string PauseNote
		{
			get
			{
				return _pauseNote;
			}
			set
			{
				_pauseNote = value;
			}
		}

		/// <summary>
		/// With TableMarker "5" and note "Window" this yields "[Bord #5]" and the note on the next
		/// line; a blank or whitespace marker returns the note alone.
		/// </summary>
		public string PauseNoteDisplay
		{
			get
			{
				if (string.IsNullOrWhiteSpace(TableMarker))
				{
					return PauseNote;
				}
				else
				{
					return "[Bord #" + TableMarker + "]\n" + PauseNote;
				}
			}
		}

		public SwishPaymentEntry RepurchaseSwishPayment { get; set; }
		public VippsPaymentEntry RepurchaseVippsPayment { get; set; }
		public string OriginalReceiptId { get; set; }
		public List<string> CardPaymentInternalTransIds { get; set; }
		public SoldatixBnplPaymentEntry RepurchaseSoldatixBnpl { get; set; }


		/// <summary>
		/// Adds every entry of the given type, so split payments of one type are summed; 0 when
		/// none exists. Payments must be non-null, which both constructors arrange unless a stored
		/// _paymentMethodList was null.
		/// </summary>
		protected decimal GetPaymentSum(ReceiptPaymentEnum paymentType)
		{
			return Payments.Where(p => p.PaymentType == paymentType).Sum(p => p.Amount);
		}

		public decimal PaymentCreditCardAmount
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.CreditCard);
			}
			// Replaces only the first credit-card entry with a new one whose Reference is empty,
			// or appends one if none exists. Further card entries stay and still count in the
			// getter, and assigning 0 keeps a zero entry rather than removing it.
			set
			{
				ReceiptPayment rp = new ReceiptPayment { Amount = value, Reference = "", PaymentType = ReceiptPaymentEnum.CreditCard };
				int i = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.CreditCard);
				if (i == -1)
					Payments.Add(rp);
				else
					Payments[i] = rp;
			}
		}

		public decimal PaymentCashAmount
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.Cash);
			}
			// Same replace-or-append rule for cash; ClearCashPayment is the way to drop the entry.
			set
			{
				ReceiptPayment rp = new ReceiptPayment { Amount = value, Reference = "", PaymentType = ReceiptPaymentEnum.Cash };
				int i = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.Cash);
				if (i == -1)
					Payments.Add(rp);
				else
					Payments[i] = rp;
			}
		}

		/// <summary>
		/// Removes only the first cash entry; nothing happens when none exists.
		/// </summary>
		public void ClearCashPayment()
		{
			int i = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.Cash);
			if (i != -1)
			{
				Payments.RemoveAt(i);
			}
		}

		/// <summary>
		/// Read-only sums per payment type; entries of these types enter Payments directly or
		/// through deserialization.
		/// </summary>
		public decimal PaymentCheckAmount
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.Check);
			}
		}

		public decimal PaymentIntermalGiftCard
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.InternalGiftCard);
			}
		}

		public decimal PaymentExternalGiftCard
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.ExternalGiftCard);
			}
		}

		public decimal PaymentCoupon
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.Coupon);
			}
		}

		public decimal PaymentPrepay
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.Prepay);
			}
		}

		public decimal PaymentValueCard
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.ValueCard);
			}
		}

		public decimal PaymentOwn0
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.Own0);
			}
		}
		public decimal PaymentOwn1
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.Own1);
			}
		}
		public decimal PaymentOwn2
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.Own2);
			}
		}
		public decimal PaymentOwn3
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.Own3);
			}
		}
		public decimal PaymentKlarna
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.Klarna);
			}
		}

		public decimal PaymentCashRefundSlip
		{
			get
			{
				return GetPaymentSum(ReceiptPaymentEnum.CashRefundSlip);
			}
		}
		public decimal CreditLeftOnValueCard
		{
			get
			{
				return _creditLeftOnValueCard;
			}
			set
			{
				_creditLeftOnValueCard = value;
			}
		}

		public string PaymentNote
		{
			get { return _paymentNote; }
			set { _paymentNote = value; }
		}

		public string ControlBoxIdentity
		{
			get { return _controlBoxIdentity; }
			set { _controlBoxIdentity = value; }
		}

		public string CardBank
		{
			get
			{
				return _cardBank;
			}
			set
			{
				// Terminal fields from CardBank through CardTransactionId are guarded by
				// ValidateChange, so they must be filled before completion.
				ValidateChange();
				_cardBank = value;
			}
		}

		public string CardMerchantId
		{
			get
			{
				return _cardMerchantId;
			}
			set
			{
				ValidateChange();
				_cardMerchantId = value;
			}
		}

		public string CardTerminalId
		{
			get
			{
				return _cardTerminalId;
			}
			set
			{
				ValidateChange();
				_cardTerminalId = value;
			}
		}

		public string CardPinUsed
		{
			get
			{
				return _cardPinUsed;
			}
			set
			{
				ValidateChange();
				_cardPinUsed = value;
			}
		}

		public string CardCardNumber
		{
			get
			{
				return _cardCardNumber;
			}
			set
			{
				ValidateChange();
				_cardCardNumber = value;
			}
		}

		public string CardValidTo
		{
			get
			{
				return _cardValidTo;
			}
			set
			{
				ValidateChange();
				_cardValidTo = value;
			}
		}

		public string CardProduct
		{
			get
			{
				return _cardProduct;
			}
			set
			{
				ValidateChange();
				_cardProduct = value;
			}
		}

		public string CardAccountType
		{
			get
			{
				return _cardAccountType;
			}
			set
			{
				ValidateChange();
				_cardAccountType = value;
			}
		}

		public string CardAuthInfo
		{
			get
			{
				return _cardAuthInfo;
			}
			set
			{
				ValidateChange();
				_cardAuthInfo = value;
			}
		}

		public string CardReferenceNo
		{
			get
			{
				return _cardReferenceNo;
			}
			set
			{
				ValidateChange();
				_cardReferenceNo = value;
			}
		}

		public string CardAID
		{
			get
			{
				return _cardAID;
			}
			set
			{
				ValidateChange();
				_cardAID = value;
			}
		}

		public string CardTVR
		{
			get
			{
				return _cardTVR;
			}
			set
			{
				ValidateChange();
				_cardTVR = value;
			}
		}

		public string CardTSI
		{
			get
			{
				return _cardTSI;
			}
			set
			{
				ValidateChange();
				_cardTSI = value;
			}
		}

		public string CardPSN
		{
			get
			{
				return _cardPSN;
			}
			set
			{
				ValidateChange();
				_cardPSN = value;
			}
		}

		public string CardAcquirerId
		{
			get
			{
				return _cardAcquirerId;
			}
			set
			{
				ValidateChange();
				_cardAcquirerId = value;
			}
		}

		public string CardTransactionId
		{
			get
			{
				return _cardTransactionId;
			}
			set
			{
				ValidateChange();
				_cardTransactionId = value;
			}
		}

		/// <summary>
		/// CardMisc1 to CardMisc9 and the auto properties below are unguarded, so they can still be
		/// written after the receipt has completed.
		/// </summary>
		public string CardMisc1
		{
			get
			{
				return _cardMisc1;
			}
			set
			{
				_cardMisc1 = value;
			}
		}

		public string CardMisc2
		{
			get
			{
				return _cardMisc2;
			}
			set
			{
				_cardMisc2 = value;
			}
		}

		public string CardMisc3
		{
			get
			{
				return _cardMisc3;
			}
			set
			{
				_cardMisc3 = value;
			}
		}

		public string CardMisc4
		{
			get
			{
				return _cardMisc4;
			}
			set
			{
				_cardMisc4 = value;
			}
		}

		public string CardMisc5
		{
			get
			{
				return _cardMisc5;
			}
			set
			{
				_cardMisc5 = value;
			}
		}

		public string CardMisc6
		{
			get
			{
				return _cardMisc6;
			}
			set
			{
				_cardMisc6 = value;
			}
		}

		public string CardMisc7
		{
			get
			{
				return _cardMisc7;
			}
			set { _cardMisc7 = value; }
		}

		public string CardMisc8
		{
			get
			{
				return _cardMisc8;
			}
			set { _cardMisc8 = value; }
		}

		public string CardMisc9
		{
			get
			{
				return _cardMisc9;
			}
			set { _cardMisc9 = value; }
		}

		public string CardMisc10 { get; set; }

		public string CardTransRow0 { get; set; }
		public string CardTransRow1 { get; set; }
		public string CardTransRow2 { get; set; }
		public string CardTransRow3 { get; set; }
		public string CardTransRow4 { get; set; }
		public string CardTransRow5 { get; set; }
		public string CardTransRow6 { get; set; }
		public string CardTransRow7 { get; set; }
		public string CardTransRow8 { get; set; }
		public string CardTransRow9 { get; set; }
		public string CardTransRow10 { get; set; }
		public string CardTransRow11 { get; set; }
		public string CardTransRow12 { get; set; }
		public string CardTransRow13 { get; set; }
		public string CardTransRow14 { get; set; }
		public string CardTransRow15 { get; set; }
		public string CardTransRow16 { get; set; }
		public string CardTransRow17 { get; set; }
		public string CardTransRow18 { get; set; }
		public string CardTransRow19 { get; set; }

		public string CardRefundId { get; set; }
		public string RepurchaseRefundId { get; set; }
		public decimal RepurchaseCardMaxAmount { get; set; }
		public string RepurchaseCardAID { get; set; }
		public string RepurchaseCardCardNumber { get; set; }
		public string RepurchaseCardProduct { get; set; }

		public string ReceiptFooter
		{
			get { return _receiptFooter; }
			set { _receiptFooter = value; }
		}

		public bool IsInvoice
		{
			get { return _isInvoice; }
			set { _isInvoice = value; }
		}

		public bool IsDebitPurchase
		{
			get { return _isDebitPurchase; }
			set { _isDebitPurchase = value; }
		}

		public string OrderNumber
		{
			get { return _orderNumber; }
			set { _orderNumber = value; }
		}

		public bool NoteCreated
		{
			get { return _noteCreated; }
			set { _noteCreated = value; }
		}

		public string Legal
		{
			get { return _legal; }
			set { _legal = value; }
		}

		public decimal Gratuity
		{
			get { return _gratuity; }
			set { _gratuity = value; }
		}

		/// <summary>
		/// Replaced as a whole by the deserializing constructor when _paymentMethodList is present.
		/// </summary>
		public List<ReceiptPayment> Payments { get; set; }

		public CustomerEntry Customer { get; set; }

		public CustomerEntry ContractCustomer { get; set; }

		public List<string> CentralOrderV2IdList { get; set; }
		public List<string> CentralOrderV2IdListRefund { get; set; }

		public bool MerchantReceiptCopy { get; set; }

		public string AggregatedOrderId { get; set; }


		/// <summary>
		/// Adds a quantity of a catalog article at an explicit VAT-inclusive price, then reapplies
		/// campaign discount and rebuilds totals; throws through ValidateChange on a completed or
		/// failed receipt. Returns the row that received the quantity, which is an existing row
		/// when merging. Unlike the other overload it handles no parents, inherited discounts or
		/// service repair.
		/// </summary>
		public ReceiptArticleEntry AddArticle(ArticleEntry article, decimal quantity, decimal price, bool isReturn = false)
		{
			ReceiptArticleEntry retEntry = null;
			ValidateChange();

			// A row merges into an existing one only when neither the receipt nor the article is
			// marked non-accumulative.
			bool isAccum = !NonAccumulativeReceipt && !article.NonAccumulative;

			ReceiptArticleEntry receiptArticle;
			switch (article.ArticleType)
			{
				// Margin-profit goods carry no ordinary VAT: Vat is 0 and the article's rate moves
				// to MarginProfitTax. The price argument is ignored; both prices come from
				// article.NetPrice. A return without per-article account codes books to the
				// default BuyGoodsMarginProfit account and the row takes that type.
				case ArticleTypeEnum.GoodsMarginProfit:
					receiptArticle = new ReceiptArticleEntry
					{
						ArticleNumber = article.ArticleNumber,
						Barcode = article.Barcode,
						CostPrice = article.CostPrice,
						Description = article.Description,
						GrossPrice = article.NetPrice,
						NetPrice = article.NetPrice,
						Name = article.Name,
						MarginProfitTax = article.Vat,
						Vat = 0.00M,
						Quantity = quantity,
						Account = isReturn && !ArticleEntry.UseAccountCodesOnArticles ? ArticleEntry.DefaultAccounts.GetAccount(ArticleTypeEnum.BuyGoodsMarginProfit, ArticleVatType.VatMarginProfit) : article.AccountNumber,
						GroupName = article.GroupName,
						ReceiptEntry = this,
						ReturnedArticle = isReturn,
						Text = article.Text,
						ArticleType = isReturn ? ArticleTypeEnum.BuyGoodsMarginProfit : article.ArticleType,
						NonAccumulative = !isAccum,
						CostCenter = article.CostCenter,
						Project = article.Project
					};
					break;
				// Commission sales follow the margin-profit rules and also copy CommissionValue,
				// which RebuildSums uses for the VAT on discounts.
				case ArticleTypeEnum.CommissionSale:
					receiptArticle = new ReceiptArticleEntry
					{
						ArticleNumber = article.ArticleNumber,
						Barcode = article.Barcode,
						CostPrice = article.CostPrice,
						CommissionValue = article.CommissionValue,
						Description = article.Description,
						GrossPrice = article.NetPrice,
						NetPrice = article.NetPrice,
						Name = article.Name,
						MarginProfitTax = article.Vat,
						Vat = 0.00M,
						Quantity = quantity,
						Account = isReturn && !ArticleEntry.UseAccountCodesOnArticles ? ArticleEntry.DefaultAccounts.GetAccount(ArticleTypeEnum.BuyGoodsMarginProfit, ArticleVatType.VatMarginProfit) : article.AccountNumber,
						GroupName = article.GroupName,
						ReceiptEntry = this,
						ReturnedArticle = isReturn,
						Text = article.Text,
						ArticleType = isReturn ? ArticleTypeEnum.BuyGoodsMarginProfit : article.ArticleType,
						NonAccumulative = !isAccum,
						CostCenter = article.CostCenter,
						Project = article.Project
					};
					break;
				default:
					// The gross price is backed out of the inclusive price: 125 at 25 % VAT gives
					// 125 / 1.25 = 100.
					receiptArticle = new ReceiptArticleEntry
					{
						ArticleNumber = article.ArticleNumber,
						Barcode = article.Barcode,
						CostPrice = article.CostPrice,
						Description = article.Description,
						GrossPrice = price / (1 + article.Vat / 100M),
						NetPrice = price,
						Name = article.Name,
						Vat = article.Vat,
						Quantity = quantity,
						Account = article.AccountNumber,
						GroupName = article.GroupName,
						ReceiptEntry = this,
						ReturnedArticle = isReturn,
						Text = article.Text,
						ArticleType = article.ArticleType,
						NonAccumulative = !isAccum,
						CostCenter = article.CostCenter,
						Project = article.Project,
						GoodsType = article.GoodsType
					};

					// With takeaway on, a row is converted only when the article's takeaway rate
					// is lower than its normal rate; a missing takeaway account becomes 0.
					if (TakeawayEnabled)
					{
						if (article.VatRateTakeAway != null)
						{
							if (article.Vat > article.VatRateTakeAway.Value)
							{
								MakeToTakeaway(receiptArticle, article.VatRateTakeAway.Value, article.AccountTakeAway.HasValue ? article.AccountTakeAway.Value : 0);
							}
						}
					}
					break;
			}
			// Merging iterates _articles directly, so the list has to exist already.
			if (isAccum)
			{
				bool found = false;
				// Finds the first row with the same article number and nets sale against return. A
				// sale row of 3 hit by a return of 5 becomes a returned row of 2; a returned row
				// of 2 hit by a sale of 3 becomes a sale row of 1. When the two cancel exactly the
				// row stays with quantity 0 and keeps its flag.
				foreach (ReceiptArticleEntry artEntry in _articles)
				{
					if (artEntry.ArticleNumber == article.ArticleNumber)
					{
						if (isReturn == true)
						{
							if (artEntry.ReturnedArticle == true)
							{
								artEntry.Quantity += quantity;
							}
							else
							{
								artEntry.Quantity -= quantity;
								if (artEntry.Quantity < 0)
								{
									artEntry.ReturnedArticle = true;
									artEntry.Quantity = Math.Abs(artEntry.Quantity);
								}
							}
						}
						else
						{
							if (artEntry.ReturnedArticle == true)
							{
								artEntry.Quantity -= quantity;
								if (artEntry.Quantity < 0)
								{
									artEntry.ReturnedArticle = false;
									artEntry.Quantity = Math.Abs(artEntry.Quantity);
								}
							}
							else
							{
								artEntry.Quantity += quantity;
							}
						}
						found = true;
						retEntry = artEntry;
						break;
					}
				}
				if (!found)
				{
					_articles.Add(receiptArticle);
					retEntry = receiptArticle;
				}
			}
			else
			{
				_articles.Add(receiptArticle);
				retEntry = receiptArticle;
			}

			// Campaign discount is recomputed from all rows of this article number, so it already
			// counts the quantity just added.
			CalculateDiscount(article);

			RebuildSums();

			// Later edits to the newly built row's amount trigger RebuildSums.
			receiptArticle.AmountChanged += RebuildSums;

			return retEntry;
		}


		/// <summary>
		/// Adds a quantity at the article's own prices. ignoreNonAccumulative forces a separate
		/// row; parent, when given, becomes the row's ParentGuid and limits merging to rows under
		/// the same parent. After placing the row it copies inherited discounts, reapplies campaign
		/// discount and rebuilds totals.
		/// </summary>
		public ReceiptArticleEntry AddArticle(ArticleEntry article, decimal quantity, bool isReturn = false, bool ignoreNonAccumulative = false, string parent = null)
		{
			ReceiptArticleEntry retEntry = null;
			ValidateChange();

			// A blank or whitespace parent counts as no parent.
			bool hasParent = !string.IsNullOrWhiteSpace(parent);
			bool isAccum = !ignoreNonAccumulative && !NonAccumulativeReceipt && !article.NonAccumulative;

			ReceiptArticleEntry receiptArticle;
			switch (article.ArticleType)
			{
				case ArticleTypeEnum.GoodsMarginProfit:
					receiptArticle = new ReceiptArticleEntry
					{
						ArticleNumber = article.ArticleNumber,
						Barcode = article.Barcode,
						CostPrice = article.CostPrice,
						Description = article.Description,
						GrossPrice = article.GrossPrice,
						NetPrice = article.NetPrice,
						Name = article.Name,
						MarginProfitTax = article.Vat,
						Vat = 0.00M,
						Quantity = quantity,
						Account = isReturn && !ArticleEntry.UseAccountCodesOnArticles ? ArticleEntry.DefaultAccounts.GetAccount(ArticleTypeEnum.BuyGoodsMarginProfit, ArticleVatType.VatMarginProfit) : article.AccountNumber,
						GroupName = article.GroupName,
						ReceiptEntry = this,
						ReturnedArticle = isReturn,
						Text = article.Text,
						ArticleType = isReturn ? ArticleTypeEnum.BuyGoodsMarginProfit : article.ArticleType,
						NonAccumulative = !isAccum,
						CostCenter = article.CostCenter,
						Project = article.Project,
						TicketType = article.TicketType,
						GroupGuid = article.GroupGuid,
						RequiresIDCard = article.RequiresIDCard ?? false,
						AgeLimit = article.AgeLimit ?? 0,
						ParentGuid = parent
					};
					break;
				case ArticleTypeEnum.CommissionSale:
					receiptArticle = new ReceiptArticleEntry
					{
						ArticleNumber = article.ArticleNumber,
						Barcode = article.Barcode,
						CostPrice = article.CostPrice,
						CommissionValue = article.CommissionValue,
						Description = article.Description,
						GrossPrice = article.GrossPrice,
						NetPrice = article.NetPrice,
						Name = article.Name,
						MarginProfitTax = article.Vat,
						Vat = 0.00M,
						Quantity = quantity,
						Account = isReturn && !ArticleEntry.UseAccountCodesOnArticles ? ArticleEntry.DefaultAccounts.GetAccount(ArticleTypeEnum.BuyGoodsMarginProfit, ArticleVatType.VatMarginProfit) : article.AccountNumber,
						GroupName = article.GroupName,
						ReceiptEntry = this,
						ReturnedArticle = isReturn,
						Text = article.Text,
						ArticleType = isReturn ? ArticleTypeEnum.BuyGoodsMarginProfit : article.ArticleType,
						NonAccumulative = !isAccum,
						CostCenter = article.CostCenter,
						Project = article.Project,
						TicketType = article.TicketType,
						GroupGuid = article.GroupGuid,
						RequiresIDCard = article.RequiresIDCard ?? false,
						AgeLimit = article.AgeLimit ?? 0,
						ParentGuid = parent
					};
					break;
				default:
					receiptArticle = new ReceiptArticleEntry
					{
						ArticleNumber = article.ArticleNumber,
						Barcode = article.Barcode,
						CostPrice = article.CostPrice,
						Description = article.Description,
						GrossPrice = article.GrossPrice,
						NetPrice = article.NetPrice,
						Name = article.Name,
						Vat = article.Vat,
						Quantity = quantity,
						Account = article.AccountNumber,
						GroupName = article.GroupName,
						ReceiptEntry = this,
						ReturnedArticle = isReturn,
						Text = article.Text,
						ArticleType = article.ArticleType,
						NonAccumulative = !isAccum,
						CostCenter = article.CostCenter,
						Project = article.Project,
						TicketType = article.TicketType,
						GroupGuid = article.GroupGuid,
						RequiresIDCard = article.RequiresIDCard ?? false,
						AgeLimit = article.AgeLimit ?? 0,
						ParentGuid = parent,
						GoodsType = article.GoodsType
					};

					// Takeaway conversion runs before service repair, and both tests use the
					// catalog rate, so a row meeting both ends at the service-repair rate.
					if (TakeawayEnabled)
					{
						if (article.VatRateTakeAway != null)
						{
							if (article.Vat > article.VatRateTakeAway.Value)
							{
								MakeToTakeaway(receiptArticle, article.VatRateTakeAway.Value, article.AccountTakeAway.HasValue ? article.AccountTakeAway.Value : 0);
							}
						}
					}

					// Service-repair VAT applies only when the rate differs from the article's own
					// and the receipt already holds a Service row at that rate; DoServiceRepair
					// converts rows added before that Service row.
					if (ServiceRepairEnabled)
					{
						if (article.VatRateServiceRepair != null)
						{
							if (article.Vat != article.VatRateServiceRepair.Value)
							{
								if (HasServiceRepairArticle(article.VatRateServiceRepair.Value))
								{
									MakeToServiceRepair(receiptArticle, article.VatRateServiceRepair.Value, article.AccountServiceRepair.HasValue ? article.AccountServiceRepair.Value : 0);
								}
							}
						}
					}
					break;
			}
			if (isAccum)
			{
				bool found = false;
				// Without a parent every row is a candidate, including rows that have a
				// ParentGuid; with one, only rows under that parent can merge.
				foreach (ReceiptArticleEntry artEntry in _articles.Where(arts => !hasParent || arts.ParentGuid == parent))
				{
					if (artEntry.ArticleNumber == article.ArticleNumber)
					{
						if (isReturn)
						{
							if (artEntry.ReturnedArticle)
							{
								artEntry.Quantity += quantity;
							}
							else
							{
								artEntry.Quantity -= quantity;
								if (artEntry.Quantity < 0)
								{
									artEntry.ReturnedArticle = true;
									artEntry.Quantity = Math.Abs(artEntry.Quantity);
								}
							}
						}
						else
						{
							if (artEntry.ReturnedArticle)
							{
								artEntry.Quantity -= quantity;
								if (artEntry.Quantity < 0)
								{
									artEntry.ReturnedArticle = false;
									artEntry.Quantity = Math.Abs(artEntry.Quantity);
								}
							}
							else
							{
								artEntry.Quantity += quantity;
							}
						}
						found = true;
						retEntry = artEntry;
						// The added quantity, not the row's new total, is passed, so the inherited
						// discount copy covers just the new units.
						AddInheritedDiscount(artEntry, isAccum, quantity);
						break;
					}
				}
				if (!found)
				{
					_articles.Add(receiptArticle);
					AddInheritedDiscount(receiptArticle, isAccum, quantity);
					retEntry = receiptArticle;
				}
			}
			else
			{
				_articles.Add(receiptArticle);
				// Non-accumulative rows look for a sibling with the same article number to inherit
				// from.
				AddInheritedDiscount(receiptArticle, isAccum, quantity);
				retEntry = receiptArticle;
			}

			CalculateDiscount(article);

			RebuildSums();

			receiptArticle.AmountChanged += RebuildSums;

			return retEntry;
		}

		/// <summary>
		/// Copies an existing article discount onto newly added units. On a merged row that
		/// inherits discounts, the first ArticleDiscountEntry referencing the row is duplicated
		/// with Quantity set to the added amount. On a separate row, the discount of another
		/// inheriting row with the same article number is copied to reference this row's guid, and
		/// this row is marked to inherit too. Nothing is added when no source discount is found.
		/// </summary>
		protected void AddInheritedDiscount(ReceiptArticleEntry article, bool accumulative, decimal quantity)
		{
			if (accumulative)
			{
				if (article.InheritDiscount)
				{
					// Only the first matching discount is copied, even if several reference the
					// row.
					ArticleDiscountEntry de = Discount.OfType<ArticleDiscountEntry>().Where(e => e.ArticleRefs.Contains(article.ArticleGuid))?.FirstOrDefault();
					if (de == null)
					{
						return;
					}

					Discount.Add(new ArticleDiscountEntry
					{
						ArticleNumber = de.ArticleNumber,
						ArticleRefs = de.ArticleRefs,
						DiscountType = de.DiscountType,
						InsuranceDiscount = de.InsuranceDiscount,
						Name = de.Name,
						NonAccumulativeArticle = de.NonAccumulativeArticle,
						Note = de.Note,
						OrginalAmount = de.OrginalAmount,
						Value = de.Value,
						Quantity = quantity
					});
				}
			}
			else
			{
				// Reads through Articles, which already includes the new row at this point; the
				// guid check excludes it.
				ReceiptArticleEntry otherArticle = Articles.Where(e => e.ArticleNumber == article.ArticleNumber && e.ArticleGuid != article.ArticleGuid)?.FirstOrDefault();

				if (otherArticle != null && otherArticle.InheritDiscount)
				{
					ArticleDiscountEntry de = (ArticleDiscountEntry)Discount.Where(e => e.ArticleRefs.Contains(otherArticle.ArticleGuid))?.FirstOrDefault();
					if (de == null)
					{
						return;
					}

					Discount.Add(new ArticleDiscountEntry
					{
						ArticleNumber = de.ArticleNumber,
						ArticleRefs = new List<string> { article.ArticleGuid },
						DiscountType = de.DiscountType,
						InsuranceDiscount = de.InsuranceDiscount,
						Name = de.Name,
						NonAccumulativeArticle = de.NonAccumulativeArticle,
						Note = de.Note,
						OrginalAmount = de.OrginalAmount,
						Value = de.Value,
						Quantity = article.Quantity
					});
					// Marking the row lets units merged into it later inherit the discount through
					// the accumulative branch.
					article.InheritDiscount = true;
				}
			}
		}

		/// <summary>
		/// Raises ArticleCountChanged only on a receipt that is neither completed nor failed, only
		/// when the last row has a price or is hazardous, and only when total quantity differs from
		/// the last raised total. Example: adding a free non-hazardous row last raises nothing and
		/// keeps the stored total, so the next priced addition fires with the combined change.
		/// </summary>
		protected void RaiseArticleCountChanged()
		{
			if (_status != ReceiptEntryStatus.TransactionFailure && _status != ReceiptEntryStatus.TransactionComplete)
			{
				// Only the last row in the list is tested, which is the most recently appended
				// row, not a row that just received merged quantity.
				if (_articles.Count > 0 && ArticleHasPriceOrIsHazardous(_articles[_articles.Count - 1]))
				{
					if (_previousArticleCount != _articles.Sum(x => x.Quantity))
					{
						_previousArticleCount = _articles.Sum(x => x.Quantity);
						if (ArticleCountChanged != null)
							ArticleCountChanged(this, new EventArgs());
					}
				}
			}
		}

		private bool ArticleHasPriceOrIsHazardous(ReceiptArticleEntry article)
		{
			return article.NetPrice != 0M || article.GoodsType == ArticleGoodsType.Hazardous;
		}

		/// <summary>
		/// Subscribes RebuildSums to every row's AmountChanged, for rows loaded or assigned without
		/// it. Each call adds another subscription, so calling it twice on the same rows makes each
		/// change rebuild twice.
		/// </summary>
		public void ReconnectAmmountChangedEventSubscribers()
		{
			foreach (ReceiptArticleEntry article in Articles)
			{
				article.AmountChanged += RebuildSums;
			}
		}

		/// <summary>
		/// Indexes _articles directly; an index outside the list throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void DeleteArticle(int articleIndex)
		{
			ReceiptArticleEntry re = _articles[articleIndex];
			if (re != null)
			{
				DeleteArticle(re);
			}
		}
		/// <summary>
		/// Removes the row, then, when no Service row remains at the removed row's VAT rate,
		/// reverts service-repair rows at that rate to their catalog VAT, account and price. Rows
		/// whose article number does not resolve through ArticleEntry.GetArticle keep their
		/// service-repair values.
		/// </summary>
		public void DeleteArticle(ReceiptArticleEntry article)
		{
			ValidateChange();
			_articles.Remove(article);

			if (!HasServiceRepairArticle(article.Vat))
			{
				// Changing row properties during this enumeration works because the list itself is
				// not modified inside the loop.
				foreach (ReceiptArticleEntry a in _articles.Where(e => e.IsServiceRepair && e.Vat == article.Vat))
				{
					ArticleEntry orgArt = ArticleEntry.GetArticle(a.ArticleNumber);

					if (orgArt != null)
					{
						UnmakeFromServiceRepair(a, orgArt);
					}
				}
			}

			RebuildSums();
		}

		/// <summary>
		/// Only counts copies; it does not call ValidateChange, so printing stays possible after
		/// completion.
		/// </summary>
		public void Print()
		{
			_printedCopies++;
		}

		/// <summary>
		/// Paid amount over the fourteen payment sums below minus TotalNetPrice; positive means
		/// money is due back. Payments of types outside these sums do not count.
		/// </summary>
		private decimal _exchange
        {
            get
            {
				return PaymentCashAmount + PaymentCheckAmount + PaymentCoupon +
                    PaymentCreditCardAmount + PaymentExternalGiftCard + PaymentIntermalGiftCard +
					PaymentPrepay + PaymentValueCard + PaymentOwn0 + PaymentOwn1 + PaymentOwn2 + PaymentOwn3 + PaymentKlarna + PaymentCashRefundSlip -
                    TotalNetPrice;
			}
        }
		/// <summary>
		/// Subtracting the rounding remainder leaves the rounded change. Example with RoundingType
		/// 1, 100 paid and TotalNetPrice 87.30: _exchange is 12.70, rounded 13, remainder -0.30, so
		/// Exchange is 13.00.
		/// </summary>
		public decimal Exchange
		{
			get
			{
				return _exchange - RoundedExchangeRemaining;
			}
		}

		/// <summary>
		/// Difference between the exact change and the change rounded with RoundingType; 0 when
		/// rounding leaves it unchanged. exc is computed by the same sum as _exchange.
		/// </summary>
		public decimal RoundedExchangeRemaining
        {
			get
			{
				decimal exc = PaymentCashAmount + PaymentCheckAmount + PaymentCoupon +
					PaymentCreditCardAmount + PaymentExternalGiftCard + PaymentIntermalGiftCard +
					PaymentPrepay + PaymentValueCard + PaymentOwn0 + PaymentOwn1 + PaymentOwn2 + PaymentOwn3 + PaymentKlarna + PaymentCashRefundSlip -
					TotalNetPrice;

				decimal rndExc = DoRoundingOnPositiveValue(RoundingType, _exchange);

				if(exc != rndExc)
                {
					return exc - rndExc;
				}
				else
                {
					return 0M;
                }
			}
        }

		public decimal TotalDiscount
		{
			get
			{
				return Discount.Sum(x => x.TotalDiscount);
			}
		}
		public string ReceiptGuid { get; set; }
		public string ReceiptId { get; set; }

		/// <summary>
		/// Amount including VAT booked at one rate. Payments that carry a VAT rate move their
		/// amount from that rate to rate 0: with 500 of 25 % rows and a 100 payment at VatRate 25,
		/// rate 25 gives 400 and rate 0 gains 100.
		/// </summary>
		public decimal TotalAmountIncVatForVat(decimal vat)
		{
			decimal amount = 0;

			foreach (ReceiptArticleEntry art in Articles.Where(e => e.Vat == vat))
			{
				amount += art.PriceSumIncVat;
			}
			if (vat == 0)
			{
				// Rate 0 gains each VAT-bearing payment, whatever its rate.
				foreach (ReceiptPayment payment in Payments.Where(e => e.VatRate != 0))
				{
					amount += payment.Amount;
				}
			}
			else
			{
				foreach (ReceiptPayment payment in Payments.Where(e => e.VatRate == vat))
				{
					amount -= payment.Amount;
				}
			}

			return amount;
		}

		/// <summary>
		/// Sums totVat, which RebuildSums writes, so the result reflects the last rebuild rather
		/// than current row amounts.
		/// </summary>
		public decimal TotalVatForVat(decimal vat)
		{
			decimal amount = 0;

			foreach (ReceiptArticleEntry art in Articles.Where(e => e.Vat == vat))
			{
				amount += art.totVat;
			}

			return amount;
		}

		/// <summary>
		/// Same as TotalAmountIncVatForVat, except the rate's total is reduced only by each
		/// payment's UsedVatAmount, while rate 0 still gains the full payment amount.
		/// </summary>
		public decimal TotalAmountExVatForVat(decimal vat)
		{
			decimal amount = 0;

			foreach (ReceiptArticleEntry art in Articles.Where(e => e.Vat == vat))
			{
				amount += art.PriceSumExVat;
			}
			if (vat == 0)
			{
				foreach (ReceiptPayment payment in Payments.Where(e => e.VatRate != 0))
				{
					amount += payment.Amount;
				}
			}
			else
			{
				foreach (ReceiptPayment payment in Payments.Where(e => e.VatRate == vat))
				{
					amount -= payment.UsedVatAmount;
				}
			}
			
			return amount;
		}

		/// <summary>
		/// Guard used by the status, number, customer, card and row-changing members; it runs
		/// before they write, so a rejected change leaves the receipt as it was.
		/// </summary>
		public void ValidateChange()
		{
			if (_status == ReceiptEntryStatus.TransactionFailure || _status == ReceiptEntryStatus.TransactionComplete)
			{
				throw new ReceiptCompletedException("Transaction has been committed, receipt is read-only!");
			}
		}

		/// <summary>
		/// Applies the first campaign active now (Start inclusive, Stop exclusive, Active true) of
		/// the given article across all its rows. The discount amount is whole groups of
		/// campaign.Quantity times campaign.Discount: with Quantity 3, Discount 20 and 7 units, 6 /
		/// 3 = 2 groups, so 40. It is handed out from the last row backward, each row taking at
		/// most its Quantity × NetPrice.
		/// </summary>
		protected void CalculateDiscount(ArticleEntry article)
		{
			CampaignEntry campaign = null;
			List<ReceiptArticleEntry> articles = new List<ReceiptArticleEntry>();
			decimal quantityForCampagin = 0M, discountPercentage = 0M;

			foreach (ReceiptArticleEntry a in _articles)
			{
				if (a.ArticleNumber == article.ArticleNumber)
				{
					articles.Add(a);
					quantityForCampagin += a.Quantity;
				}
			}

			foreach (CampaignEntry c in article.Campaigns)
			{
				if (c.Start <= DateTime.Now && c.Stop > DateTime.Now && c.Active == true)
				{
					campaign = c;
					break;
				}
			}

			if (campaign == null)
				return;

			if (quantityForCampagin < campaign.Quantity)
				return;

			// Despite its name this holds an amount; the modulo drops the incomplete group before
			// dividing.
			discountPercentage = ((quantityForCampagin - (quantityForCampagin % campaign.Quantity)) / campaign.Quantity) * campaign.Discount;

			// Reversing puts the most recently added rows first in line for the discount.
			articles.Reverse();

			foreach (ReceiptArticleEntry a in articles)
			{
				if (discountPercentage <= 0)
					break;
				// Example: rows 1 × 15 and then 1 × 30 with 40 to give: the 30 row takes 30,
				// leaving 10 for the 15 row, and the method returns.
				if ((a.Quantity * a.NetPrice) < discountPercentage)
				{
					a.Discount = a.Quantity * a.NetPrice;
					discountPercentage -= (a.Quantity * a.NetPrice);
				}
				else
				{
					a.Discount = discountPercentage;
					return;
				}
			}
		}

		/// <summary>
		/// Recomputes the totals from _articles, _discounts and Payments, writing per-row VAT back
		/// into each row's totVat and totArtDiscVat. Each row's discount is built in layers:
		/// discounts referencing the row, set discounts, the V3 order percent on what remains, then
		/// the receipt-wide percent on what remains after that. The VAT share of each layer comes
		/// off the row's unrounded VAT, which is then rounded to two decimals.
		/// </summary>
		protected void RebuildSums()
		{
			// Reset first so repeated calls do not add onto earlier results.
			_totalVat = new SortedDictionary<decimal, decimal>();
			_totalGrossPrice = 0.00M;
			_totalNetPrice = 0.00M;
			_totalVATSum = 0.00M;
			_rounding = 0M;

			// Receipt discounts are summed into one rate, an amount off as the share of the total it
			// takes. Two 10 % receipt discounts become 20 % applied once to each article's
			// remaining amount, not 10 % applied twice.
			decimal equalDivDisc = _discounts.OfType<ReceiptDiscountEntry>().Sum(y => y.DiscountType == DiscountType.Amount
				? (y.ReceiptTotalAmount == 0 ? 0 : y.TotalDiscount * 100 / y.ReceiptTotalAmount)
				: y.DiscountType == DiscountType.Percent ? y.Value : 0);

			foreach (ReceiptArticleEntry article in _articles)
			{
				// Sum of the percent values of all V3 order discounts; it is the same for every
				// row.
				decimal articleVatDiscount = _discounts.Where(discount => discount is V3OrderDiscountEntry && discount.DiscountType == DiscountType.Percent).Sum(val => val.Value);
				// Discounts whose ArticleRefs contain this row's guid, as VAT-inclusive amounts.
				decimal artVatDisc = _discounts.Where(x => x.ArticleRefs.Contains(article.ArticleGuid)).Sum(x => x.TotalDiscount);
				// VAT part of an inclusive amount: 125 at 25 % holds 125 × 25 / 125 = 25.
				decimal itemDiscVat = artVatDisc * (article.Vat / (100M + article.Vat));

				decimal setTotDisc = 0M, setTotDiscVat = 0M;

				foreach (DiscountEntry discount in _discounts.Where(x => x is ArticleSetDiscountEntry))
				{
					// A set discount stores a share per referenced row, matched by ReferenceId.
					decimal itemSetDisc = ((ArticleSetDiscountEntry)discount).ReferencedArticles.Where(x => x.ReferenceId == article.ArticleGuid).Sum(x => x.Discount);
					decimal itemSetDiscVat = itemSetDisc * (article.Vat / (100M + article.Vat));
					setTotDisc += itemSetDisc;
					setTotDiscVat += itemSetDiscVat;
				}

				artVatDisc += setTotDisc;
				itemDiscVat += setTotDiscVat;

				if (article.ArticleType == ArticleTypeEnum.CommissionSale)
				{
					// Only the commission share carries margin tax: a discount of 100 with
					// CommissionValue 30 and MarginProfitTax 20 gives 30 × 0.20 = 6.
					itemDiscVat = (artVatDisc - artVatDisc * ((100M - article.CommissionValue) / 100M)) * (article.MarginProfitTax / 100M);
				}
				else if (article.ArticleType == ArticleTypeEnum.GoodsMarginProfit)
				{
					// Capped at the tax on the row's total profit, so a large discount cannot
					// remove more tax than the margin held.
					itemDiscVat = artVatDisc * (article.MarginProfitTax / 100M);
					decimal totalProfit = (article.Quantity * (article.NetPrice - article.CostPrice)) * (article.MarginProfitTax / 100M);
					if (itemDiscVat > totalProfit)
						itemDiscVat = totalProfit;
				}

				decimal ingoingDiscVat = 0M;

				if (articleVatDiscount > 0)
				{
					// Applied to what is left after article and set discounts: row 200, discounts
					// 50 and a V3 percent of 10 gives 15, of which 3 is VAT at 25 %.
					ingoingDiscVat = (article.NetPriceSum - artVatDisc) * (articleVatDiscount / 100M);
					decimal extraIngoingDiscVat = ingoingDiscVat * (article.Vat / (100M + article.Vat));
					artVatDisc += ingoingDiscVat;
					itemDiscVat += extraIngoingDiscVat;
				}
				// The receipt percent applies after both article discounts and the V3 discount,
				// which artVatDisc already holds.
				decimal eqDiv = (article.NetPriceSum - artVatDisc) * (equalDivDisc / 100);
				// Continuing the example with a receipt percent of 10: eqDiv is (200 - 65) × 0.10
				// = 13.5, with VAT 2.70 at 25 %.
				decimal eqDivDiscVat = eqDiv * (article.Vat / (100M + article.Vat));

				artVatDisc += eqDiv;
				itemDiscVat += eqDivDiscVat;

				// Unrounded VAT left on the row after all discount VAT is removed.
				decimal roundingEr = article.VatSumNoRound - itemDiscVat;

				// Margin and commission rows add their full amount to both net and gross totals
				// and contribute no VAT; they only make sure their rate, which AddArticle sets to
				// 0, exists in the table.
				if (article.ArticleType == ArticleTypeEnum.CommissionSale || article.ArticleType == ArticleTypeEnum.GoodsMarginProfit)
				{
					roundingEr = article.VatSumNoRound;
					_totalNetPrice += article.NetPriceSum;
					_totalGrossPrice += article.NetPriceSum;
					if (_totalVat.ContainsKey(article.Vat))
					{
						_totalVat[article.Vat] += 0M;
					}
					else
					{
						_totalVat.Add(article.Vat, 0M);
					}
				}
				else
				{
					article.totArtDiscVat = itemDiscVat;
					// Math.Round on decimal rounds half to even, so 2.125 becomes 2.12 and 2.135
					// becomes 2.14.
					article.totVat = (Math.Round(roundingEr, 2));
					// Gross and net totals use the undiscounted row sums; here discounts only
					// reduce VAT.
					_totalGrossPrice += article.GrossPriceSum;
					_totalNetPrice += article.NetPriceSum;
					if (_totalVat.ContainsKey(article.Vat))
					{
						_totalVat[article.Vat] += article.totVat;
					}
					else
					{
						_totalVat.Add(article.Vat, article.totVat);
					}
					_totalVATSum += article.totVat;
				}
			}

			_articleCount = _articles.Count;
			// A payment with a VAT rate reduces that rate's VAT by its UsedVatAmount; when the
			// rate is absent it is added with 0 rather than a negative value. Rate 0 is then made
			// present: 25 % VAT of 100 with a payment using 20 leaves 80, plus a 0 % entry.
			foreach (ReceiptPayment payment in Payments)
			{
				if (payment.VatRate > 0M)
				{
					if (_totalVat.ContainsKey(payment.VatRate))
						_totalVat[payment.VatRate] -= payment.UsedVatAmount;
					else
						_totalVat.Add(payment.VatRate, 0.00M);

					if (!_totalVat.ContainsKey(0M))
						_totalVat.Add(0M, 0M);
				}
			}

			RaiseArticleCountChanged();
		}

		public void Refresh()
		{
			// Reading Articles forces the lazy load before totals are rebuilt; the copied list
			// itself is discarded.
			Articles?.ToList();
			RebuildSums();
		}

		/// <summary>
		/// The change remainder when change rounding moved the value, otherwise the rounded total
		/// minus the raw total. Example: a raw 87.30 rounded with mode 1 gives 87, so Rounding is
		/// -0.30. A receipt with no payments uses RoundingType, as does one with FortnoxOrderNumber
		/// set or a payment of enum value 0.
		/// </summary>
		public decimal Rounding
		{
			get
			{
				if(RoundedExchangeRemaining != 0M)
                {
					return RoundedExchangeRemaining;
                }
                else
                {

					int roundtype = 3;

					if (Payments.Count == 0)
					{
						roundtype = RoundingType;
					}

					if (FortnoxOrderNumber > 0)
					{
						roundtype = RoundingType;
					}
					else
					{
						foreach (ReceiptPayment payment in Payments)
						{
							if (payment.PaymentType == 0)
							{
								roundtype = RoundingType;
							}
						}
					}
			
					return DoRounding(roundtype) - __TotalNetPrice;
				}
			}
		}

		/// <summary>
		/// Starts a receipt in status New for the given user with empty row, payment, discount and
		/// note lists, so totals and payment sums work before anything is added. One new GUID
		/// serves as both CentralArticleGuid and ReceiptGuid.
		/// </summary>
		public ReceiptEntry(string username)
		{
			_status = ReceiptEntryStatus.New;
			_articles = new List<ReceiptArticleEntry>();
			_createdTime = DateTime.Now;
			_createdByUsername = username;
			_totalVat = new SortedDictionary<decimal, decimal>();
			_receiptFooter = "";
			_customerName = "";
			_customerNumber = "";
			// Payment properties and RebuildSums query this list directly, so it has to exist from
			// the start.
			Payments = new List<ReceiptPayment>();

			CentalEntryId = 0;
			CentralArticleGuid = Guid.NewGuid().ToString();
			ReceiptGuid = CentralArticleGuid;
			PauseNote = "";
			Discount = new List<DiscountEntry>();
			CentralOrderOurReference = "";
			CentralServicePerformedBy = "";
			SetParts = new List<ReceiptSetPartEntry>();
			CentralOrderV2IdList = new List<string>();
			CustomerCardReceiptData = new List<CardReceiptDataEntry>();
			MerchantCardReceiptData = new List<CardReceiptDataEntry>();
			ReceiptNotes = new List<ReceiptNote>();
		}

		/// <summary>
		/// Switches an existing receipt to takeaway: sets the flag and TableMarker, then converts
		/// each row whose catalog takeaway rate is below its current rate. Converted rows now carry
		/// that rate and are skipped, so repeating the call leaves them alone. Each row's article
		/// number has to resolve through ArticleEntry.GetArticle, as the result is used directly.
		/// </summary>
		public void DoTakeaway()
		{
			TakeawayEnabled = true;
			// PauseNoteDisplay then shows the note under "[Bord #Takeaway]".
			TableMarker = "Takeaway";
			foreach (ReceiptArticleEntry reit in _articles)
			{
				ArticleEntry orgArt = ArticleEntry.GetArticle(reit.ArticleNumber);
				if (orgArt.VatRateTakeAway != null)
				{
					if (reit.Vat > orgArt.VatRateTakeAway.Value)
					{
						MakeToTakeaway(reit, orgArt.VatRateTakeAway.Value, orgArt.AccountTakeAway.HasValue ? orgArt.AccountTakeAway.Value : 0);

						reit.AmountChanged += RebuildSums;
						RebuildSums();
					}
				}
			}
		}

		/// <summary>
		/// Recomputes the inclusive price from GrossPrice at the new rate: gross 100 at 12 % gives
		/// 112.00. Abs makes the price positive even for a negative gross. A missing takeaway
		/// account arrives as 0 and is stored as is.
		/// </summary>
		private static void MakeToTakeaway(ReceiptArticleEntry e, decimal takeAwayVatRate, int account)
		{
			decimal price = Math.Abs(e.GrossPrice) * (1 + (takeAwayVatRate / 100M));

			e.Account = account;
			e.Vat = takeAwayVatRate;
			e.NetPrice = Math.Round(price, 2);
			e.IsTakeAway = true;
		}
		

		/// <summary>
		/// Converts rows that are not Service rows and not yet converted to their catalog
		/// service-repair VAT, but only when the receipt contains a Service row at that rate.
		/// DeleteArticle undoes this once the last such Service row is removed.
		/// </summary>
		public void DoServiceRepair()
		{
			ServiceRepairEnabled = true;
			foreach (ReceiptArticleEntry reit in _articles.Where(e => e.ArticleType != ArticleTypeEnum.Service && e.IsServiceRepair == false))
			{
				ArticleEntry orgArt = ArticleEntry.GetArticle(reit.ArticleNumber);
				if (orgArt.VatRateServiceRepair != null)
				{
					if (reit.Vat != orgArt.VatRateServiceRepair.Value)
					{
						if (HasServiceRepairArticle(orgArt.VatRateServiceRepair.Value))
						{
							MakeToServiceRepair(reit, orgArt.VatRateServiceRepair.Value, orgArt.AccountServiceRepair.HasValue ? orgArt.AccountServiceRepair.Value : 0);

							reit.AmountChanged += RebuildSums;
							RebuildSums();
						}
					}
				}
			}
		}

		/// <summary>
		/// With _articles null, the null-conditional yields null and null &gt; 0 is false.
		/// </summary>
		private bool HasServiceRepairArticle(decimal serviceRepairVat)
		{
			return _articles?.Count(e => e.ArticleType == ArticleTypeEnum.Service && e.Vat == serviceRepairVat) > 0;
		}

		/// <summary>
		/// Same price rule as MakeToTakeaway; IsServiceRepair marks the row so DoServiceRepair
		/// skips it and DeleteArticle can find it.
		/// </summary>
		private static void MakeToServiceRepair(ReceiptArticleEntry e, decimal serviceRepairVatRate, int account)
		{
			decimal price = Math.Abs(e.GrossPrice) * (1 + (serviceRepairVatRate / 100M));

			e.Account = account;
			e.Vat = serviceRepairVatRate;
			e.NetPrice = Math.Round(price, 2);
			e.IsServiceRepair = true;
		}

		/// <summary>
		/// Inverse of MakeToServiceRepair: account and VAT come back from the catalog article, with
		/// the price recomputed from GrossPrice at the catalog rate.
		/// </summary>
		private static void UnmakeFromServiceRepair(ReceiptArticleEntry e, ArticleEntry orgArt)
		{
			decimal price = Math.Abs(e.GrossPrice) * (1 + (orgArt.Vat / 100M));

			e.Account = orgArt.AccountNumber;
			e.Vat = orgArt.Vat;
			e.NetPrice = Math.Round(price, 2);
			e.IsServiceRepair = false;
		}

		#region ISerializable Members

		/// <summary>
		/// Rebuilds a receipt from stored name-value pairs. Defaults are set first, then each
		/// stored entry is matched by name; unknown names are skipped and absent ones keep their
		/// default, so data with fewer or more keys still loads. Article rows are not stored;
		/// Articles fetches them through LoadArticles when first read, and events start without
		/// subscribers.
		/// </summary>
		public ReceiptEntry(SerializationInfo info, StreamingContext ctxt)
		{
			SetParts = new List<ReceiptSetPartEntry>();
			Payments = new List<ReceiptPayment>();
			ReceiptNotes = new List<ReceiptNote>();
			this.CentalEntryId = 0;

			_proformaNumber = 0;
			_legal = "";
			_gratuity = 0M;

			// Default aliases used when the stored data has no alias keys.
			PaymentCheckAlias = "Check";
			PaymentOwn0Alias = "";
			PaymentOwn1Alias = "";
			PaymentOwn2Alias = "";
			PaymentOwn3Alias = "";

			Discount = new List<DiscountEntry>();
			CentralOrderOurReference = "";
			CentralServicePerformedBy = "";
			CentralOrderV2IdList = new List<string>();
			CustomerCardReceiptData = new List<CardReceiptDataEntry>();
			MerchantCardReceiptData = new List<CardReceiptDataEntry>();

			// Entries are handled in stored order, which matters for payments: _paymentMethodList
			// replaces the whole list, and a per-type amount entry read after it overwrites the
			// first entry of that type.
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				switch (enumerator.Name)
				{
					case "_createdByUsername":
						_createdByUsername = (string)info.GetValue("_createdByUsername", typeof(string)); break;
					case "_transactionCompletedByUsername":
						_transactionCompletedByUsername = (string)info.GetValue("_transactionCompletedByUsername", typeof(string)); break;
					case "_pausedByUsername":
						_pausedByUsername = (string)info.GetValue("_pausedByUsername", typeof(string)); break;
					case "_customerId":
						_customerId = (int)info.GetValue("_customerId", typeof(int)); break;
					case "_status":
						_status = (ReceiptEntryStatus)info.GetValue("_status", typeof(ReceiptEntryStatus)); break;
					case "_receiptNumber":
						_receiptNumber = (int)info.GetValue("_receiptNumber", typeof(int)); break;
					case "PublicId":
						PublicId = (string)info.GetValue("PublicId", typeof(string)); break;
					case "_controlID":
						_controlID = (string)info.GetValue("_controlID", typeof(string)); break;
					case "_totalNetPrice":
						_totalNetPrice = (decimal)info.GetValue("_totalNetPrice", typeof(decimal)); break;
					case "_totalGrossPrice":
						_totalGrossPrice = (decimal)info.GetValue("_totalGrossPrice", typeof(decimal)); break;
					case "_totalVat":
						_ = (SortedDictionary<int, decimal>)info.GetValue("_totalVat", typeof(SortedDictionary<int, decimal>));
						break;
					case "_totalVat2":
						// Decimal-keyed table as written by GetObjectData.
						_totalVat = (SortedDictionary<decimal, decimal>)info.GetValue("_totalVat2", typeof(SortedDictionary<decimal, decimal>)); break;
					case "_totalVATSum":
						_totalVATSum = (decimal)info.GetValue("_totalVATSum", typeof(decimal)); break;
					case "_createdTime":
						_createdTime = (DateTime)info.GetValue("_createdTime", typeof(DateTime)); break;
					case "_pauseTime":
						_pauseTime = (DateTime?)info.GetValue("_pauseTime", typeof(DateTime?)); break;
					case "_transactionCompletedTime":
						_transactionCompletedTime = (DateTime?)info.GetValue("_transactionCompletedTime", typeof(DateTime?)); break;
					case "_printedCopies":
						_printedCopies = (int)info.GetValue("_printedCopies", typeof(int)); break;
					case "_articleCount":
						_articleCount = (int)info.GetValue("_articleCount", typeof(int)); break;
					case "_pauseNote":
						_pauseNote = (string)info.GetValue("_pauseNote", typeof(string)); break;

					case "_paymentNote":
						_paymentNote = (string)info.GetValue("_paymentNote", typeof(string)); break;
					case "_controlBoxIdentity":
						_controlBoxIdentity = (string)info.GetValue("_controlBoxIdentity", typeof(string)); break;
					case "_cardBank":
						_cardBank = (string)info.GetValue("_cardBank", typeof(string)); break;
					case "_cardMerchantId":
						_cardMerchantId = (string)info.GetValue("_cardMerchantId", typeof(string)); break;
					case "_cardTerminalId":
						_cardTerminalId = (string)info.GetValue("_cardTerminalId", typeof(string)); break;
					case "_cardPinUsed":
						_cardPinUsed = (string)info.GetValue("_cardPinUsed", typeof(string)); break;
					case "_cardCardNumber":
						_cardCardNumber = (string)info.GetValue("_cardCardNumber", typeof(string)); break;
					case "_cardValidTo":
						_cardValidTo = (string)info.GetValue("_cardValidTo", typeof(string)); break;
					case "_cardProduct":
						_cardProduct = (string)info.GetValue("_cardProduct", typeof(string)); break;
					case "_cardAccountType":
						_cardAccountType = (string)info.GetValue("_cardAccountType", typeof(string)); break;
					case "_cardAuthInfo":
						_cardAuthInfo = (string)info.GetValue("_cardAuthInfo", typeof(string)); break;
					case "_cardReferenceNo":
						_cardReferenceNo = (string)info.GetValue("_cardReferenceNo", typeof(string)); break;
					case "_cardAID":
						_cardAID = (string)info.GetValue("_cardAID", typeof(string)); break;
					case "_cardTVR":
						_cardTVR = (string)info.GetValue("_cardTVR", typeof(string)); break;
					case "_cardTSI":
						_cardTSI = (string)info.GetValue("_cardTSI", typeof(string)); break;
					case "_receiptFooter":
						_receiptFooter = (string)info.GetValue("_receiptFooter", typeof(string)); break;
					case "_isInvoice":
						_isInvoice = (bool)info.GetValue("_isInvoice", typeof(bool)); break;
					case "_customerNumber":
						_customerNumber = (string)info.GetValue("_customerNumber", typeof(string)); break;
					case "_customerName":
						_customerName = (string)info.GetValue("_customerName", typeof(string)); break;
					case "_orderNumber":
						_orderNumber = (string)info.GetValue("_orderNumber", typeof(string)); break;
					case "_noteCreated":
						_noteCreated = (bool)info.GetValue("_noteCreated", typeof(bool)); break;
					case "_isDebitPurchase":
						_isDebitPurchase = (bool)info.GetValue("_isDebitPurchase", typeof(bool)); break;
					case "_centralEntryId":
						CentalEntryId = (int)info.GetValue("_centralEntryId", typeof(int)); break;

					// Per-type amount entries become ReceiptPayment items with an empty Reference,
					// replacing an item of the same type or appending one, following the same rule
					// as the PaymentCreditCardAmount setter.
					case "_paymentCreditCardAmount":
						ReceiptPayment osRp = new ReceiptPayment { Amount = (decimal)info.GetValue("_paymentCreditCardAmount", typeof(decimal)), Reference = "", PaymentType = ReceiptPaymentEnum.CreditCard };
						int oi = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.CreditCard);
						if (oi == -1)
							Payments.Add(osRp);
						else
							Payments[oi] = osRp;
						break;
					case "_paymentCashAmount":
						ReceiptPayment sRp = new ReceiptPayment { Amount = (decimal)info.GetValue("_paymentCashAmount", typeof(decimal)), Reference = "", PaymentType = ReceiptPaymentEnum.Cash };
						int si = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.Cash);
						if (si == -1)
							Payments.Add(sRp);
						else
							Payments[si] = sRp;
						break;
					case "_paymentCheckAmount":
						ReceiptPayment osr = new ReceiptPayment { Amount = (decimal)info.GetValue("_paymentCheckAmount", typeof(decimal)), Reference = "", PaymentType = ReceiptPaymentEnum.Check };
						int osi = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.Check);
						if (osi == -1)
							Payments.Add(osr);
						else
							Payments[osi] = osr;
						break;
					case "_paymentIntermalGiftCard":
						ReceiptPayment osri = new ReceiptPayment { Amount = (decimal)info.GetValue("_paymentIntermalGiftCard", typeof(decimal)), Reference = "", PaymentType = ReceiptPaymentEnum.InternalGiftCard };
						int osii = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.InternalGiftCard);
						if (osii == -1)
							Payments.Add(osri);
						else
							Payments[osii] = osri;
						break;
					case "_paymentValueCard":
						ReceiptPayment vc = new ReceiptPayment { Amount = (decimal)info.GetValue("_paymentValueCard", typeof(decimal)), Reference = "", PaymentType = ReceiptPaymentEnum.ValueCard };
						int vci = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.ValueCard);
						if (vci == -1)
							Payments.Add(vc);
						else
							Payments[vci] = vc;
						break;
					case "_paymentExternalGiftCard":
						ReceiptPayment osr2 = new ReceiptPayment { Amount = (decimal)info.GetValue("_paymentExternalGiftCard", typeof(decimal)), Reference = "", PaymentType = ReceiptPaymentEnum.ExternalGiftCard };
						int osi2 = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.ExternalGiftCard);
						if (osi2 == -1)
							Payments.Add(osr2);
						else
							Payments[osi2] = osr2;
						break;
					case "_paymentCoupon":
						ReceiptPayment osr3 = new ReceiptPayment { Amount = (decimal)info.GetValue("_paymentCoupon", typeof(decimal)), Reference = "", PaymentType = ReceiptPaymentEnum.Coupon };
						int osi3 = Payments.FindIndex(x => x.PaymentType == ReceiptPaymentEnum.Coupon);
						if (osi3 == -1)
							Payments.Add(osr3);
						else
							Payments[osi3] = osr3;
						break;
					case "_paymentMethodList":
						Payments = (List<ReceiptPayment>)info.GetValue("_paymentMethodList", typeof(List<ReceiptPayment>));
						break;

					case "_centralArticleGuid":
						CentralArticleGuid = (string)info.GetValue("_centralArticleGuid", typeof(string)); break;
					case "_creditLeftOnValueCard":
						_creditLeftOnValueCard = (decimal)info.GetValue("_creditLeftOnValueCard", typeof(decimal)); break;
					case "_cardMisc1":
						_cardMisc1 = (string)info.GetValue("_cardMisc1", typeof(string)); break;
					case "_cardMisc2":
						_cardMisc2 = (string)info.GetValue("_cardMisc2", typeof(string)); break;
					case "_cardMisc3":
						_cardMisc3 = (string)info.GetValue("_cardMisc3", typeof(string)); break;
					case "_cardMisc4":
						_cardMisc4 = (string)info.GetValue("_cardMisc4", typeof(string)); break;
					case "_cardMisc5":
						_cardMisc5 = (string)info.GetValue("_cardMisc5", typeof(string)); break;
					case "_cardMisc6":
						_cardMisc6 = (string)info.GetValue("_cardMisc6", typeof(string)); break;
					case "_cardMisc7":
						_cardMisc7 = (string)info.GetValue("_cardMisc7", typeof(string)); break;
					case "_cardMisc8":
						_cardMisc8 = (string)info.GetValue("_cardMisc8", typeof(string)); break;
					case "_cardMisc9":
						_cardMisc9 = (string)info.GetValue("_cardMisc9", typeof(string)); break;
					case "CardMisc10":
						CardMisc10 = (string)info.GetValue("CardMisc10", typeof(string)); break;
					case "_legal":
						_legal = (string)info.GetValue("_legal", typeof(string)); break;
					case "_gratuity":
						_gratuity = (decimal)info.GetValue("_gratuity", typeof(decimal)); break;
					case "_paymentCheckAlias":
						PaymentCheckAlias = (string)info.GetValue("_paymentCheckAlias", typeof(string)); break;
					case "_discounts":
						Discount = (List<DiscountEntry>)info.GetValue("_discounts", typeof(List<DiscountEntry>));
						// ConvertFromOldData runs on each restored discount; a stored null list
						// leaves the field null until Discount is read.
						Discount?.ForEach(d => d.ConvertFromOldData());
						break;
					case "_receiptGuid":
						ReceiptGuid = (string)info.GetValue("_receiptGuid", typeof(string)); break;
					case "_receiptId":
						ReceiptId = (string)info.GetValue("_receiptId", typeof(string)); break;
					case "_centralServiceOrderNumber":
						CentralServiceOrderNumber = (int)info.GetValue("_centralServiceOrderNumber", typeof(int)); break;
					case "_centralOrderNumber":
						CentralOrderNumber = (int)info.GetValue("_centralOrderNumber", typeof(int)); break;
					case "_cardTransRow0":
						CardTransRow0 = (string)info.GetValue("_cardTransRow0", typeof(string)); break;
					case "_cardTransRow1":
						CardTransRow1 = (string)info.GetValue("_cardTransRow1", typeof(string)); break;
					case "_cardTransRow2":
						CardTransRow2 = (string)info.GetValue("_cardTransRow2", typeof(string)); break;
					case "_cardTransRow3":
						CardTransRow3 = (string)info.GetValue("_cardTransRow3", typeof(string)); break;
					case "_cardTransRow4":
						CardTransRow4 = (string)info.GetValue("_cardTransRow4", typeof(string)); break;
					case "_cardTransRow5":
						CardTransRow5 = (string)info.GetValue("_cardTransRow5", typeof(string)); break;
					case "_cardTransRow6":
						CardTransRow6 = (string)info.GetValue("_cardTransRow6", typeof(string)); break;
					case "_cardTransRow7":
						CardTransRow7 = (string)info.GetValue("_cardTransRow7", typeof(string)); break;
					case "_cardTransRow8":
						CardTransRow8 = (string)info.GetValue("_cardTransRow8", typeof(string)); break;
					case "_cardTransRow9":
						CardTransRow9 = (string)info.GetValue("_cardTransRow9", typeof(string)); break;
					case "_cardTransRow10":
						CardTransRow10 = (string)info.GetValue("_cardTransRow10", typeof(string)); break;
					case "_cardTransRow11":
						CardTransRow11 = (string)info.GetValue("_cardTransRow11", typeof(string)); break;
					case "_cardTransRow12":
						CardTransRow12 = (string)info.GetValue("_cardTransRow12", typeof(string)); break;
					case "_cardTransRow13":
						CardTransRow13 = (string)info.GetValue("_cardTransRow13", typeof(string)); break;
					case "_cardTransRow14":
						CardTransRow14 = (string)info.GetValue("_cardTransRow14", typeof(string)); break;
					case "_cardTransRow15":
						CardTransRow15 = (string)info.GetValue("_cardTransRow15", typeof(string)); break;
					case "_cardTransRow16":
						CardTransRow16 = (string)info.GetValue("_cardTransRow16", typeof(string)); break;
					case "_cardTransRow17":
						CardTransRow17 = (string)info.GetValue("_cardTransRow17", typeof(string)); break;
					case "_cardTransRow18":
						CardTransRow18 = (string)info.GetValue("_cardTransRow18", typeof(string)); break;
					case "_cardTransRow19":
						CardTransRow19 = (string)info.GetValue("_cardTransRow19", typeof(string)); break;
					case "_centralOrderOurReference":
						CentralOrderOurReference = (string)info.GetValue("_centralOrderOurReference", typeof(string)); break;
					case "_centralServicePerformedBy":
						CentralServicePerformedBy = (string)info.GetValue("_centralServicePerformedBy", typeof(string)); break;
					case "_fortnoxOrderNumber":
						FortnoxOrderNumber = (int)info.GetValue("_fortnoxOrderNumber", typeof(int)); break;
					case "_externalOrderOrginalRowCount":
						ExternalOrderOrginalRowCount = (int)info.GetValue("_externalOrderOrginalRowCount", typeof(int)); break;
					case "_nonAccumulativeReceipt":
						NonAccumulativeReceipt = (bool)info.GetValue("_nonAccumulativeReceipt", typeof(bool)); break;
					case "_externalOrderHasVatIncludedOnArticles":
						ExternalOrderHasVatIncludedOnArticles = (bool)info.GetValue("_externalOrderHasVatIncludedOnArticles", typeof(bool)); break;
					case "_tableMarker":
						TableMarker = (string)info.GetValue("_tableMarker", typeof(string)); break;
					case "_setParts":
						SetParts = (List<ReceiptSetPartEntry>)info.GetValue("_setParts", typeof(List<ReceiptSetPartEntry>)); break;
					case "_customerRequired":
						CustomerRequired = (bool)info.GetValue("_customerRequired", typeof(bool)); break;
					case "_serviceRepairEnabled":
						ServiceRepairEnabled = (bool)info.GetValue("_serviceRepairEnabled", typeof(bool)); break;
					case "_takeawayEnabled":
						TakeawayEnabled = (bool)info.GetValue("_takeawayEnabled", typeof(bool)); break;
					case "_paymentOwn0Alias":
						PaymentOwn0Alias = (string)info.GetValue("_paymentOwn0Alias", typeof(string)); break;
					case "_paymentOwn1Alias":
						PaymentOwn1Alias = (string)info.GetValue("_paymentOwn1Alias", typeof(string)); break;
					case "_paymentOwn2Alias":
						PaymentOwn2Alias = (string)info.GetValue("_paymentOwn2Alias", typeof(string)); break;
					case "_paymentOwn3Alias":
						PaymentOwn3Alias = (string)info.GetValue("_paymentOwn3Alias", typeof(string)); break;

					case "_cardPSN":
						_cardPSN = (string)info.GetValue("_cardPSN", typeof(string)); break;
					case "_cardAcquirerId":
						_cardAcquirerId = (string)info.GetValue("_cardAcquirerId", typeof(string)); break;
					case "_cardTransactionId":
						_cardTransactionId = (string)info.GetValue("_cardTransactionId", typeof(string)); break;

					case "_cardEntryMode":
						CardEntryMode = (string)info.GetValue("_cardEntryMode", typeof(string)); break;
					case "_cardVerificationMode":
						CardVerificationMode = (string)info.GetValue("_cardVerificationMode", typeof(string)); break;
					case "_merchantSignature":
						MerchantSignature = (bool)info.GetValue("_merchantSignature", typeof(bool)); break;
					case "_customerSignature":
						CustomerSignature = (bool)info.GetValue("_customerSignature", typeof(bool)); break;
					case "_klarnaOrderID":
						KlarnaOrderID = (string)info.GetValue("_klarnaOrderID", typeof(string)); break;
					case "_klarnaInvoiceID":
						KlarnaInvoiceID = (string)info.GetValue("_klarnaInvoiceID", typeof(string)); break;
					case "_customer":
						Customer = (CustomerEntry)info.GetValue("_customer", typeof(CustomerEntry)); break;
					case "_contractCustomer":
						ContractCustomer = (CustomerEntry)info.GetValue("_contractCustomer", typeof(CustomerEntry)); break;
					case "_centralOrderV2IdList":
						CentralOrderV2IdList = (List<string>)info.GetValue("_centralOrderV2IdList", typeof(List<string>)); break;
					case "_merchantReceiptCopy":
						MerchantReceiptCopy = (bool)info.GetValue("_merchantReceiptCopy", typeof(bool)); break;
					case "_customerCardReceiptData":
						CustomerCardReceiptData = (List<CardReceiptDataEntry>)info.GetValue("_customerCardReceiptData", typeof(List<CardReceiptDataEntry>)); break;
					case "_merchantCardReceiptData":
						MerchantCardReceiptData = (List<CardReceiptDataEntry>)info.GetValue("_merchantCardReceiptData", typeof(List<CardReceiptDataEntry>)); break;
					case "CardHasDcc":
						CardHasDcc = (bool)info.GetValue("CardHasDcc", typeof(bool)); break;
					case "CardDccAmount":
						CardDccAmount = (decimal)info.GetValue("CardDccAmount", typeof(decimal)); break;
					case "CardDccCurrencyExponent":
						CardDccCurrencyExponent = (int)info.GetValue("CardDccCurrencyExponent", typeof(int)); break;
					case "CardDccCurrencyCode":
						CardDccCurrencyCode = (string)info.GetValue("CardDccCurrencyCode", typeof(string)); break;
					case "CardDccCurrencySymbol":
						CardDccCurrencySymbol = (string)info.GetValue("CardDccCurrencySymbol", typeof(string)); break;
					case "CardDccExchangeRate":
						CardDccExchangeRate = (decimal)info.GetValue("CardDccExchangeRate", typeof(decimal)); break;
					case "CardDccMarginRate":
						CardDccMarginRate = (decimal)info.GetValue("CardDccMarginRate", typeof(decimal)); break;
					case "CardDccMerchantDisclaimer":
						CardDccMerchantDisclaimer = (string)info.GetValue("CardDccMerchantDisclaimer", typeof(string)); break;
					case "CardDccCardholderDisclaimer":
						CardDccCardholderDisclaimer = (string)info.GetValue("CardDccCardholderDisclaimer", typeof(string)); break;
					case "YourOrderNumber":
						YourOrderNumber = (string)info.GetValue("YourOrderNumber", typeof(string)); break;
					case "OrginalReceiptNumber":
						OrginalReceiptNumber = (string)info.GetValue("OrginalReceiptNumber", typeof(string)); break;

					case "ReceiptNotes":
						ReceiptNotes = (List<ReceiptNote>)info.GetValue("ReceiptNotes", typeof(List<ReceiptNote>)); break;
					case "LegacyServeIT":
						LegacyServeIT = (bool)info.GetValue("LegacyServeIT", typeof(bool)); break;
					case "TicketEventType":
						TicketEventType = (TicketEventType)info.GetValue("TicketEventType", typeof(TicketEventType)); break;
					case "AggregatedOrderId":
						AggregatedOrderId = (string)info.GetValue("AggregatedOrderId", typeof(string)); break;
					case "CardPaymentInternalTransIds":
						CardPaymentInternalTransIds = (List<string>)info.GetValue("CardPaymentInternalTransIds", typeof(List<string>)); break;
					case "CardRefundId":
						CardRefundId = (string)info.GetValue("CardRefundId", typeof(string)); break;
					// Uses the same constant key that GetObjectData writes.
					case ResursBankPaymentSerializingName:
						ResursBankInfo = (ResursBankPaymentInfo)info.GetValue(ResursBankPaymentSerializingName, typeof(ResursBankPaymentInfo)); break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Writes the persisted values under the names the deserializing constructor matches; a key
		/// renamed here must change there too, or stored receipts lose that value. Payments go out
		/// as one list under _paymentMethodList, while rows and event subscribers are not written.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("_createdByUsername", _createdByUsername);
			info.AddValue("_transactionCompletedByUsername", _transactionCompletedByUsername);
			info.AddValue("_pausedByUsername", _pausedByUsername);
			info.AddValue("_customerId", _customerId);
			info.AddValue("_status", _status);
			info.AddValue("_receiptNumber", _receiptNumber);
			info.AddValue("PublicId", PublicId);
			info.AddValue("_controlID", _controlID);
			info.AddValue("_totalNetPrice", _totalNetPrice);
			info.AddValue("_totalGrossPrice", _totalGrossPrice);
			// The decimal-keyed table goes under _totalVat2; the constructor handles the name
			// _totalVat separately.
			info.AddValue("_totalVat2", _totalVat);
			info.AddValue("_totalVATSum", _totalVATSum);
			info.AddValue("_createdTime", _createdTime);
			info.AddValue("_pauseTime", _pauseTime);
			info.AddValue("_transactionCompletedTime", _transactionCompletedTime);
			info.AddValue("_printedCopies", _printedCopies);
			info.AddValue("_articleCount", _articleCount);
			info.AddValue("_pauseNote", _pauseNote);
			info.AddValue("_paymentMethodList", Payments);
			info.AddValue("_paymentNote", _paymentNote);
			info.AddValue("_controlBoxIdentity", _controlBoxIdentity);
			info.AddValue("_cardBank", _cardBank);
			info.AddValue("_cardMerchantId", _cardMerchantId);
			info.AddValue("_cardTerminalId", _cardTerminalId);
			info.AddValue("_cardPinUsed", _cardPinUsed);
			info.AddValue("_cardCardNumber", _cardCardNumber);
			info.AddValue("_cardValidTo", _cardValidTo);
			info.AddValue("_cardProduct", _cardProduct);
			info.AddValue("_cardAccountType", _cardAccountType);
			info.AddValue("_cardAuthInfo", _cardAuthInfo);
			info.AddValue("_cardReferenceNo", _cardReferenceNo);
			info.AddValue("_cardAID", _cardAID);
			info.AddValue("_cardTVR", _cardTVR);
			info.AddValue("_cardTSI", _cardTSI);
			info.AddValue("_receiptFooter", _receiptFooter);
			info.AddValue("_isInvoice", _isInvoice);
			info.AddValue("_customerNumber", _customerNumber);
			info.AddValue("_customerName", _customerName);
			info.AddValue("_orderNumber", _orderNumber);
			info.AddValue("_noteCreated", _noteCreated);
			info.AddValue("_isDebitPurchase", _isDebitPurchase);
			info.AddValue("_centralEntryId", this.CentalEntryId);
			info.AddValue("_centralArticleGuid", CentralArticleGuid);
			info.AddValue("_creditLeftOnValueCard", _creditLeftOnValueCard);
			info.AddValue("_cardMisc1", _cardMisc1);
			info.AddValue("_cardMisc2", _cardMisc2);
			info.AddValue("_cardMisc3", _cardMisc3);
			info.AddValue("_cardMisc4", _cardMisc4);
			info.AddValue("_cardMisc5", _cardMisc5);
			info.AddValue("_cardMisc6", _cardMisc6);
			info.AddValue("_cardMisc7", _cardMisc7);
			info.AddValue("_cardMisc8", _cardMisc8);
			info.AddValue("_cardMisc9", _cardMisc9);
			info.AddValue("CardMisc10", CardMisc10);
			info.AddValue("_legal", _legal);
			info.AddValue("_gratuity", _gratuity);
			info.AddValue("_paymentCheckAlias", PaymentCheckAlias);
			// Writes the backing field, which is null if Discount was assigned null and not read
			// since.
			info.AddValue("_discounts", _discounts);

			info.AddValue("_receiptGuid", ReceiptGuid);
			info.AddValue("_receiptId", ReceiptId);
			info.AddValue("_centralServiceOrderNumber", CentralServiceOrderNumber);
			info.AddValue("_centralOrderNumber", CentralOrderNumber);
			info.AddValue("_cardTransRow0", CardTransRow0);
			info.AddValue("_cardTransRow1", CardTransRow1);
			info.AddValue("_cardTransRow2", CardTransRow2);
			info.AddValue("_cardTransRow3", CardTransRow3);
			info.AddValue("_cardTransRow4", CardTransRow4);
			info.AddValue("_cardTransRow5", CardTransRow5);
			info.AddValue("_cardTransRow6", CardTransRow6);
			info.AddValue("_cardTransRow7", CardTransRow7);
			info.AddValue("_cardTransRow8", CardTransRow8);
			info.AddValue("_cardTransRow9", CardTransRow9);
			info.AddValue("_cardTransRow10", CardTransRow10);
			info.AddValue("_cardTransRow11", CardTransRow11);
			info.AddValue("_cardTransRow12", CardTransRow12);
			info.AddValue("_cardTransRow13", CardTransRow13);
			info.AddValue("_cardTransRow14", CardTransRow14);
			info.AddValue("_cardTransRow15", CardTransRow15);
			info.AddValue("_cardTransRow16", CardTransRow16);
			info.AddValue("_cardTransRow17", CardTransRow17);
			info.AddValue("_cardTransRow18", CardTransRow18);
			info.AddValue("_cardTransRow19", CardTransRow19);
			info.AddValue("_centralOrderOurReference", CentralOrderOurReference);
			info.AddValue("_centralServicePerformedBy", CentralServicePerformedBy);
			info.AddValue("_fortnoxOrderNumber", FortnoxOrderNumber);
			info.AddValue("_externalOrderOrginalRowCount", ExternalOrderOrginalRowCount);
			info.AddValue("_externalOrderHasVatIncludedOnArticles", ExternalOrderHasVatIncludedOnArticles);
			info.AddValue("_nonAccumulativeReceipt", NonAccumulativeReceipt);
			info.AddValue("_tableMarker", TableMarker);
			info.AddValue("_setParts", SetParts);
			info.AddValue("_customerRequired", CustomerRequired);
			info.AddValue("_takeawayEnabled", TakeawayEnabled);
			info.AddValue("_serviceRepairEnabled", ServiceRepairEnabled);
			info.AddValue("_paymentOwn0Alias", PaymentOwn0Alias);
			info.AddValue("_paymentOwn1Alias", PaymentOwn1Alias);
			info.AddValue("_paymentOwn2Alias", PaymentOwn2Alias);
			info.AddValue("_paymentOwn3Alias", PaymentOwn3Alias);
			info.AddValue("_cardPSN", _cardPSN);
			info.AddValue("_cardAcquirerId", _cardAcquirerId);
			info.AddValue("_cardTransactionId", _cardTransactionId);
			info.AddValue("_cardEntryMode", CardEntryMode);
			info.AddValue("_cardVerificationMode", CardVerificationMode);
			info.AddValue("_merchantSignature", MerchantSignature);
			info.AddValue("_customerSignature", CustomerSignature);
			info.AddValue("_klarnaOrderID", KlarnaOrderID);
			info.AddValue("_klarnaInvoiceID", KlarnaInvoiceID);
			info.AddValue("_customer", this.Customer);
			info.AddValue("_contractCustomer", ContractCustomer);
			info.AddValue("_centralOrderV2IdList", CentralOrderV2IdList);
			info.AddValue("_merchantReceiptCopy", MerchantReceiptCopy);
			info.AddValue("_customerCardReceiptData", CustomerCardReceiptData);
			info.AddValue("_merchantCardReceiptData", MerchantCardReceiptData);
			info.AddValue("CardHasDcc", CardHasDcc);
			info.AddValue("CardDccAmount", CardDccAmount);
			info.AddValue("CardDccCurrencyExponent", CardDccCurrencyExponent);
			info.AddValue("CardDccCurrencyCode", CardDccCurrencyCode);
			info.AddValue("CardDccCurrencySymbol", CardDccCurrencySymbol);
			info.AddValue("CardDccExchangeRate", CardDccExchangeRate);
			info.AddValue("CardDccMarginRate", CardDccMarginRate);
			info.AddValue("CardDccMerchantDisclaimer", CardDccMerchantDisclaimer);
			info.AddValue("CardDccCardholderDisclaimer", CardDccCardholderDisclaimer);
			info.AddValue("YourOrderNumber", YourOrderNumber);
			info.AddValue("OrginalReceiptNumber", OrginalReceiptNumber);
			info.AddValue("ReceiptNotes", ReceiptNotes);
			info.AddValue("LegacyServeIT", LegacyServeIT);
			info.AddValue("TicketEventType", TicketEventType);
			info.AddValue("AggregatedOrderId", AggregatedOrderId);
			info.AddValue("CardPaymentInternalTransIds", CardPaymentInternalTransIds);
			info.AddValue("CardRefundId", CardRefundId);
			info.AddValue(ResursBankPaymentSerializingName, ResursBankInfo);
		}
		#endregion

		/// <summary>
		/// Signature for LoadArticles: given the receipt, returns its rows, which become _articles.
		/// </summary>
		public delegate List<ReceiptArticleEntry> LoadArticlesHandler(ReceiptEntry receiptEntry);
		public delegate UserEntry LoadCreatedByUserEntryHandler(int userId);
		public delegate UserEntry LoadTransactionCompletedByUserEntryHandler(int userId);
		public delegate UserEntry LoadHoldedByUserEntryHandler(int userId);
		public delegate void PrintReceiptHandler(ReceiptEntry receiptEntry);
		/// <summary>
		/// Signature for GetCurrentUserEntry; the Username of its result is stored when status
		/// changes to Hold or TransactionComplete.
		/// </summary>
		public delegate UserEntry GetCurrentUserEntryHandler();

	}
}
