/*
 * Stacks child sections vertically as a general block, like a cell but with its own height rule,
 * and it never marks itself as printed. Prepare places each unprinted child below the previous one
 * within the remaining inner height. It reports overflow when a child does, or when no height is
 * left before the next child. Print draws only the children that were prepared and are still
 * unprinted, then an optional border around the inner area.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public class ContainerSection : PrintSection
    {
        public ICollection<IPrintSection> PrintSections { get; set; }

        public bool PrintBorder { get; set; }

        /// <summary>
        /// When set, Prepare reports the whole offered height as the section height instead of the
        /// content height, so the block fills the rest of the space.
        /// </summary>
        public bool UtilizeMaxHeight { get; set; }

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
            foreach (var section in PrintSections)
            {
                section.MoveY(distance);
            }
        }
        public ContainerSection()
        {
            PrintSections = new List<IPrintSection>();
        }

        public void AddSection(IPrintSection section)
        {
            PrintSections.Add(section);
        }

        /// <summary>
        /// Inserts only when the backing collection is a List&lt;IPrintSection&gt;; with any other
        /// collection the call does nothing.
        /// </summary>
        public void AddSectionAt(int i, IPrintSection section)
        {
            if (PrintSections is List<IPrintSection> list)
            {
                list.Insert(i, section);
            }

        }

        public void AddSectionRange(ICollection<IPrintSection> sections)
        {
            foreach (var section in sections)
            {
                AddSection(section);
            }
        }

        public override bool Prepare(Graphics g, float x, float y, float maxWidth, float maxHeight)
        {
            bool needsMore = false;
            ApplyMargin(x, y, maxWidth, maxHeight);

            float innerX = InnerX;
            float innerY = InnerY;
            float innerWidth = InnerWidth;
            foreach (var section in PrintSections.Where(e => !e.IsPrinted))
            {
                // Example: maxHeight 300 with top and bottom margins of 10 gives an InnerMaxHeight
                // of 280. After children of 100 and 180 nothing is left, so the next child is not
                // prepared and the container asks for more space.
                if (InnerMaxHeight - InnerHeight <= 0)
                {
                    needsMore = true;
                    break;
                }

                // A child that overflows is still counted in InnerHeight and ends the loop; later
                // children wait for the next pass.
                needsMore = section.Prepare(g, innerX, innerY, innerWidth, InnerMaxHeight - InnerHeight);
                innerY += section.Height;
                InnerHeight += section.Height;
                if (needsMore)
                    break;

            }

            if (UtilizeMaxHeight)
            {
                Height = maxHeight;
            }
            else
            {
                Height = InnerHeight + Margin.Top + Margin.Bottom;
            }

            IsPrepared = true;
            return needsMore;
        }

        public override void Print(Graphics g)
        {
            foreach (var section in PrintSections.Where(e => !e.IsPrinted && e.IsPrepared))
            {
                section.Print(g);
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
            // Unlike the other sections, this one applies the top margin on every preparation,
            // continuations included.
            InnerY = y + Margin.Top;
            InnerWidth = maxWidth - Margin.Left - Margin.Right;
            InnerHeight = 0;
            InnerMaxHeight = maxHeight - Margin.Top - Margin.Bottom;
        }

        public override void SetAlwaysPrint()
        {
            AlwaysPrint = true;
            foreach (var section in PrintSections)
            {
                section.SetAlwaysPrint();
            }
        }
    }

}
