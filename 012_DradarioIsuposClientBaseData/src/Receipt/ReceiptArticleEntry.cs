/*
 * Holds one article line of a receipt and derives its money figures from a few stored fields: the
 * unit price with VAT, the unit price without VAT, the quantity, a VAT percent, a per-unit
 * discount and a return flag that flips the sign of both unit prices when they are read. Setters
 * for identifying and price fields first pass the change to the owning ReceiptEntry for
 * validation, and the price, quantity, VAT and discount setters then raise AmountChanged so
 * listeners can recompute totals. SetNewNetPriceSum turns a wanted line total into either a new
 * unit price or a per-unit discount, measured against the remembered original prices. The line is
 * persisted through ISerializable under string keys that the deserialization constructor matches
 * by name, and Clone builds a detached copy through the parameterless constructor.
 */
using System;
using ArticleTypeEnum = Dradario.Isupos.Client.Base.Data.Article.ArticleTypeEnum;
using System.Collections.Generic;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Common;
using System.Runtime.Serialization;
using FenviFen.Discount;
using FenviFen.Article;
using FenviFen.Order;
using Dradario.Isupos.Client.Base.Data.Receipt.Order;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
	/// <summary>
	/// Because the class is [Serializable] and implements ISerializable, the formatter writes it
	/// through GetObjectData and reads it back through the (SerializationInfo, StreamingContext)
	/// constructor; DataEntry supplies the DatastoreId, ChangeFlag and DeleteFlag members that
	/// Clone sets.
	/// </summary>
	[Serializable]
    public class ReceiptArticleEntry : DataEntry, ISerializable, ICloneable
	{
#region Fields
		/// <summary>
		/// Owning receipt. It is only set by the receipt constructor or the ReceiptEntry setter, so
		/// after the parameterless constructor, deserialization or Clone it is null: ValidateChange
		/// then does nothing and PreviewReceiptText cannot be read.
		/// </summary>
		protected ReceiptEntry _receiptEntry;
		protected string _articleNumber;
		protected string _barcode;
		protected string _description;
		protected string _text;
		protected decimal _costPrice;
		/// <summary>
		/// Unit price without VAT, stored unsigned and rounded to two decimals by the GrossPrice
		/// setter; SetNewNetPriceSum derives it by dividing the VAT-inclusive unit price by 1 +
		/// _vat / 100.
		/// </summary>
		protected decimal _grossPrice;
		protected string _name;
		/// <summary>
		/// Unit price including VAT, stored unsigned; NetPrice negates it for returned lines, and
		/// NetPriceSum and VatSum build on that signed value.
		/// </summary>
		protected decimal _netPrice;
		/// <summary>
		/// VAT rate as a percentage, so 25 means the VAT-inclusive price is divided by 1.25 to get
		/// the price without VAT.
		/// </summary>
		protected decimal _vat;
		/// <summary>
		/// Cached group, filled lazily by the Group getter through LoadArticleGroupEntry.
		/// </summary>
		protected ArticleGroupEntry _group;
		/// <summary>
		/// Group id that is serialized; the Group setter copies it from the assigned group's
		/// DatastoreId.
		/// </summary>
		protected int _articleGroupId;
		/// <summary>
		/// Discount per unit, not per line: Discount reports _discount * _quantity and NetPriceSum
		/// subtracts the same product.
		/// </summary>
		protected decimal _discount;
		protected decimal _quantity;
		protected string _groupName;
		protected int _account;
		/// <summary>
		/// Return flag read by GrossPrice, NetPrice and SetNewNetPriceSum; when true, both unit
		/// prices are reported negative.
		/// </summary>
		protected bool _return;
		/// <summary>
		/// Original unit prices that SetNewNetPriceSum falls back to when its arguments are zero,
		/// and measures discounts against; they are recorded while still zero or negative.
		/// </summary>
		protected decimal _orgGrossPrice;
		protected decimal _orgNetPrice;
		protected int _centralSaleId;
		/// <summary>
		/// Discount kind as text; DiscountDescription treats "percent" in any letter case as a
		/// percentage and every other value as an amount, and the getter reports "Currency" in
		/// place of null.
		/// </summary>
		protected string _discountType;
		protected decimal _discountPercent;
		protected string _discountNote;
		protected string _voucherNote;
		/// <summary>
		/// Starts at -1 in both public constructors; the serialized data does not carry it, so
		/// deserialized entries hold 0.
		/// </summary>
		protected int _orderRowInVisma;
		protected ArticleTypeEnum _articleType;
		protected decimal _marginProfit;
		protected decimal _marginProfitTax;
		/// <summary>
		/// Commission as a percentage, used by CostPrice and MarginProfit for commission sales; 25
		/// means the seller keeps 25 % of the price.
		/// </summary>
		protected decimal _commissionValue;
		/// <summary>
		/// Separate line discount subtracted in PriceSumIncVat; NetPriceSum does not include it, so
		/// it comes on top of the per-unit _discount.
		/// </summary>
		protected decimal _discountSum;
#endregion

        public bool DiscountIsInsuranceRefund { get; set; }

        public bool DiscountIsPrepayment { get; set; }

        public bool VoucherPrinted { get; set; }

        /// <summary>
        /// Identity of this line: a new GUID string in each public constructor, overwritten from
        /// "_articleGuid" on deserialization and copied unchanged by Clone, so a clone shares its
        /// original's GUID; PreviewReceiptText matches set parts against it.
        /// </summary>
        public string ArticleGuid { get; set; }

        public bool InheritDiscount { get; set; }

        public string SerialNumber { get; set; }

        public int ExternalOrderLineNumber { get; set; }

        public DiscountType ExternalDiscountType { get; set; }

        public ArticleSetReceiptPrintOption ArticleSetPrintOption { get; set; }

        /// <summary>
        /// Signature of the loader that the Group getter calls the first time the group is needed;
        /// it receives this entry.
        /// </summary>
        public delegate ArticleGroupEntry LoadArticleGroupEntryHandler(ReceiptArticleEntry receiptArticleEntry);

        /// <summary>
        /// With several handlers attached, invoking the event returns the result of the last
        /// handler only.
        /// </summary>
        public event LoadArticleGroupEntryHandler LoadArticleGroupEntry;

        public delegate void AmountChangedHandler();

        /// <summary>
        /// Raised with no arguments by the CostPrice, GrossPrice, NetPrice, Vat, Quantity and
        /// Discount setters and by SetNewNetPriceSum; the ReturnedArticle and DiscountSum setters
        /// change amounts without raising it.
        /// </summary>
        public event AmountChangedHandler AmountChanged;

        /// <summary>
        /// Was this article added as part of an article set/bundle.
        /// </summary>
        public bool IsArticleSetArticle { get; set; }

        /// <summary>
        /// Is this an article set/bundle-part article.
        /// </summary>
        public bool IsArticleSetPartArticle { get; set; }

        /// <summary>
        /// Is this article an order v2 article. Mainly used for direct Presale article orders
        /// </summary>
        public bool IsOrderV2Article { get; set; }

        /// <summary>
        /// Set to false to apply member prices etc
        /// </summary>
        public bool IgnoreSetsAndCampaigns { get; set; }

        /// <summary>
        /// Prepend text to Name and Text on the receipt printout
        /// </summary>
        public string PreText { get; set; }

        /// <summary>
        /// Append text to Name and Text on the receipt printout
        /// </summary>
        public string PostText { get; set; }

        /// <summary>
        /// Is this article TakeAway? Used to check vat on group level etc
        /// </summary>
        public bool IsTakeAway { get; set; }

        /// <summary>
        /// Is this article a service repair?
        /// </summary>
        public bool IsServiceRepair { get; set; }

        /// <summary>
        /// Denomination of company's normalized ticket type on an article
        /// </summary>
        public TicketTypeEnum TicketType { get; set; }

        /// <summary>
        /// Each article can be grouped together with other with the same GroupGuid and made a part of a bigger transaction such as buying tickets for multiple persons
        /// </summary>
        public string GroupGuid { get; set; }

        /// <summary>
        /// A groupguid reference for the order sent by a third party e.g. visma
        /// </summary>
        public string TicketOrderRef { get; set; }

        /// <summary>
        /// A guid uid used otherwise for references
        /// </summary>
        public string TicketOrderGuid { get; set; }

        /// <summary>
        /// Postaddprocessingflag are used for processes who needs an extra flag set on the datarow
        /// </summary>
        public PostAddProcessingFlag PostAddProcessingFlag { get; set; }

        /// <summary>
        /// If article got any connected articles, use this guid to refer to these
        /// </summary>
        public string ParentGuid { get; set; }

        #region CTORS

        /// <summary>
        /// Builds a detached line with no receipt, so ValidateChange in the setters does nothing;
        /// Clone relies on this to copy values through the validating setters.
        /// </summary>
        public ReceiptArticleEntry()
        {
            CardType = CardTypeEnum.None;
            _orderRowInVisma = -1;
            ArticleGuid = Guid.NewGuid().ToString();
            InheritDiscount = false;
            CentralOrderV2Origin = "";
            // Each entry gets its own flag object with no pending processing and no quantity
            // change.
            PostAddProcessingFlag = new PostAddProcessingFlag()
            {
                NeedProcessing = false,
                QuantityChange = 0
            };
            RequiresIDCard = false;
            AgeLimit = 0;
            ConnectedArticles = new List<string>();
            OrderInfo = new ExternalOrderInfo();
        }

        /// <summary>
        /// Attaches the line to a receipt, so later changes made through the validating setters are
        /// passed to that receipt's ValidateChange.
        /// </summary>
        public ReceiptArticleEntry(ReceiptEntry receipt)
        {
            _receiptEntry = receipt;
            _orgGrossPrice = 0;
            _orgNetPrice = 0;
            CardType = CardTypeEnum.None;
            DiscountIsInsuranceRefund = false;
            DiscountIsPrepayment = false;
            VoucherNote = "";
            _orderRowInVisma = -1;
            ArticleGuid = Guid.NewGuid().ToString();
            // Only this constructor sets Amount here; the parameterless constructor leaves
            // ExternalDiscountType at the enum's default value.
            ExternalDiscountType = Data.Receipt.DiscountType.Amount;
            CentralOrderV2Origin = "";
            GroupGuid = "";
            TicketOrderRef = "";
            PostAddProcessingFlag = new PostAddProcessingFlag()
            {
                NeedProcessing = false,
                QuantityChange = 0
            };
            RequiresIDCard = false;
            AgeLimit = 0;
            ConnectedArticles = new List<string>();
            OrderInfo = new ExternalOrderInfo();
        }

#endregion

#region Serialization
		/// <summary>
		/// Every member is first given a default, so keys that are missing from a stream written
		/// with fewer fields leave those defaults in place; the loop below then overwrites only the
		/// keys it finds.
		/// </summary>
		public ReceiptArticleEntry(SerializationInfo info, StreamingContext ctxt)
		{
            _articleType = ArticleTypeEnum.Undefined;
            CardAmount = 0;
            CardType = CardTypeEnum.None;
            CardValidTo = DateTime.MinValue;
            CardNumber = "";
            OpType = CardOpType.Set;
            CardNote = "";
            RequiresIDCard = false;
            AgeLimit = 0;
            DiscountIsInsuranceRefund = false;
            VoucherPrinted = false;
            InheritDiscount = false;
            _groupName = "";
			_return = false;
			_text = "";
			_discountType = "Currency";
			_discountPercent = 0;
			_discountNote = "";
			_voucherNote = "";
            DiscountIsPrepayment = false;
            VoucherPrinted = false;
            _marginProfit = 0;
            _marginProfitTax = 0;
            _commissionValue = 0;
            SerialNumber = "";
            InheritDiscount = false;
            ExternalOrderLineNumber = 0;
            CentralOrderV2Origin = "";
            DiscountInfo = new List<DiscountInformation>();
            TicketType = TicketTypeEnum.None;
            GroupGuid = "";
            TicketOrderRef = "";
            PostAddProcessingFlag = new PostAddProcessingFlag()
            {
                NeedProcessing = false,
                QuantityChange = 0
            };
            ConnectedArticles = new List<string>();
            GoodsType = ArticleGoodsType.NotSet;

            // Walks every stored entry and dispatches on its exact key name; unknown keys fall
            // through the switch and are ignored, so a key renamed in GetObjectData without a
            // matching case here is silently dropped on load.
            SerializationInfoEnumerator se = info.GetEnumerator();
            OrderInfo = new ExternalOrderInfo();
            while (se.MoveNext())
			{
				switch(se.Name)
				{
					case "_articleNumber":
                        _articleNumber = (string)info.GetValue("_articleNumber", typeof(string));
                        break;
                    case "_barcode":
                        _barcode = (string)info.GetValue("_barcode", typeof(string));
                        break;
					case "_account":
						_account = (int)info.GetValue("_account",typeof(int));
						break;
					// Project may be stored as a string or as an int; both end up as a string, and
					// a null value leaves the default in place.
					case "_project":
                        if (se.Value != null)
                        {
                            // A boxed int cannot be cast to string, so the cast throws
                            // InvalidCastException and the catch unboxes the int and converts it
                            // to text instead.
                            try
                            {
                                Project = (string)se.Value;
                            }
                            catch
                            {
                                var value = (int)se.Value;
                                Project = value.ToString();
                            } 
                           
                        }
						break;
					case "_preText":
                        PreText = (string)info.GetValue("_preText", typeof(string));
						break;
                    case "AgeLimit":
                        AgeLimit = (int)se.Value;
                        break;
					case "_description":
                        _description = (string)info.GetValue("_description", typeof(string));
                        break;
					case "_articleType":
                        _articleType = (ArticleTypeEnum)info.GetValue("_articleType", typeof(ArticleTypeEnum));
						break;
					case "_voucherNote":
                        _voucherNote = (string)info.GetValue("_voucherNote", typeof(string));
						break;
					case "_discountSum":
                        _discountSum = (decimal)info.GetValue("_discountSum", typeof(decimal));
						break;
					case "_articleGuid":
                        ArticleGuid = (string)info.GetValue("_articleGuid", typeof(string));
						break;
					case "_cardValidTo":
                        CardValidTo = (DateTime)info.GetValue("_cardValidTo", typeof(DateTime));
						break;
					case "_orgNetPrice":
                        // Reading se.Value with a direct cast needs the boxed value to be exactly
                        // a decimal, unlike info.GetValue, which converts the value to the
                        // requested type.
                        _orgNetPrice = (decimal)se.Value;
						break;
					case "_costPrice":
                        _costPrice = (decimal)info.GetValue("_costPrice", typeof(decimal));
						break;
					case "_groupName":
                        _groupName = (string)info.GetValue("_groupName", typeof(string));
						break;
                    case "TicketType":
                        TicketType = (TicketTypeEnum)info.GetValue("TicketType", typeof(TicketTypeEnum));
                        break;
                    case "ParentGuid":
                        ParentGuid = (string)se.Value;
                        break;
					case "_grossPrice":
						_grossPrice = (decimal)info.GetValue("_grossPrice",typeof(decimal));
						break;
                    // Handled the same way as "_project": a string is taken as is, an int is
                    // turned into its decimal text, and null keeps the default.
                    case "_costCenter":
                        if (se.Value != null)
                        {
                            try
                            {
                                CostCenter = (string)se.Value;
                            }
                            catch
                            {
                                var value = (int) se.Value;
                                CostCenter = value.ToString();
                            }
                        } 
						break;
					case "_cardAmount":
                        CardAmount = (decimal)info.GetValue("_cardAmount", typeof(decimal));
						break;
					case "_cardNumber":
                        CardNumber = (string)info.GetValue("_cardNumber", typeof(string));
						break;
                    case "_isTakeAway":
                        IsTakeAway = (bool)info.GetValue("_isTakeAway", typeof(bool));
                        break;
					case "_name":
                        _name = (string)info.GetValue("_name", typeof(string));
						break;
					case "_text":
                        _text = (string)info.GetValue("_text", typeof(string));
						break;
					case "_netPrice":
                        _netPrice = (decimal)info.GetValue("_netPrice", typeof(decimal));
						break;
					case "_discount":
                        _discount = (decimal)info.GetValue("_discount", typeof(decimal));
						break;
					case "_quantity":
                        _quantity = (decimal)info.GetValue("_quantity", typeof(decimal));
						break;
					case "_cardType":
                        CardType = (CardTypeEnum)info.GetValue("_cardType", typeof(CardTypeEnum));
						break;
					case "_cardNote":
                        CardNote = (string)info.GetValue("_cardNote", typeof(string));
						break;
					case "_postText":
                        PostText = (string)info.GetValue("_postText", typeof(string));
						break;
                    case "GroupGuid":
                        GroupGuid = (string)se.Value;
                        break;
            // The boxed value must be an ArticleGoodsType (or its underlying integer type) for
            // this unboxing cast to succeed.
            case "GoodsType":
              GoodsType = (ArticleGoodsType)se.Value;
              break;
            case "OrderInfo":
                    OrderInfo = (ExternalOrderInfo)se.Value;
                    break;
               
					case "_articleGroupId":
                        _articleGroupId = (int)info.GetValue("_articleGroupId", typeof(int));
						break;

					case "_voucherPrinted":
                        VoucherPrinted = (bool)info.GetValue("_voucherPrinted", typeof(bool));
						break;
                    case "TicketOrderGuid":
                        TicketOrderGuid = (string)se.Value;
                        break;
					case "_vat":
						// If the stored value cannot be converted to decimal, it is read again as
						// an int and widened to decimal.
						try
						{
                            _vat = (decimal)info.GetValue("_vat", typeof(decimal));
						}
						catch
						{
							// för gammal datatyp då i xml
							_vat = (decimal)info.GetValue("_vat",typeof(int));
						}
						break;
					case "_return":
                        _return = (bool)info.GetValue("_return", typeof(bool));
						break;
					case "_opType":
                        OpType = (CardOpType)info.GetValue("_opType", typeof(CardOpType));
						break;
					case "_discountType":
                        _discountType = (string)info.GetValue("_discountType", typeof(string));
						break;
					case "_discountNote":
                        _discountNote = (string)info.GetValue("_discountNote", typeof(string));
						break;
					// Replaces the empty list set above only when the key is present.
					case "_discountInfo":
						DiscountInfo = (List<DiscountInformation>)info.GetValue("_discountInfo", typeof(List<DiscountInformation>));
						break;
					case "_discountIsInsuranceRefund":
						DiscountIsInsuranceRefund = (bool)info.GetValue("_discountIsInsuranceRefund", typeof(bool));
						break;
					case "_discountIsPrepayment":
						DiscountIsPrepayment = (bool)info.GetValue("_discountIsPrepayment", typeof(bool));
						break;
					case "_discountPercent":
						_discountPercent = (decimal)info.GetValue("_discountPercent", typeof(decimal));
						break;
					case "_marginProfit":
                        _marginProfit = (decimal)info.GetValue("_marginProfit", typeof(decimal));
						break;
					case "_marginProfitTax":
                        _marginProfitTax = (decimal)info.GetValue("_marginProfitTax", typeof(decimal));
						break;
					case "_commissionValue":
                        _commissionValue = (decimal)info.GetValue("_commissionValue", typeof(decimal));
						break;
					case "_serialNumber":
                        SerialNumber = (string)info.GetValue("_serialNumber", typeof(string));
						break;
					case "_inheritDiscount":
                        InheritDiscount = (bool)info.GetValue("_inheritDiscount", typeof(bool));
						break;
					case "_externalOrderLineNumber":
                        ExternalOrderLineNumber = (int)info.GetValue("_externalOrderLineNumber", typeof(int));
						break;
                    case "_isServiceRepair":
                        IsServiceRepair = (bool)info.GetValue("_isServiceRepair", typeof(bool));
						break;
					case "_externalDiscountType":
                        ExternalDiscountType = (DiscountType)info.GetValue("_externalDiscountType", typeof(DiscountType));
						break;
					case "_articleSetPrintOption":
                        ArticleSetPrintOption = (ArticleSetReceiptPrintOption)info.GetValue("_articleSetPrintOption", typeof(ArticleSetReceiptPrintOption));
						break;
					case "_isArticleSetArticle":
                        IsArticleSetArticle = (bool)info.GetValue("_isArticleSetArticle", typeof(bool));
						break;
					case "_isArticleSetPartArticle":
                        IsArticleSetPartArticle = (bool)info.GetValue("_isArticleSetPartArticle", typeof(bool));
						break;
					case "_centralOrderV2Origin":
                        CentralOrderV2Origin = (string)info.GetValue("_centralOrderV2Origin", typeof(string));
						break;
					case "_centralOrderV2Id":
                        CentralOrderV2Id = (string)info.GetValue("_centralOrderV2Id", typeof(string));
						break;
					case "_prepayNumber":
                        PrepayNumber = (string)info.GetValue("_prepayNumber", typeof(string));
						break;
					case "_isOrderV2Article":
                        IsOrderV2Article = (bool)info.GetValue("_isOrderV2Article", typeof(bool));
						break;
					case "_ignoreSetsAndCampaigns":
                        IgnoreSetsAndCampaigns = (bool)info.GetValue("_ignoreSetsAndCampaigns", typeof(bool));
						break;
					case "_v3OrderOrigin":
                        V3OrderOrigin = (string)info.GetValue("_v3OrderOrigin", typeof(string));
						break;
					case "_v3OrderOriginTypeEnum":
                        V3OrderOriginType = (V3OrderOriginTypeEnum)info.GetValue("_v3OrderOriginTypeEnum", typeof(V3OrderOriginTypeEnum));
						break;
					case "_v3OrderOriginTypeName":
                        V3OrderOriginName = (string)info.GetValue("_v3OrderOriginTypeName", typeof(string));
						break;
					case "TicketOrderRef":
						TicketOrderRef = (string)se.Value;
						break;
					case "_orgGrossPrice":
						_orgGrossPrice = (decimal)se.Value;
						break;
					case "RequiresIDCard":
                        RequiresIDCard = (bool)se.Value;
						break;
                    // Replaces the empty list created above with the stored list instance.
                    case "ConnectedArticles":
                        ConnectedArticles = (List<string>)se.Value;
                        break;
                    case "RepurchaseArticleGuid":
                        RepurchaseArticleGuid = (string) se.Value;
                        break;
				}
			}
		}

  
		/// <summary>
		/// Writes each value under the key that the deserialization constructor switches on; a new
		/// member needs both an AddValue here and a matching case there. The owning receipt, the
		/// cached group, the event handlers, CentralSaleId, OrderRowInVisma, NonAccumulative,
		/// totVat and totArtDiscVat are not written.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Raw fields are written, so prices are stored unsigned and the sign is rebuilt from
            // "_return" when the entry is read back.
            info.AddValue("_articleNumber", _articleNumber);
            info.AddValue("_barcode", _barcode);
            info.AddValue("_description", _description);
            info.AddValue("_costPrice", _costPrice);
            info.AddValue("_grossPrice", _grossPrice);
            info.AddValue("_name", _name);
            info.AddValue("_netPrice", _netPrice);
            info.AddValue("_vat", _vat);
            info.AddValue("_articleGroupId", _articleGroupId);
            info.AddValue("_discount", _discount);
            info.AddValue("_quantity", _quantity);
            info.AddValue("_account", _account);
            info.AddValue("_groupName", _groupName);
            info.AddValue("_return", _return);
            info.AddValue("_text", _text);
            info.AddValue("_discountType", _discountType);
            info.AddValue("_discountPercent", _discountPercent);
            info.AddValue("_articleType", _articleType);
            info.AddValue("_discountNote", _discountNote);
            info.AddValue("_voucherNote", _voucherNote);
            info.AddValue("_discountIsInsuranceRefund", DiscountIsInsuranceRefund);
            info.AddValue("_discountIsPrepayment", DiscountIsPrepayment);
            info.AddValue("_voucherPrinted", VoucherPrinted);
            info.AddValue("_marginProfit", _marginProfit);
            info.AddValue("_marginProfitTax", _marginProfitTax);
            info.AddValue("_commissionValue", _commissionValue);
            info.AddValue("_discountSum", _discountSum);
            info.AddValue("_articleGuid", ArticleGuid);
            info.AddValue("_inheritDiscount", InheritDiscount);
            info.AddValue("_serialNumber", SerialNumber);
            info.AddValue("_externalOrderLineNumber", ExternalOrderLineNumber);
            info.AddValue("_externalDiscountType", ExternalDiscountType);
            info.AddValue("_articleSetPrintOption", ArticleSetPrintOption);
            info.AddValue("_isArticleSetArticle", IsArticleSetArticle);
            info.AddValue("_isArticleSetPartArticle", IsArticleSetPartArticle);
            info.AddValue("_costCenter", CostCenter);
            info.AddValue("_project", Project);
            info.AddValue("_cardAmount", CardAmount);
            info.AddValue("_cardType", CardType);
            info.AddValue("_cardValidTo", CardValidTo);
            info.AddValue("_cardNumber", CardNumber);
            info.AddValue("_opType", OpType);
            info.AddValue("_cardNote", CardNote);
            info.AddValue("_centralOrderV2Id", CentralOrderV2Id);
            info.AddValue("_prepayNumber", PrepayNumber);
            info.AddValue("_isOrderV2Article", IsOrderV2Article);
            info.AddValue("_ignoreSetsAndCampaigns", IgnoreSetsAndCampaigns);
            info.AddValue("_preText", PreText);
            info.AddValue("_postText", PostText);
            info.AddValue("_centralOrderV2Origin", CentralOrderV2Origin);
            info.AddValue("_discountInfo", DiscountInfo);
            info.AddValue("_isTakeAway", IsTakeAway);
            info.AddValue("_isServiceRepair", IsServiceRepair);
            info.AddValue("_v3OrderOrigin", V3OrderOrigin);
            info.AddValue("_v3OrderOriginTypeEnum", V3OrderOriginType);
            info.AddValue("_v3OrderOriginTypeName", V3OrderOriginName);
            info.AddValue("TicketType", TicketType);
            info.AddValue("GroupGuid", GroupGuid);
            info.AddValue("TicketOrderRef", TicketOrderRef);
            info.AddValue("TicketOrderGuid", TicketOrderGuid);
            info.AddValue("_orgNetPrice", _orgNetPrice);
            info.AddValue("_orgGrossPrice", _orgGrossPrice);
            info.AddValue("RequiresIDCard", RequiresIDCard);
            info.AddValue("AgeLimit", AgeLimit);
            info.AddValue("ParentGuid", ParentGuid);
            info.AddValue("ConnectedArticles", ConnectedArticles);
            info.AddValue("GoodsType", GoodsType);
            info.AddValue("RepurchaseArticleGuid", RepurchaseArticleGuid);
            info.AddValue("OrderInfo", OrderInfo);
        } 
