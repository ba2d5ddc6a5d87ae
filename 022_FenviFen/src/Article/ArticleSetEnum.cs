namespace FenviFen.Article {
    /// <summary>
    /// No explicit values, so each member's number follows its position; add new members at the
    /// end.
    /// </summary>
    public enum ArticleSetPriceType {
        TotalPrice,
        IndividualPrice
    }

    /// <summary>
    /// Values are pinned explicitly, so stored numbers keep their meaning.
    /// </summary>
    public enum ArticleSetReceiptPrintOption {
        PrintSetPrice = 0,
        PrintWithDiscount = 1
    }

    public enum ArticleSetPartType {
        Article,
        ArticleProductModel,
        // A part that is itself a set; the till refuses sets nested this way (ArticleSetManager).
        SET
    }
}
