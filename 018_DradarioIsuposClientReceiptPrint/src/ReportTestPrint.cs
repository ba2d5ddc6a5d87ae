/*
 * Sends a one-page test printout to a printer chosen by name. The constructor stores the printer
 * and document names and prepares a black brush. Print builds a fresh PrintDocument and hooks the
 * page handler. The handler then draws three translated text lines from the top, each one placed
 * below the previous line's font height.
 */
using Translation = Dradario.Bribera.Translation;
using System.Drawing.Printing;
using System.Drawing;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class ReportTestPrint
    {
        private Font _defaultFont = new Font("Arial", 9);

        private PrintDocument _document = null;
        private float _printWidth;

        private StringFormat _leftAlign = null;
        private StringFormat _rightAlign = null;
        private StringFormat _centerAlign = null;

        Brush _brush = null;

        public ReportTestPrint(string printerName, string documentName)
        {
            this.PrinterName = printerName;
            this.DocumentName = documentName;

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
            // A new document is made on each call, so the PrintPage handler is attached only once
            // per print job.
            _document = new PrintDocument();
            _document.PrinterSettings.Copies = 1;
            _document.PrinterSettings.PrinterName = this.PrinterName;
            _document.DocumentName = this.DocumentName;
            // StandardPrintController prints without the progress dialog that PrintDocument shows
            // by default.
            _document.PrintController = new StandardPrintController();
            _document.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(_document_PrintPage);
            _document.Print();

        }
        private void _document_PrintPage(object sender, PrintPageEventArgs e)
        {
            // With millimetre units, draw positions and the values from GetHeight(e.Graphics) are
            // in millimetres, so yPos and h add up consistently.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            e.Graphics.PageScale = 1;

            float yPos = 0;
            Font f = new Font("Arial", 15, FontStyle.Bold);

            float h = f.GetHeight(e.Graphics);
            e.Graphics.DrawString(Translation.Manager.Tr("Testutskrift"), f,
                _brush, 0, yPos);
            // Moves down by the 15-point bold line's height, so the next line does not overlap the
            // title.
            yPos += h;
            
            f = new Font("Arial", 12, FontStyle.Regular);
            h = f.GetHeight(e.Graphics);

            e.Graphics.DrawString(Translation.Manager.Tr(""), f,
                _brush, 0, yPos);
            yPos += h;

            // Nothing advances yPos after this last line, and HasMorePages is never set, so
            // printing stops after this page.
            e.Graphics.DrawString(Translation.Manager.Tr("från LorbeDor"), f,
                _brush, 0, yPos);
        }
    }
}
