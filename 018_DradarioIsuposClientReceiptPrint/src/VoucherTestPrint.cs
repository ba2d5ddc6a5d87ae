/*
 * Prints a one-page test slip to a named printer: a bold heading, then the visual printer name and
 * a sender line, each text passed through the translation manager. Print builds a new
 * PrintDocument on every call, and the PrintPage handler draws the lines from top to bottom,
 * moving a y position down by each font's height.
 */
using Translation = Dradario.Bribera.Translation;
using System.Drawing;
using System.Drawing.Printing;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class VoucherTestPrint
    {
        private Font _defaultFont;
        private PrintDocument _document;
        private float _printWidth;
        private StringFormat _leftAlign;
        private StringFormat _rightAlign;
        private StringFormat _centerAlign;
        private Brush _brush;
        private string _visualPrinterName;

        public VoucherTestPrint(string printerName, string documentName, string VisualPrinterName)
        {
            _defaultFont = new Font("Arial", 9);
            PrinterName = printerName;
            DocumentName = documentName;
            _visualPrinterName = VisualPrinterName;

            _leftAlign = new StringFormat();
            _leftAlign.Alignment = StringAlignment.Near;

            _rightAlign = new StringFormat();
            _rightAlign.Alignment = StringAlignment.Far;

            _centerAlign = new StringFormat();
            _centerAlign.Alignment = StringAlignment.Center;

            _brush = new SolidBrush(Color.Black);   
        }

        public string PrinterName { get; set; }
        public string DocumentName { get; set; }

        public void Print()
        {
            _document = new PrintDocument();
            _document.PrinterSettings.Copies = 1;
            _document.PrinterSettings.PrinterName = PrinterName;
            _document.DocumentName = DocumentName;
            // StandardPrintController prints without the status dialog that PrintDocument shows by
            // default.
            _document.PrintController = new StandardPrintController();
            // The handler is attached to a fresh document, so repeated calls to Print never stack
            // handlers on one document.
            _document.PrintPage += new PrintPageEventHandler(_document_PrintPage);
            _document.Print();
        }

        void _document_PrintPage(object sender, PrintPageEventArgs e)
        {
            // The unit is set to millimetres before any measuring, because
            // Font.GetHeight(Graphics) returns the height in the Graphics' current unit. Measuring
            // before this line would mix units and misplace the lines.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;// Sets the unit to millimeters
            e.Graphics.PageScale = 1f;

            float yPos = 0f;// Actual position on the page
            Font printFont = new Font("Arial", 15, FontStyle.Bold);
            float fontHeight = printFont.GetHeight(e.Graphics);

            // Every line starts at x 0 and sits one font height below the previous one. The last
            // line does not move yPos, since nothing follows it.
            e.Graphics.DrawString(Translation.Manager.Tr("Testutskrift"), printFont, _brush, 0, yPos);
            yPos += fontHeight;
            // Both remaining lines use this 12-point font, so fontHeight is measured once for the
            // two of them.
            printFont = new Font("Arial", 12, FontStyle.Regular);
            fontHeight = printFont.GetHeight(e.Graphics);
            e.Graphics.DrawString(string.Format(Translation.Manager.Tr("till {0}"),_visualPrinterName), printFont, _brush, 0, yPos);
            yPos += fontHeight;
            e.Graphics.DrawString(Translation.Manager.Tr("från LorbeDor"), printFont, _brush, 0, yPos);
        }
    }
}
