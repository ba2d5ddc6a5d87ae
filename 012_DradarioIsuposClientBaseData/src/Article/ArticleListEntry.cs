/*
 * Holds one article's data for display in a list and chooses an icon for it. The three icons are
 * static and shared by all entries, and each is loaded lazily from a file path relative to the
 * working directory the first time ArticleInfoIcon is read. ArticleInfoIcon uses HasInfoIcon and
 * the same hazardous-goods test to pick between the warning, info and empty icons.
 */
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.WebAPI;



namespace Dradario.Isupos.Client.Base.Data.Article
{
    public class ArticleListEntry
    {
        /// <summary>
        /// Shared by every instance and null until a load in ArticleInfoIcon succeeds.
        /// </summary>
        private static System.Drawing.Icon _emptyIcon;
        private static System.Drawing.Icon _infoIcon;
        private static System.Drawing.Icon _warnIcon;
        /// <summary>
        /// Static, so setting it changes HasInfoIcon and ArticleInfoIcon for every entry at once.
        /// </summary>
        public static bool HasJDE { get; set; }

        public string ArticleNumber { get; set; }
        public int DatastoreId { get; set; }
        public System.DateTime? InfoUpdateTime { get; set; }
        /// <summary>
        /// Upper-cased without culture rules for case-insensitive matching; null when the source
        /// value is null.
        /// </summary>
        public string UpperName { get { return this.Name?.ToUpperInvariant(); } }
        public string UpperArticleNumber { get { return this.ArticleNumber?.ToUpperInvariant(); } }
        public string UpperGroupName { get { return this.GroupName?.ToUpperInvariant(); } }
        public string Name { get; set; }
        public decimal NetPrice { get; set; }
        public string VatText { get; set; }
        public string Barcode { get; set; }
        public ArticleTypeEnum ArticleType { get; set; }
        public bool IsActive { get; set; }

        public string AttributeCombo { get; set; }
        public string ProductModel { get; set; }
        public bool IsQuickButton { get; set; }
        public string GroupGuid { get; set; }
        public string ConnectedCompany { get; set; }

        public int? DisplayOrder { get; set; }

        public bool IsOpenArticle { get; set; }

        public string GroupName { get; set; }

        public TicketTypeEnum TicketType { get; set; }

        public int SalesAccount { get; set; }


        private string _color;
        public string Color
        {
            get { return _color; }
            // Null, empty or whitespace input is stored as white, so " " stores "#FFFFFF"; before
            // any set, the getter returns null.
            set { _color = string.IsNullOrWhiteSpace(value) ? "#FFFFFF" : value; }
        }
        public List<ProductFile> Files { get; set; }
        public List<string> BarcodeAlternatives { get; set; }
        public ArticleGoodsType? GoodsType { get; set; }
        
        public System.Drawing.Icon ArticleInfoIcon
        {
            get
            {
                if (_warnIcon == null)
                {
                    // A failed load is swallowed and the field stays null, so the next read
                    // retries and the getter may return null.
                    try
                    {
                        _warnIcon = new System.Drawing.Icon("warning.ico");
                    }
                    catch
                    {
                    }
                }

                if (_infoIcon == null)
                {
                    try
                    {
                        _infoIcon = new System.Drawing.Icon("info.ico");
                    }
                    catch
                    {
                    }
                }

                if (_emptyIcon == null)
                {
                    try
                    {
                        _emptyIcon = new System.Drawing.Icon("empty.ico");
                    }
                    catch
                    {
                    }
                }

                if (HasInfoIcon)
                {
                    if (HasJDE)
                    {
                        // The warning icon is used only when HasJDE is set and the goods are
                        // hazardous; any other entry with an info icon gets the info icon.
                        if (this.GoodsType == ArticleGoodsType.Hazardous)
                        {
                            return _warnIcon;
                        }
                    }
                    return _infoIcon;
                }
                return _emptyIcon;
            }
        }

        public bool HasInfoIcon
        {
            get
            {
                // With HasJDE true and GoodsType Hazardous, this returns true even for a non-set
                // article; otherwise only ArticleSet entries return true.
                if (HasJDE)
                {
                    if (this.GoodsType == ArticleGoodsType.Hazardous)
                    {
                        return true;
                    }
                }

                return this.ArticleType == ArticleTypeEnum.ArticleSet;
            }
        }
    }
}
