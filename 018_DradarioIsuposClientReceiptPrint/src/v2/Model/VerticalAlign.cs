/*
 * Vertical placements inside the height an enclosing cell gives a text or image section.
 */
namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public enum VerticalAlign
    {
        Top = 0, 
        Center = 1,
        Bottom = 2
    }
}
