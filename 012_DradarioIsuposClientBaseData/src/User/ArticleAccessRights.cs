/*
 * Holds one nullable allow flag per kind of article and merges a user type's flags over the
 * general ones. The constructor fills every flag with one value, except open articles, which get
 * their own. GetInheritedRights builds the result flag by flag: the user type's value wins, and
 * the general value is used wherever the user type's value is null. The merged result is a new
 * object, or the general object itself when there is no user-type setting.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.User
{
    /// <summary>
    /// Which kinds of articles a user type may sell, stored as a setting ("ArticleAccessRights.General",
    /// "ArticleAccessRights.UserType.*"). A null right in a user type's setting is taken from the general one.
    /// </summary>
    [Serializable]
    public class ArticleAccessRights
    {
        /// <summary>
        /// Every right is set to <paramref name="allowArticles"/>, except open articles, which get
        /// <paramref name="allowOpenArticles"/>.
        /// </summary>
        public ArticleAccessRights(bool allowArticles, bool allowOpenArticles)
        {
            // Open articles have a separate switch, so new ArticleAccessRights(true, false) allows
            // every kind of article except open articles.
            AllowOpenArticles = allowOpenArticles;
            AllowGambling = allowArticles;
            AllowTobacco = allowArticles;
            AllowAlcohol = allowArticles;
            AllowBuyGoodsMarginProfit = allowArticles;
            AllowCashRefundSlip = allowArticles;
            AllowPrepay = allowArticles;
            AllowValueCard = allowArticles;
            AllowGiftCard = allowArticles;
            AllowCoupon = allowArticles;
            AllowDebit = allowArticles;
            AllowGoodsMarginProfit = allowArticles;
            AllowCommissionSale = allowArticles;
            AllowArticleSet = allowArticles;
            AllowService = allowArticles;
            AllowGoods = allowArticles;
            AllowHazardous = allowArticles;
        }

        /// <summary>
        /// Nullable so that a right can stay unset; GetInheritedRights fills an unset right from
        /// the general setting, and if the general value is also null the merged right stays null.
        /// </summary>
        public bool? AllowOpenArticles { get; set; }
        public bool? AllowGambling { get; set; }
        public bool? AllowTobacco { get; set; }
        public bool? AllowAlcohol { get; set; }
        public bool? AllowBuyGoodsMarginProfit { get; set; }
        public bool? AllowCashRefundSlip { get; set; }
        public bool? AllowPrepay { get; set; }
        public bool? AllowValueCard { get; set; }
        public bool? AllowGiftCard { get; set; }
        public bool? AllowCoupon { get; set; }
        public bool? AllowDebit { get; set; }
        public bool? AllowGoodsMarginProfit { get; set; }
        public bool? AllowCommissionSale { get; set; }
        public bool? AllowArticleSet { get; set; }
        public bool? AllowService { get; set; }
        public bool? AllowGoods { get; set; }
        public bool? AllowHazardous { get; set; }

        /// <summary>
        /// The rights of a user type: each right it sets, else the general one.
        /// </summary>
        public static ArticleAccessRights GetInheritedRights(ArticleAccessRights general, ArticleAccessRights specific)
        {
            // No setting for this user type means the general rights apply unchanged.
            if (specific == null)
            {
                // This is the same object as general, not a copy, so a caller that changes the
                // result also changes the general rights.
                return general;
            }

            // The (true, true) values are never kept, because the initializer below assigns all 17
            // rights. For example, AllowAlcohol is false when specific has false and general has
            // true, and it takes general's false when specific has null.
            return new ArticleAccessRights(true, true)
            {
                AllowOpenArticles = specific.AllowOpenArticles ?? general.AllowOpenArticles,
                AllowGambling = specific.AllowGambling ?? general.AllowGambling,
                AllowTobacco = specific.AllowTobacco ?? general.AllowTobacco,
                AllowAlcohol = specific.AllowAlcohol ?? general.AllowAlcohol,
                AllowBuyGoodsMarginProfit = specific.AllowBuyGoodsMarginProfit ?? general.AllowBuyGoodsMarginProfit,
                AllowCashRefundSlip = specific.AllowCashRefundSlip ?? general.AllowCashRefundSlip,
                AllowPrepay = specific.AllowPrepay ?? general.AllowPrepay,
                AllowValueCard = specific.AllowValueCard ?? general.AllowValueCard,
                AllowGiftCard = specific.AllowGiftCard ?? general.AllowGiftCard,
                AllowCoupon = specific.AllowCoupon ?? general.AllowCoupon,
                AllowDebit = specific.AllowDebit ?? general.AllowDebit,
                AllowGoodsMarginProfit = specific.AllowGoodsMarginProfit ?? general.AllowGoodsMarginProfit,
                AllowCommissionSale = specific.AllowCommissionSale ?? general.AllowCommissionSale,
                AllowArticleSet = specific.AllowArticleSet ?? general.AllowArticleSet,
                AllowService = specific.AllowService ?? general.AllowService,
                AllowGoods = specific.AllowGoods ?? general.AllowGoods,
                AllowHazardous = specific.AllowHazardous ?? general.AllowHazardous,
            };
        }
    }
}
