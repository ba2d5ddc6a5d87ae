/*
 * Prints a one-page test slip: a large bold translated heading, then two smaller translated lines,
 * drawn top to bottom at the left edge. Print builds a new PrintDocument for PrinterName and
 * suppresses the status dialog with StandardPrintController. It then lets _document_PrintPage draw
 * the text while Print runs.
 */
using Translation = Dradario.Bribera.Translation;
using System.Drawing;
using System.Drawing.Printing;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class ReceiptTestPrint
	{
		#region Fields

        private Font _defaultFont;

        // PrintDocument
        private PrintDocument _document;
        private float _printWidth;
        private StringFormat _leftAlign;
        private StringFormat _rightAlign;
        private StringFormat _centerAlign;
        private Brush _brush;

        #endregion

		#region Public

		/// <summary>
		/// Sets the printer and document names and creates the black brush that the page handler
		/// draws with.
		/// </summary>
		public ReceiptTestPrint(string printerName, string documentName)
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
        
        public void Print()
        {
            // INIT: PrintDocument
            this._document = new PrintDocument();

            // SET: PrinterSettings
            this._document.PrinterSettings.Copies = 1;
            this._document.PrinterSettings.PrinterName = PrinterName;

            // SET: DocumentName
            this._document.DocumentName = DocumentName;
            
            // SET: PrintController (Don't show the print-drialog)
            this._document.PrintController = new StandardPrintController();

            // Set up its PrintPage Event
            this._document.PrintPage += new PrintPageEventHandler(_document_PrintPage);

            // Print document
            this._document.Print();
        }

        #endregion
        
        #region Private
        
        /// <summary>
        /// HasMorePages keeps its default of false, so the job ends after this page.
        /// </summary>
        private void _document_PrintPage(object sender, PrintPageEventArgs e)
        {
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            e.Graphics.PageScale = 1;
            
            // vertical position for next line
            float yPos = 0f;
            
            // The heading is 15 pt bold, and its line height sets the gap before the next line.
            Font font = new Font("Arial", 15f, FontStyle.Bold);
            float lineHeightMm = font.GetHeight(e.Graphics);
            
            e.Graphics.DrawString(Translation.Manager.Tr("Testutskrift"), font, _brush, 0, yPos);
            yPos += lineHeightMm;
            
            // The font changes here, so the line height is measured again. Reusing the 15 pt
            // height would leave larger gaps under the 12 pt lines.
            font = new Font("Arial", 12f, FontStyle.Regular);
            lineHeightMm = font.GetHeight(e.Graphics);
            
            e.Graphics.DrawString(Translation.Manager.Tr("till kvittoskrivare"), font, _brush, 0, yPos);
            yPos += lineHeightMm;
            // yPos is not advanced after this line because nothing is drawn below it.
            e.Graphics.DrawString(Translation.Manager.Tr("från LorbeDor"), font, _brush, 0, yPos);
        }
        
        
        #endregion
        
    }
}
