/*
 * Prints a one-page slip whose only text is a translated banner, placed below three lines that
 * contain just spaces. Each Print call creates a new PrintDocument for PrinterName and sends it
 * through StandardPrintController, so no status dialog appears. _document_PrintPage draws the page
 * during that call. The constructor creates the fonts, formats and brush once, and they are kept
 * across calls.
 */
using Translation = Dradario.Bribera.Translation;
using System.Drawing;
using System.Drawing.Printing;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class ReceiptOpenDrawer
	{
        public ReceiptOpenDrawer(string printerName, string documentName)
        {
            this._defaultFont = new Font("Arial", 9f);
            this.PrinterName = printerName;
            this.DocumentName = documentName;
            this._leftAlign = new StringFormat();
            this._leftAlign.Alignment = StringAlignment.Near;
            this._rightAlign = new StringFormat();
            this._rightAlign.Alignment = StringAlignment.Far;
            this._centerAlign = new StringFormat();
            this._centerAlign.Alignment = StringAlignment.Center;
            this._brush = new SolidBrush(Color.Black);
        }

        public string PrinterName { get; set; }
        public string DocumentName { get; set; }

        /// <summary>
        /// PrinterName and DocumentName are read here, so changes made after construction take
        /// effect on the next call.
        /// </summary>
        public void Print()
        {
            // INIT: PrintDocument
            this._document = new PrintDocument();

            // SET: PrinterSettings
            this._document.PrinterSettings.Copies = 1;
            this._document.PrinterSettings.PrinterName = PrinterName;

            // SET: PrintController (Don't show the print-drialog)
            this._document.PrintController = new StandardPrintController();

            // SET: DocumentName
            this._document.DocumentName = DocumentName;

            // SET: PrintController (Don't show the print-drialog)
            this._document.PrintController = new StandardPrintController();

            // Set up its PrintPage Event
            this._document.PrintPage += new PrintPageEventHandler(_document_PrintPage);

            // Print document
            this._document.Print();
        }

        #region Private

        private Font _defaultFont;

        // PrintDocument
        private PrintDocument _document;
        private float _printWidth;
        private StringFormat _leftAlign;
        private StringFormat _rightAlign;
        private StringFormat _centerAlign;
        private Brush _brush;

        #endregion

        private void _document_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Millimetre units plus a scale of 1 make every coordinate below a distance in
            // millimetres from the top-left of the printable area.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            e.Graphics.PageScale = 1;
            
            // vertical position for next line
            float yPos = 0f;
            
            Font font = new Font("Arial", 9f, FontStyle.Bold);
            // The height is measured on this same Graphics after the unit is set, so it comes back
            // in millimetres.
            float lineHeightMm = font.GetHeight(e.Graphics);
            
            // These whitespace strings draw no ink, but each one advances yPos by a line. That
            // places the banner three line heights down the page.
            e.Graphics.DrawString("  ", font, _brush, 0, yPos);
            yPos += lineHeightMm;
            e.Graphics.DrawString(" ", font, _brush, 0, yPos);
            yPos += lineHeightMm;
            e.Graphics.DrawString(" ", font, _brush, 0, yPos);
            yPos += lineHeightMm;
            e.Graphics.DrawString(Translation.Manager.Tr("--- LÅDÖPPNING ---"), font, _brush, 0, yPos);
            yPos += lineHeightMm;
			
            // Stops after this one page.
            e.HasMorePages = false;
        }
	}
}
