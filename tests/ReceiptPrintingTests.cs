/*
 * Tests receipt printing in two ways. NewReceipt builds a ReceiptDocument from an XML template
 * with fixed fields, two articles and one cash payment. Most tests lay the receipt out through
 * PrintPreview and compare the returned heights, or compare the ink rows of rendered bitmaps. The
 * first test prints through a CUPS PDF queue created by a shell script, reads the text back with
 * pdftotext, and decodes the barcodes with ZXing from a pdftoppm raster. Each test builds its own
 * receipts, so only the constants and Root are shared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Dradario.Isupos.Client.ReceiptPrinting;
using Xunit;
using ZXing;

namespace Tests
{
    public class ReceiptPrintingTests
    {
        /// <summary>
        /// Used as a string.Format pattern, so the doubled braces in the stringformat attributes
        /// become {0:0.00} and {0} is the slot for the optional extra element. The two cell widths,
        /// 48 + 24, fill the 72-wide print area.
        /// </summary>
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

        private static readonly string Root = FindRoot();

        /// <summary>
        /// Walks up from the test binaries to the first ancestor folder that holds
        /// stubs/cups-pdf-printer.sh. If no ancestor has it, dir becomes null after the file system
        /// root and the loop throws.
        /// </summary>
        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "cups-pdf-printer.sh")))
                dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>
        /// Standard output is read to the end before WaitForExit, so a child that writes a lot
        /// cannot block on a full pipe. Standard error is not captured and the exit code is
        /// ignored.
        /// </summary>
        private static string Run(string file, string arguments)
        {
            var p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        /// <summary>
        /// The fields agree with each other: 32.50 + 25.00 = 57.50, which is the ReceiptTotalPrice
        /// and the single Kontant payment.
        /// </summary>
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

        /// <summary>The page drawn through the document's own PrintPreview path into a bitmap.</summary>
        private static Bitmap Render(ReceiptDocument r)
        {
            float heightMm = LaidOutHeight(r);
            // The page is 80 mm wide and 10 mm taller than the laid-out height, converted at 96
            // dpi. For example, a height of 100 mm gives 302 × 415 px, since 80 / 25.4 × 96 ≈
            // 302.4 and 110 / 25.4 × 96 ≈ 415.7, both truncated.
            var page = new Bitmap((int)(80 / 25.4f * Dpi), (int)((heightMm + 10) / 25.4f * Dpi));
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
            // A row is ink when any of its pixels has a brightness below 0.5. The loop runs one
            // step past the last row, where ink is false, so a band touching the bottom edge is
            // still closed. For example, dark rows 10 to 14 give (10, 5).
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
            // Only the given format is searched. Decode yields null when nothing is found, so Read
            // then returns null.
            var reader = new BarcodeReader { Options = { PossibleFormats = new[] { format }, TryHarder = true } };
            return reader.Decode(page)?.Text;
        }

        private static float LaidOutHeight(ReceiptDocument r)
        {
            // Only the height that PrintPreview returns is used, and Render treats it as
            // millimetres, so a 1×1 surface is enough.
            using (var probe = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(probe))
                return r.PrintPreview(g);
        }

        /// <summary>
        /// The receipt printed to the CUPS-PDF printer stand-in (stubs/cups-pdf-printer.sh): its text is read
        /// back from the PDF, and its QR code and barcode from the page rendered at the printer's 203 dpi.
        /// </summary>
        [Fact]
        public void PrintsReceiptWithArticlesPaymentQrAndBarcode()
        {
            Run("bash", Path.Combine(Root, "stubs", "cups-pdf-printer.sh") + " ReceiptPDF");
            var pdfDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // The existing PDFs are listed first, so the new job can be told apart from output
            // left by earlier runs.
            var before = Directory.Exists(pdfDir) ? Directory.GetFiles(pdfDir, "*.pdf") : new string[0];

            var receipt = NewReceipt();
            receipt.PrinterName = "ReceiptPDF";
            receipt.Print();

            // The job is the new PDF with the receipt's text (other tests print to the same folder).
            string pdf = null, text = null;
            // Polls every 250 ms for up to 30 s. The Sleep sits in the loop's step, so it runs
            // only while no matching PDF has been found.
            for (var until = DateTime.Now.AddSeconds(30); pdf == null && DateTime.Now < until; Thread.Sleep(250))
                foreach (var file in Directory.Exists(pdfDir) ? Directory.GetFiles(pdfDir, "*.pdf").Except(before) : new string[0])
                {
                    // (the PDF's text has the font's "ff" ligature)
                    text = Run("pdftotext", "-layout \"" + file + "\" -").Replace("\ufb00", "ff");
                    if (text.Contains("Kaffebaren AB")) { pdf = file; break; }
                }
            Assert.NotNull(pdf);
            // The -layout option pads columns with spaces, so each line is trimmed and its
            // whitespace runs collapsed, e.g. "Kaffe      32.50" becomes "Kaffe 32.50".
            var lines = text.Split('\n').Select(l => Regex.Replace(l.Trim(), @"\s+", " ")).ToList();
            Assert.Contains("KVITTO", lines);
            Assert.Contains("Kaffebaren AB", lines);
            Assert.Contains("Kaffe 32.50", lines);
            Assert.Contains("Kanelbulle 25.00", lines);
            Assert.Contains("Totalt 57.50", lines);
            Assert.Contains("Kontant 57.50", lines);

            var png = Path.Combine(Path.GetTempPath(), "receipt-" + Guid.NewGuid().ToString("N"));
            // With -singlefile, pdftoppm writes exactly png + ".png" at the 203 dpi that the next
            // line opens.
            Run("pdftoppm", "-r 203 -singlefile -png \"" + pdf + "\" \"" + png + "\"");
            using (var page = new Bitmap(png + ".png"))
            {
                Assert.Equal("R0001700042", Read(page, BarcodeFormat.CODE_128));
                Assert.Equal("R0001700042", Read(page, BarcodeFormat.QR_CODE));
            }
        }

        [Fact]
        public void TemplateRules_UnknownElementIsSkippedAndMissingDiscountsRefused()
        {
            // The unknown element goes into the {0} slot. Equal sizes and equal ink bands show it
            // neither drew anything nor added height.
            using (var plain = Render(NewReceipt()))
            using (var withUnknown = Render(NewReceipt(@"<stamp type=""hologram""><sparkle fontsize=""20"">x</sparkle></stamp>")))
            {
                Assert.Equal(plain.Size, withUnknown.Size);
                Assert.Equal(InkBands(plain), InkBands(withUnknown));
            }

            var noDiscounts = NewReceipt(template: Template.Replace(@"<discounts type=""discountlist""><row><cell field=""DiscountName""/></row></discounts>", ""));
            using (var g = Graphics.FromImage(new Bitmap(10, 10)))
            {
                // Assert.Throws requires exactly Exception, not a subclass, and the message must
                // name the missing element.
                var ex = Assert.Throws<Exception>(() => { noDiscounts.PrintPreview(g); });
                Assert.Contains("'discounts'", ex.Message);
            }
        }

        [Fact]
        public void PreviewingTwiceLeavesDiscountsOfOneNameAsTheyWere()
        {
            var r = NewReceipt();
            r.Discounts.Add(new ReceiptDocument.Discount { Name = "Stammis", Amount = 5m });
            r.Discounts.Add(new ReceiptDocument.Discount { Name = "Stammis", Amount = 5m });

            LaidOutHeight(r);
            LaidOutHeight(r);

            // Two equal discounts with the same name must survive two layouts unchanged, neither
            // merged nor altered.
            Assert.Equal(new[] { 5m, 5m }, r.Discounts.Select(d => d.Amount));
        }

        [Fact]
        public void ACommentInTheArticleListIsSkipped()
        {
            string template = Template.Replace(@"<articles type=""articlelist"">", @"<articles type=""articlelist""><!-- en rad per artikel -->");
            // The template with an XML comment as the first child of the articles list must lay
            // out to exactly the same height.
            Assert.Equal(LaidOutHeight(NewReceipt()), LaidOutHeight(NewReceipt(template: template)));
        }

        [Fact]
        public void ANoteAfterAnArticleWithPreTextIsPrinted()
        {
            string template = Template.Replace("</articles>", @"<note type=""articlenote""><text field=""Note""/></note></articles>");
            var plain = NewReceipt(template: template);
            var r = NewReceipt(template: template);
            // Both receipts get the same PreText through the chained assignment, so the only
            // difference is the note after article 1, and it must add height.
            plain.Articles[0].PreText = r.Articles[0].PreText = "Bord 4";
            r.ReceiptNotes.Add(new ReceiptNote { AfterArticle = 1, Note = "Utan socker" });

            Assert.True(LaidOutHeight(r) > LaidOutHeight(plain));
        }
    }
}