#endregion 

        /// <summary>
        /// Read-only views of the original unit prices; these fields are set only by
        /// SetNewNetPriceSum, deserialization and Clone.
        /// </summary>
        public decimal OrgGrossPrice { get { return _orgGrossPrice;} }

        public decimal OrgNetPrice { get { return _orgNetPrice; } }


#region Properties
		public ReceiptEntry ReceiptEntry
		{
			get
			{
				return _receiptEntry;
			}
			set
			{
				// Validation runs before the field is assigned, so if ValidateChange throws, the
				// old value stays.
				ValidateChange();
				_receiptEntry = value;
			}
		}

		public string ArticleNumber
		{
			get
			{
				return _articleNumber;
			}
			set
			{
				ValidateChange();
				_articleNumber = value;
			}
		}

		public string Barcode
		{
			get
			{
				return _barcode;
			}
			set
			{
				ValidateChange();
				_barcode = value;
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				ValidateChange();
				_description = value;
			}
		}

		public decimal CostPrice
		{
			get
			{
                // For commission sales the cost is the seller's share of the unit price with VAT:
                // with _netPrice 200 and _commissionValue 25 this returns 200 * 75 / 100 = 150,
                // and the stored _costPrice is ignored.
                if (_articleType == ArticleTypeEnum.CommissionSale)
                {
                    return ((_netPrice * ((100 - _commissionValue) / 100)));
                }

				return _costPrice;
			}
			set
			{
				ValidateChange();
				_costPrice = value;
                if (AmountChanged != null)
                {
                    AmountChanged();
                }
			}
		}

		public decimal GrossPrice
		{
			get
			{
				// The stored price is kept positive; a returned line reports it negative, so 80
				// becomes -80.
				decimal decPrice = _grossPrice;
				if (_return)
				{
					decPrice = -decPrice;
				}
				return decPrice;
			}
			set
			{
				ValidateChange();
				// Math.Round on a decimal rounds midpoints to even by default, so 12.345 is stored
				// as 12.34 and 12.355 as 12.36.
				_grossPrice = Math.Round(value,2);
                if (AmountChanged != null)
                {
                    AmountChanged();
                }
			}
		}

		public string Name
		{
			get
			{
			
				return _name;
			}
			set
			{
				ValidateChange();
				_name = value;
			}
		}

		public decimal NetPrice
		{
			get
			{
				decimal decNetPrice = _netPrice;
				if (_return)
				{
					decNetPrice *= -1;
				}
				return decNetPrice;			
			}
			set
			{
				ValidateChange();
				_netPrice = Math.Round(value,2);
                if (AmountChanged != null)
                {
                    AmountChanged();
                }
			}
		}

		public bool NonAccumulative { get; set; }

		/// <summary>
		/// Builds the multi-line text shown for this line: the name, one indented line per set
		/// part, then Text, the discount note in brackets and the voucher note, each on its own
		/// line and only when non-empty. It reads _receiptEntry.SetParts, so the entry must be
		/// attached to a receipt.
		/// </summary>
		public string PreviewReceiptText
		{
            get
            {
                string strPreviewInfo = Name;
                // Only set parts whose ArticleGuidReference equals this line's ArticleGuid belong
                // to it; the others are skipped.
                foreach (ReceiptSetPartEntry setPartArticle in _receiptEntry.SetParts.Where(x => x.ArticleGuidReference == ArticleGuid))
                {
                    // Quantity uses the "0.##" format, so 2.50 prints as "2.5" and 3 as "3",
                    // followed by the part's article number in parentheses and its name.
                    strPreviewInfo += string.Format("{0}   {1:0.##} ({2}) {3}", Environment.NewLine, setPartArticle.Quantity, setPartArticle.ArticleNumber, setPartArticle.ArticleName);
                }

                if ((Text != null) && (Text.Length > 0))
                {
                    strPreviewInfo += Environment.NewLine + Text;
                }
            	if (DiscountNote != null && DiscountNote.Length > 0)
                {
                    strPreviewInfo += Environment.NewLine + "[" + DiscountNote + "]";
                }
            	if (VoucherNote != null && VoucherNote.Length > 0)
                {
                    strPreviewInfo += Environment.NewLine + VoucherNote;
                }

                return strPreviewInfo;
            }
		}

		public decimal Vat
		{
			get
			{
				return _vat;
			}
			set
			{
				ValidateChange();
				_vat = value;
                if (AmountChanged != null)
                {
                    AmountChanged();
                }
			}
		}

		public ArticleGroupEntry Group
		{
			get
			{
				// Loads on first access only; if no handler is attached or the handler returns
				// null, the field stays null and the next read tries again.
				if (_group == null) {
					if (LoadArticleGroupEntry != null)
					{
						_group = LoadArticleGroupEntry(this);
					}
				}
				return _group;
			}
			set {
				// Unlike the other validating setters, this one also copies the group's id, so the
				// value must not be null.
				ValidateChange ();
				_group = value;
				_articleGroupId = value.DatastoreId;
			}
		}

		/// <summary>
		/// Article rabatt ska endast innehålla rabatter i form av förpackning, deposition etc. Kunden ska ej ha rabatt,
		/// dessa ska endast throw as en article. Detta har änadrs då det bara ska finnas 1 discount note per artikel 
		/// för att kunna skapa sammanställningsrader för rabattkort istället för individuella rader.
		/// </summary>
		[Obsolete("DiscountNote is deprecated. Use Discount at Receipt level.")]
		public decimal Discount
		{
			get
			{
				// Reports the whole line's discount: a per-unit _discount of 5 with _quantity 3
				// gives 15.
				return _discount * _quantity;
			}
			set
			{
				// Zeroing first makes NetPriceSum below the undiscounted line total, since
				// NetPriceSum subtracts _discount * _quantity.
				_discount = 0;
				decimal dParentNetPriceSum = NetPriceSum;

				// Caps the discount at the line total: with NetPrice 50 and quantity 3 the total
				// is 150, so setting 200 stores 150. For a returned line the total is negative, so
				// any larger value is replaced by that negative sum.
				if (value > dParentNetPriceSum)
				{
					_discount = dParentNetPriceSum;
				}
				else
				{
					_discount = value;
				}
				// Converts the line discount to a per-unit amount: 150 over quantity 3 stores 50.
				// With quantity 0 the total stays undivided, and since the line total is then 0,
				// any positive value has already been capped to 0.
				if (_quantity != 0)
				{
					_discount = _discount / _quantity;
				}
                if (AmountChanged != null)
                {
                    AmountChanged();
                }
			}
		}

		[Obsolete("DiscountNote is deprecated. Use Discount at Receipt level.")]
		public string DiscountDescription
		{
			get
			{
				// A null type produces an empty description; the getter of DiscountType reports
				// "Currency" in place of null, so this path only runs if that getter is changed.
				if (DiscountType == null)
					return "";

				if (DiscountType.ToLower() == "percent")
				{
					if (DiscountPercent == 0)
						return "";

					// The "#.##" format drops trailing zeros, so 12.50 prints as "12.5 %".
					return String.Format("{0:#.##} %", DiscountPercent);
				}
				
				if (Discount == 0)
					return "";

				// For several units the line discount is shown per unit: Discount 30 with quantity
				// 3 gives "3 x 10.00" with the culture's currency symbol, and a quantity of 2.5
				// prints as "2.5".
				if (_quantity > 1)
				{
					decimal disc = Discount / _quantity;
					return String.Format("{1:0.#} x {0:C2}", disc, _quantity);
				}

				return String.Format("{0:C2}", Discount);
			}
		}

		[Obsolete("DiscountNote is deprecated. Use Discount at Receipt level.")]
		public string DiscountNote
		{
			get
			{
				if (_discountNote != null)
				{
					return _discountNote;
				}
				else
				{
					return "";
				}
			}
			set
			{
				_discountNote = value;
			}
		}

		public decimal DiscountSum
		{
			get
			{
				return _discountSum;
			}
			set
			{
				_discountSum = value;
			}
		}

		public string VoucherNote
		{
			get
			{
				if (_voucherNote != null)
				{
					return _voucherNote;
				}
				else
				{
					return "";
				}
			}
			set
			{
				_voucherNote = value;
			}
		}

		public decimal VatSum
		{
			get
			{
				// VAT contained in the discounted line total, rounded to two decimals: with
				// NetPrice 125, quantity 2, _vat 25 and no discount, NetPriceSum is 250, 250 /
				// 1.25 = 200, so VatSum is 50; with a per-unit discount of 5 it becomes 240 - 240
				// / 1.25 = 48.
				return Math.Round(NetPriceSum - (_quantity * NetPrice - Discount) / ( 1 + (_vat / 100)), 2);
			}
		}

	    /// <summary>
	    /// Set from outside this class and copied by Clone; nothing shown here reads totArtDiscVat.
	    /// </summary>
	    public decimal totArtDiscVat { get; set; }

	    /// <summary>
	    /// VAT total assigned from outside this class; PriceSumExVat subtracts it, so it must be
	    /// set before that property gives a meaningful value.
	    /// </summary>
	    public decimal totVat { get; set; }

		public decimal PriceSumIncVat
		{
			get
			{
				// Subtracts the separate DiscountSum from a total that already has the per-unit
				// discount removed.
				return this.NetPriceSum - this.DiscountSum;
			}
		}

		public decimal PriceSumExVat
		{
			get
			{
				return PriceSumIncVat - totVat;
			}
		}

		public decimal VatSumNoRound
		{
			get
			{
                // Margin-taxed goods and commission sales report only the VAT on the margin, from
                // MarginProfitTaxSum.
                if (ArticleType == ArticleTypeEnum.GoodsMarginProfit || ArticleType == ArticleTypeEnum.CommissionSale)
                {
                    return MarginProfitTaxSum;
                }

				// Same formula as VatSum without the final rounding, for callers that add many
				// lines before rounding.
				return NetPriceSum - (_quantity * NetPrice - Discount) / ( 1 + (_vat / 100));
			}
		}

		public decimal Quantity
		{
			get
			{
				return _quantity;
			}
			set
			{
				_quantity = value;

                if (AmountChanged != null)
                {
                    AmountChanged();
                }
			}
		}

		public decimal GrossPriceSum
		{
			get
			{
				// The line total without VAT: in the VatSum example, 250 - 50 = 200.
				decimal decGrossPriceSum = NetPriceSum - VatSum;

				return decGrossPriceSum;
			}
		}

		public decimal NetPriceSum
		{
			get
			{
				decimal decNetPriceSum = 0;

                // Uses the signed NetPrice, so a returned line gives a negative total; the
                // per-unit discount is subtracted before rounding to two decimals.
                decNetPriceSum = Math.Round((NetPrice * _quantity) - (_discount * _quantity), 2); 
                
                return decNetPriceSum;
			}
		}

		/// <summary>
		/// Sets the line so that its total with VAT becomes newNetSum. A raised price or a returned
		/// line changes the unit prices and clears the discount; a lowered price keeps the original
		/// prices and records the difference as a per-unit discount. The gross price is written
		/// through the GrossPrice setter, so it is rounded, validated and raises AmountChanged,
		/// while _netPrice and _discount are written directly.
		/// </summary>
		public void SetNewNetPriceSum(decimal orgGrossPrice, decimal orgNetPrice, decimal newNetSum, bool NoDiscountOnOpenArticles = false)
		{
            // Zero arguments fall back to the remembered originals; with NoDiscountOnOpenArticles
            // set, the arguments are used exactly as given.
            if (!NoDiscountOnOpenArticles)
		    {
                if (orgGrossPrice == 0)
                {
                    orgGrossPrice = _orgGrossPrice;
                }

                if (orgNetPrice == 0)
                {
                    orgNetPrice = _orgNetPrice;
                }
		    }

            // Undiscounted line total at the original price, the baseline that the discount branch
            // subtracts the new total from.
            decimal startNetPrice = orgNetPrice * _quantity;
			// Unit price without VAT that the new total implies: newNetSum 180, quantity 2 and
			// _vat 25 give 180 / 2 / 1.25 = 72. _quantity must be nonzero, because decimal
			// division by zero throws DivideByZeroException.
			decimal newGrossPrice = newNetSum / _quantity / (1 + _vat / 100);
			// A returned line takes the new unit price with no discount; its gross price is stored
			// as the negated value, rounded by the setter.
			if (ReturnedArticle)
			{
				_netPrice = newNetSum / _quantity;
                newGrossPrice = -(newNetSum / _quantity / (1 + _vat / 100));
				GrossPrice = newGrossPrice;
				_discount = 0;
			}
			else if (newGrossPrice > orgGrossPrice)
			{
				// Price raised above the original without VAT: newNetSum 250 with quantity 2 and
				// _vat 25 gives 100 > 80, so the unit price with VAT becomes 125, the gross price
				// 100 and the discount 0.
				_netPrice = newNetSum / _quantity;
				GrossPrice = newGrossPrice;
				_discount = 0;
			}
			else
			{
				// Price lowered or unchanged: with original net 100, original gross 80, quantity 2
				// and newNetSum 180, the prices stay 100 and 80 and the discount becomes (200 -
				// 180) / 2 = 10, so NetPriceSum gives 200 - 20 = 180.
				GrossPrice = orgGrossPrice;
				_netPrice = orgNetPrice;
				_discount = Math.Round((startNetPrice - newNetSum) / _quantity, 2);
			}
            // The originals are recorded only while still unset (zero or below), or always on open
            // articles, so later calls keep measuring discounts against the first price.
            if (NoDiscountOnOpenArticles || _orgNetPrice <= 0)
            {
                _orgNetPrice = _netPrice;
            }
            if (NoDiscountOnOpenArticles || _orgGrossPrice <= 0)
            {
                _orgGrossPrice = _grossPrice;
            }

            // Raised again even though the GrossPrice setter above already raised it, so listeners
            // run twice per call.
            if (AmountChanged != null)
            {
                AmountChanged();
            }

		}

		public int CentralSaleId
		{
			get
			{
				return _centralSaleId;
			}
			set
			{
				_centralSaleId = value;
			}
		}

		public string DiscountType
		{
			get
			{
				// A null type reads as "Currency", so DiscountDescription treats it as an amount
				// discount.
				if (_discountType != null)
				{
					return _discountType;
				}
				else
				{
					return "Currency";
				}
			}
			set
			{
				_discountType = value;
			}
		}

		public decimal DiscountPercent
		{
			get
			{
				return _discountPercent;
			}
			set
			{
				_discountPercent = value;
			}
		}
