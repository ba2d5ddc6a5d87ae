/*
 * Prints wrapped text and splits it across pages. Prepare measures how many whole lines fit in the
 * offered box. Any remaining characters go into ReprintText and are swapped in as Text on the next
 * Prepare. Print applies vertical alignment within OuterHeight, then draws the measured area with
 * the same StringFormat.
 */
using System.Drawing;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public class TextSection : PrintSection
    {
        public TextSection()
        {
        }

        public string Text { get; set; }

        public Font Font { get; set; }

        public Brush Brush { get; set; }

        public Align Align { get; set; }

        public VerticalAlign VAlign { get; set; }

        private int PrintCount
        {
            get;
            set;
        }

        /// <summary>
        /// Text left over after the characters that fitted; it becomes Text when Prepare runs with
        /// NeedReprint set.
        /// </summary>
        private string ReprintText
        {
            get;
            set;
        }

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

        public override void MoveY(float distance)
        {
            if (!IsPrepared) return;
            Y += distance;
            InnerY += distance;
            area.Y += distance;
        }

        public override bool Prepare(Graphics g, float x, float y, float maxWidth, float maxHeight)
        {
            if (IsPrinted && !NeedReprint)
                return false;


            if (NeedReprint)
            {
                Text = ReprintText;
            }

            ApplyMargin(x, y, maxWidth, maxHeight);

            //Check if a single line is able to fit into the section
            if (Font.GetHeight(g) > maxHeight)
                return true;

            // This local box uses the full inner height for measuring; the area field is set later
            // with the measured height.
            RectangleF area = new RectangleF(InnerX, InnerY, InnerWidth, InnerMaxHeight);
            // Word trimming with LineLimit counts only complete lines, so a line cut off at the
            // bottom is left for the next page.
            this.format = new StringFormat
            {
                Trimming = StringTrimming.Word,
                FormatFlags = StringFormatFlags.LineLimit,
                Alignment = GetStringAlignment(Align)
            };

            SizeF size = g.MeasureString(Text, Font, area.Size, format, out int charactersFit, out int linesFit);

            // Example: with 120 characters of which 80 fit, the last 40 go into ReprintText and
            // Prepare returns true.
            if (charactersFit < Text.Length)
            {
                NeedReprint = true;
                ReprintText = Text.Substring(charactersFit);
            }
            else
            {
                NeedReprint = false;
            }

            // The area height is the measured text height, not the offered height, which leaves
            // vertical alignment room to move it.
            this.area = new RectangleF(InnerX, InnerY, InnerWidth, size.Height);

            InnerHeight = size.Height;
            Height = InnerHeight + Margin.Top + Margin.Bottom;

            IsPrepared = true;
            return NeedReprint;
        }

        private RectangleF area;
        private StringFormat format;

        public override void Print(Graphics g)
        {
            if (IsPrepared && !IsPrinted)
            {
                // The enclosing cell sets OuterHeight. Centering adds half the spare height to Y,
                // and bottom alignment adds all of it.
                if (area.Height < OuterHeight)
                {
                    if (VAlign == VerticalAlign.Center)
                    {
                        area.Y += (OuterHeight - area.Height) / 2;
                    }
                    else if (VAlign == VerticalAlign.Bottom)
                    {
                        area.Y += OuterHeight - area.Height;
                    }
                }
                g.DrawString(Text, Font, Brush, area, format);
                if (!NeedReprint && !AlwaysPrint)
                    IsPrinted = true;
                PrintCount++;
            }
        }
        /// <summary>
        /// Besides clearing IsPrinted, this forces the next Prepare through the reprint branch,
        /// which replaces Text with ReprintText.
        /// </summary>
        public override void ResetPrinted()
        {
            IsPrinted = false;
            NeedReprint = true;
        }

        protected void ApplyMargin(float x, float y, float maxWidth, float maxHeight)
        {
            X = x;
            Y = y;

            Width = maxWidth;
            Height = Margin.Top + Margin.Bottom;

            InnerX = x + Margin.Left;
            // Continuation pages start flush at y, without the top margin.
            InnerY = y + (PrintCount == 0 ? Margin.Top : 0);
            InnerWidth = maxWidth - Margin.Left - Margin.Right;
            InnerHeight = 0;
            InnerMaxHeight = maxHeight - Margin.Top - Margin.Bottom;
        }

        /// <summary>
        /// Left and any unknown value map to Near, Center maps to Center, and Right maps to Far.
        /// </summary>
        private StringAlignment GetStringAlignment(Align align)
        {
            switch (align)
            {
                case Align.Left:
                    return StringAlignment.Near;

                case Align.Center:
                    return StringAlignment.Center;

                case Align.Right:
                    return StringAlignment.Far;


                default:
                    return StringAlignment.Near;
            }
        }
    }


}
