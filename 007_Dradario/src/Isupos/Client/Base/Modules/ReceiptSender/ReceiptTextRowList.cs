/*
 * Builds receipt text rows, numbering rows separately for each row type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.ReceiptSender
{
    public class ReceiptTextRowList : List<Data.WebAPI.Receipts.ReceiptTextRow>
    {
        public void Add(Data.WebAPI.Receipts.TextRowType rowType, List<string> texts)
        {
            // Blank lines are removed from the caller's own list, not from a copy; blank lines
            // between texts are kept.
            if (texts == null) return;
            // Trim off first empty lines (from a weird forced first line break)
            while (texts.Count > 0 && string.IsNullOrWhiteSpace(texts[0])) texts.RemoveAt(0);

            // Trim off last empty lines
            while (texts.Count > 0 && string.IsNullOrWhiteSpace(texts[texts.Count - 1])) texts.RemoveAt(texts.Count - 1);

            texts.ForEach(e => Add(rowType, e));
        }

        public void Add(Data.WebAPI.Receipts.TextRowType rowType, string text)
        {
            // RowNum is the count of rows of this type already present, so numbering starts at 0
            // for each type: after two rows of type A and one of type B, the next A row gets 2 and
            // the next B row gets 1.
            Add(new Data.WebAPI.Receipts.ReceiptTextRow
            {
                RowNum = this.Count(e => e.RowType == rowType),
                RowType = rowType,
                Text = text
            });
        }
    }
}
