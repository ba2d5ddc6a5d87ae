/*
 * Lays out cells side by side as one table row. Prepare gives each unprinted cell a width equal to
 * its CellWidth percentage of the row's inner width, plus the full inner height. It then takes the
 * tallest cell as the row height. Print stretches every cell to that height so borders and
 * vertical alignment line up. When any cell still has content left, Print resets the finished
 * cells so the whole row is laid out again on the next page.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public class RowSection : PrintSection
    {
        private int PrintCount
        {
            get;
            set;
        }

        public float InnerX
        {
            get;
            set;
        }

        public float InnerY
        {
            get;
            set;
        }

        public float InnerWidth
        {
            get;
            set;
        }

        public float InnerHeight
        {
            get;
            set;
        }

        public float InnerMaxHeight
        {
            get;
            set;
        }

        public ICollection<CellSection> Cells { get; set; }

        public bool PrintBorder { get; set; }

        public override void MoveY(float distance)
        {
            if (!IsPrepared) return;
            Y += distance;
            InnerY += distance;
            foreach(var cell in Cells)
            {
                cell.MoveY(distance);
            }
        }

        public override void SetAlwaysPrint()
        {
            AlwaysPrint = true;
            foreach (var cell in Cells)
            {
                cell.SetAlwaysPrint();
            }
        }

        public RowSection()
        {
            Cells = new List<CellSection>();
        }

        public void AddCell(CellSection cell)
        {
            Cells.Add(cell);
        }

        /// <summary>
        /// Adds each given cell in order through AddCell.
        /// </summary>
        public void AdCellRange(ICollection<CellSection> cells)
        {
            foreach(var cell in cells)
            {
                AddCell(cell);
            }
        }
        
        public override bool Prepare(Graphics g, float x, float y, float maxWidth, float maxHeight)
        {
            if (IsPrinted && !NeedReprint)
                return false;

            bool needsMore = false;

            ApplyMargin(x, y, maxWidth, maxHeight);
            
            float innerX = InnerX;
            float innerY = InnerY;

            foreach (var cell in Cells.Where(e => !e.IsPrinted))
            {
                // Cells sit side by side, not stacked, so each one gets the whole InnerMaxHeight.
                // Overflow in one cell does not stop the others from being prepared.
                bool innerNeedsMore = cell.Prepare(g, innerX,innerY,InnerWidth * (cell.CellWidth / 100f), InnerMaxHeight);
                // Cell widths add up from left to right: cells at 30 and 70 percent of a row 200
                // wide start at InnerX and at InnerX + 60.
                innerX += cell.Width;
                
                if(cell.Height > InnerHeight) 
                    InnerHeight = cell.Height;

                if (innerNeedsMore)
                    needsMore = true;
            }


            Height = InnerHeight + Margin.Top + Margin.Bottom;
          
            IsPrepared = true;
            return needsMore;
        }

        public override void Print(Graphics g)
        {
            bool atleastOneCellNeedsMore = false;

            foreach (var cell in Cells.Where(e => !e.IsPrinted && e.IsPrepared))
            {
                // All cells take the tallest cell's height, so shorter cells align their content
                // and borders within the same band.
                cell.Height = InnerHeight;
                cell.Print(g);

                if (cell.NeedReprint)
                    atleastOneCellNeedsMore = true;
            }

            // Resetting the finished cells keeps them in the next Prepare. The unfinished cells
            // therefore keep their x positions instead of shifting left into the gaps.
            if (atleastOneCellNeedsMore)
            {
                foreach (var cell in Cells.Where(e => e.IsPrinted && e.IsPrepared))
                {
                    cell.ResetPrinted();
                }
            }

            if (PrintBorder)
            {
                Pen borderPen = new Pen(new SolidBrush(Color.Black), 0.5f);
                g.DrawRectangle(borderPen, InnerX, InnerY, InnerWidth, InnerHeight);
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
        /// Adds up to six cells in argument order, skipping any that are null.
        /// </summary>
        public static RowSection Row(CellSection col1, CellSection col2 = null, CellSection col3 = null, CellSection col4 = null, CellSection col5 = null, CellSection col6 = null)
        {
            RowSection row = new RowSection();
            if (col1 != null)
                row.AddCell(col1);
            if(col2 != null)
                row.AddCell(col2);
            if (col3 != null)
                row.AddCell(col3);
            if (col4 != null)
                row.AddCell(col4);
            if (col5 != null)
                row.AddCell(col5);
            if (col6 != null)
                row.AddCell(col6);
            return row;
        }
    }
}
