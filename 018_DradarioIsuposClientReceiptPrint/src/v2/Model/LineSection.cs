/*
 * Draws a horizontal rule across the inner width, using the pen width plus the margins as its
 * height. Prepare clamps that height to the offered space and reports overflow when the rule with
 * its margins does not fit. Print draws the line along the top edge of the inner area.
 */
using System.Drawing;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public class LineSection : PrintSection
    {
        public LineSection()
        {
        }

        public Pen Pen { get; set; }

        public float InnerX
        {
            get;
            private set;
        }

        public float InnerY
        {
            get;
            private set;
        }

        public float InnerWidth
        {
            get;
            private set;
        }

        public float InnerHeight
        {
            get;
            private set;
        }

        public float InnerMaxHeight
        {
            get;
            private set;
        }

        private int PrintCount
        {
            get;
            set;
        }

        public override void MoveY(float distance)
        {
            if (!IsPrepared) return;
            Y += distance;
            InnerY += distance;
        }

        public override bool Prepare(Graphics g, float x, float y, float maxWidth, float maxHeight)
        {
            if (IsPrinted && !NeedReprint)
                return false;

            bool needsMore = false;

            ApplyMargin(x, y, maxWidth, maxHeight);

            // The height comes from the pen width, so Line(2) with no margins is 2 high.
            InnerHeight = Pen.Width;

            Height = InnerHeight + Margin.Top + Margin.Bottom;

            // When less space is left, the height is clipped to it, and returning true asks the
            // caller for another page.
            if(maxHeight < Height)
            {
                Height = maxHeight; 
                needsMore = true;
            }
            else
            {
                Height = Height;
            }

            IsPrepared = true;
            return needsMore;
        }

        public override void Print(Graphics g)
        {
            if (IsPrepared && !IsPrinted)
            {
                // The line runs at InnerY across the full inner width.
                g.DrawLine(Pen, InnerX, InnerY, InnerX + InnerWidth, InnerY);

                if (!NeedReprint && !AlwaysPrint)
                    IsPrinted = true;
                PrintCount++;
            }
        }


        protected void ApplyMargin(float x, float y, float maxWidth, float maxHeight)
        {
            X = x;
            Y = y;

            Width = maxWidth;
            Height = Margin.Top + Margin.Bottom;

            InnerX = x + Margin.Left;
            InnerY = y + (PrintCount == 0 ? Margin.Top : 0);
            InnerWidth = maxWidth - Margin.Left - Margin.Right;
            InnerHeight = 0;
            InnerMaxHeight = maxHeight - Margin.Top - Margin.Bottom;
        }

        /// <summary>
        /// Makes a black rule; the argument is the pen width, which also becomes the section's
        /// inner height.
        /// </summary>
        public static LineSection Line(float width)
        {
            return new LineSection()
            {
                Pen = new Pen(Color.Black, width)
            };
        }
    }
}
