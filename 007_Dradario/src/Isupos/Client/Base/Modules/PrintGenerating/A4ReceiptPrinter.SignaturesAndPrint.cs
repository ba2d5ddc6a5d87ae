/*
 * Appends the signature, card-detail, demo and copy parts of an A4 receipt layout, and starts
 * printing. Each Add method adds rows or text sections to the ContainerSection it is given, using
 * the class's fonts, brush, line style and receipt data. Rows pair a fixed-width first cell with a
 * second cell. MaskOut hides all but a few characters of a string before it is shown.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Drawing.Printing;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.ReceiptPrinting.v2;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating
{
    public partial class A4ReceiptPrinter
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Builds three labelled blanks for name, phone and signature, each label row followed by a
        /// drawn line. The empty first cell, 25 wide, indents every row, and the two " " rows
        /// between blocks leave writing space.
        /// </summary>
        private void AddSignatureFields(ContainerSection s)
        {
            var c1w = 25F;
            var c2w = 50F;

            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, Translation.Manager.Tr("Namn") + ":", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Line(c2w, lineS)
                ));

            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, Translation.Manager.Tr("Telefon") + ":", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Line(c2w, lineS)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, Translation.Manager.Tr("Underskrift") + ":", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Line(c2w, lineS)
                ));

        }

        private void AddPaymentSignatureFields(ContainerSection s)
        {
            var c1w = 25F;
            var c2w = 50F;

            // Two centred lines of consent text; the ?? "" falls back to empty text if the
            // translation lookup returns null.
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, Translation.Manager.Tr("GODKÄNNES FÖR DEBITERING")??"", align: Align.Center)
                ));

            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, Translation.Manager.Tr("AV MITT KONTO ENLIGT OVAN") ?? "", align: Align.Center)
                ));

            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            // The signature and identification labels use fontM instead of fontBoldM. Each label
            // is followed by a line, and three blank rows separate the blocks.
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, Translation.Manager.Tr("Signatur") + ":", fontM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Line(c2w, lineS)
                ));

            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, " ", fontBoldM)
                ));
            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Text(c2w, Translation.Manager.Tr("Legitimation") + ":", fontM)
                ));

            s.AddSection(RowSection.Row(
                CellSection.Text(c1w, "", fontBoldM),
                CellSection.Line(c2w, lineS)
                ));
        }

        /// <summary>
        /// Skips the row entirely when the value is null, empty or whitespace, so an absent detail
        /// leaves no orphan label; the label cell is 20 wide and the value cell 80.
        /// </summary>
        private void AddCardDetailRow(string c1, String c2, ContainerSection s)
        {
            if (String.IsNullOrWhiteSpace(c2))
                return;
            s.AddSection(RowSection.Row(
                CellSection.Text(20F, c1, fontS),
                CellSection.Text(80F, c2, fontS)));
        }

        /// <summary>
        /// Null and zero amounts are both skipped; other amounts are formatted with {0:C}, the
        /// current culture's currency format.
        /// </summary>
        private void AddCardDetailRow(string c1, decimal? c2, ContainerSection s)
        {
            if ((c2 == null) || (c2 == 0))
                return;
            s.AddSection(RowSection.Row(
                CellSection.Text(20F, c1, fontS),
                CellSection.Text(80F, String.Format("{0:C}", c2), fontS)));
        }

        private void AddNoLICInfo(ContainerSection s)
        {
            // Adds a large centred warning banner only for demo licenses; otherwise the container
            // is left unchanged.
            if (Cashier.LIC.IsDemoLicense)
            {
                s.AddSection(new TextSection()
                {
                    Font = fontXXL,
                    Brush = brush,
                    Align = Align.Center,
                    Text = "DEMOKASSA - EJ GILTIGT KVITTO"
                });
            }
        }

        private void AddCopyInfo(ContainerSection s)
        {
            // A PrintedCopies value of 1 or more marks this print as a copy with a large centred
            // banner; 0 adds nothing.
            if (receiptData.PrintedCopies >= 1)
            {
                s.AddSection(new TextSection()
                {
                    Font = fontXXL,
                    Brush = brush,
                    Align = Align.Center,
                    Text = "* KOPIA *"
                });
            }
        }

        /// <summary>
        /// Only triggers printing of the doc field; it builds no sections itself.
        /// </summary>
        public void Print()
        {
            doc.Print();
        }

        /// <summary>
        /// Masks by length. Null or whitespace gives an empty string, and under 4 characters gives
        /// all stars. From 4 to 7 characters it gives all stars followed by the last two
        /// characters. From 8 characters up it keeps the first four and the last two. For example,
        /// "12345" becomes "*****45" and "1234567890123456" becomes "1234**********56".
        /// </summary>
        private static string MaskOut(string data)
        {
            string ret = "";

            if (String.IsNullOrWhiteSpace(data))
                ret = "";
            else if (data.Length < 4)
                ret = new string('*', data.Length);
            else if (data.Length < 8)
                ret = new string('*', data.Length) + data.Substring(data.Length - 2, 2);
            else
                ret = data.Substring(0, 4) + new string('*', data.Length - 6) + data.Substring(data.Length - 2, 2);

            return ret;
        }
    }
}
