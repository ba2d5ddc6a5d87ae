using System;

namespace Dradario.Isupos.Client.Base.Data.User
{
    /// <summary>
    /// Which articles a user type may sell. A null right is not set here and is taken from the
    /// general rights (GetInheritedRights); false excludes the articles of that type or group.
    /// Stored as a setting value, so it must stay serializable.
    /// </summary>
    [Serializable]
    public class ArticleAccessRights
    {
        public ArticleAccessRights() { }

        /// <summary>
        /// Sets every right to allowAll, except the hazardous goods right, which gets allowHazardous.
        /// </summary>
        public ArticleAccessRights(bool allowAll, bool allowHazardous)
        {
            AllowOpenArticles = allowAll;
            AllowAlcohol = allowAll;
            AllowTobacco = allowAll;
            AllowGambling = allowAll;
            AllowHazardous = allowHazardous;
            AllowArticleSet = allowAll;
            AllowBuyGoodsMarginProfit = allowAll;
            AllowCashRefundSlip = allowAll;
            AllowCommissionSale = allowAll;
            AllowCoupon = allowAll;
            AllowDebit = allowAll;
            AllowGiftCard = allowAll;
            AllowGoods = allowAll;
            AllowGoodsMarginProfit = allowAll;
            AllowPrepay = allowAll;
            AllowService = allowAll;
            AllowValueCard = allowAll;
        }

        public bool? AllowOpenArticles { get; set; }
        public bool? AllowAlcohol { get; set; }
        public bool? AllowTobacco { get; set; }
        public bool? AllowGambling { get; set; }
        public bool? AllowHazardous { get; set; }
        public bool? AllowArticleSet { get; set; }
        public bool? AllowBuyGoodsMarginProfit { get; set; }
        public bool? AllowCashRefundSlip { get; set; }
        public bool? AllowCommissionSale { get; set; }
        public bool? AllowCoupon { get; set; }
        public bool? AllowDebit { get; set; }
        public bool? AllowGiftCard { get; set; }
        public bool? AllowGoods { get; set; }
        public bool? AllowGoodsMarginProfit { get; set; }
        public bool? AllowPrepay { get; set; }
        public bool? AllowService { get; set; }
        public bool? AllowValueCard { get; set; }

        /// <summary>
        /// The user type's rights where set, the general rights for the rest. No user type rights
        /// (null) gives the general rights.
        /// </summary>
        public static ArticleAccessRights GetInheritedRights(ArticleAccessRights general, ArticleAccessRights specific)
        {
            if (specific == null)
                return general;
            if (general == null)
                return specific;

            return new ArticleAccessRights
            {
                AllowOpenArticles = specific.AllowOpenArticles ?? general.AllowOpenArticles,
                AllowAlcohol = specific.AllowAlcohol ?? general.AllowAlcohol,
                AllowTobacco = specific.AllowTobacco ?? general.AllowTobacco,
                AllowGambling = specific.AllowGambling ?? general.AllowGambling,
                AllowHazardous = specific.AllowHazardous ?? general.AllowHazardous,
                AllowArticleSet = specific.AllowArticleSet ?? general.AllowArticleSet,
                AllowBuyGoodsMarginProfit = specific.AllowBuyGoodsMarginProfit ?? general.AllowBuyGoodsMarginProfit,
                AllowCashRefundSlip = specific.AllowCashRefundSlip ?? general.AllowCashRefundSlip,
                AllowCommissionSale = specific.AllowCommissionSale ?? general.AllowCommissionSale,
                AllowCoupon = specific.AllowCoupon ?? general.AllowCoupon,
                AllowDebit = specific.AllowDebit ?? general.AllowDebit,
                AllowGiftCard = specific.AllowGiftCard ?? general.AllowGiftCard,
                AllowGoods = specific.AllowGoods ?? general.AllowGoods,
                AllowGoodsMarginProfit = specific.AllowGoodsMarginProfit ?? general.AllowGoodsMarginProfit,
                AllowPrepay = specific.AllowPrepay ?? general.AllowPrepay,
                AllowService = specific.AllowService ?? general.AllowService,
                AllowValueCard = specific.AllowValueCard ?? general.AllowValueCard,
            };
        }
    }
}
