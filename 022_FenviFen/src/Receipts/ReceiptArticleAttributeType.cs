namespace FenviFen.Receipts
{
    public enum ReceiptArticleAttributeType
    {
        /// <summary>
        /// Zero, so an unset attribute type reads as National_health_card.
        /// </summary>
        National_health_card = 0
    }
}
