/*
 * Lays out a vertical stack of child sections inside one table cell, and a row normally places the
 * cell. Prepare stacks the unprinted children from the top down, giving each one the height still
 * left. It stops at the first child that overflows and keeps that result in NeedReprint. Print
 * hands each child the cell's inner height as OuterHeight, so children can align vertically in a
 * cell the row has stretched to its tallest neighbour. MoveY and SetAlwaysPrint push their change
 * down to every child.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public class CellSection : PrintSection
    {
        /// <summary>
        /// Static fallbacks that the Text factory uses when its optional arguments are null;
        /// changing them affects every later Text call.
        /// </summary>
        public static Align DefaultAlign { get; set; } = Align.Left;
        public static Font DefaultFont { get; set; } = new Font("Arial", 12);
        public static Brush DefaultBrush { get; set; } = new SolidBrush(Color.Black);

        public ICollection<IPrintSection> PrintSections { get; set; }

        public bool PrintBorder { get; set; }

        /// <summary>
        /// The cell's share of the row's inner width, as a percentage. RowSection gives this cell
        /// InnerWidth * CellWidth / 100, so a value of 25 in a row 200 wide gives a width of 50.
        /// </summary>
        public float CellWidth { get; set; }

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

        /// <summary>
        /// Counts child prints. Once it is nonzero, ApplyMargin drops the top margin, so a
        /// continued cell starts at the top of the next page.
        /// </summary>
        private int PrintCount
        {
            get;
            set;
        }

        public VerticalAlign VAlign { get; set; }

        public CellSection()
        {
            PrintSections = new List<IPrintSection>();
        }

        public override void MoveY(float distance)
        {
            // Positions exist only after Prepare, and ApplyMargin overwrites them anyway on the
            // next preparation.
            if (!IsPrepared) return;
            Y += distance;
            InnerY += distance;
            foreach (var section in PrintSections)
            {
                section.MoveY(distance);
            }
        }

        public override void SetAlwaysPrint()
        {
            AlwaysPrint = true;
            foreach (var section in PrintSections)
            {
                section.SetAlwaysPrint();
            }
        }

        public void AddSection(IPrintSection section)
        {
            PrintSections.Add(section);
        }

        public void AddSectionRange(ICollection<IPrintSection> sections)
        {
            foreach(var section in sections)
            {
                AddSection(section);
            }
        }

        public override bool Prepare(Graphics g, float x, float y, float maxWidth, float maxHeight)
        {
            ApplyMargin(x, y, maxWidth, maxHeight);

            float innerX = InnerX;
            float innerY = InnerY;
            float innerWidth = InnerWidth;
            foreach (var section in PrintSections.Where(e => !e.IsPrinted))
            {
                // Each child gets the height left in the cell. The child's height is still added
                // below even when it overflowed, so the cell keeps the part that did fit.
                NeedReprint = section.Prepare(g, innerX, innerY, innerWidth, InnerMaxHeight - InnerHeight);
                innerY += section.Height;
                InnerHeight += section.Height;
                if (NeedReprint)
                    break;
            }

            Height = InnerHeight + Margin.Top + Margin.Bottom;
            IsPrepared = true;
            return NeedReprint;
        }

        public override void Print(Graphics g)
        {
            foreach (var section in PrintSections.Where(e => !e.IsPrinted && e.IsPrepared))
            {
                // The row sets this cell's Height to its tallest cell before printing. Children
                // therefore see that height minus the margins and can center or bottom-align
                // within it.
                section.OuterHeight = Height - Margin.Top - Margin.Bottom;
                section.Print(g);
                // The cell counts as finished only when no child overflowed. An AlwaysPrint cell
                // is never marked, so it is drawn again on every pass.
                if (!NeedReprint && !AlwaysPrint)
                    IsPrinted = true;
                PrintCount++;
            }

            if (PrintBorder)
            {
                Pen borderPen = new Pen(new SolidBrush(Color.Black), 0.5f);
                g.DrawRectangle(borderPen, InnerX, InnerY, InnerWidth, Height - Margin.Top - Margin.Bottom);
            }
        }

        protected void ApplyMargin(float x, float y, float maxWidth, float maxHeight)
        {
            X = x;
            Y = y;

            Width = maxWidth;
            Height = Margin.Top + Margin.Bottom;

            InnerX = x + Margin.Left;
            // The top margin is applied only before the first print; continuations start flush at
            // y.
            InnerY = y + (PrintCount == 0 ? Margin.Top : 0);
            InnerWidth = maxWidth - Margin.Left - Margin.Right;
            InnerHeight = 0;
            InnerMaxHeight = maxHeight - Margin.Top - Margin.Bottom;
        }

        /// <summary>
        /// Builds a cell holding one text section. A null font, alignment or brush falls back to
        /// the static defaults.
        /// </summary>
        public static CellSection Text(float width, string text, Font font = null, Align? align = null, Brush brush = null)
        {
            return new CellSection
            {
                PrintSections = new List<IPrintSection>
                {
                    new TextSection
                    {
                        Align = align ?? DefaultAlign,
                        Font = font ?? DefaultFont,
                        Brush = brush ?? DefaultBrush,
                        Text = text
                    }
                },
                CellWidth = width
            };
        }

        /// <summary>
        /// Builds a cell holding only a horizontal rule of the given thickness.
        /// </summary>
        public static CellSection Line(float width, float thickness)
        {
            return new CellSection()
            {
                PrintSections = new List<IPrintSection>()
                {
                    LineSection.Line(thickness)
                },
                CellWidth = width
            };
        }
    }
}
