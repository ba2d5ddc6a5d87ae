/*
 * Holds one report line's cells in insertion order, and Add simply appends to that list.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class RepLine
    {
        public List<RepCol> Columns { get; set; }

        public RepLine()
        {
            this.Columns = new List<RepCol>();
        }

        public void Add(RepCol col)
        {
            this.Columns.Add(col);
        }
    }
}
