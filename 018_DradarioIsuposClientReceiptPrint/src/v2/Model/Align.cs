/*
 * Horizontal placements: text maps them to a string alignment, and images map them to an x offset.
 */
namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public enum Align
    {
        Left,
        Center,
        Right
    }
}
