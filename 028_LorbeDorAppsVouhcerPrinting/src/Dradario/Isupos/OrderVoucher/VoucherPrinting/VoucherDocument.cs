using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using LorbeDor.Apps.Vouhcer.Printing;

namespace Dradario.Isupos.OrderVoucher.VoucherPrinting
{
    /// <summary>
    /// The voucher (order ticket) of one order for one printer: the order's head, then the articles
    /// sent to that printer, then the order's internal note, one line each, in the printer's default
    /// unit (hundredths of an inch); a voucher longer than the page goes on over more pages.
    /// </summary>
    public class VoucherDocument : PrintDocument
    {
        private readonly List<(string Text, Font Font)> lines = new List<(string Text, Font Font)>();
        private readonly Brush brush = new SolidBrush(Color.Black);
        private int nextLine;

        public VoucherDocument(string printerName, OrderDto order, IEnumerable<Article> articles)
        {
            this.PrinterSettings.PrinterName = printerName;
            this.DocumentName = "Order " + order.OrderNumber;
            // StandardPrintController prints without the page-progress dialog.
            this.PrintController = new StandardPrintController();

            var titleFont = new Font("Arial", 14, FontStyle.Bold);
            var font = new Font("Arial", 10);
            var smallFont = new Font("Arial", 8);

            lines.Add(("Order #" + order.OrderNumber, titleFont));
            if (!string.IsNullOrWhiteSpace(order.CustomerName))
                lines.Add((order.CustomerName, font));
            lines.Add((string.Format("Inkommen: {0:yyyy-MM-dd HH:mm}", order.IncomingDate), font));
            // An order without a delivery date has DateTime.MinValue.
            if (order.DeliveryDate != DateTime.MinValue)
                lines.Add((string.Format("Leverans: {0:yyyy-MM-dd HH:mm}", order.DeliveryDate), font));
            lines.Add(("", font));

            foreach (var article in articles)
            {
                if (article.IsTextRow)
                {
                    lines.Add((article.ArticleName, font));
                    continue;
                }

                lines.Add((string.Format("{0:0.##} x {1}", article.Quantity, article.ArticleName), font));
                if (!string.IsNullOrWhiteSpace(article.ArticleDescription))
                    lines.Add(("    " + article.ArticleDescription, smallFont));
            }

            if (!string.IsNullOrWhiteSpace(order.InternNote))
            {
                lines.Add(("", font));
                lines.Add((order.InternNote, font));
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            // Every Print starts from the first line, so one document prints several copies.
            nextLine = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);

            float pageHeight = e.PageBounds.Height;
            float yPos = 0f;

            while (nextLine < lines.Count)
            {
                var line = lines[nextLine];
                // Each line moves down by the height of its own font.
                float height = line.Font.GetHeight(e.Graphics);

                if (yPos > 0f && yPos + height > pageHeight)
                {
                    e.HasMorePages = true;
                    return;
                }

                e.Graphics.DrawString(line.Text, line.Font, brush, 0f, yPos);
                yPos += height;
                nextLine++;
            }

            e.HasMorePages = false;
        }
    }
}
