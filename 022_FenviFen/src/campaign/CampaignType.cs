/*
 * Campaign kinds and the kinds of content entry; CampaignType has six distinct values, and every
 * later name is an alias for one of them.
 */
namespace FenviFen.campaign
{

    public enum CampaignType
    {
        byXgetYNumber,
        byXNumberGetYValue,
        byXNumberPayYValue,
        percent,
        ExtraPris,
        PrisAvdrag,

        // The campaign manager and the campaign entry name the same types thus.
        BuyXGetYNumber = byXgetYNumber,
        BuyXGetYDiscount = byXNumberGetYValue,
        BuyXToPriceY = byXNumberPayYValue,
        DiscountPercent = percent,
        SpecialOffer = ExtraPris,
        DiscountAmount = PrisAvdrag,
        /// <summary>
        /// Numbered aliases for the first three types: Campaign1 equals byXgetYNumber, and
        /// Campaign2 and Campaign3 follow in the same order.
        /// </summary>
        Campaign1 = byXgetYNumber,
        Campaign2 = byXNumberGetYValue,
        Campaign3 = byXNumberPayYValue
    }

    public enum ContentType
    {
        Article,
        MainGroup,
        ProductModel
    }
}
