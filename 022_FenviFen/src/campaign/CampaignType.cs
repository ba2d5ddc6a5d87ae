namespace FenviFen.campaign
{

    /// <summary>
    /// Members have no explicit numbers, so reordering changes their underlying values.
    /// </summary>
    public enum CampaignType
    {
        byXgetYNumber,
        byXNumberGetYValue,
        byXNumberPayYValue,
        percent,
        ExtraPris,
        PrisAvdrag
    }

    public enum ContentType
    {
        Article,
        MainGroup,
        ProductModel
    }
}
