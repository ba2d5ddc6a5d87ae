/*
 * Print controller that works like StandardPrintController, printing without a status dialog, and
 * also counts pages. OnStartPage increments CurrentPageNumber before calling the base method, so
 * on a new controller it reads 1 while the first page is drawn. The other overrides only call
 * their base methods.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2
{
    public class FentelorPrintController : StandardPrintController
    {
        public int CurrentPageNumber { get; private set; }

        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            base.OnEndPage(document, e);
        }

        public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
        {
            base.OnEndPrint(document, e);
        }

        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            CurrentPageNumber++;
            return base.OnStartPage(document, e);
        }

        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
        {
            base.OnStartPrint(document, e);
        }
    }
}