#endregion

		public override string ToString()
		{
			// One-line diagnostic dump of the article number and the unit and line amounts; it
			// reads the obsolete Discount property and the derived sums, so it reflects their
			// current calculation.
			string sResult = 
				String.Format("ArticleNumber: [{0}], ",_articleNumber) +
				String.Format("Quantity: [{0}], ",_quantity) +
				String.Format("Net(sum): [{0} ({1})], ",NetPrice, NetPriceSum) +
				String.Format("Gross(sum): [{0} ({1})], ",GrossPrice, GrossPriceSum) +
				String.Format("Vat(sum): [{0} ({1})], ",Vat, VatSum) +
				String.Format("Discount: [{0}], ",Discount);
			
			return sResult;
		}

		/// <summary>
		/// Passes the check to the owning receipt; with no receipt attached there is nothing to
		/// validate and the call returns without effect.
		/// </summary>
		public void ValidateChange()
		{
			if (_receiptEntry != null)
			{
				_receiptEntry.ValidateChange();
			}
		}

        
		public string GroupName
		{
			get
			{
			
				return _groupName;
			}
			set
			{
				ValidateChange();
				_groupName = value;
			}
		}

		public int Account
		{
			get
			{
			
				return _account;
			}
			set
			{
				ValidateChange();
				_account = value;
			}
		}

		/// <summary>
		/// Changing the flag flips the sign that NetPrice and GrossPrice report, but it does not
		/// validate the change or raise AmountChanged.
		/// </summary>
		public bool ReturnedArticle
		{
			get
			{
				return _return;
			}
			set
			{
				_return = value;
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		public int OrderRowInVisma
		{
			get
			{
				return _orderRowInVisma;
			}
			set
			{
				_orderRowInVisma = value;
			}
		}

		public ArticleTypeEnum ArticleType
		{
			get
			{
				return _articleType;
			}
			set
			{
				_articleType = value;
			}
		}

		public decimal MarginProfit
		{
			get
			{
                // For commission sales the margin is the commission share of the line total:
                // PriceSumIncVat 200 with _commissionValue 25 gives 200 - 150 = 50.
                if (ArticleType == ArticleTypeEnum.CommissionSale)
                {
                    return PriceSumIncVat - (PriceSumIncVat * ((100 - _commissionValue) / 100));
                }
                
				// Line total minus cost for the whole quantity: 250 - 60 * 2 = 130. CostPrice is
				// itself commission-based for commission sales, though that case returns above.
				return PriceSumIncVat - CostPrice * _quantity;
			}
		}

		public decimal MarginProfitTax
		{
			get { return _marginProfitTax; }
			set { _marginProfitTax = value; }
		}

		public decimal MarginProfitTaxSum
		{
			get
			{
				// Extracts the VAT contained in the margin: MarginProfit 50 at a rate of 25 gives
				// 50 * (1 - 1 / 1.25) = 10. A zero rate yields 0.
				if (_marginProfitTax != 0)
				{
					decimal vat = MarginProfit * (1 - (1 / (1 + _marginProfitTax / 100)));
					// A negative margin, as on a loss or a returned line, yields no VAT rather
					// than a negative amount.
					if (vat < 0)
						vat = 0;
					return (vat);
				}
				return 0;
			}
		}

		public decimal CommissionValue
        {
            get { return _commissionValue; }
            set { _commissionValue = value; }
        }
		
		public decimal CardAmount { get; set; }

	    public CardTypeEnum CardType { get; set; }

	    public DateTime CardValidTo { get; set; }

	    public string CardNumber { get; set; }

	    public CardOpType OpType { get; set; }

	    public string CardNote { get; set; }

		public string CostCenter { get; set; }

		public string Project { get; set; }

        public string CentralOrderV2Id { get; set; }

        public string PrepayNumber { get; set; }

	    public string CentralOrderV2Origin { get; set; }
		
		public string V3OrderOrigin { get; set; }

		public V3OrderOriginTypeEnum V3OrderOriginType { get; set; }

		public string V3OrderOriginName { get; set; }

        public List<DiscountInformation> DiscountInfo { get; set; }

        public bool RequiresIDCard { get; set; }

        public int AgeLimit { get; set; }

        public List<String> ConnectedArticles { get; set; }

        public ArticleGoodsType GoodsType { get; set; }

        public string RepurchaseArticleGuid { get; set; }

        public ExternalOrderInfo OrderInfo { get; set; }

		/// <summary>
		/// Returns a new detached entry with the same values, a DatastoreId of 0 and a fresh
		/// PostAddProcessingFlag. It has no receipt, group, group id or event handlers, so its
		/// setters do not validate and its Group getter has no loader until one is attached.
		/// </summary>
		public object Clone()
		{
			// The raw _grossPrice and _netPrice are copied, not the signed getters, so
			// ReturnedArticle alone restores the sign. CostPrice copies the value the getter
			// computes, which for commission sales is the derived cost. ArticleGuid stays the
			// same, and DiscountInfo and ConnectedArticles refer to the same list instances as the
			// original, so adding to a list in one shows in the other.
			return new ReceiptArticleEntry()
			{
				Account = Account,
				ArticleGuid = ArticleGuid,
				ArticleType = ArticleType,
				ArticleNumber = ArticleNumber,
				ArticleSetPrintOption = ArticleSetPrintOption,
				Barcode = Barcode,
				CardAmount = CardAmount,
				CardNote = CardNote,
				CardNumber = CardNumber,
				CardType = CardType,
				CardValidTo = CardValidTo,
				CentralSaleId = CentralSaleId,
				ChangeFlag = ChangeFlag,
				CommissionValue = CommissionValue,
				CostPrice = CostPrice,
				DatastoreId = 0,
				DeleteFlag = DeleteFlag,
				Description = Description,
				DiscountIsInsuranceRefund = DiscountIsInsuranceRefund,
				DiscountIsPrepayment = DiscountIsPrepayment,
				DiscountPercent = DiscountPercent,
				DiscountSum = DiscountSum,
				DiscountType = this.DiscountType,
				ExternalOrderLineNumber = ExternalOrderLineNumber,
				GrossPrice = _grossPrice,
				GroupName = GroupName,
				InheritDiscount = InheritDiscount,
				IsArticleSetArticle = IsArticleSetArticle,
				IsArticleSetPartArticle = IsArticleSetPartArticle,
				IgnoreSetsAndCampaigns = IgnoreSetsAndCampaigns,
				CentralOrderV2Id = CentralOrderV2Id,
				CentralOrderV2Origin = CentralOrderV2Origin,
				IsOrderV2Article = IsOrderV2Article,
				PrepayNumber = PrepayNumber,
				MarginProfitTax = MarginProfitTax,
				Name = Name,
				NetPrice = _netPrice,
				OpType = OpType,
				OrderRowInVisma = OrderRowInVisma,
				Quantity = Quantity,
				ReturnedArticle = ReturnedArticle,
				SerialNumber = SerialNumber,
				Text = Text,
				totArtDiscVat = totArtDiscVat,
				totVat = totVat,
				Vat = Vat,
				VoucherNote = VoucherNote,
				VoucherPrinted = VoucherPrinted,
				NonAccumulative = NonAccumulative,
				CostCenter = CostCenter,
				Project = Project,
				ExternalDiscountType = ExternalDiscountType,
				PreText = PreText,
				PostText = PostText,
				DiscountInfo = DiscountInfo,
				IsTakeAway = IsTakeAway,
				V3OrderOrigin = V3OrderOrigin,
				V3OrderOriginType = V3OrderOriginType,
				V3OrderOriginName = V3OrderOriginName,
				TicketType = TicketType,
				GroupGuid = GroupGuid,
				TicketOrderRef = TicketOrderRef,
				PostAddProcessingFlag = new PostAddProcessingFlag()
				{
					NeedProcessing = false,
					QuantityChange = 0
				},
				_orgNetPrice = _orgNetPrice,
				_orgGrossPrice = _orgGrossPrice,
				RequiresIDCard = RequiresIDCard,
				AgeLimit = AgeLimit,
				ConnectedArticles = ConnectedArticles,
				OrderInfo = OrderInfo
			};
		}
    }
}
