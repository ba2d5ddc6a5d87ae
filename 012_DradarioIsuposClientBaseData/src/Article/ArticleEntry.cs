/*
 * Holds one sales article for the client: its identity, texts, barcodes, prices, VAT, account and
 * voucher settings. It reads and writes these values through .NET custom serialization. Prices go
 * through a dictionary of PriceListEntry keyed by price list id, chosen by the static
 * CurrentPriceListId, and fall back to local fields only when that dictionary is null or empty.
 * VAT, article type and account number are partly worked out at read time from static settings
 * that every instance shares (Vat0–Vat6, VatMarginProfit, DefaultVatType, DefaultArticleType,
 * DefaultAccounts, UseAccountCodesOnArticles), so those settings must be assigned before the
 * derived properties are read. Host code plugs in behaviour through events and static delegates:
 * group loading, adding to a receipt, article-set VAT text and lookup by article number.
 * AccountTranslation is the lookup from article type and VAT type to account number that backs
 * AccountNumber.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.WebAPI;

namespace Dradario.Isupos.Client.Base.Data.Article
{
    /// <summary>
    /// Serialized by hand: the SerializationInfo constructor and GetObjectData name each value with
    /// a string key, so renaming a key on either side means stored data no longer fills that member
    /// and it keeps its constructor default.
    /// </summary>
    [Serializable()]
    public class ArticleEntry : DataEntry, ISerializable
    {
        /// <summary>
        /// Defaults for a newly created article are _isMinor94 true (OpenArticle uses the stored
        /// flag), CentralStatus Create and FirstCreated now. The serialization constructor instead
        /// starts from Unknown, DateTime.MinValue and _isMinor94 false.
        /// </summary>
        public ArticleEntry()
        {
            this._campaigns = new List<CampaignEntry>();
            this._group = null;
            this._groupId = 0;
            _priceListDic = new Dictionary<string, PriceListEntry>();
            _connectedArticles = new List<string>();
            _productModel = "";
            _attributes = "";
            ForLegal = "";
            _isMinor94 = true;
            CentralStatus = ArticleCentralStatusEnum.Create;
            VoucherCopies = 1;
            FirstCreated = DateTime.Now;
            BarcodeAlternatives = new List<string>();
            GoodsType = ArticleGoodsType.NotSet;
        }

        /// <summary>
        /// Raised by AddToReceipt with this article and the requested quantity; the subscriber
        /// decides what adding to the current receipt does.
        /// </summary>
        public delegate void AddToCurrentReceiptHandler(ArticleEntry articleEntry, decimal quantity);

        public event AddToCurrentReceiptHandler AddToCurrentReceipt;

        public string ForLegal { get; set; }

        /// <summary>
        /// Selects how OpenArticle is answered: true returns _openArticle, false derives openness
        /// from a zero NetPrice. It is true after the default constructor and after any OpenArticle
        /// assignment, and false after reading a stream that has no _isMinor94 entry.
        /// </summary>
        private bool _isMinor94;

        #region Local Fields
        // Properties stored locally to base class
        // Primary key is inherited from DataEntry base class
        protected string _articleNumber;    // Primary key for article
        protected string _name;             // Short description of the article ~50 char
        protected string _description;      // More verbose description of the article ~255 char
        protected string _text;             // Lenghtly description of the article ~700 char
        protected string _barcode;          // Barcode
        /// <summary>
        /// Used only while the price list dictionary is null or empty, and the same holds for
        /// _netPrice. Once the dictionary has entries, GrossPrice and NetPrice read and write a
        /// PriceListEntry and these fields keep whatever they held.
        /// </summary>
        protected decimal _grossPrice;       // Gross price i.e. inc. VAT
        protected decimal _netPrice;         // Net Price i.e excl. VAT
        /// <summary>
        /// The Vat getter returns the configured static rate for _vatType, so this raw value only
        /// decides the result while _vatType is Undefined.
        /// </summary>
        protected decimal _vat;              // Article Vat rate i.e. 0.25m = 25%
        /// <summary>
        /// Set only when a stream carries the int-valued _vat key; GetObjectData never writes it
        /// back.
        /// </summary>
        protected decimal _vatOld;              // Article Vat rate i.e. 0%, 25% Depricated
        protected int _altVat;              // Alternative Vat rate i.e. 0%, 25% Depricated
        protected bool _stocked;             // Whether the article is stocked or not
        protected decimal _costPrice;        // The cost of buying the article
        protected List<CampaignEntry> _campaigns; // List of campaigns for the article
        protected ArticleGroupEntry _group;  // The group the article belongs to
        protected string _groupName;        // The group name as defined in the CSV file.
        /// <summary>
        /// Also drives ArticleType while _articleType is Undefined. AccountNumber returns it only
        /// while UseAccountCodesOnArticles is true.
        /// </summary>
        protected int _accountNumber;       // Article ‐ Account code which connects the article to a revenue account.
        protected int _groupId;             // Group Pk reference
        protected bool _openArticle;        // Open article where amount is set at checkout.
        protected string _unit;             // The unit the article is sold in typically pcs/pc or kg

        protected bool _active;      // Whether the article is active
        protected bool _useScale;            // Whether the article should be weighed before purchase

        // Accessor
        protected ArticleTypeEnum _articleType;
        // Local set
        protected ArticleVatType _vatType;

        /// <summary>
        /// Backs ConnectedArticles and both joined string forms; it must be non-null when
        /// ConnectedArticlesString or ConnectedArticlesCentral is read, since they call ToArray on
        /// it.
        /// </summary>
        protected List<string> _connectedArticles;

        protected decimal _commissionValue;

        // Voucher stuff
        protected bool _showVoucherEditDialog;
        protected string _voucherDialogTexts;

        // PriceList stuff
        protected Dictionary<string, PriceListEntry> _priceListDic;

        /// <summary>
        /// Both start as empty strings, and the stream reader ignores stored nulls for them, so
        /// they stay non-null unless a caller assigns null.
        /// </summary>
        protected string _productModel;
        protected string _attributes;

        #endregion

        #region Properties
        /// <summary>
        /// Shared by every article: true makes AccountNumber return the stored number, false makes
        /// it look up DefaultAccounts by article type and VAT type.
        /// </summary>
        public static bool UseAccountCodesOnArticles { get; set; }
        /// <summary>
        /// Create for new articles and Unknown for deserialized ones, unless the stream has a
        /// _centralStatus entry.
        /// </summary>
        public ArticleCentralStatusEnum CentralStatus { get; set; }

        /// <summary>
        /// Optional alternative rates and accounts; null means not set, and they pass through
        /// serialization as nullable values.
        /// </summary>
        public decimal? VatRateTakeAway { get; set; }
        public int? AccountTakeAway { get; set; }

        public decimal? VatRateServiceRepair { get; set; }
        public int? AccountServiceRepair { get; set; }

        /// <summary>
        /// Article number/SKU number
        /// </summary>
        public string ArticleNumber
        {
            set { _articleNumber = value; }
            get { return _articleNumber; }
        }
        /// <summary>
        /// Article item name/title
        /// </summary>
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        /// <summary>
        /// Short Description of article
        /// </summary>
        public string Description
        {
            set { _description = value; }
            get { return _description; }
        }
        /// <summary>
        /// Long description of the article
        /// </summary>
        public string Text
        {
            set { _text = value; }
            get { return _text; }
        }
        /// <summary>
        /// Barcode
        /// </summary>
        public string Barcode
        {
            set { _barcode = value; }
            get { return _barcode; }
        }
        /// <summary>
        /// Gross price
        /// </summary>
        public decimal GrossPrice
        {
            // Looks up the entry for CurrentPriceListId and returns its PriceExVat. If that id is
            // missing, the loop returns from the first entry the dictionary enumerates. For
            // example, with entries "A" and "B" and current id "C", the result comes from
            // whichever of the two enumerates first.
            get
            {
                if (_priceListDic != null && _priceListDic.Count > 0)
                {
                    // With entries present, CurrentPriceListId must be non-null, because
                    // Dictionary.ContainsKey throws ArgumentNullException on a null key. It is
                    // null when neither it nor DefaultPriceListId has been set.
                    if (_priceListDic.ContainsKey(CurrentPriceListId))
                    {
                        return _priceListDic[CurrentPriceListId].PriceExVat;
                    }
                    else
                    {
                        foreach (PriceListEntry pl in _priceListDic.Values)
                        {
                            return pl.PriceExVat;
                        }
                    }
                }
                // Reached only when the dictionary is null or empty.
                return _grossPrice;
            }
            // Mirrors the getter. It writes the matching entry; if there is none, it writes only
            // the first enumerated entry, because the break stops after one; with no entries it
            // writes the local field. Setting a price never creates a price list entry.
            set
            {
                if (_priceListDic != null && _priceListDic.Count > 0)
                {
                    if (_priceListDic.ContainsKey(CurrentPriceListId))
                    {
                        _priceListDic[CurrentPriceListId].PriceExVat = value;
                    }
                    else
                    {
                        foreach (PriceListEntry pl in _priceListDic.Values)
                        {
                            pl.PriceExVat = value;
                            break;
                        }
                    }
                }
                else
                {
                    _grossPrice = value;
                }
            }
        }
        /// <summary>
        /// Net price
        /// </summary>
        public decimal NetPrice
        {
            // Same lookup as GrossPrice, but it reads the entry's PriceIncVat and falls back to
            // _netPrice when there are no entries.
            get
            {
                if (_priceListDic != null && _priceListDic.Count > 0)
                {
                    if (_priceListDic.ContainsKey(CurrentPriceListId))
                    {
                        return _priceListDic[CurrentPriceListId].PriceIncVat;
                    }
                    else
                    {
                        foreach (PriceListEntry pl in _priceListDic.Values)
                        {
                            return pl.PriceIncVat;
                        }
                    }
                }
                return _netPrice;
            }
            // Same three-way choice as the GrossPrice setter, writing PriceIncVat.
            set
            {
                if ((_priceListDic != null) && (_priceListDic.Count > 0))
                {
                    if (_priceListDic.ContainsKey(CurrentPriceListId))
                    {
                        this._priceListDic[CurrentPriceListId].PriceIncVat = value;
                    }
                    else
                    {
                        foreach (PriceListEntry pl in this._priceListDic.Values)
                        {
                            pl.PriceIncVat = value;
                            break;
                        }
                    }
                }
                else
                {
                    _netPrice = value;
                }
            }
        }

        public decimal CommissionValue
        {
            get { return _commissionValue; }
            set { _commissionValue = value; }
        }

        /// <summary>
        /// VAT Rate    (e.g. 0.25m for 25%)
        /// </summary>
        public decimal Vat
        {
            // Maps the stored VAT type back to the shared static rate, so changing a static rate
            // changes every article of that type. Example: with Vat2 = 0.25, assigning 0.25 stores
            // type Vat2; if Vat2 is later set to 0.20, this returns 0.20.
            get { return GetVat(_vatType, _vat); }
            // Classifies the value against the static rates first. A value that matches none of
            // them gets DefaultVatType, so the getter then returns the default type's rate rather
            // than the value assigned. For example, assigning 0.10 when no static rate equals 0.10
            // reads back as the rate of DefaultVatType.
            set { _vatType = GetVatType(value); _vat = value; }
        }

        public string VatText
        {
            get
            {
                // An article set with zero VAT gets its rate text from the static
                // ResolveArticleSetVat delegate, or "n/a" when none is set. The comparison is
                // decimal, so 0.00m also counts as zero.
                if (this.ArticleType == ArticleTypeEnum.ArticleSet && this.Vat == 0)
                {
                    if (ResolveArticleSetVat != null)
                    {
                        return ResolveArticleSetVat(this.ArticleNumber);
                    }
                    else
                    {
                        return "n/a";
                    }
                }
                else
                {
                    // Formats with up to two decimals and no trailing zeros, using the current
                    // culture: 0.2500m gives 0.25, and 0m gives 0.
                    return string.Format("{0:0.##}", this.Vat);		 
                }
            }
        }

        ///<summary>
		/// Group Name (This is used while importing articles).
		/// </summary>
		public string GroupName
        {
            set { _groupName = value; }
            get { return _groupName; }
        }
        /// <summary>
        /// Quantity Unit: pcs, kg, litre etc.
        /// </summary>
        public string Unit
        {
            set { _unit = value; }
            get { return _unit; }
        }
        /// <summary>
        /// Account number
        /// </summary>
        public int AccountNumber
        {
            get
            {
                // With account codes on articles, the stored number is returned as is, even when
                // it is 0.
                if (UseAccountCodesOnArticles)
                {
                    return _accountNumber;
                }
                else
                {
                    // Commission sales use the margin-profit account for the article's VAT type.
                    // DefaultAccounts must be set on this path, and a type and VAT pair with no
                    // mapping yields 0.
                    if (this.ArticleType == ArticleTypeEnum.CommissionSale)
                    {
                        return DefaultAccounts.GetAccount(ArticleTypeEnum.GoodsMarginProfit, this.VatType);
                    }
                    else
                    {
                        return DefaultAccounts.GetAccount(this.ArticleType, this.VatType);
                    }
                }
            }
            set { _accountNumber = value; }
        }

        /// <summary>
        /// Article Type
        /// </summary>
        public ArticleTypeEnum ArticleType
        {
            set { _articleType = value; }
            get
            {
                // An undefined type is inferred from the raw _accountNumber field, not from the
                // AccountNumber property, so the two getters never call each other. Example:
                // _accountNumber 3052 gives Goods, while 0 or any unlisted number gives the static
                // DefaultArticleType.
                if (_articleType == ArticleTypeEnum.Undefined)
                {
                    switch (this._accountNumber) // based on account number
                    {
                        case 2421:
                            return ArticleTypeEnum.GiftCard;
                        case 3041:
                        case 3042:
                        case 3043:
                        case 3044:
                            return ArticleTypeEnum.Service;
                        case 3051:
                        case 3052:
                        case 3053:
                        case 3054:
                            return ArticleTypeEnum.Goods;
                        default:
                            return ArticleEntry.DefaultArticleType;
                    }
                }
                else
                {
                    return _articleType;
                }
            }
        }

        /// <summary>
        /// Vat Type
        /// </summary>
        public ArticleVatType VatType
        {
            set { _vatType = value; }
            // Undefined is answered with the shared DefaultVatType. That answer also selects the
            // account in AccountNumber and the rate in GetVat.
            get
            {
                // If no VAT type is defined, then the Default VAT rate is returned
                if (_vatType == ArticleVatType.Undefined)
                    return DefaultVatType;

                return _vatType;
            }
        }
        /// <summary>
        /// (ON/OFF)
        /// Whether the article is an open article, where amount is defined at checkout (OR negative amounts?)
        /// </summary>
        public bool OpenArticle
        {
            // Assigning also sets _isMinor94, so from then on the stored flag is returned.
            set { _openArticle = value; _isMinor94 = true; }
            get
            {
                // Without the flag, an article is open exactly when NetPrice is 0, which reads the
                // current price list entry if there is one.
                if (!_isMinor94)
                {
                    if (this.NetPrice == 0.0m)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return _openArticle;
                }
            }
        }
        /// <summary>
        /// Whether the article is active presumably
        /// Not used?
        /// </summary>
        public bool Active
        {
            set { _active = value; }
            get { return _active; }
        }
        /// <summary>
        /// Whether the article is in stock
        /// Not used?
        /// </summary>
        public bool Stocked
        {
            set { _stocked = value; }
            get { return _stocked; }
        }
        /// <summary>
        /// The cost of the article
        /// Not used?
        /// </summary>
        public decimal CostPrice
        {
            set { _costPrice = value; }
            get { return _costPrice; }
        }
        /// <summary>
        /// List of campaigns (Not used)
        /// </summary>
        public List<CampaignEntry> Campaigns
        {
            set { _campaigns = value; }
            get { return _campaigns; }
        }

        /// <summary>
        /// Raised by the Group getter to fetch the group lazily; the handler receives this article.
        /// </summary>
        public delegate ArticleGroupEntry LoadArticleGroupEntryHandler(ArticleEntry articleEntry);

        public event LoadArticleGroupEntryHandler LoadArticleGroupEntry;
        /// <summary>
        /// Group of the article
        /// </summary>
        public ArticleGroupEntry Group
        {
            // Loads on first read through LoadArticleGroupEntry. With no subscriber the result
            // stays null, and a null result is retried on the next read. If several handlers are
            // subscribed, the value from the last one invoked is kept.
            get
            {
                // Lazyloading
                if (_group == null)
                {
                    if (LoadArticleGroupEntry != null) // Only if/when assigned
                    {
                        _group = LoadArticleGroupEntry(this);
                    }
                }
                return _group;
            }
            set { this._group = value; }
        }
        /// <summary>
        /// (ON/OFF)
        /// Whether the article should be weighed at checkout
        /// </summary>
        public bool UseScale
        {
            set { _useScale = value; }
            get { return _useScale; }
        }

        /// <summary>
        /// Dictionary of the pricelist of the article
        /// </summary>
        public Dictionary<string, PriceListEntry> PriceListDictionary
        {
            // Replacing the dictionary changes which prices GrossPrice and NetPrice use; null or
            // an empty dictionary makes them fall back to the local price fields.
            set { _priceListDic = value; }
            get { return _priceListDic; }
        }

        public bool ShowVoucherEditDialog
        {
            set { _showVoucherEditDialog = value; }
            get { return _showVoucherEditDialog; }
        }
        public string VoucherDialogTexts
        {
            set { _voucherDialogTexts = value; }
            get { return _voucherDialogTexts; }
        }

        public VoucherPrinterEnum VoucherPrinter { get; set; }
        public VoucherPrintTypeEnum VoucherPrintType { get; set; }
        /// <summary>
        /// Starts at 1 in both constructors; a stored value below 1 is raised to 1 when read.
        /// </summary>
        public int VoucherCopies { get; set; }
        
        public string GroupGuid { get; set; }
        public List<string> ConnectedArticles
        {
            set { _connectedArticles = value; }
            get { return _connectedArticles; }
        }

        public string ConnectedArticlesString
        {
            get
            {
                // Readable form: ["A","B"] gives "A, B"; an empty list gives an empty string.
                return string.Join(", ", _connectedArticles.ToArray());                
            }
        }

        public string ConnectedArticlesCentral
        {
            get
            {
                // Round trips through the setter below: ["A","B"] gives "A<[|]>B".
                return string.Join("<[|]>", _connectedArticles.ToArray());
            }
            set
            {
                // Empty pieces are dropped, so "A<[|]><[|]>B" gives ["A","B"] and an empty string
                // gives an empty list. The result replaces the current list rather than merging
                // into it.
                string[] l = value.Split(new string[]{ "<[|]>"}, StringSplitOptions.RemoveEmptyEntries);
                ConnectedArticles = l.ToList();
            }
        }

        public string ProductModel
        {
            get { return _productModel; }
            set { _productModel = value; }
        }

        public string Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        public bool NonAccumulative { get; set; }

        public bool AskForSerialNumber { get; set; }

        public string CostCenter { get; set; }
        public string Project { get; set; }

        /// <summary>
        /// Set to now for new articles and to DateTime.MinValue after reading a stream without
        /// _firstCreated. GetObjectData fills in the current time for an article that has no
        /// datastore id yet.
        /// </summary>
        public DateTime FirstCreated { get; set; }
        public bool IsQuickButton { get; set; }
        public string ButtonColor { get; set; }

        public List<ProductFile> ProductFiles { get; set; }

        public TicketTypeEnum TicketType { get; set; }

        public int? DisplayOrder { get; set; }

        public ArticleGoodsType GoodsType { get; set; }

        #region Guids for relations

        public string BrandGuid { get; set; }
        public string LocationGuid { get; set; }
        public string SupplierGuid { get; set; }
        public string ProductModelGuid { get; set; }
        public string AccountCodeGuid { get; set; }

        #endregion

        /// <summary>
        /// Overrides HasFixedUnitSize with an explicit answer; passing null returns to the
        /// type-based rule.
        /// </summary>
        public void SetFixedUnitSize(bool? hasFixedUnitSize)
        {
            this._hasFixedUnitSize = hasFixedUnitSize;
        }

        private bool? _hasFixedUnitSize;

        public bool HasFixedUnitSize
        {
            get
            {
                if (_hasFixedUnitSize.HasValue)
                {
                    return _hasFixedUnitSize.Value;
                }
                // Without an override, every article type other than the four listed has a fixed
                // unit size.
                switch (this.ArticleType)
                {
                    case ArticleTypeEnum.GoodsWithAccumulation:
                    case ArticleTypeEnum.Undefined:
                    case ArticleTypeEnum.GoodsMarginProfit:
                    case ArticleTypeEnum.ArticleSet:
                        break;
                    default:
                        return true;
                }
                // For the four listed types, only a non-accumulative article that asks for a
                // serial number or shows the voucher edit dialog counts as fixed. Example:
                // GoodsMarginProfit with NonAccumulative and AskForSerialNumber both set returns
                // true, and with NonAccumulative false it returns false.
                if(this.NonAccumulative)
                {
                    if(this.AskForSerialNumber || this.ShowVoucherEditDialog)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public decimal UnitSize
        {
            get
            {
                // No size set means one unit, so the result is 1.0.
                if(!_unitSize.HasValue)
                {
                    return 1.0M;
                }
                return _unitSize.Value;
            }
        }
        private decimal? _unitSize;

        /// <summary>
        /// Null clears the size, so UnitSize goes back to 1.0.
        /// </summary>
        public void SetUnitSize(decimal? unitSize)
        {
            this._unitSize = unitSize;
        }

        public bool? RequiresIDCard { get; set; }
        public int? AgeLimit { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Returns Articlenumber, Barcode , NetPrice and VATrate
        /// </summary>
        /// <returns></returns>
        public string ToString()
        {
            // Prints the raw _vat field rather than the Vat property, so the printed rate can
            // differ from what Vat returns.
            return String.Format("Id: [{0}], ArtNum: [{1}], Barcode: [{2}], NetPrice: [{3}], Vat: [{4}]", DatastoreId, _articleNumber, _barcode, NetPrice, _vat);
        }

        public List<string> BarcodeAlternatives { get; set; }
        public List<string> BarcodeList
        {
            // Builds a new list on every read: Barcode first when it is not blank, then the
            // alternatives in order, with no removal of duplicates. Editing the returned list
            // changes nothing on the article.
            get
            {
                List<string> l = new List<string>();
                if(!string.IsNullOrWhiteSpace(Barcode))
                {
                    l.Add(Barcode);
                }
                if(BarcodeAlternatives != null)
                {
                    l.AddRange(BarcodeAlternatives);
                }
                return l;
            }
        }

        public void AddToReceipt(decimal quantity = 1.0M)
        {
            // With no subscriber this does nothing; quantity defaults to one unit.
            if (AddToCurrentReceipt != null)
            {
                AddToCurrentReceipt(this, quantity);
            }
        }

        #endregion

        #region ISerializable method impl

        /// <summary>
        /// Default constructor setting some defaults
        /// Used by serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        /// <remarks>
        /// DO NOT REMOVE, as Client using the constructor
        /// </remarks>
        public ArticleEntry(SerializationInfo info, StreamingContext ctxt)
        {
            // Defaults come first. Every key missing from the stream keeps the value set here, so
            // Undefined types fall back to the derived logic in ArticleType and VatType.
            // _isMinor94 false makes OpenArticle depend on NetPrice until an _isMinor94 entry says
            // otherwise.
            _articleType = ArticleTypeEnum.Undefined;
            _vatType = ArticleVatType.Undefined;
            VoucherPrinter = VoucherPrinterEnum.None;
            VoucherPrintType = VoucherPrintTypeEnum.Collected;
            _showVoucherEditDialog = false;
            _voucherDialogTexts = "";
            _connectedArticles = new List<string>();
            _productModel = "";
            _attributes = "";
            ForLegal = "";
            NonAccumulative = false;
            AskForSerialNumber = false;
            _isMinor94 = false;
            CentralStatus = ArticleCentralStatusEnum.Unknown;
            VoucherCopies = 1;
            this._campaigns = new List<CampaignEntry>(); // Empty list

            FirstCreated = DateTime.MinValue;
            GroupGuid = "";

            IsQuickButton = true;
            TicketType = TicketTypeEnum.None;
            DisplayOrder = 0;

            ProductFiles = new List<ProductFile>();

            BarcodeAlternatives = new List<string>();

            // Walks the stored entries in stream order and matches each by key name, skipping
            // unknown keys. Each cast assumes the stored type, so a key holding another type
            // throws InvalidCastException.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                switch (enumerator.Name)
                {
                    case "_articleNumber":
                        _articleNumber = (string)enumerator.Value;
                        break;
                    case "_name":
                        _name = (string)enumerator.Value;
                        break;
                    case "_description":
                        _description = (string)enumerator.Value;
                        break;
                    case "_barcode":
                        _barcode = (string)enumerator.Value;
                        break;
                    case "_grossPrice":
                        _grossPrice = (decimal)enumerator.Value;
                        break;
                    case "_netPrice":
                        _netPrice = (decimal)enumerator.Value;
                        break;
                    case "_vat":
                        // The _vat key holds an int, which is unboxed and then widened to decimal.
                        // If both _vat and _vat2 are present, whichever comes later in the stream
                        // wins.
                        this._vatOld = (decimal)(int)enumerator.Value;
                        this._vat = this._vatOld;
                        break;
                    case "_vat2":
                        // _vat2 holds the decimal rate and is the only VAT key that GetObjectData
                        // writes.
                        this._vat = (decimal)enumerator.Value;
                        break;
                    case "_stocked":
                        _stocked = (bool)enumerator.Value;
                        break;
                    case "_costPrice":
                        _costPrice = (decimal)enumerator.Value;
                        break;
                    case "_campaigns":
                        // A stored null keeps the empty list from the defaults; the other null
                        // checks below work the same way.
                        if (enumerator.Value != null)
                        {
                            _campaigns = (List<CampaignEntry>)enumerator.Value;
                        }
                        break;
                    case "_groupId":
                        _groupId = (int)enumerator.Value;
                        break;
                    case "_accountNumber":
                        _accountNumber = (int)enumerator.Value;
                        break;
                    case "_groupName":
                        _groupName = (string)enumerator.Value;
                        break;
                    case "_openArticle":
                        _openArticle = (bool)enumerator.Value;
                        break;
                    case "_unit":
                        _unit = (string)enumerator.Value;
                        break;
                    case "_active":
                        _active = (bool)enumerator.Value;
                        break;
                    case "_text":
                        _text = (string)enumerator.Value;
                        break;
                    case "_useScale":
                        _useScale = (bool)enumerator.Value;
                        break;
                    case "_priceListList":
                        // Rebuilds the dictionary keyed by PriceListId, so a duplicate id makes
                        // Add throw ArgumentException. Without this key the dictionary stays null
                        // and the price properties use the local fields.
                        List<PriceListEntry> priceList = (List<PriceListEntry>)enumerator.Value;
                        _priceListDic = new Dictionary<string, PriceListEntry>(priceList.Count);
                        foreach (PriceListEntry pl in priceList)
                        {
                            _priceListDic.Add(pl.PriceListId, pl);
                        }
                        break;
                    case "_vatType":
                        _vatType = (ArticleVatType)enumerator.Value;
                        break;
                    case "_articleType":
                        _articleType = (ArticleTypeEnum)enumerator.Value;
                        // A stored Debit type is read back as ValueCard, so the next save writes
                        // ValueCard.
                        if (_articleType == ArticleTypeEnum.Debit)
                            _articleType = ArticleTypeEnum.ValueCard;
                        break;
                    case "_voucherPrinter":
                        if (enumerator.Value != null)
                        {
                            VoucherPrinter = (VoucherPrinterEnum)enumerator.Value;
                        }
                        break;
                    case "_voucherPrintType":
                        if (enumerator.Value != null)
                        {
                            VoucherPrintType = (VoucherPrintTypeEnum)enumerator.Value;
                        }
                        break;
                    case "_showVoucherEditDialog":
                        if (enumerator.Value != null)
                        {
                            ShowVoucherEditDialog = (bool)enumerator.Value;
                        }
                        break;
                    case "_voucherDialogTexts":
                        if (enumerator.Value != null)
                        {
                            VoucherDialogTexts = (string)enumerator.Value;
                        }
                        break;
                    case "_connectedArticles":
                        if (enumerator.Value != null)
                        {
                            _connectedArticles = (List<string>)enumerator.Value;
                        }
                        break;
                    case "_productModel":
                        if (enumerator.Value != null)
                        {
                            _productModel = (string)enumerator.Value;
                        }
                        break;
                    case "_attributes":
                        if (enumerator.Value != null)
                        {
                            _attributes = (string)enumerator.Value;
                        }
                        break;
                    case "_commissionValue":
                        if (enumerator.Value != null)
                        {
                            _commissionValue = (decimal)enumerator.Value;
                        }
                        break;
                    case "_forLegal":
                        if (enumerator.Value != null)
                        {
                            ForLegal = (string)enumerator.Value;
                        }
                        break;
                    case "_nonAccumulative":
                        if (enumerator.Value != null)
                        {
                            NonAccumulative = (bool)enumerator.Value;
                        }
                        break;
                    case "_askForSerialNumber":
                        if (enumerator.Value != null)
                        {
                            AskForSerialNumber = (bool)enumerator.Value;
                        }
                        break;
                    case "_isMinor94":
                        if (enumerator.Value != null)
                        {   
                            _isMinor94 = (bool)enumerator.Value;
                        }
                        break;
                    case "_costCenter":
                        if (enumerator.Value != null)
                        {
                            CostCenter = (string)enumerator.Value;
                        }
                        break;
                    case "_project":
                        if (enumerator.Value != null)
                        {
                            Project = (string)enumerator.Value;
                        }
                        break;
                    case "_centralStatus":
                        CentralStatus = (ArticleCentralStatusEnum)enumerator.Value;
                        break;
                    case "_voucherCopies":
                        if (enumerator.Value != null)
                        {
                            // Example: a stored 0 or -2 becomes 1.
                            VoucherCopies = (int)enumerator.Value;
                            if(VoucherCopies < 1)
                            {
                                VoucherCopies = 1;
                            }
                        }
                        break;
                    case "_firstCreated":
                        FirstCreated = (DateTime)enumerator.Value;
                        break;

                    case "VatRateTakeAway":
                        VatRateTakeAway = (decimal?)enumerator.Value;
                        break;
                    case "AccountTakeAway":
                        AccountTakeAway = (int?)enumerator.Value;
                        break;
                    case "VatRateServiceRepair":
                        VatRateServiceRepair = (decimal?)enumerator.Value;
                        break;
                    case "AccountServiceRepair":
                        AccountServiceRepair = (int?)enumerator.Value;
                        break;

                    case "GroupGuid":
                        GroupGuid = (string)enumerator.Value;
                        break;

                    case "IsQuickButton":
                        IsQuickButton = (bool)enumerator.Value;
                        break;
                    case "ButtonColor":
                        ButtonColor = (string)enumerator.Value;
                        break;
                    case "ProductFiles":
                        ProductFiles = (List<ProductFile>)enumerator.Value;
                        break;
                    case "TicketType":
                        TicketType = (TicketTypeEnum)enumerator.Value;
                        break;

                    case "_hasFixedUnitSize":
                        _hasFixedUnitSize = (bool?)enumerator.Value;
                        break;
                    case "_unitSize":
                        _unitSize = (decimal?)enumerator.Value;
                        break;
                    case "BrandGuid": BrandGuid = (string)enumerator.Value; break;
                    case "LocationGuid": LocationGuid = (string)enumerator.Value; break;
                    case "SupplierGuid": SupplierGuid = (string)enumerator.Value; break;
                    case "ProductModelGuid": ProductModelGuid = (string)enumerator.Value; break;
                    case "AccountCodeGuid": AccountCodeGuid = (string)enumerator.Value; break;
                    case "DisplayOrder":
                        // A stored null DisplayOrder becomes 0, the same as its default.
                        DisplayOrder = (int?)enumerator.Value;
                        if(DisplayOrder == null)
                        {
                            DisplayOrder = 0;
                        }
                        break;
                    case "RequiresIDCard":
                        RequiresIDCard = (bool?)enumerator.Value;
                        break;
                    case "AgeLimit":
                        AgeLimit = (int?)enumerator.Value;
                        break;
                    case "BarcodeAlternatives":
                        if (enumerator.Value != null)
                        {
                            BarcodeAlternatives = (List<string>)enumerator.Value;
                        }
                        break;
                    case "GoodsType":
                        GoodsType = (ArticleGoodsType)enumerator.Value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Used by serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        /// <remarks>
        /// DO NOT REMOVE, as Client using the constructor
        /// </remarks>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writing an article with no datastore id yet (below 1) and no creation date stamps
            // FirstCreated with the current time, so serializing can change the object itself.
            if (_datastoreId < 1 && FirstCreated == DateTime.MinValue)
            {
                FirstCreated = DateTime.Now;
            }
            info.AddValue("_articleNumber", this._articleNumber);
            info.AddValue("_name", this._name);
            info.AddValue("_description", this._description);
            info.AddValue("_barcode", this._barcode);
            info.AddValue("_grossPrice", this._grossPrice);
            info.AddValue("_netPrice", this._netPrice);
            // The rate is written only under _vat2, as a decimal; the reader still accepts the int
            // _vat key.
            info.AddValue("_vat2", this._vat);
            info.AddValue("_stocked", this._stocked);
            info.AddValue("_costPrice", this._costPrice);
            info.AddValue("_campaigns", this._campaigns);
            info.AddValue("_groupId", this._groupId);
            info.AddValue("_accountNumber", this._accountNumber);
            info.AddValue("_groupName", this._groupName);
            // The raw flag is written, not the OpenArticle result.
            info.AddValue("_openArticle", this._openArticle);
            info.AddValue("_unit", this._unit);
            info.AddValue("_active", this._active);
            info.AddValue("_text", this._text);
            info.AddValue("_useScale", this._useScale);
            // Raw fields are written, so an Undefined VAT or article type stays Undefined and is
            // derived again after reading.
            info.AddValue("_vatType", this._vatType);
            info.AddValue("_articleType", this._articleType);
            info.AddValue("_voucherPrinter", this.VoucherPrinter);
            info.AddValue("_voucherPrintType", this.VoucherPrintType);
            info.AddValue("_showVoucherEditDialog", this.ShowVoucherEditDialog);
            info.AddValue("_voucherDialogTexts", this.VoucherDialogTexts);
            info.AddValue("_connectedArticles", this._connectedArticles);
            info.AddValue("_productModel", this._productModel);
            info.AddValue("_attributes", this._attributes);
            info.AddValue("_commissionValue", this._commissionValue);

            info.AddValue("_forLegal", this.ForLegal);
            info.AddValue("_nonAccumulative", this.NonAccumulative);
            info.AddValue("_askForSerialNumber", this.AskForSerialNumber);
            // Always written as true, so a re-read article answers OpenArticle from _openArticle,
            // even if this instance was deriving it from NetPrice.
            info.AddValue("_isMinor94", true);
            info.AddValue("_centralStatus", this.CentralStatus);
            info.AddValue("_costCenter", this.CostCenter);
            info.AddValue("_project", this.Project);
            info.AddValue("_voucherCopies", this.VoucherCopies);

            info.AddValue("_firstCreated", this.FirstCreated);

            info.AddValue("VatRateTakeAway", this.VatRateTakeAway);
            info.AddValue("AccountTakeAway", this.AccountTakeAway);
            info.AddValue("VatRateServiceRepair", this.VatRateServiceRepair);
            info.AddValue("AccountServiceRepair", this.AccountServiceRepair);

            info.AddValue("GroupGuid", this.GroupGuid);

            info.AddValue("IsQuickButton", this.IsQuickButton);
            info.AddValue("ButtonColor", this.ButtonColor);

            info.AddValue("ProductFiles", this.ProductFiles);

            info.AddValue("TicketType", this.TicketType);

            info.AddValue("_hasFixedUnitSize", this._hasFixedUnitSize);
            info.AddValue("_unitSize", this._unitSize);

            info.AddValue("BrandGuid", this.BrandGuid);
            info.AddValue("LocationGuid", this.LocationGuid);
            info.AddValue("SupplierGuid", this.SupplierGuid);
            info.AddValue("ProductModelGuid", this.ProductModelGuid);
            info.AddValue("AccountCodeGuid", this.AccountCodeGuid);

            info.AddValue("DisplayOrder", this.DisplayOrder);

            info.AddValue("RequiresIDCard", this.RequiresIDCard);
            info.AddValue("AgeLimit", this.AgeLimit);

            info.AddValue("BarcodeAlternatives", this.BarcodeAlternatives);

            info.AddValue("GoodsType", this.GoodsType);

            // The price list is written only when the dictionary exists. It is written as a list
            // of its values sorted with List.Sort, which uses PriceListEntry's default comparer,
            // so the output order does not depend on dictionary order.
            if (_priceListDic != null)
            {
                List<PriceListEntry> priceList = new List<PriceListEntry>(_priceListDic.Count);
                foreach (PriceListEntry pl in _priceListDic.Values)
                {
                    priceList.Add(pl);
                }
                priceList.Sort();
                info.AddValue("_priceListList", priceList);
            }
        }
        #endregion
        #region Static
        /// <summary>
        /// Set by host code to supply VAT text for article sets whose own Vat is zero; shared by
        /// all articles and checked for null before use.
        /// </summary>
        public delegate string ResolveArticleSetVatDelegate(string articleNumber);
        public static ResolveArticleSetVatDelegate ResolveArticleSetVat;

        /// <summary>
        /// Fallback for CurrentPriceListId when no current id is set.
        /// </summary>
        public static string DefaultPriceListId { get; set; }
        public static ArticleVatType DefaultVatType { get; set; }
        public static ArticleTypeEnum DefaultArticleType { get; set; }
        private static string _currentPriceListId = null;


        /// <summary>
        /// Shared by every article, so changing it switches the price list entry that all
        /// GrossPrice and NetPrice reads and writes use. Null, empty or whitespace falls back to
        /// DefaultPriceListId; for example, "  " yields DefaultPriceListId.
        /// </summary>
        public static string CurrentPriceListId
        {
            set
            {
                _currentPriceListId = value;
            }
            get
            {
                if (_currentPriceListId == null || _currentPriceListId.Trim() == "")
                {
                    return DefaultPriceListId;
                }
                return _currentPriceListId;
            }
        }

        /// <summary>
        /// Must be set before AccountNumber is read while UseAccountCodesOnArticles is false.
        /// </summary>
        public static AccountTranslation DefaultAccounts { get; set; }

        /// <summary>
        /// Configured rates for each VAT type, compared exactly in GetVatType and returned by
        /// GetVat.
        /// </summary>
        public static decimal Vat0 { get; set; }
        public static decimal Vat1 { get; set; }
        public static decimal Vat2 { get; set; }
        public static decimal Vat3 { get; set; }
        public static decimal Vat4 { get; set; }
        public static decimal Vat5 { get; set; }
        public static decimal Vat6 { get; set; }

        public static decimal VatMarginProfit { get; set; }

        /// <summary>
        /// Checks Vat0 through Vat6 and then VatMarginProfit, and returns the first that is equal.
        /// When two types share a rate the earlier one wins: with Vat1 and Vat2 both 0.12, 0.12
        /// maps to Vat1. No match gives DefaultVatType, and decimal equality ignores scale, so
        /// 0.25m and 0.250m match alike.
        /// </summary>
        public static ArticleVatType GetVatType(decimal vat)
        {
            if (vat == Vat0)
            {
                return ArticleVatType.Vat0;
            }
            if (vat == Vat1)
            {
                return ArticleVatType.Vat1;
            }
            if (vat == Vat2)
            {
                return ArticleVatType.Vat2;
            }
            if (vat == Vat3)
            {
                return ArticleVatType.Vat3;
            }
            if (vat == Vat4)
            {
                return ArticleVatType.Vat4;
            }
            if (vat == Vat5)
            {
                return ArticleVatType.Vat5;
            }
            if (vat == Vat6)
            {
                return ArticleVatType.Vat6;
            }
            if (vat == VatMarginProfit)
            {
                return ArticleVatType.VatMarginProfit;
            }
            return DefaultVatType;
        }

        /// <summary>
        /// Resolves an Undefined type from the raw rate first, then returns the configured rate for
        /// that type. A type with no case, including Undefined when DefaultVatType is itself
        /// Undefined, gives 0.
        /// </summary>
        public static decimal GetVat(ArticleVatType v, decimal vat)
        {
            if (v == ArticleVatType.Undefined)
            {
                v = ArticleEntry.GetVatType(vat);
            }
            switch (v)
            {
                case ArticleVatType.Vat0:
                    return ArticleEntry.Vat0;
                case ArticleVatType.Vat1:
                    return ArticleEntry.Vat1;
                case ArticleVatType.Vat2:
                    return ArticleEntry.Vat2;
                case ArticleVatType.Vat3:
                    return ArticleEntry.Vat3;
                case ArticleVatType.Vat4:
                    return ArticleEntry.Vat4;
                case ArticleVatType.Vat5:
                    return ArticleEntry.Vat5;
                case ArticleVatType.Vat6:
                    return ArticleEntry.Vat6;
                case ArticleVatType.VatMarginProfit:
                    return ArticleEntry.VatMarginProfit;
                default:
                    return 0.0M;
            }
        }

        /// <summary>
        /// Unlike the two-argument overload, an Undefined type goes straight to DefaultVatType,
        /// with no rate to classify.
        /// </summary>
        public static decimal GetVat(ArticleVatType v)
        {
            if (v == ArticleVatType.Undefined)
            {
                v = ArticleEntry.DefaultVatType;
            }
            switch (v)
            {
                case ArticleVatType.Vat0:
                    return ArticleEntry.Vat0;
                case ArticleVatType.Vat1:
                    return ArticleEntry.Vat1;
                case ArticleVatType.Vat2:
                    return ArticleEntry.Vat2;
                case ArticleVatType.Vat3:
                    return ArticleEntry.Vat3;
                case ArticleVatType.Vat4:
                    return ArticleEntry.Vat4;
                case ArticleVatType.Vat5:
                    return ArticleEntry.Vat5;
                case ArticleVatType.Vat6:
                    return ArticleEntry.Vat6;
                case ArticleVatType.VatMarginProfit:
                    return ArticleEntry.VatMarginProfit;
                default:
                    return 0.0M;
            }
        }

        /// <summary>
        /// Host-supplied lookup from article number to article; GetArticle calls it directly, so it
        /// must be set before the first call.
        /// </summary>
        public static Func<string, ArticleEntry> Resolve { get; set; }
        public static ArticleEntry GetArticle(string articleNumber)
        {
            return Resolve(articleNumber);
        }

        #endregion
    }

    /// <summary>
    /// Two-level map from article type, then VAT type, to account number; ArticleEntry uses an
    /// instance of it as DefaultAccounts.
    /// </summary>
    public class AccountTranslation
    {
        public AccountTranslation()
        {
            data = new Dictionary<ArticleTypeEnum, Dictionary<ArticleVatType, int>>();
        }

        private Dictionary<ArticleTypeEnum, Dictionary<ArticleVatType, int>> data { get; set; }

        /// <summary>
        /// Adds or replaces one mapping and creates the inner dictionary for a type on first use;
        /// adding the same pair twice keeps the last account.
        /// </summary>
        public void AddAccount(ArticleTypeEnum t, ArticleVatType v, int account)
        {
            if (data.ContainsKey(t))
            {
                Dictionary<ArticleVatType, int> d = data[t];
                if (d.ContainsKey(v))
                {
                    d[v] = account;
                }
                else
                {
                    d.Add(v, account);
                }
            }
            else
            {
                Dictionary<ArticleVatType, int> d = new Dictionary<ArticleVatType, int>();
                d.Add(v, account);
                data.Add(t, d);
            }
        }

        /// <summary>
        /// Returns 0 when either the type or the VAT type has no mapping, which is also what
        /// AccountNumber yields for unmapped articles.
        /// </summary>
        public int GetAccount(ArticleTypeEnum t, ArticleVatType v)
        {
            if (data.ContainsKey(t))
            {
                Dictionary<ArticleVatType, int> d = data[t];
                if (d.ContainsKey(v))
                {
                    return d[v];
                }
            }
            return 0;
        }
    }
}
