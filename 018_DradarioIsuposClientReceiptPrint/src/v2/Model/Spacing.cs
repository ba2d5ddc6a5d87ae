namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    /// <summary>
    /// Margin of a print section, on each side in the page unit of the graphics; given left, top,
    /// right, bottom in that order.
    /// </summary>
    public class Spacing
    {
        public static readonly Spacing None = new Spacing(0f, 0f, 0f, 0f);

        public Spacing(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
    }
}
