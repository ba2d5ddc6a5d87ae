/*
 * Prints a one-page slip that records a change to the float. A translated banner line frames it at
 * top and bottom, and between them are a timestamp, the organisation number, the cashier id, the
 * amount of the change and the new float total. Callers set Change, Total, OrgNr and CashierId,
 * then call Print. Print builds a new PrintDocument for PrinterName and attaches
 * _document_PrintPage, which the print system calls while Print runs to draw the lines. The
 * constructor creates the brush and string formats once, and each call reuses them.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class ReceiptFloatChange
	{
        /// <summary>
        /// The printer and document names passed here can be changed later through the properties.
        /// Print uses whatever values they hold when it runs.
        /// </summary>
        public ReceiptFloatChange(string printerName, string documentName)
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
        public decimal Change { get; set; }
        public decimal Total { get; set; }
        public string OrgNr { get; set; }
        public string CashierId { get; set; }

        /// <summary>
        /// Every call creates a new PrintDocument, so handlers from earlier calls are not attached
        /// to it. All properties must be set before this call, because the page handler reads them
        /// while Print runs.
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
            // With millimetre page units, font.GetHeight on this Graphics returns millimetres too,
            // so yPos and lineHeightMm use the same unit.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            e.Graphics.PageScale = 1;
            
            // vertical position for next line
            float yPos = 0f;
            
            Font font = new Font("Arial", 9f, FontStyle.Bold);
            // Every line on this slip uses this one bold font, so a single line height gives even
            // spacing, one step per line.
            float lineHeightMm = font.GetHeight(e.Graphics);
            
            e.Graphics.DrawString(Translation.Manager.Tr("--- INGET KVITTO ---"), font, _brush, 0, yPos);
            yPos += lineHeightMm;
            // Reads the local clock when the page is drawn, not when the properties were set.
            e.Graphics.DrawString(String.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now), font, _brush, 0, yPos);
            yPos += lineHeightMm;
            e.Graphics.DrawString(String.Format("Orgnr: {0}", OrgNr), font, _brush, 0, yPos);
            yPos += lineHeightMm;
            e.Graphics.DrawString(String.Format("Kassanr: {0}", CashierId), font, _brush, 0, yPos);
            yPos += lineHeightMm;
            e.Graphics.DrawString(Translation.Manager.Tr("Växelkassan ändras."), font, _brush, 0, yPos);
            yPos += lineHeightMm;
            // {0:C} formats with the current culture's currency symbol and decimals. A negative
            // Change prints as a negative amount in that culture's style.
            e.Graphics.DrawString(String.Format(Translation.Manager.Tr("Ändras med {0:C}."), Change), font, _brush, 0, yPos);
            yPos += lineHeightMm;
            // Total is printed as given. It is not computed from Change here, so the caller must
            // keep the two consistent.
            e.Graphics.DrawString(String.Format(Translation.Manager.Tr("Växelkassan skall vara {0:C}."), Total), font, _brush, 0, yPos);
            yPos += lineHeightMm;
            e.Graphics.DrawString(Translation.Manager.Tr("--- INGET KVITTO ---"), font, _brush, 0, yPos);
            yPos += lineHeightMm;

            // Ends the job after this single page.
            e.HasMorePages = false;
        }
	}
}
