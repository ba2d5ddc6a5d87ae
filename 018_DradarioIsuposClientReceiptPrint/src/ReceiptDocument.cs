/*
 * Renders a receipt onto a System.Drawing page by walking an XML template and turning each element
 * into text, table rows, rules, images, a logo, a QR code or a Code 128 barcode, all placed in
 * millimetres down one vertical cursor. Callers fill the public collections and the Fields
 * dictionary, then call Print, PrintNonReceipt or PrintPreview; each builds a fresh PrintDocument,
 * reads page defaults from the template and runs the page handler. The list handlers loop over
 * articles, notes, set parts, discounts, payments, VAT lines, card fields or footer lines. For
 * each item they write its values into the shared _fields dictionary, so text, cell, QR and
 * barcode elements can read them by key. Every print method takes the current cursor position and
 * returns the position below what it drew.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Linq;
using QRCoder;
using BarcodeLib;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    /// <summary>
    /// Holds the data for one receipt and draws it from the template; an instance keeps state
    /// between print calls, such as the default font, the print width and the previous article's
    /// post text.
    /// </summary>
    public class ReceiptDocument
    {
        /// <summary>
        /// One shared namespace for caller fields, per-item list fields, rt_ runtime fields and
        /// flags. Text, cell, QR, barcode and condition lookups all read from here, so a list
        /// handler's keys overwrite any caller value with the same key and may remove it
        /// afterwards.
        /// </summary>
        private Dictionary<string, Object> _fields = new Dictionary<string, Object>();
        private List<Article> _articles = new List<Article>();
        private List<Payment> _payments = new List<Payment>();
        private List<Discount> _discounts = new List<Discount>();
        /// <summary>
        /// Set parts are matched to their parent article by equal ArticleGuid while the article
        /// list is printed.
        /// </summary>
        private List<Article> _setParts = new List<Article>();
        /// <summary>
        /// Starts as Arial 9 and is adjusted by the first defaultfont element on each print call;
        /// GetFont derives from the current value, so attributes a template leaves out keep what
        /// the previous call produced.
        /// </summary>
        private Font _defaultFont;

        private PrintDocument _document;
        /// <summary>
        /// Usable width in millimetres, taken from the printarea element (72 when that element has
        /// no parsable width). Without a printarea element it keeps its earlier value, which is 0
        /// on a new instance.
        /// </summary>
        private float _printWidth; 
        /// <summary>
        /// The three formats are created once and returned by GetAlign, so every draw call shares
        /// them; changing one changes all text that uses that alignment.
        /// </summary>
        private StringFormat _leftAlign;
        private StringFormat _rightAlign;
        private StringFormat _centerAlign;

        private Brush _brush;

        /// <summary>
        /// Path read by PrintLogotype; when the file does not exist the logotype element draws
        /// nothing and does not move the cursor.
        /// </summary>
        public string LogoFile { get; set; }
        /// <summary>
        /// Upper bounds in millimetres used by the logo and QR code elements, further capped by
        /// each element's max-width. Both start at 0, and at 0 those elements draw no image and
        /// only add their 2 mm gap.
        /// </summary>
        public float LogoMaxWidth { get; set; }
        public float LogoMaxHeight { get; set; }
        /// <summary>
        /// Cursor position in millimetres after the last rendered page, which is the total height
        /// the receipt used; PrintPreview returns it.
        /// </summary>
        public float LastHeight { get; private set; }

        /// <summary>
        /// Each entry produces one block of the vatsummarylist element, and each card field one
        /// block of the cardfieldlist element.
        /// </summary>
        public List<VatSummaryField> VatSummary { get; set; }
        public List<CardDataField> CardDataFields { get; set; }

        /// <summary>
        /// Only tested against zero: any other value makes the page start with the translated copy
        /// banner. The printer itself is always asked for one copy.
        /// </summary>
        private int _printedCopies;


        private string receiptHeaderText = Translation.Manager.Tr("KVITTO");
        /// <summary>
        /// PostText1 of the article printed just before the current one, read when deciding
        /// ArticlePreSpace. As an instance field it still holds the last article's value on the
        /// next print call, where the first-article check keeps it from having an effect.
        /// </summary>
        private string lastArtPostText = "";

        /// <summary>
        /// Stores the printer and template and prepares the shared defaults; no printing or
        /// validation happens until a print method is called.
        /// </summary>
        public ReceiptDocument(string printerName, XmlDocument template, string documentName)
        {
            PrinterName = printerName;
            Template = template;
            DocumentName = documentName;
            ApplicationFooterVisible = true; // By default
            _defaultFont = new Font("Arial", 9);

            VatSummary = new List<VatSummaryField>();
            CardDataFields = new List<CardDataField>();
            ReceiptNotes = new List<ReceiptNote>();

            _leftAlign = new StringFormat();
            _leftAlign.Alignment = StringAlignment.Near;
            _rightAlign = new StringFormat();
            _rightAlign.Alignment = StringAlignment.Far;
            _centerAlign = new StringFormat();
            _centerAlign.Alignment = StringAlignment.Center;

            _brush = new SolidBrush(Color.Black);

        }

        public string PrinterName { get; set; }
        public XmlDocument Template { get; set; }
        public string DocumentName { get; set; }
        public bool ApplicationFooterVisible { get; set; }
        /// <summary>
        /// False by default, which makes the receipt element print the demo text in place of the
        /// template text.
        /// </summary>
        public bool IsLicenced { get; set; }
        public List<ReceiptNote> ReceiptNotes { get; set; }

        /// <summary>
        /// Null until a print method has run; each call replaces it with a new PrintDocument.
        /// </summary>
        public PrintDocument Document
        {
            get { return _document; }
        }
        /// <summary>
        /// The setter swaps the whole dictionary, so values added through an old reference are no
        /// longer seen by the renderer.
        /// </summary>
        public Dictionary<string, object> Fields
        {
            get { return _fields; }
            set { _fields = value; }
        }
        public List<Article> Articles
        {
            get { return _articles; }
            set { _articles = value; }
        }

        public List<Article> SetParts
        {
            get { return _setParts; }
            set { _setParts = value; }
        }

        public List<Discount> Discounts
        {
            get { return _discounts; }
            set { _discounts = value; }
        }
        public List<Payment> Payments
        {
            get { return _payments; }
            set { _payments = value; }
        }
        
        /// <summary>
        /// Validates the template, then prints one page to PrinterName. The copies argument is
        /// stored only to decide whether the copy banner appears, while PrinterSettings.Copies
        /// stays 1. StandardPrintController prints without a progress dialog. The handler is
        /// attached to a new PrintDocument each time, so repeated calls do not stack handlers on
        /// one document. Validation errors propagate before anything reaches the printer.
        /// </summary>
        public void Print(int copies = 0)
        {
            ValidateTemplate();

            _printedCopies = copies;
            _document = new PrintDocument();
            _document.PrinterSettings.Copies = 1;
            _document.PrinterSettings.PrinterName = PrinterName;
            _document.DocumentName = DocumentName;

            SetDefaults();

            _document.PrintController = new StandardPrintController();
            _document.PrintPage += (_document_PrintPage);
            _document.Print();

        }

        /// <summary>
        /// Same sequence as Print but without ValidateTemplate and without touching _printedCopies,
        /// which keeps the value from the last Print call (0 on a new instance), so a copy banner
        /// can still appear.
        /// </summary>
        public void PrintNonReceipt()
        {
            _document = new PrintDocument();
            _document.PrinterSettings.Copies = 1;
            _document.PrinterSettings.PrinterName = PrinterName;
            _document.DocumentName = DocumentName;

            SetDefaults();

            _document.PrintController = new StandardPrintController();
            _document.PrintPage += (_document_PrintPage);
            _document.Print();
        }

        /// <summary>
        /// Renders onto a caller-supplied Graphics, such as a bitmap or control surface, by calling
        /// the page handler directly, and returns the height used in millimetres. The handler
        /// switches that Graphics to millimetre units, and this stays in effect for the caller. Any
        /// exception is written to the console and rethrown unchanged.
        /// </summary>
        public float PrintPreview(Graphics g)
        {
            try
            {
                ValidateTemplate();
                _document = new PrintDocument();
                _document.PrinterSettings.Copies = 1;
                _document.PrinterSettings.PrinterName = PrinterName;
                _document.DocumentName = DocumentName;

                SetDefaults();

                // The rendering code only reads e.Graphics and sets HasMorePages, never the
                // bounds, so zero rectangles are enough here.
                PrintPageEventArgs printEvent = new PrintPageEventArgs(
                     g, new System.Drawing.Rectangle(0, 0, 0, 0), new System.Drawing.Rectangle(0, 0, 0, 0), new PageSettings()  );
                _document_PrintPage(null, printEvent);
                return LastHeight;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Checks the structure the page handler relies on: exactly one template element in the
        /// whole document, an elements child under it, and at least one receipt and one discounts
        /// element somewhere below elements. Each failure throws a plain Exception whose message
        /// names the missing part.
        /// </summary>
        private void ValidateTemplate()
        {
            XmlNodeList templates = Template.GetElementsByTagName("template");
            if (templates.Count < 1)
                throw new Exception("Unable to print receipt, template contains error. Template node is missing in Template XML file");

            if (templates.Count > 1)
                throw new Exception("Unable to print receipt, template contains error. Only one Template node is allowed in the Template XML file");

            // Template["template"] returns the first template child of the document node itself,
            // so template must be the root element, and ["elements"] must be its direct child;
            // GetElementsByTagName, by contrast, searches all descendants.
            if (Template["template"].GetElementsByTagName("elements").Count < 1)
                throw new Exception("Unable to print receipt, template contains error. No elements defined in template");

            if (Template["template"]["elements"].GetElementsByTagName("receipt").Count < 1)
                throw new Exception("Unable to print receipt, template contains error. Tag 'receipt' must be declared within the 'element'-tags");

            if (Template["template"]["elements"].GetElementsByTagName("discounts").Count < 1)
                throw new Exception("Unable to print receipt, template contains error. Tag 'discounts' must be declared within the 'element'-tags");

        }

        /// <summary>
        /// Reads settings that apply to the whole page; each loop takes only the first matching
        /// element found anywhere under template and then breaks.
        /// </summary>
        private void SetDefaults()
        {
            foreach (XmlNode defaultFonts in Template["template"].GetElementsByTagName("defaultfont"))
            {
                _defaultFont = GetFont(defaultFonts, _defaultFont);
                break;
            }
            foreach (XmlNode paperFormats in Template["template"].GetElementsByTagName("paperformat"))
            {
                break;
            }
            foreach (XmlNode printAreas in Template["template"].GetElementsByTagName("printarea"))
            {
                _printWidth = GetPrintWidth(printAreas); // 72mm is custom print width
                break;
            }
        }

        /// <summary>
        /// Page handler shared by printing and preview. It sets millimetre units, prints the
        /// optional copy banner, then visits the children of elements in document order, choosing a
        /// printer by element name or type attribute, and records the final cursor as LastHeight.
        /// It never asks for another page, so a receipt of any length goes onto one page.
        /// </summary>
        private void _document_PrintPage(object sender, PrintPageEventArgs e)
        {
            // With PageScale 1 and Millimeter units, every coordinate, width, pen thickness and
            // image position below, including values from the template, is in millimetres.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            e.Graphics.PageScale = 1f;

            float cursorPos = 0f;

            // Runs before any template element so the banner is always the top line of a copy.
            cursorPos = PrintCopyText(_printedCopies, cursorPos, _defaultFont, e);
            //Find the template elements-element and print all child nodes

            if (_discounts.Count>0)
                SetArticleField("HasDiscount", "true");

            // HasDiscount, set just above to the string true whenever any discount exists, is not
            // removed afterwards, so row and line conditions in any element can test it with eq.
            foreach (XmlNode node in Template["template"]["elements"].ChildNodes)
            {
                var nodeType = "";
                // The attribute name type is matched without regard to case, but its value is
                // compared exactly below, so type="ArticleList" falls through to PrintNormalNode.
                if (node.Attributes != null)
                    foreach (XmlAttribute item in node.Attributes)
                        if (item.Name.ToLower() == "type")
                        {
                            nodeType = item.Value;
                            break;
                        }

                // This check stands apart from the else-if chain below, so a receipt element is
                // also handed on: with no type attribute it reaches PrintNormalNode, which walks
                // its children and draws nothing for a plain text child.
                if (node.Name.ToLower() == "receipt")
                    cursorPos = PrintReceiptText(node, cursorPos, _defaultFont, e);

                // The prearticlenote case passes 0, so it prints the notes whose AfterArticle is
                // 0, placed before the first article. Anything unmatched, including elements
                // without a type, is treated as a group of ordinary elements.
                if (nodeType == "articlelist")
                    cursorPos = PrintArticleListNode(node, cursorPos, _defaultFont, e);

                else if (nodeType == "discountlist")
                    cursorPos = PrintDiscountListNode(node, cursorPos, _defaultFont, e);

                else if (nodeType == "paymentlist")
                    cursorPos = PrintPaymentListNode(node, cursorPos, _defaultFont, e);

                else if (nodeType == "vatsummarylist")
                    cursorPos = PrintVatSummaryListNode(node, cursorPos, _defaultFont, e);

                else if(nodeType=="cardfieldlist")
                    cursorPos = PrintCardFieldListNode(node, cursorPos, _defaultFont, e);

                else if (nodeType == "footerlist")
                    cursorPos = PrintFooterListNode(node, cursorPos, _defaultFont, e);

                else if (nodeType == "prearticlenote")
                    cursorPos = PrintArticleNotes(node, cursorPos, _defaultFont, e, 0);

                else if (node.Name.ToLower() == "receiptbarcode")
                    cursorPos = PrintReceiptBarcode(node, cursorPos, _defaultFont, e);
                else
                    cursorPos = PrintNormalNode(node, cursorPos, _defaultFont, e);

            }

            // Setting this to false ends the job after this single page.
            e.HasMorePages = false;

            LastHeight = cursorPos;
        }


        /// <summary>
        /// Draws the children of a receiptbarcode element: barcode and line children directly,
        /// anything else as a group through PrintNormalNode, which walks that child's own children.
        /// Names are compared without regard to case.
        /// </summary>
        private float PrintReceiptBarcode(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs printPageEventArgs)
        {
            foreach (var nextLine in parentNode)
            {
                if (((XmlNode)nextLine).Name.ToLower() == "barcode")
                {
                    cursorPos = PrintBarcode((XmlNode)nextLine, cursorPos, defaultFont, printPageEventArgs);
                }
                else if (((XmlNode)nextLine).Name.ToLower() == "line")
                {
                    float newXpos;
                    // Lines outside a row start at the left edge with no offset from the top, so
                    // the rule sits on the cursor and advances it by its thickness.
                    cursorPos = PrintLine((XmlNode)nextLine, 0f, 0f, cursorPos, defaultFont, printPageEventArgs, out newXpos);
                }
                else
                    cursorPos = PrintNormalNode((XmlNode)nextLine, cursorPos, defaultFont, printPageEventArgs);
            }

            return cursorPos;
        }

        /// <summary>
        /// Repeats the element's children once per article after loading that article's values into
        /// _fields. ArticlePos is the zero-based index stored as an int, so ValidateField returns
        /// false for any condition on it. A defaultfont child changes the font for the remaining
        /// children and later articles of this call only. After the loop ClearArticleFields removes
        /// the article keys together with ArticlePos and ArticlePreSpace.
        /// </summary>
        protected float PrintArticleListNode(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            int art = 0;
            foreach (Article node in _articles)
            {
                SetArticleFields(node);

                // ArticlePreSpace becomes a non-empty marker only when this article has pre-text,
                // is not the first article, and the previous article had a blank PostText1;
                // templates can test it with nenonull. Example: articles A with empty PostText1
                // and B with PreText give B the marker; if A's PostText1 is set, B gets an empty
                // value.
                if (!string.IsNullOrWhiteSpace(node.PreText))
                {
                    if (art > 0 && string.IsNullOrWhiteSpace(lastArtPostText))
                        SetArticleField("ArticlePreSpace", "Ya man!");
                    else
                        SetArticleField("ArticlePreSpace", "");
                }
                else
                    SetArticleField("ArticlePreSpace", "");

                // The post-increment stores the index before counting this article, so art already
                // equals index plus one when notes are printed below; notes with AfterArticle 1
                // follow the first article.
                SetArticleField("ArticlePos", art++);

                // A setpartlist child is reached only when its element name is none of text, row,
                // image, line, defaultfont or setfield; it then prints the set parts whose
                // ArticleGuid equals the current article's.
                foreach (XmlNode childNode in parentNode)
                {
                    string nodeType = "";
                    if (childNode.Attributes != null)
                        foreach (XmlAttribute item in childNode.Attributes)
                            if (item.Name.ToLower() == "type")
                            {
                                nodeType = item.Value;
                                break;
                            }

                    // This test is not joined to the name checks below, so an articlenote child
                    // also goes through them; a child named text with that type prints both the
                    // notes and its own text.
                    if (nodeType == "articlenote")
                    {
                        cursorPos = PrintArticleNotes(childNode, cursorPos, defaultFont, e, art);
                    }

                    // List handlers compare element names case-sensitively, except setfield, so
                    // Text or Row is skipped here while PrintNormalNode accepts them.
                    if (childNode.Name.ToString() == "text")
                        cursorPos = PrintText(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "row")
                        cursorPos = PrintRow(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString()=="image")
                        cursorPos = PrintImage(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "line")
                    {
                        float newXpos = 0f;
                        cursorPos = PrintLine(childNode, 0f, 0f, cursorPos, defaultFont, e, out newXpos);
                    }
                    else if (childNode.Name.ToString() == "defaultfont")
                        defaultFont = GetFont(childNode, defaultFont);

                    else if (childNode.Name.ToLower() == "setfield")
                        SetRuntimeField(childNode);
                    
                    else if (nodeType == "setpartlist")
                        cursorPos = PrintSetPartListNode(node.ArticleGuid, childNode, cursorPos, defaultFont, e);


                }

                // Remembered for the next article's ArticlePreSpace decision.
                lastArtPostText = node.PostText1;
            }

            ClearArticleFields();

            return (cursorPos);

        }

        /// <summary>
        /// Prints the element's children once for every note whose AfterArticle equals artNo, with
        /// the note text in the Note field. With no matching note nothing is drawn and the cursor
        /// is returned unchanged. Note is removed at the end, including a Note value the caller had
        /// set.
        /// </summary>
        protected float PrintArticleNotes(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e, int artNo)
        {
            foreach (ReceiptNote note in ReceiptNotes.Where(filter => filter.AfterArticle == artNo))
            {
                SetArticleField("Note", note.Note);

                foreach (XmlNode childNode in parentNode)
                {
                    if (childNode.Name.ToString() == "text")
                        cursorPos = PrintText(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "row")
                        cursorPos = PrintRow(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "image")
                        cursorPos = PrintImage(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "line")
                    {
                        float newXpos = 0f;
                        cursorPos = PrintLine(childNode, 0f, 0f, cursorPos, defaultFont, e, out newXpos);
                    }
                    else if (childNode.Name.ToString() == "defaultfont")
                        defaultFont = GetFont(childNode, defaultFont);

                    else if (childNode.Name.ToLower() == "setfield")
                        SetRuntimeField(childNode);


                }
            }

            RemoveArticleField("Note");

            return (cursorPos);

        }

        /// <summary>
        /// Prints the element's children once for each set part linked to articleGuid, in their
        /// order in SetParts. The two set-part keys are removed after each part, so none remains
        /// once the loop ends.
        /// </summary>
        protected float PrintSetPartListNode(string articleGuid, XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {

            foreach (Article setPart in _setParts.Where(x => x.ArticleGuid == articleGuid))
            {
                SetArticleField("SetPartQuantity", setPart.Quantity);
                SetArticleField("SetPartName", setPart.Name);

                foreach (XmlNode childNode in parentNode)
                {
                    if (childNode.Name.ToString() == "text")
                        cursorPos = PrintText(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "row")
                        cursorPos = PrintRow(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "image")
                        cursorPos = PrintImage(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "line")
                    {
                        float newXpos = 0f;
                        cursorPos = PrintLine(childNode, 0f, 0f, cursorPos, defaultFont, e, out newXpos);
                    }
                    else if (childNode.Name.ToString() == "defaultfont")
                        defaultFont = GetFont(childNode, defaultFont);

                    else if (childNode.Name.ToLower() == "setfield")
                        SetRuntimeField(childNode);


                }
                RemoveArticleField("SetPartQuantity");
                RemoveArticleField("SetPartName");
            }

            return (cursorPos);

        }

        /// <summary>
        /// Prints one block per discount name, using GroupedDiscount so equal names appear once
        /// with the summed amount. ClearDiscountFields removes only DiscountName and
        /// DiscountAmount; the five note fields of the last discount stay in _fields.
        /// </summary>
        protected float PrintDiscountListNode(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            foreach (Discount node in GroupedDiscount)
            {
                SetDiscountFields(node);

                foreach (XmlNode childNode in parentNode)
                {
                    if (childNode.Name.ToString() == "text")
                        cursorPos = PrintText(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "row")
                        cursorPos = PrintRow(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "image")
                        cursorPos = PrintImage(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "line")
                    {
                        float newXpos = 0f;
                        cursorPos = PrintLine(childNode, 0f, 0f, cursorPos, defaultFont, e, out newXpos);
                    }
                    else if (childNode.Name.ToString() == "defaultfont")
                        defaultFont = GetFont(childNode, defaultFont);

                    else if (childNode.Name.ToLower() == "setfield")
                        SetRuntimeField(childNode);

                }
            }
            ClearDiscountFields();

            return (cursorPos);

        }

        /// <summary>
        /// One block per payment in list order; the name and amount keys are removed afterwards.
        /// </summary>
        protected float PrintPaymentListNode(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            foreach (Payment node in _payments)
            {
                SetPaymentFields(node);

                foreach (XmlNode childNode in parentNode)
                {
                    if (childNode.Name.ToString() == "text")
                        cursorPos = PrintText(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "row")
                        cursorPos = PrintRow(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "image")
                        cursorPos = PrintImage(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "line")
                    {
                        float newXpos = 0f;
                        cursorPos = PrintLine(childNode, 0f, 0f, cursorPos, defaultFont, e, out newXpos);
                    }
                    else if (childNode.Name.ToString() == "defaultfont")
                        defaultFont = GetFont(childNode, defaultFont);

                    else if (childNode.Name.ToLower() == "setfield")
                        SetRuntimeField(childNode);

                }
            }
            ClearPaymentFields();

            return (cursorPos);

        }

        /// <summary>
        /// One block per VAT line with Vat, VatSum, SumExVat and SumIncVat as decimal fields; rows
        /// here are drawn with an empty currency symbol, so a currency format such as {0:C} shows
        /// the amount without a symbol.
        /// </summary>
        protected float PrintVatSummaryListNode(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            foreach (VatSummaryField node in VatSummary)
            {
                SetArticleField("Vat", node.Vat);
                SetArticleField("VatSum", node.VatSum);
                SetArticleField("SumExVat", node.SumExVat);
                SetArticleField("SumIncVat", node.SumIncVat);

                foreach (XmlNode childNode in parentNode)
                {
                    if (childNode.Name.ToString() == "text")
                        cursorPos = PrintText(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "row")
                        cursorPos = PrintRow(childNode, cursorPos, defaultFont, e, true);
                    else if (childNode.Name.ToString() == "image")
                        cursorPos = PrintImage(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "line")
                    {
                        float newXpos = 0f;
                        cursorPos = PrintLine(childNode, 0f, 0f, cursorPos, defaultFont, e, out newXpos);
                    }
                    else if (childNode.Name.ToString() == "defaultfont")
                        defaultFont = GetFont(childNode, defaultFont);

                    else if (childNode.Name.ToLower() == "setfield")
                        SetRuntimeField(childNode);

                }
                RemoveArticleField("Vat");
                RemoveArticleField("VatSum");
                RemoveArticleField("SumExVat");
                RemoveArticleField("SumIncVat");

            }


            return (cursorPos);

        }

        /// <summary>
        /// Prints the children once per line of the footer text stored under the special key in
        /// _fields; without that key nothing is printed. The stored value must be a string, or the
        /// cast throws. FooterText keeps the last line after the loop.
        /// </summary>
        protected float PrintFooterListNode(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            if (!_fields.ContainsKey("___!!footerText@@"))
                return (cursorPos);

            // Environment.NewLine is used as a regular expression pattern, so a footer written
            // with other line endings stays a single line.
            string[] fullFooter = Regex.Split((string)_fields["___!!footerText@@"], Environment.NewLine);

            foreach (string footerText in fullFooter)
            {
                SetFooterField("FooterText", footerText);
                foreach (XmlNode childNode in parentNode)
                {
                    if (childNode.Name.ToString() == "text")
                        cursorPos = PrintText(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "row")
                        cursorPos = PrintRow(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "image")
                        cursorPos = PrintImage(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "line")
                    {
                        float newXpos = 0f;
                        cursorPos = PrintLine(childNode, 0f, 0f, cursorPos, defaultFont, e, out newXpos);
                    }
                    else if (childNode.Name.ToString() == "defaultfont")
                        defaultFont = GetFont(childNode, defaultFont);

                    else if (childNode.Name.ToLower() == "setfield")
                        SetRuntimeField(childNode);


                }
            }

            return (cursorPos);

        }


        /// <summary>
        /// One block per card data entry with its name and value; these two keys are not removed
        /// afterwards, so the last entry's values stay readable by later elements.
        /// </summary>
        protected float PrintCardFieldListNode(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            foreach (CardDataField node in CardDataFields)
            {
                SetCardDataFields(node);

                foreach (XmlNode childNode in parentNode)
                {
                    if (childNode.Name.ToString() == "text")
                        cursorPos = PrintText(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "row")
                        cursorPos = PrintRow(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "image")
                        cursorPos = PrintImage(childNode, cursorPos, defaultFont, e);
                    else if (childNode.Name.ToString() == "line")
                    {
                        float newXpos = 0f;
                        cursorPos = PrintLine(childNode, 0f, 0f, cursorPos, defaultFont, e, out newXpos);
                    }
                    else if (childNode.Name.ToString() == "defaultfont")
                        defaultFont = GetFont(childNode, defaultFont);
                    else if (childNode.Name.ToLower() == "setfield")
                        SetRuntimeField(childNode);
                }
            }
            return (cursorPos);
        }


        /// <summary>
        /// Copies every article property into _fields under Article-prefixed keys;
        /// ArticleExtraText2 to ArticleExtraText11 come from xtraText_1 to xtraText_10. Values keep
        /// their own types, so Quantity, Price, Discount and TotalPrice are decimals for numeric
        /// conditions and formats.
        /// </summary>
        protected void SetArticleFields(Article art)
        {
            SetArticleField("ArticlePreText", art.PreText);
            SetArticleField("ArticleName", art.Name);
            SetArticleField("ArticleDescription", art.Description);
            SetArticleField("ArticleArticleNumber", art.ArticleNumber);
            SetArticleField("ArticleSerialNumber", art.SerialNumber);
            SetArticleField("ArticleValidTo", art.ValidTo);
            SetArticleField("ArticleQuantity", art.Quantity);
            SetArticleField("ArticlePrice", art.Price);
            SetArticleField("ArticleDiscount", art.Discount);
            SetArticleField("ArticleDiscountText", art.DiscountText);
            SetArticleField("ArticleTotalPrice", art.TotalPrice);
            SetArticleField("ArticleExtraText", art.ArticleExtraText);
            SetArticleField("ArticleExtraText2", art.xtraText_1);
            SetArticleField("ArticleExtraText3", art.xtraText_2);
            SetArticleField("ArticleExtraText4", art.xtraText_3);
            SetArticleField("ArticleExtraText5", art.xtraText_4);
            SetArticleField("ArticleExtraText6", art.xtraText_5);
            SetArticleField("ArticleExtraText7", art.xtraText_6);
            SetArticleField("ArticleExtraText8", art.xtraText_7);
            SetArticleField("ArticleExtraText9", art.xtraText_8);
            SetArticleField("ArticleExtraText10",art.xtraText_9);
            SetArticleField("ArticleExtraText11", art.xtraText_10);
            SetArticleField("ArticleDiscountNote1", art.DiscountNote1);
            SetArticleField("ArticleDiscountNote2", art.DiscountNote2);
            SetArticleField("ArticleDiscountNote3", art.DiscountNote3); 
            SetArticleField("ArticleDiscountNote4", art.DiscountNote4);
            SetArticleField("ArticleDiscountNote5", art.DiscountNote5);
            SetArticleField("ArticlePostText1", art.PostText1);
            SetArticleField("ArticlePostText2", art.PostText2);
            SetArticleField("ArticlePostText3", art.PostText3);
            SetArticleField("ArticlePostText4", art.PostText4);
            SetArticleField("ArticlePostText5", art.PostText5);
            SetArticleField("ArticlePostText6", art.PostText6);
            SetArticleField("ArticlePostText7", art.PostText7);
            SetArticleField("ArticlePostText8", art.PostText8);
            SetArticleField("ArticlePostText9", art.PostText9);
            SetArticleField("ArticlePostText10", art.PostText10);
            SetArticleField("ArticlePostText11", art.PostText11);
            SetArticleField("ArticlePostText12", art.PostText12);
            SetArticleField("ArticleUnit", art.Unit);

            // The flag holds one of two fixed strings: the first when more than one unit was sold
            // or the discount is anything but zero, negative included, the second otherwise.
            // Example: Quantity 2 gives the first; Quantity 1 with Discount 0 gives the second.
            // Templates compare it with eq against those strings.
            if (art.Quantity>decimal.One || art.Discount!=decimal.Zero)
                SetArticleField("FenlenoFancyFlag", "FokkYeah!");
            else
                SetArticleField("FenlenoFancyFlag", "NEINx10000");

        }
        /// <summary>
        /// Loads one grouped discount; Amount stays a decimal for numeric conditions.
        /// </summary>
        protected void SetDiscountFields(Discount disc)
        {
            SetArticleField("DiscountName", disc.Name);
            SetArticleField("DiscountAmount", disc.Amount);
            SetArticleField("DiscountNote1", disc.Note1);
            SetArticleField("DiscountNote2", disc.Note2);
            SetArticleField("DiscountNote3", disc.Note3);
            SetArticleField("DiscountNote4", disc.Note4);
            SetArticleField("DiscountNote5", disc.Note5);
        }
        
        /// <summary>
        /// Loads one payment; ClearPaymentFields removes both keys after the list.
        /// </summary>
        protected void SetPaymentFields(Payment pay)
        {
            SetArticleField("PaymentName", pay.Name);
            SetArticleField("PaymentAmount", pay.Amount);

        }
        protected void SetCardDataFields(CardDataField data)
        {
            SetArticleField("CardFieldName", data.Name);
            SetArticleField("CardFieldValue", data.Value);
        }
        /// <summary>
        /// Inserts or overwrites a key in the shared dictionary and is used for every kind of item
        /// field. A null value is stored as null, which string.Format prints as an empty string and
        /// ValidateField treats as false.
        /// </summary>
        protected void SetArticleField(string key, Object value)
        {
            if (_fields.ContainsKey(key))
                _fields[key] = value;
            else
                _fields.Add(key, value);
        }
        /// <summary>
        /// Same insert-or-overwrite as SetArticleField.
        /// </summary>
        protected void SetFooterField(string key, Object value)
        {
            if (_fields.ContainsKey(key))
                _fields[key] = value;
            else
                _fields.Add(key, value);
        }
        /// <summary>
        /// Removes the keys set per article plus the position and spacer keys.
        /// </summary>
        protected void ClearArticleFields()
        {
            RemoveArticleField("ArticlePreText");
            RemoveArticleField("ArticleName");
            RemoveArticleField("ArticleDescription");
            RemoveArticleField("ArticleArticleNumber");
            RemoveArticleField("ArticleSerialNumber");
            RemoveArticleField("ArticleValidTo");
            RemoveArticleField("ArticleQuantity");
            RemoveArticleField("ArticlePrice");
            RemoveArticleField("ArticleDiscount");
            RemoveArticleField("ArticleDiscountText");
            RemoveArticleField("ArticleTotalPrice");
            RemoveArticleField("ArticleUnit");
            RemoveArticleField("ArticleExtraText");
            RemoveArticleField("ArticleExtraText2");
            RemoveArticleField("ArticleExtraText3");
            RemoveArticleField("ArticleExtraText4");
            RemoveArticleField("ArticleExtraText5");
            RemoveArticleField("ArticleExtraText6");
            RemoveArticleField("ArticleExtraText7");
            RemoveArticleField("ArticleExtraText8");
            RemoveArticleField("ArticleExtraText9");
            RemoveArticleField("ArticleExtraText10");
            RemoveArticleField("ArticleExtraText11");
            RemoveArticleField("ArticleDiscountNote1");
            RemoveArticleField("ArticleDiscountNote2");
            RemoveArticleField("ArticleDiscountNote3");
            RemoveArticleField("ArticleDiscountNote4");
            RemoveArticleField("ArticleDiscountNote5");
            RemoveArticleField("ArticlePostText1");
            RemoveArticleField("ArticlePostText2");
            RemoveArticleField("ArticlePostText3");
            RemoveArticleField("ArticlePostText4");
            RemoveArticleField("ArticlePostText5");
            RemoveArticleField("ArticlePostText6");
            RemoveArticleField("ArticlePostText7");
            RemoveArticleField("ArticlePostText8");
            RemoveArticleField("ArticlePostText9");
            RemoveArticleField("ArticlePostText10");
            RemoveArticleField("ArticlePostText11");
            RemoveArticleField("ArticlePostText12");
            RemoveArticleField("ArticlePos");
            RemoveArticleField("ArticlePreSpace"); 
        }
        protected void ClearDiscountFields()
        {
            RemoveArticleField("DiscountName");
            RemoveArticleField("DiscountAmount");
        }
        protected void ClearPaymentFields()
        {
            RemoveArticleField("PaymentName");
            RemoveArticleField("PaymentAmount");
        }

        /// <summary>
        /// Removing an absent key does nothing, so the clear methods can run even after an empty
        /// list.
        /// </summary>
        protected void RemoveArticleField(string key)
        {
            if (_fields.ContainsKey(key))
                _fields.Remove(key);
        }

        /// <summary>
        /// Draws one line for the receipt element. When IsLicenced is false the fixed demo text is
        /// drawn in bold Arial 15, whatever the element's font attributes say. When licensed, the
        /// element's inner text is used, and an empty text still takes one line of height unless
        /// empty="ignore".
        /// </summary>
        protected float PrintReceiptText(XmlNode node, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            Font currentFont = GetFont(node, defaultFont);
            string printText = receiptDemoHeaderText;

            if (IsLicenced)
            {
                if (node.InnerText != "")
                {
                    printText = node.InnerText;
                }
                else
                {
                    printText = "";
                }

            }
            else 
            {
                currentFont = new Font("Arial", 15, FontStyle.Bold);
            }

            string empty = GetAttribute(node, "empty", "");
            if (printText == "" && empty.ToLower() == "ignore")
            {
                return (cursorPos);
            }

            // GetHeight(Graphics) returns one line of the font in the page unit, here millimetres.
            float printHeight = currentFont.GetHeight(e.Graphics);
            RectangleF printArea = new RectangleF(
                0f, cursorPos, this._printWidth, printHeight);
            e.Graphics.DrawString(printText, currentFont, _brush, printArea, GetAlign(node, _leftAlign));
            return (cursorPos + printHeight);
        }

        /// <summary>
        /// Drawn in place of the template's receipt text while IsLicenced is false.
        /// </summary>
        private const string receiptDemoHeaderText = "DEMO - NOT VALID";

        /// <summary>
        /// Draws the children of a plain group element in order; names are compared without regard
        /// to case, and unknown children are skipped without moving the cursor. A defaultfont child
        /// affects only the siblings after it in this group.
        /// </summary>
        protected float PrintNormalNode(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {

            foreach (XmlNode childNode in parentNode)
            {
                if (childNode.Name.ToLower() == "text")
                    cursorPos = PrintText(childNode, cursorPos, defaultFont, e);
                else if (childNode.Name.ToLower() == "row")
                    cursorPos = PrintRow(childNode, cursorPos, defaultFont, e);
                else if (childNode.Name.ToLower() == "image")
                    cursorPos = PrintImage(childNode, cursorPos, defaultFont, e);
                else if (childNode.Name.ToLower() == "logotype")
                    cursorPos = PrintLogotype(childNode, cursorPos, defaultFont, e);
                else if (childNode.Name.ToLower() == "qrcode")
                    cursorPos = PrintQrCode(childNode, cursorPos, defaultFont, e);
                else if (childNode.Name.ToLower() == "barcode")
                    cursorPos = PrintBarcode(childNode, cursorPos, defaultFont, e);
                else if (childNode.Name.ToLower() == "line")
                {
                    float newXpos = 0f;
                    cursorPos = PrintLine(childNode, 0f, 0f, cursorPos, defaultFont, e, out newXpos);
                }
                else if (childNode.Name.ToLower() == "defaultfont")
                    defaultFont = GetFont(childNode, defaultFont);

                else if (childNode.Name.ToLower() == "setfield")
                    SetRuntimeField(childNode);


            }
            return (cursorPos);
        }

        /// <summary>
        /// Stores a computed string under "rt_" plus the name attribute so later elements can read
        /// it as a field. When field1 and field2 both name existing fields, the value is
        /// stringformat applied to the two, defaulting to plain concatenation; otherwise it is the
        /// element's inner text. Example: ArticleQuantity 2, ArticleUnit "pcs" and stringformat
        /// "{0} x {1}" store "2 x pcs". A missing name attribute stores nothing.
        /// </summary>
        protected void SetRuntimeField(XmlNode node)
        {
            string formattedValue = node.InnerText;
            string field1 = GetAttribute(node, "field1", "");
            string field2 = GetAttribute(node, "field2", "");
            string name = GetAttribute(node, "name", "");

            if (name == "")
                return;
            name = "rt_" + name;

            if (field1 != "" && _fields.ContainsKey(field1) &&
                field2 != "" && _fields.ContainsKey(field2))
            {
                Object val1 = _fields[field1];
                Object val2 = _fields[field2];
                formattedValue =
                    string.Format(GetAttribute(node, "stringformat", "{0}{1}"), val1, val2);
            }
            if (_fields.ContainsKey(name))
                _fields[name] = formattedValue;
            else
                _fields.Add(name, formattedValue);
        }

        /// <summary>
        /// Draws a single text line: the field value formatted with stringformat when the field
        /// exists, otherwise the inner text, so a missing field prints the template's fallback
        /// text. The rectangle is one font line high and the full print width wide, and the cursor
        /// moves down by exactly that height whatever the text length. A malformed stringformat
        /// throws from string.Format and ends the page.
        /// </summary>
        protected float PrintText(XmlNode node, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            Font currentFont = GetFont(node, defaultFont);
            string printText = node.InnerText;
            string field = GetAttribute(node, "field", "");
            if (field != "" && _fields.ContainsKey(field))
            {
                Object val = _fields[field];
                printText = string.Format(GetAttribute(node, "stringformat", "{0}"), val);
            }

            // empty="ignore" skips only when the result is exactly empty; whitespace still prints
            // and advances.
            string empty = GetAttribute(node, "empty", "");
            if (printText == "" && empty.ToLower() == "ignore")
                return (cursorPos);



            float printHeight = currentFont.GetHeight(e.Graphics);
            RectangleF printArea = new RectangleF(
                0f, cursorPos, this._printWidth, printHeight);
            e.Graphics.DrawString(printText, currentFont, _brush, printArea, GetAlign(node, _leftAlign));
            return (cursorPos + printHeight);
        }

        /// <summary>
        /// Lays out cells left to right, all starting at the same cursor position, each beginning
        /// where the previous one ended, and returns the bottom of the tallest cell. Example: cells
        /// of width 40 and 32 sit at x 0 and 40, and if the second wraps to two lines the row is
        /// two lines high. A failing iffield condition draws nothing and keeps the cursor; a row
        /// without cells also returns the cursor unchanged.
        /// </summary>
        protected float PrintRow(XmlNode parentNode, float cursorPos, Font defaultFont, PrintPageEventArgs e, bool noCurrencySymbol=false)
        {
            float maxCellPos = cursorPos;
            float nextXpos = 0f;

            var iffield = GetAttribute(parentNode, "iffield", "");
            if (iffield != "")
            {
                var ifoperation = GetAttribute(parentNode, "ifoperation", "");
                var ifvalue = GetAttribute(parentNode, "ifvalue", "");
                if (!ValidateField(iffield, ifoperation, ifvalue))
                    return (cursorPos);
            }

            foreach (XmlNode childNode in parentNode)
            {
                if (childNode.Name.ToLower() == "cell")
                {
                    // Cells receive the page-wide _defaultFont as their fallback; the local
                    // defaultFont, which a defaultfont child can change, is used only for line
                    // placement.
                    float cellPos = PrintCell(childNode, nextXpos, cursorPos, _defaultFont, e, out nextXpos, noCurrencySymbol);
                    if (cellPos > maxCellPos)
                        maxCellPos = cellPos;
                }
                else if (childNode.Name.ToLower() == "line")
                {
                    // A line inside a row is offset down by one line of the current font, so it is
                    // drawn near the bottom of the text line; its returned position is discarded,
                    // so it adds nothing to the row height, but nextXpos moves past its width.
                    float printHeight = defaultFont.GetHeight(e.Graphics);
                    PrintLine(childNode, printHeight, nextXpos, cursorPos, defaultFont, e, out nextXpos);
                }
                else if (childNode.Name.ToLower() == "defaultfont")
                    defaultFont = GetFont(childNode, defaultFont);
                else if (childNode.Name.ToLower() == "setfield")
                    SetRuntimeField(childNode);
            }
            return (maxCellPos);
        }

        /// <summary>
        /// Draws the translated copy banner centred in bold Arial 15 and leaves a 2 mm gap below
        /// it; with copies 0 nothing is drawn and the cursor is returned unchanged.
        /// </summary>
        protected float PrintCopyText(int copies, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            if (copies == 0)
                return (cursorPos);

            Font currentFont = new Font("Arial", 15, FontStyle.Bold);
            float printHeight = currentFont.GetHeight(e.Graphics);
            RectangleF printArea = new RectangleF(
                0f, cursorPos, this._printWidth, printHeight);
            e.Graphics.DrawString(Translation.Manager.Tr("KOPIA"), currentFont, _brush, printArea, _centerAlign);
            return (cursorPos + printHeight + 2f);
        }
        /// <summary>
        /// Evaluates a row or line condition against a stored field; missing fields and null values
        /// give false. Strings support eq, ne and nenonull, which is true only for a non-blank
        /// value that differs from the compared value. Decimals support eq, ne, gt, lt, ge and le,
        /// with the compared value parsed by Convert.ToDecimal in the current culture; an
        /// unparsable value gives false. Any other value type, such as int, or an unknown operation
        /// gives false. Example: ArticleQuantity 3 with gt and "1" is true.
        /// </summary>
        protected bool ValidateField(string field, string operation, string value)
        {
            if (!_fields.ContainsKey(field))
                return (false);
            // Operations are lower-cased, so EQ and eq behave alike; the field name itself is an
            // exact, case-sensitive key.
            operation = operation.ToLower();
            Object val = _fields[field];
            if (val == null)
                return (false); ;
            if (val.GetType() == typeof(String))
            {
                if (operation == "eq")
                    if ((string)val == value) return (true);
                if (operation == "ne")
                    if ((string)val != value) return (true);
                if (operation == "nenonull")
                {
                    string tmp = (string)val;
                    if (!string.IsNullOrWhiteSpace(tmp) && tmp != value)
                        return (true);
                }
            }
            if (val.GetType() == typeof(decimal))
            {
                decimal dVal;
                try { dVal = Convert.ToDecimal(value); } catch { return (false); }
                if (operation == "eq")
                    if ((decimal)val == dVal) return (true);
                if (operation == "ne")
                    if ((decimal)val != dVal) return (true);
                if (operation == "gt")
                    if ((decimal)val > dVal) return (true);
                if (operation == "lt")
                    if ((decimal)val < dVal) return (true);
                if (operation == "ge")
                    if ((decimal)val >= dVal) return (true);
                if (operation == "le")
                    if ((decimal)val <= dVal) return (true);
            }
            return (false);
        }
        /// <summary>
        /// Draws one table cell at xPos, returns the bottom of its text and sets nextXpos to xPos
        /// plus the cell width. Width defaults to the print width rounded to an integer; an
        /// unparsable width falls back to the unrounded print width. Field values are formatted
        /// with a copy of the current culture's number format, whose currency symbol is blanked
        /// when noCurrencySymbol is set. subfrom and sublen can cut the text before it is measured.
        /// </summary>
        protected float PrintCell(XmlNode node, float xPos, float cursorPos, Font defaultFont, PrintPageEventArgs e, out float nextXpos, bool noCurrencySymbol=false)
        {
            // Cloning gives a writable copy, so blanking the symbol leaves the current culture
            // untouched.
            var nfi = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
            var curSymbol = nfi.CurrencySymbol;
            if (noCurrencySymbol)
            {
                nfi.CurrencySymbol = "";
            }

            float cellWidth;
            if (!float.TryParse(GetAttribute(node, "width", Convert.ToInt32(this._printWidth).ToString()), out cellWidth))
                cellWidth = this._printWidth;
            Font currentFont = GetFont(node, defaultFont);
            string printText = node.InnerText;
            string field = GetAttribute(node, "field", "");
            if (field != "" && _fields.ContainsKey(field))
            {
                Object val = _fields[field];
                printText = string.Format(nfi, GetAttribute(node, "stringformat", "{0}"), val);
            }

            // Set before the empty check, so an ignored empty cell still reserves its width and
            // the next cell starts after it.
            nextXpos = xPos + cellWidth;

            string empty = GetAttribute(node, "empty", "");
            // Returning cursorPos means an ignored cell never raises the row height.
            if (printText == "" && empty.ToLower() == "ignore")
            {
                nfi.CurrencySymbol = curSymbol;
                return (cursorPos);
            }
            printText = ManageSubstringForText(node, printText);

            // The height comes from measuring the text laid out at the cell width with word
            // trimming, so wrapped text makes the cell taller.
            RectangleF printArea = GetRectForText(xPos, cursorPos, e, cellWidth, currentFont, printText);


            e.Graphics.DrawString(printText, currentFont, _brush, printArea, GetAlign(node, _leftAlign));
            nfi.CurrencySymbol = curSymbol;
            return (cursorPos + printArea.Height);
        }

        /// <summary>
        /// Builds the drawing rectangle for a cell: fixed width fWidth at (xPos, cursorPos) and the
        /// height MeasureString reports for the text at that width.
        /// </summary>
        private static RectangleF GetRectForText(float xPos, float cursorPos, PrintPageEventArgs e, 
            float fWidth, Font font, string text)
        {
            var measureFormat = new StringFormat();
            measureFormat.Trimming = StringTrimming.Word;
            measureFormat.Alignment = StringAlignment.Near;

            SizeF sz = new SizeF(fWidth, cursorPos);
            SizeF fSZ = e.Graphics.MeasureString(text, font, sz, measureFormat);
            RectangleF printArea = new RectangleF(xPos, cursorPos, fWidth, fSZ.Height);
            return printArea;
        }

        /// <summary>
        /// Applies the subfrom and sublen attributes: with both set, it takes sublen characters
        /// from subfrom when the text is long enough, otherwise everything from subfrom. Example:
        /// "ABCDEFG" with subfrom 2 and sublen 3 gives "CDE"; sublen 10 gives "CDEFG". A start
        /// beyond the text, a value that is not a 16-bit integer, or subfrom without sublen leaves
        /// the text unchanged, because the conversion error is caught.
        /// </summary>
        private string ManageSubstringForText(XmlNode node, string text)
        {
            string from = GetAttribute(node, "subfrom", "");
            string len = GetAttribute(node, "sublen", "");

            if (String.IsNullOrEmpty(from))
            {
                return text;
            }

            try
            {
                int subFrom = Convert.ToInt16(from);
                int subLen = Convert.ToInt16(len);

                if (text.Length >= subFrom && text.Length >= subFrom + subLen)
                   text= text.Substring(subFrom, subLen);
                else if (text.Length >= subFrom )
                    text = text.Substring(subFrom);
            }
            catch
            {

            }

            return text;
        }

        /// <summary>
        /// Draws a horizontal rule and returns the cursor moved down by its thickness; newXpos is
        /// set to the rule's right end for use inside rows. A failed iffield condition draws
        /// nothing and leaves both positions unchanged. Width defaults to the space left from xPos
        /// to the right edge, rounded, and linesize defaults to 0.3 mm.
        /// </summary>
        protected float PrintLine(XmlNode node, float fromTop, float xPos, float cursorPos, Font defaultFont, PrintPageEventArgs e, out float newXpos)
        {
            string field = GetAttribute(node, "iffield", "");
            if (field != "")
            {
                var ifoperation = GetAttribute(node, "ifoperation", "");
                var ifvalue = GetAttribute(node, "ifvalue", "");
                if (!ValidateField(field, ifoperation, ifvalue))
                {
                    newXpos = xPos;
                    return (cursorPos);
                }
            }

            float lineWidth = _printWidth;
            // Example: print width 72 and xPos 30 give a default width of 42.
            if (!float.TryParse(GetAttribute(node, "width", Convert.ToInt32(_printWidth - xPos).ToString()), out lineWidth))
                lineWidth = this._printWidth;
            float lineSize = 0.3f;
            if (!float.TryParse(GetAttribute(node, "linesize", ""), out lineSize))
                lineSize = 0.3f;
            newXpos = xPos + lineWidth;

            var fontBuffer = 0f;
            var startPointAdjuster = 0f;

            // fromTop is 0 outside rows, so no buffer applies and the line centre sits half its
            // thickness below the cursor. In a row, fromTop is the font height: with lineSize 0.3
            // and a 3.5 mm font, the line is drawn at cursor + 3.5 + 0.15 - 0.45, that is 3.2 mm
            // down. If fromTop is no larger than the thickness, the thickness shrinks to fromTop
            // and the centre lands fromTop/2 below the cursor.
            if (fromTop > 0 && fromTop > lineSize)
            {
                fontBuffer = (lineSize * 1.5f);
            }
            else if(fromTop>0 && fromTop <= lineSize)
            {
                lineSize = fromTop;
                fontBuffer = lineSize;
            }

            var startPoint = cursorPos + fromTop;
            startPointAdjuster = lineSize / 2;

            // A new Pen is created for each line, with its thickness in page units, millimetres
            // here.
            e.Graphics.DrawLine(new Pen(Color.Black, lineSize), xPos, (startPoint+startPointAdjuster)-fontBuffer, lineWidth + xPos, (startPoint+startPointAdjuster)- fontBuffer);
            return (cursorPos + lineSize);
        }

        /// <summary>
        /// Draws the file named by the filename attribute, indent millimetres from the left edge,
        /// at the size its resolution gives, and advances by its height converted from pixels and
        /// dpi to millimetres: 300 pixels at 300 dpi is 25.4 mm. If the file cannot be loaded or
        /// drawn, the error is swallowed and the cursor does not move.
        /// </summary>
        protected float PrintImage(XmlNode node, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            string filename = GetAttribute(node, "filename", "");
            string indentStr = GetAttribute(node, "indent", "0");
            float indent = 0;
            if (!float.TryParse(indentStr, out indent))
                indent = 0;

            float printHeight = 0f;
            try
            {
                System.Drawing.Image image = System.Drawing.Image.FromFile(filename);
                e.Graphics.DrawImage(image, indent, cursorPos);
                printHeight = image.Height / image.VerticalResolution * 25.4f;
            }
            catch
            {

            }
            return (cursorPos + printHeight);
        }

        /// <summary>
        /// Draws LogoFile scaled down to fit LogoMaxWidth, capped by the max-width attribute
        /// (default 72), and LogoMaxHeight, centred within max-width. A missing file returns the
        /// cursor unchanged; a failure while loading or drawing still adds the 2 mm gap. With
        /// LogoMaxWidth or LogoMaxHeight at 0 the scale is 0, the zero-sized bitmap cannot be
        /// created and only the gap is added.
        /// </summary>
        protected float PrintLogotype(XmlNode node, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            float maxWidth;
            var maxWidthString = GetAttribute(node, "max-width", "72");
            if (!float.TryParse(maxWidthString, out maxWidth))
                maxWidth = 72;

            var logoMaxWidth = LogoMaxWidth < maxWidth ? LogoMaxWidth : maxWidth;

            var logoMaxHeight = LogoMaxHeight;

            string filename = LogoFile;

            if (!System.IO.File.Exists(filename))
                return cursorPos;

            float printHeight = 0f;
            try
            {
                // ResizeImage copies the source resolution, so the millimetre width computed next
                // reflects the scaled size.
                Image image = ResizeImage(System.Drawing.Image.FromFile(filename), logoMaxWidth, logoMaxHeight);
                float picWidth = image.Width / image.HorizontalResolution * 25.4f;
                float indent = 0f;
                // Example: max-width 72 and a 40 mm wide logo give an indent of 16 mm; a logo at
                // least as wide as max-width starts at the left edge.
                if (maxWidth > picWidth)
                    indent = (maxWidth - picWidth) / 2;

                e.Graphics.DrawImage(image, indent, cursorPos);
                printHeight = image.Height / image.VerticalResolution * 25.4f;

            }
            catch
            {
            }
            return (cursorPos + printHeight+2);
        }

        /// <summary>
        /// Encodes the formatted field value as a QR code with error correction level Q, then
        /// scales and centres it like the logo. Without a matching field the text is empty and the
        /// encoder is still called. Failures are swallowed; the cursor advances by the image
        /// height, if one was drawn, plus 2 mm.
        /// </summary>
        protected float PrintQrCode(XmlNode node, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            float maxWidth;
            var maxWidthString = GetAttribute(node, "max-width", "72");
            if (!float.TryParse(maxWidthString, out maxWidth))
                maxWidth = 72;

            var logoMaxWidth = LogoMaxWidth < maxWidth ? LogoMaxWidth : maxWidth;

            var logoMaxHeight = LogoMaxHeight;


            string field = GetAttribute(node, "field", "");
            string printText = "";
            if (field != "" && _fields.ContainsKey(field))
            {
                Object val = _fields[field];
                printText = string.Format(GetAttribute(node, "stringformat", "{0}"), val);
            }

            float printHeight = 0f;
            try
            {
                QRCodeGenerator qrGenerator = new QRCodeGenerator();
                QRCodeData qrCodeData = qrGenerator.CreateQrCode(printText, QRCodeGenerator.ECCLevel.Q);
                QRCode qrCode = new QRCode(qrCodeData);
                Bitmap qrImage = qrCode.GetGraphic(6); // 6 Is the PixelsPerModule
                qrImage.SetResolution(96f, 96f); // screen resolution as on Windows; libgdiplus leaves a new bitmap at 0 dpi

                // Uses the logo size limits, so LogoMaxWidth and LogoMaxHeight must be set for the
                // code to appear; at 0 the resize fails and only the gap is added.
                Image image = ResizeImage(qrImage, logoMaxWidth, logoMaxHeight);
                float qrImgWidth = image.Width / image.HorizontalResolution * 25.4f;
                float indent = 0f;
                if (maxWidth > qrImgWidth)
                    indent = (maxWidth - qrImgWidth) / 2;

                e.Graphics.DrawImage(image, indent, cursorPos);
                printHeight = image.Height / image.VerticalResolution * 25.4f;

            }
            catch (Exception)
            {
            }
            return (cursorPos + printHeight+2);
        }

        /// <summary>
        /// Draws the formatted field value as a Code 128 barcode centred within max-width, 5 mm
        /// below the cursor. The pixel size depends on LogoMaxWidth capped by max-width: above 57
        /// mm the image is 250 by 48, otherwise 180 by 34, so an unset LogoMaxWidth of 0 gives the
        /// smaller size. Failures are swallowed; the 5 mm offset is added only once encoding and
        /// measuring succeed, and the 2 mm gap always.
        /// </summary>
        protected float PrintBarcode(XmlNode node, float cursorPos, Font defaultFont, PrintPageEventArgs e)
        {
            float maxWidth;
            var maxWidthString = GetAttribute(node, "max-width", "72");
            if (!float.TryParse(maxWidthString, out maxWidth))
                maxWidth = 72;

            var logoMaxWidth = LogoMaxWidth < maxWidth ? LogoMaxWidth : maxWidth;
            
            string field = GetAttribute(node, "field", "");
            string printText = "";
            if (field != "" && _fields.ContainsKey(field))
            {
                Object val = _fields[field];
                printText = string.Format(GetAttribute(node, "stringformat", "{0}"), val);
            }

            float printHeight = 0f;
            int wMod = logoMaxWidth > 57f ? 250 : 180;
            int hMod = logoMaxWidth > 57f ? 48 : 34;
            try
            {
                BarcodeLib.Barcode b = new BarcodeLib.Barcode();

                Image image = b.Encode(TYPE.CODE128, printText, wMod, hMod); 

                float qrImgWidth = image.Width / image.HorizontalResolution * 25.4f;
                float indent = 0f;
                if (maxWidth > qrImgWidth)
                    indent = (maxWidth - qrImgWidth) / 2;

                // The offset moves both the drawing position and the cursor that is returned.
                cursorPos = cursorPos+5;

                e.Graphics.DrawImage(image, indent, cursorPos);
                printHeight = image.Height / image.VerticalResolution * 25.4f;

            }
            catch (Exception)
            {
            }
            return (cursorPos + printHeight + 2);
        }


        /// <summary>
        /// Returns a new 24-bit bitmap scaled down to fit both limits, given in millimetres,
        /// keeping the aspect ratio and copying the source resolution so millimetre conversions
        /// stay consistent. Example: 600 by 300 pixels at 200 dpi with limits 50 by 20 mm gives
        /// pixel limits 394 and 157, scales of about 0.66 and 0.52; the smaller wins, giving
        /// roughly 314 by 157 pixels. The canvas is cleared to white first, so transparent areas
        /// print white.
        /// </summary>
        private Image ResizeImage(Image orgImage, float maxWidth, float maxHeight)
        {
            int pxMaxWidth = Convert.ToInt32(maxWidth * orgImage.HorizontalResolution / 25.4f);
            int pxMaxHeight = Convert.ToInt32(maxHeight * orgImage.VerticalResolution / 25.4f);
            int newWidth = orgImage.Width;
            int newHeight = orgImage.Height;

            float scale = 0.0f;
            float widthScale = 0.0f;
            float heightScale = 0.0f;

            widthScale = (float)pxMaxWidth / (float)newWidth;
            heightScale = (float)pxMaxHeight / (float)newHeight;
            // Clamping both scales to 1 keeps a small image at its own size instead of enlarging
            // it.
            if (widthScale > 1) widthScale = 1;
            if (heightScale > 1) heightScale = 1;
            if (heightScale < widthScale)
                scale = heightScale;
            else
                scale = widthScale;

            int finalWidth=(int)(newWidth*scale);
            int finalHeight = (int)(newHeight * scale);
            Bitmap newImg = new Bitmap(finalWidth, finalHeight, PixelFormat.Format24bppRgb);
            newImg.SetResolution(orgImage.HorizontalResolution, orgImage.VerticalResolution);
            Graphics canvas = Graphics.FromImage((Image)newImg);
            canvas.Clear(Color.White);
            canvas.InterpolationMode = InterpolationMode.HighQualityBicubic;
            canvas.DrawImage(orgImage, new Rectangle(0, 0, finalWidth, finalHeight),
                                    new Rectangle(0, 0, newWidth, newHeight), GraphicsUnit.Pixel);
            canvas.Dispose();

            return((Image)newImg);
        }

        /// <summary>
        /// Draws a 0.2 mm rule 2 mm below the cursor and a fixed small credit line in Arial 5,
        /// right-aligned so it ends at the right edge of the print width, then returns the cursor
        /// moved past it.
        /// </summary>
        protected float PrintApplicationFooter(float cursorPos, PrintPageEventArgs e)
        {
            {
                e.Graphics.DrawLine(new Pen(Color.Black, 0.2f), 0f, cursorPos + 2, _printWidth, cursorPos + 2);
                Font currentFont = new Font("Arial", 5);
                e.Graphics.DrawString(
                    "Receiptware - Kassa för alla | www.receiptware.example"
                    , currentFont, _brush, this._printWidth, cursorPos + 2.2f, _rightAlign);
                float printHeight = currentFont.GetHeight(e.Graphics);
                return (cursorPos + printHeight + 2f);
            }
        }

        /// <summary>
        /// Shorthand for the overload without a minimum size.
        /// </summary>
        protected Font GetFont(XmlNode node, Font defaultFont)
        {
            return GetFont(node, defaultFont, null);
        }

        /// <summary>
        /// Builds a new Font from the element's fontname, fontsize and fontstyle attributes, each
        /// defaulting to the given font's value. An unparsable size is ignored and a size below
        /// minSize is raised to it. Only one style can be chosen, so bold and italic cannot be
        /// combined, and unknown style names keep the default style. Size parsing uses the current
        /// culture, so "8.5" may fail where the decimal separator is a comma.
        /// </summary>
        protected Font GetFont(XmlNode node, Font defaultFont, float? minSize)
        {
            string fontName = defaultFont.Name;
            float fontSize = defaultFont.Size;
            FontStyle fontStyle = defaultFont.Style;
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name.ToLower() == "fontname")
                    fontName = attribute.Value;
                else if (attribute.Name.ToLower() == "fontsize")
                {
                    try
                    {
                        fontSize = float.Parse(attribute.Value);
                    // font size should, however, be more than specified minsize
                        if(minSize.HasValue && fontSize < minSize.GetValueOrDefault()) fontSize = (float)minSize;
                    }
                    catch { }
                }
                else if (attribute.Name.ToLower() == "fontstyle")
                {
                    string styleString = attribute.Value.ToLower();
                    if (styleString == "bold")
                        fontStyle = FontStyle.Bold;
                    else if (styleString == "italic")
                        fontStyle = FontStyle.Italic;
                    else if (styleString == "regular")
                        fontStyle = FontStyle.Regular;
                    else if (styleString == "strikeout")
                        fontStyle = FontStyle.Strikeout;
                    else if (styleString == "underline")
                        fontStyle = FontStyle.Underline;
                }
            }
            return (new Font(fontName, fontSize, fontStyle));
        }

        /// <summary>
        /// Returns one of the three shared formats for align left, right or center, compared
        /// without regard to case; an unknown value or a missing align attribute gives
        /// defaultAlign.
        /// </summary>
        protected StringFormat GetAlign(XmlNode node, StringFormat defaultAlign)
        {
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name.ToLower() == "align")
                {
                    if (attribute.Value.ToLower() == "left")
                        return _leftAlign;
                    else if (attribute.Value.ToLower() == "right")
                        return _rightAlign;
                    else if (attribute.Value.ToLower() == "center")
                        return _centerAlign;
                }
            }
            return (defaultAlign);
        }

        /// <summary>
        /// Looks up a paper size of the current _document's printer by the name attribute, compared
        /// without regard to case; a match also sets _printWidth from the paper width divided by
        /// the fixed factor. Without a match, defaultPaperSize is returned and the width is
        /// unchanged. It needs _document to exist, so it only works after a print method has
        /// created one.
        /// </summary>
        protected PaperSize GetPaperSize(XmlNode node, PaperSize defaultPaperSize)
        {
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name.ToLower() == "name")
                {
                    foreach (PaperSize paperSize in _document.PrinterSettings.PaperSizes)
                    {
                        if (paperSize.PaperName.ToLower() == attribute.Value.ToLower())
                        {
                            _printWidth = float.Parse(paperSize.Width.ToString()) / 3.9305556f;
                            return (paperSize);
                        }
                    }
                }
            }
            return (defaultPaperSize);

        }

        /// <summary>
        /// Case-insensitive attribute lookup; if an element repeats a name in different case, the
        /// last one wins. A missing attribute gives defaultValue.
        /// </summary>
        protected string GetAttribute(XmlNode node, string name, string defaultValue)
        {
            string value = defaultValue;
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name.ToLower() == name.ToLower())
                    value = attribute.Value;
            }
            return (value);
        }

        /// <summary>
        /// Returns the printarea width in millimetres: 72 unless a width attribute parses as a
        /// float in the current culture, in which case the last parsable one wins.
        /// </summary>
        protected float GetPrintWidth(XmlNode node)
        {
            float width = 72f;
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.Name.ToLower() == "width")
                {
                    float widthTest = 0f;
                    if (float.TryParse(attribute.Value, out widthTest))
                        width = widthTest;
                }
            }
            return (width);
        }

        /// <summary>
        /// Merges discounts that share a Name into one entry whose Amount is the sum, keeping the
        /// Ref and notes of the first occurrence and the order of first appearance. Example: Member
        /// 10, Coupon 5 and Member 4 become Member 14 and Coupon 5. The merged entries are new
        /// objects, so the caller's Discount objects are unchanged, and the list is rebuilt on
        /// every read.
        /// </summary>
        private List<Discount> GroupedDiscount
        {
            get {
                var list = new List<Discount>();
                foreach (var entry in _discounts)
                {
                    // Names are compared exactly and case-sensitively, and null names group
                    // together.
                    var item = list.FirstOrDefault(x => x.Name == entry.Name);
                    if (item != null)
                    {
                        item.Amount += entry.Amount;
                        continue;
                    }
                    list.Add(new Discount { Ref = entry.Ref, Name = entry.Name, Amount = entry.Amount, Note1 = entry.Note1, Note2 = entry.Note2, Note3 = entry.Note3, Note4 = entry.Note4, Note5 = entry.Note5 });
                }
                return list;
            }
        }

        /// <summary>
        /// One receipt line. ArticleGuid links it to its set parts, and the write-only DiscountNote
        /// fills the five discount note lines.
        /// </summary>
        public class Article
        {
            public string ArticleGuid { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string ArticleNumber { get; set; }
            public string SerialNumber { get; set; }
            public decimal Quantity { get; set; }
            public decimal Price { get; set; }
            public decimal Discount { get; set; }
            public string DiscountText { get; set; }
            public string DiscountNote1 { get; set; }
            public string DiscountNote2 { get; set; }
            public string DiscountNote3 { get; set; }
            public string DiscountNote4 { get; set; }
            public string DiscountNote5 { get; set; }
            public decimal TotalPrice { get; set; }
            public string ArticleExtraText { get; set; }
            public string xtraText_1 { get; set; }
            public string xtraText_2 { get; set; }
            public string xtraText_3 { get; set; }
            public string xtraText_4 { get; set; }
            public string xtraText_5 { get; set; }
            public string xtraText_6 { get; set; }
            public string xtraText_7 { get; set; }
            public string xtraText_8 { get; set; }
            public string xtraText_9 { get; set; }
            public string xtraText_10 { get; set; }
            public string Unit { get; set; }


            /// <summary>
            /// Write-only: clears all five note lines, then splits the text on CR LF into at most
            /// five, so lines beyond the fifth are dropped and null leaves all five empty. Example:
            /// "A\r\nB" sets DiscountNote1 to A and DiscountNote2 to B and leaves the rest empty.
            /// </summary>
            public string DiscountNote
            {
                set
                {
                    DiscountNote1 =  DiscountNote2 = DiscountNote3 = DiscountNote4 = DiscountNote5 =  "";
                    if (value != null)
                    {
                        string[] noteLines = Regex.Split(value, "\r\n");
                        if (noteLines.Length > 0)
                            DiscountNote1 = noteLines[0];
                        if (noteLines.Length > 1)
                            DiscountNote2 = noteLines[1];
                        if (noteLines.Length > 2)
                            DiscountNote3 = noteLines[2];
                        if (noteLines.Length > 3)
                            DiscountNote4 = noteLines[3];
                        if (noteLines.Length > 4)
                            DiscountNote5 = noteLines[4];
                    }
                }
            }

            public string ValidTo { get; set; }
            public string PreText { get; set; }
            public string PostText1 { get; set; }
            public string PostText2 { get; set; }
            public string PostText3 { get; set; }
            public string PostText4 { get; set; }
            public string PostText5 { get; set; }
            public string PostText6 { get; set; }
            public string PostText7 { get; set; }
            public string PostText8 { get; set; }
            public string PostText9 { get; set; }
            public string PostText10 { get; set; }
            public string PostText11 { get; set; }
            public string PostText12 { get; set; }
        }

        /// <summary>
        /// One discount line; GroupedDiscount merges entries by Name before printing.
        /// </summary>
        public class Discount
        {
            public string Ref { get; set; }
            public string Name { get; set; }
            public decimal Amount { get; set; }
            public string Note1 { get; set; }
            public string Note2 { get; set; }
            public string Note3 { get; set; }
            public string Note4 { get; set; }
            public string Note5 { get; set; }

            /// <summary>
            /// Same split as Article.DiscountNote: up to five CR LF separated lines go into Note1
            /// to Note5, and extra lines are dropped.
            /// </summary>
            public string Note
            {
                set
                {
                    Note1 = Note2 = Note3 = Note4 = Note5 = "";
                    if (value != null)
                    {
                        string[] noteLines = Regex.Split(value, "\r\n");
                        if (noteLines.Length > 0)
                            Note1 = noteLines[0];
                        if (noteLines.Length > 1)
                            Note2 = noteLines[1];
                        if (noteLines.Length > 2)
                            Note3 = noteLines[2];
                        if (noteLines.Length > 3)
                            Note4 = noteLines[3];
                        if (noteLines.Length > 4)
                            Note5 = noteLines[4];
                    }
                }
            }
        }

        /// <summary>
        /// One tender line printed by PrintPaymentListNode.
        /// </summary>
        public class Payment
        {
            public string Name { get; set; }
            public decimal Amount { get; set; }
        }

        /// <summary>
        /// Totals for one VAT rate, printed by PrintVatSummaryListNode in rows that drop the
        /// currency symbol.
        /// </summary>
        public class VatSummaryField
        {
            public decimal Vat { get; set; }
            public decimal VatSum { get; set; }
            public decimal SumIncVat { get; set; }
            public decimal SumExVat { get; set; }
        }

        /// <summary>
        /// Name and value pair printed by PrintCardFieldListNode.
        /// </summary>
        public class CardDataField
        {
            public string Name { get; set; }
            public string Value { get; set; }
            public decimal IncreaseFont { get; set; }
            public bool Bold { get; set; }
        }
    }
}
