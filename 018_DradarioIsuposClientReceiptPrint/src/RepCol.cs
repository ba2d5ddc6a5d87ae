/*
 * Describes one cell of a report line, which is either a horizontal rule or a block of text. The
 * rule form carries only a color and pen height. The text form carries the font, column number,
 * width and alignment. SingleColumn is set by RepDoc.AddLine when the cell is meant to stand alone
 * on its line.
 */
using System.Drawing;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class RepCol
    {
        public bool IsLine { get; set; }
        public string Text { get; set; }
        public Font Font { get; set; }
        public short ColNum { get; set; }
        public short ColWith { get; set; }
        public StringFormat Align { get; set; }
        public Color LineColor { get; set; }
        public float PenHeight { get; set; }
        public bool SingleColumn { get; set; }
        public bool AlternativeColumn { get; set; }

        /// <summary>
        /// Builds a rule cell: IsLine is true, while Text, Font and Align stay null.
        /// </summary>
        public RepCol(Color lineColor, float penHeight)
        {
            this.IsLine = true;
            this.LineColor = lineColor;
            this.PenHeight = penHeight;
        }

        /// <summary>
        /// Builds a text cell with AlternativeColumn false; the next constructor is the same but
        /// lets the caller set that flag.
        /// </summary>
        public RepCol(string text, Font font, short colNum, short colWith, StringFormat align)
        {
            this.Text = text;
            this.Font = font;
            this.ColNum = colNum;
            this.ColWith = colWith;
            this.Align = align;
            this.AlternativeColumn = false;
        }

        public RepCol(string text, Font font, short colNum, short colWith, StringFormat align, bool alternativeColumn)
        {
            this.Text = text;
            this.Font = font;
            this.ColNum = colNum;
            this.ColWith = colWith;
            this.Align = align;
            this.AlternativeColumn = alternativeColumn;
        }
    }
}
