namespace FenviFen.Receipts
{
    public enum TextRowType
    {
        /// <summary>
        /// Zero, so an unset text row type reads as Standard.
        /// </summary>
        Standard = 0
    }
}
