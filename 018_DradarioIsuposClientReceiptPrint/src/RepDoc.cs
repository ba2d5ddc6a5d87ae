/*
 * Builds a report as a list of lines, where each line is a list of cells. Cells are always added
 * to the last line in the list. A new line is started only when a caller asks for a line break.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class RepDoc
    {
        public List<RepLine> Lines { get; set; }

        /// <summary>
        /// Starts with one empty line, so AddCol and AddLine always have a last line to index and
        /// never hit an empty list.
        /// </summary>
        public RepDoc()
        {
            this.Lines = new List<RepLine>();
            this.Lines.Add(new RepLine());
        }

        public void Add(RepLine col)
        {
            this.Lines.Add(col);
        }

        public void AddCol(RepCol c)
        {
            this.Lines[this.Lines.Count - 1].Add(c);
        }

        /// <summary>
        /// With newLine true, the cell ends the current line, and later cells go onto a fresh line.
        /// </summary>
        public void AddCol(RepCol c, bool newLine)
        {
            this.Lines[this.Lines.Count - 1].Add(c);

            if (newLine)
            {
                this.Lines.Add(new RepLine());
            }
        }

        /// <summary>
        /// Splits s into chunks of colNum characters and puts each chunk on its own line. For
        /// example, length 10 with colNum 4 gives chunks of 4, 4 and 2. An empty string adds
        /// nothing.
        /// </summary>
        public void AddText(string s, short colNum, System.Drawing.Font _defaultFont, System.Drawing.StringFormat _align)
        {
            var parts = new List<string>();
            var l = s.Length;
            for (int i = 0; i < s.Length; i += colNum)
            {
                // When fewer than colNum characters remain, the tail is taken whole, because
                // Substring with a fixed length would throw.
                if (i + colNum < s.Length)
                {
                    parts.Add(s.Substring(i, colNum));
                }
                else
                {
                    parts.Add(s.Substring(i));
                }
            }
            foreach (string part in parts)
            {
                AddCol(new RepCol(part, _defaultFont, 0, 3, _align), true);
            }
        }

        /// <summary>
        /// Marks the cell SingleColumn, appends it to whatever the current line already holds, and
        /// then always starts a new line.
        /// </summary>
        public void AddLine(RepCol c)
        {
            var currLine = this.Lines[this.Lines.Count - 1];
            c.SingleColumn = true;
            currLine.Add(c);
            this.Lines.Add(new RepLine());
        }
    }
}
