/*
 * Lays out a document as header, content and footer sections and prints it through a
 * PrintDocument, with one PrintPage call per page. The constructor guesses the printer type from
 * the printable width and takes the page size from the default page settings. PrintPage places the
 * header at the top and the footer at the bottom, gives the content the space between them, and
 * keeps adding pages while the content reports more to print.
 */
using System.Drawing.Printing;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2
{
    public class DocumentPrinter
    {
        private PrintDocument doc;
        private int pageNumber = 1;

        /// <summary>
        /// PrinterType is set inside the constructor, so ForcePrinterType must be called after
        /// construction and before Print to take effect.
        /// </summary>
        public DocumentPrinter(string printerName, short copies = 1)
        {
            doc = new PrintDocument();
            doc.PrintController = new FentelorPrintController();
            doc.PrinterSettings.Copies = copies;
            doc.PrinterSettings.PrinterName = printerName;
            doc.DocumentName = "";

            Header = new ContainerSection();
            Footer = new ContainerSection();
            Content = new ContainerSection();

            PredictPrinterType();

            // PrintableArea is measured in hundredths of an inch, so MaxWidth and MaxHeight use
            // that unit unless a caller sets them.
            MaxWidth = doc.PrinterSettings.DefaultPageSettings.PrintableArea.Width;
            MaxHeight = doc.PrinterSettings.DefaultPageSettings.PrintableArea.Height;

            doc.PrintPage += (s, e) => { PrintPage(s, e); };
        }

        public PrinterType PrinterType { get; private set; }
        public ContainerSection Header { get; set; }
        public ContainerSection Footer { get; set; }
        public ContainerSection Content { get; set; }
        public float MaxWidth { get; set; }
        public float MaxHeight { get; set; }

        public void Print()
        {
            doc.Print();
        }

        public void ForcePrinterType(PrinterType pType)
        {
            PrinterType = pType;
        }

        private void PredictPrinterType()
        {
            // Worked cases: a printable width of 200 gives ReceiptPrinter_57mm, 280 gives
            // ReceiptPrinter_80mm, and 314 or more gives DocumentPrinter.
            if (doc.PrinterSettings.DefaultPageSettings.PrintableArea.Width < 225f)
            {
                PrinterType = PrinterType.ReceiptPrinter_57mm;
            }
            else if (doc.PrinterSettings.DefaultPageSettings.PrintableArea.Width < 314f)
            {
                PrinterType = PrinterType.ReceiptPrinter_80mm;
            }
            else
            {
                PrinterType = PrinterType.DocumentPrinter;
            }
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            // Receipt printer types remove the content's border and margin and do not stretch the
            // content to the page height.
            if (PrinterType == PrinterType.DocumentPrinter)
            {
                Content.UtilizeMaxHeight = true;
            }
            else
            {
                Content.UtilizeMaxHeight = false;
                Content.PrintBorder = false;
                Content.Margin = Spacing.None;
            }

            if(pageNumber == 1)
            {
                Header.SetAlwaysPrint();
                Footer.SetAlwaysPrint();
            }

            // Example with MaxHeight 1000: a header of Height 100 leaves 900 for the footer, a
            // footer of Height 50 makes MoveY receive 950, and the content gets y 100 with height
            // 850. Header and footer must be prepared before Content, because its space depends on
            // their heights.
            Header.Prepare(e.Graphics, 0, 0, MaxWidth, MaxHeight);
            Footer.Prepare(e.Graphics, 0, 0, MaxWidth, MaxHeight - Header.Height);

            Footer.MoveY(MaxHeight - Footer.Height);

            // The result of Content.Prepare becomes HasMorePages, so PrintPage is called again for
            // another page for as long as it returns true.
            e.HasMorePages = Content.Prepare(e.Graphics, 0, Header.Height, MaxWidth, MaxHeight - Header.Height - Footer.Height);

            Header.Print(e.Graphics);
            Content.Print(e.Graphics);
            Footer.Print(e.Graphics);

            Header.ResetPrinted();
            Footer.ResetPrinted();

            pageNumber++;
        }
    }
}
