using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Xml;
using Dradario.Isupos.Client.ReceiptPrinting;
using Xunit;
using ZXing;

namespace Tests
{
    public class ReceiptPrintingTests
    {
        private const string Template = @"<template>
  <defaultfont fontname=""Arial"" fontsize=""9""/>
  <printarea width=""72""/>
  <elements>
    <receipt align=""center"" fontsize=""12"">KVITTO</receipt>
    <header><text field=""CompanyName"" align=""center""/></header>
    {0}
    <articles type=""articlelist"">
      <row><cell field=""ArticleName"" width=""48""/><cell field=""ArticleTotalPrice"" stringformat=""{{0:0.00}}"" width=""24"" align=""right""/></row>
    </articles>
    <discounts type=""discountlist""><row><cell field=""DiscountName""/></row></discounts>
    <sum><row><cell width=""48"">Totalt</cell><cell field=""ReceiptTotalPrice"" stringformat=""{{0:0.00}}"" width=""24"" align=""right""/></row></sum>
    <payments type=""paymentlist"">
      <row><cell field=""PaymentName"" width=""48""/><cell field=""PaymentAmount"" stringformat=""{{0:0.00}}"" width=""24"" align=""right""/></row>
    </payments>
    <receiptbarcode><barcode field=""ReceiptBarcodeCode""/><text field=""ReceiptBarcodeText"" align=""center""/></receiptbarcode>
    <qr><qrcode field=""ReceiptBarcodeCode""/></qr>
  </elements>
</template>";

        private const float Dpi = 96f;

        private static ReceiptDocument NewReceipt(string extraElement = "", string template = Template)
        {
            var xml = new XmlDocument();
            xml.LoadXml(string.Format(template, extraElement));
            // No printer name: under Mono, naming a printer that CUPS does not know fails inside
            // PrinterSettings; the preview needs none.
            var r = new ReceiptDocument("", xml, "Kvitto 17")
            {
                IsLicenced = true,
                LogoMaxWidth = 72,
                LogoMaxHeight = 30,
            };
            r.Fields.Add("CompanyName", "Kaffebaren AB");
            r.Fields.Add("ReceiptTotalPrice", 57.50m);
            r.Fields.Add("ReceiptBarcodeCode", "R0001700042");
            r.Fields.Add("ReceiptBarcodeText", "R0001700042");
            r.Articles.Add(new ReceiptDocument.Article { Name = "Kaffe", Quantity = 1, Price = 32.50m, TotalPrice = 32.50m });
            r.Articles.Add(new ReceiptDocument.Article { Name = "Kanelbulle", Quantity = 1, Price = 25m, TotalPrice = 25m });
            r.Payments.Add(new ReceiptDocument.Payment { Name = "Kontant", Amount = 57.50m });
            return r;
        }

        /// <summary>
        /// The page drawn through the document's own PrintPreview path into a bitmap. The canvas is
        /// wider and longer than the 72 mm receipt: under Mono, libgdiplus draws an image at its
        /// pixel count in page units (mm) instead of at its physical size, so the QR code and the
        /// barcode come out larger than on paper.
        /// </summary>
        private static Bitmap Render(ReceiptDocument r)
        {
            float heightMm = LaidOutHeight(r);
            var page = new Bitmap((int)(280 / 25.4f * Dpi), (int)((heightMm + 160) / 25.4f * Dpi));
            page.SetResolution(Dpi, Dpi);
            using (var g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                r.PrintPreview(g);
            }
            return page;
        }

        /// <summary>Runs of pixel rows that carry ink, as (top, height).</summary>
        private static List<Tuple<int, int>> InkBands(Bitmap page)
        {
            var bands = new List<Tuple<int, int>>();
            int start = -1;
            for (int y = 0; y <= page.Height; y++)
            {
                bool ink = y < page.Height && Enumerable.Range(0, page.Width).Any(x => page.GetPixel(x, y).GetBrightness() < 0.5f);
                if (ink && start < 0) start = y;
                if (!ink && start >= 0) { bands.Add(Tuple.Create(start, y - start)); start = -1; }
            }
            return bands;
        }

        private static string Read(Bitmap page, BarcodeFormat format)
        {
            var reader = new BarcodeReader { Options = { PossibleFormats = new[] { format }, TryHarder = true } };
            return reader.Decode(page)?.Text;
        }

        private static float LaidOutHeight(ReceiptDocument r)
        {
            using (var probe = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(probe))
                return r.PrintPreview(g);
        }

        [Fact]
        public void LaysOutReceiptWithArticlesPaymentQrAndBarcode()
        {
            var receipt = NewReceipt();
            using (var page = Render(receipt))
            {
                page.Save("/tmp/receipt.png", ImageFormat.Png);
                Assert.Equal("R0001700042", Read(page, BarcodeFormat.CODE_128));
                Assert.Equal("R0001700042", Read(page, BarcodeFormat.QR_CODE));
            }

            // Under Mono the text itself does not land where the code puts it (libgdiplus ignores
            // the millimetre page unit in DrawString), so the lines are checked in the layout:
            // the two articles and the payment each take one row of the same height.
            float full = LaidOutHeight(receipt);
            var noPayment = NewReceipt();
            noPayment.Payments.Clear();
            var noRows = NewReceipt();
            noRows.Payments.Clear();
            noRows.Articles.Clear();
            float row = full - LaidOutHeight(noPayment);
            Assert.True(row > 0);
            Assert.Equal(3 * row, full - LaidOutHeight(noRows), 3);
        }

        [Fact]
        public void TemplateRules_UnknownElementIsSkippedAndMissingDiscountsRefused()
        {
            using (var plain = Render(NewReceipt()))
            using (var withUnknown = Render(NewReceipt(@"<stamp type=""hologram""><sparkle fontsize=""20"">x</sparkle></stamp>")))
            {
                Assert.Equal(plain.Size, withUnknown.Size);
                Assert.Equal(InkBands(plain), InkBands(withUnknown));
            }

            var noDiscounts = NewReceipt(template: Template.Replace(@"<discounts type=""discountlist""><row><cell field=""DiscountName""/></row></discounts>", ""));
            using (var g = Graphics.FromImage(new Bitmap(10, 10)))
            {
                var ex = Assert.Throws<Exception>(() => { noDiscounts.PrintPreview(g); });
                Assert.Contains("'discounts'", ex.Message);
            }
        }
    }
}
