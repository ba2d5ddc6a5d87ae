/*
 * Builds the named fields of a receipt print document from a receipt, checks whether a configured
 * receipt printer is reachable, and adds articles to the current receipt kept in DS.
 * AddPrintFields copies merchant, legal, cashier, totals, VAT, control unit and payment data into
 * r.Fields. Card, DCC, Swish, Vipps, Nbnpl, currency and barcode fields are added only when the
 * receipt holds the matching data. The printer check asks the Windows print system about each
 * configured printer name. The article methods read the article from DS.ArticleDatastore, may
 * replace the quantity with a scale reading, add the article to DS.CurrentReceipt and record it as
 * LastAddedArticle.
 */
using System;
using System.Linq;
using System.Printing;
using Dradario.Isupos.Client.Base.Data.Extensions;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.ReceiptPrinting;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base
{
    public partial class Cashier
    {
        /// <summary>
        /// Fills every print field for one receipt. A missing Merchant, ClientDetails or
        /// ControlUnit does not skip a field: the null-conditional lookups add the key with a null
        /// value.
        /// </summary>
        private static void AddPrintFields(ReceiptDocument r, Receipt receipt, bool includeCustomerName)
        {
            r.Fields.Add("CompanyName", receipt.Merchant?.Name);
            r.Fields.Add("CompanyOrganisationNumber", receipt.Merchant?.CorporateIdentityNumber);
            r.Fields.Add("CompanyAddressLine1", receipt.Merchant?.AddressLine1);
            r.Fields.Add("CompanyAddressLine2", receipt.Merchant?.AddressLine2);
            r.Fields.Add("CompanyZIP", receipt.Merchant?.ZipCode);
            r.Fields.Add("CompanyCity", receipt.Merchant?.City);
            r.Fields.Add("CompanyPhone", receipt.Merchant?.Phone);
            r.Fields.Add("ReceiptFooterLine1", Legal.ReceiptFooterLine1);
            r.Fields.Add("ReceiptFooterLine2", Legal.ReceiptFooterLine2);
            r.Fields.Add("ReceiptFooterLine3", Legal.ReceiptFooterLine3);
            r.Fields.Add("ReceiptFooterLine4", Legal.ReceiptFooterLine4);
            r.Fields.Add("ReceiptFooterLine5", Legal.ReceiptFooterLine5);

            r.Fields.Add("ReceiptHeaderLine1", Legal.ReceiptHeaderLine1);
            r.Fields.Add("ReceiptHeaderLine2", Legal.ReceiptHeaderLine2);
            r.Fields.Add("ReceiptHeaderLine3", Legal.ReceiptHeaderLine3);
            r.Fields.Add("ReceiptHeaderLine4", Legal.ReceiptHeaderLine4);
            r.Fields.Add("ReceiptHeaderLine5", Legal.ReceiptHeaderLine5);

            r.Fields.Add("CompanyHomepage", receipt.Merchant?.HomePage);
            r.Fields.Add("CompanyEmail", receipt.Merchant?.Email);

            r.Fields.Add("CashierNumber", receipt.ClientDetails?.RegisterNumber);
            r.Fields.Add("UserId", receipt.CashierGuid);
            r.Fields.Add("UserFirstname", receipt.CashierName);

            r.Fields.Add("ReceiptNumber", receipt.ReceiptNumber);
            r.Fields.Add("ReceiptTransactionTime", receipt.Date);

            r.Fields.Add("ReceiptTotalPrice", receipt.TotalPriceIncVat);
            r.Fields.Add("ReceiptTotalVat", receipt.TotalVat);
            r.Fields.Add("ReceiptArticleCount", receipt.Articles.Count);
            // Change is read from the first payment of type Change, and 0 when there is none.
            // Rounding likewise falls back to 0.
            r.Fields.Add("ReceiptExchange", receipt.Payments.FirstOrDefault(w => w.PaymentType == PaymentType.Change)?.Amount ?? 0.0M);
            r.Fields.Add("ReceiptRounding", receipt.Rounding?.Amount ?? 0.0M);

            // The customer name is printed only on request, but the customer number is always
            // added, with null when the receipt has no customers.
            if (includeCustomerName)
                r.Fields.Add("CustomerName", receipt.Customers.FirstOrDefault()?.Fullname);

            r.Fields.Add("CustomerNumber", receipt.Customers.FirstOrDefault()?.CustomerNumber);
            r.Fields.Add("CentralServiceOrderNumber", "");

            // Only the first currency marked ShowOnReceipt is printed. The culture's number format
            // is cloned so its group separator can be changed without touching the shared culture
            // object. Setting it to the currency group separator makes the "#,0.00" pattern group
            // digits the way currency amounts are grouped.
            if (CurrencyDatastore.GetList().Count(p => p.ShowOnReceipt) > 0)
            {
                var altcurrency = CurrencyDatastore.GetList().First(p => p.ShowOnReceipt);
                r.Fields.Add("ReceiptTotalPriceAltCurrencyText", altcurrency.Description);
                var format = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
                format.NumberGroupSeparator = format.CurrencyGroupSeparator;
                // A converted total of 1234.5 with currency name X gives "1,234.50 X" under en-US.
                r.Fields.Add("ReceiptTotalPriceAltCurrency", string.Format(format, "{0:#,0.00} {1}", altcurrency.Convert(receipt.TotalPriceIncVat), altcurrency.Name));
            }

            // VAT slots are numbered from 1 and counted only for non-zero rates, so zero-rate
            // entries leave no gap. With rates 25, 0 and 12, slot 1 holds 25 and slot 2 holds 12.
            int i = 1;
            foreach (var vat in receipt.Vat)
            {
                if (vat.VatRate != 0.0M)
                {
                    // If reading TotalVat throws, the slot still gets a value of 0, so the
                    // numbering stays aligned with VatPercentage.
                    try
                    {
                        r.Fields.Add(string.Format("PaymentVat{0}", i), vat.TotalVat);
                    }
                    catch
                    {
                        r.Fields.Add(string.Format("PaymentVat{0}", i), 0.0M);
                    }

                    r.Fields.Add(string.Format("VatPercentage{0}", i), vat.VatRate);

                    i++;
                }
            }

            r.Fields.Add("ControlID", receipt.ControlUnit?.ControlCode);
            // The register ID comes from the "PosSerialNumber" setting, not from the receipt.
            r.Fields.Add("CashierRegisterID", GetSettingString("PosSerialNumber"));
            r.Fields.Add("ControlBoxID", receipt.ControlUnit?.UnitId);

            // Only the first bank card payment is printed. Any further card payments on the same
            // receipt are ignored here.
            Payment cardPayment = receipt.Payments.FirstOrDefault(y => y.PaymentType == PaymentType.BankCardPayment);
            if (cardPayment != null)
            {
                r.Fields.Add("CardMerchantId", cardPayment.BankCardTransaction.MerchantId);
                r.Fields.Add("CardTerminalId", cardPayment.BankCardTransaction.TerminalId);
                r.Fields.Add("CardCardNumber", cardPayment.BankCardTransaction.MaskedPAN);
                r.Fields.Add("CardProduct", cardPayment.BankCardTransaction.ProductName);
                r.Fields.Add("CardAuthInfo", cardPayment.BankCardTransaction.CardAuthInfo);
                r.Fields.Add("CardReferenceNo", cardPayment.BankCardTransaction.ReferenceNo);
                r.Fields.Add("CardAID", cardPayment.BankCardTransaction.EmvAID);
                r.Fields.Add("CardTVR", cardPayment.BankCardTransaction.EmvTVR);
                r.Fields.Add("CardTSI", cardPayment.BankCardTransaction.EmvTSI);
                r.Fields.Add("CardPSN", cardPayment.BankCardTransaction.EmvPSN);
                r.Fields.Add("CardAcquirerId", cardPayment.BankCardTransaction.AcquirerId);
                r.Fields.Add("CardTransactionId", cardPayment.BankCardTransaction.TransactionId);
                r.Fields.Add("CardVerificationMode", cardPayment.BankCardTransaction.VerificationMethod);
                r.Fields.Add("CardEntryMode", cardPayment.BankCardTransaction.EntryMode);
                r.Fields.Add("CardMisc2", cardPayment.BankCardTransaction.CurrencySymbol);
                r.Fields.Add("CardMisc3", cardPayment.BankCardTransaction.BaseAmount.ToString("N2"));
                // The total amount is printed when a masked card number exists or the amount is
                // non-zero. Otherwise an empty string is added, so the template line stays blank.
                r.Fields.Add("CardMisc4", (!string.IsNullOrEmpty(cardPayment.BankCardTransaction.MaskedPAN) || cardPayment.BankCardTransaction.TotalAmount != 0.0M) ? cardPayment.BankCardTransaction.TotalAmount.ToString("N2") : string.Empty);
                // ExtraAmount is nullable. It is printed under the same card-number rule or when
                // it is set and non-zero, and a null value becomes an empty string.
                r.Fields.Add("CardMisc5", (!string.IsNullOrEmpty(cardPayment.BankCardTransaction.MaskedPAN) || (cardPayment.BankCardTransaction.ExtraAmount != null && cardPayment.BankCardTransaction.ExtraAmount != 0.0M)) ? cardPayment.BankCardTransaction.ExtraAmount?.ToString("N2") ?? string.Empty : string.Empty);
                r.Fields.Add("CardMisc7", cardPayment.BankCardTransaction.PwId);
                // DCC counts as present unless both the DCC currency symbol is blank and the DCC
                // amount is 0. Either value alone is enough to turn it on.
                var hasDcc = !(string.IsNullOrWhiteSpace(cardPayment.BankCardTransaction.DccCurrencySymbol) && cardPayment.BankCardTransaction.DccAmount == 0.0M);
                // The flag is "true" or empty rather than "false", so the template can test
                // whether the field has content.
                r.Fields.Add("CardHasDcc", (hasDcc) ? "true" : string.Empty);
                if (hasDcc)
                {
                    r.Fields.Add("CardDccAmount", cardPayment.BankCardTransaction.DccAmount);
                    r.Fields.Add("CardDccCurrencySymbol", cardPayment.BankCardTransaction.DccCurrencySymbol);
                    r.Fields.Add("CardDccMarginRate", cardPayment.BankCardTransaction.DccMarginRate);
                    // Shows the rate with up to four decimals. Base "SEK", rate 0.0912345 and DCC
                    // "EUR" give "1 SEK = 0.0912 EUR" with "." as the decimal separator.
                    r.Fields.Add("CardDccExchangeText", string.Format("1 {0} = {1:0.####} {2}",
                        cardPayment.BankCardTransaction.CurrencySymbol,
                        cardPayment.BankCardTransaction.DccExchangeRate,
                        cardPayment.BankCardTransaction.DccCurrencySymbol));

                    // The loop counter is reused and reset. The disclaimer is then wrapped into
                    // rows of at most 58 characters, breaking at whitespace. A run of more than 58
                    // characters without a space is cut at 58. Regex.Split returns the captured
                    // rows plus empty strings between matches, and the Where drops the empty ones.
                    // Rows are numbered from 0.
                    i = 0;
                    System.Text.RegularExpressions.Regex.Split(cardPayment.BankCardTransaction.DccCardholderDisclaimer, @"(.{1,58})(?:\s|$)|(.{58})").Where(x => x.Length > 0).ToList().ForEach(row =>
                    {
                        r.Fields.Add(string.Format("CardDccCDisclaimer{0}-80", i++), row);
                    });
                    i = 0;
                    // The same disclaimer is wrapped a second time at 40 characters under its own
                    // key series. Both versions are always added together.
                    System.Text.RegularExpressions.Regex.Split(cardPayment.BankCardTransaction.DccCardholderDisclaimer, @"(.{1,40})(?:\s|$)|(.{40})").Where(x => x.Length > 0).ToList().ForEach(row =>
                    {
                        r.Fields.Add(string.Format("CardDccCDisclaimer{0}-57", i++), row);
                    });
                }
            }

            // Uses the first footer text row only, and an empty string when the receipt has none.
            var receiptFooterText = receipt.TextRows.FirstOrDefault(textRow => textRow.RowType == TextRowType.Footer)?.Text;
            r.Fields.Add("___!!footerText@@", receiptFooterText ?? String.Empty);


            // The Swish status uses fixed Swedish texts chosen by the sign of the amount: zero or
            // positive is a purchase and negative is a return. Unlike Vipps and Nbnpl, these texts
            // are not passed through Manager.Tr.
            Payment SwishPam = receipt.Payments.FirstOrDefault(e => e.PaymentType == PaymentType.Swish);
            if (SwishPam != null)
            {
                r.Fields.Add("HasSwishData", "yes");
                r.Fields.Add("SwishPayStatus", SwishPam.Amount >= 0.0M ? "KÖP GODKÄNT" : "RETUR GODKÄND");
                // The transaction ID is split into two printed halves, and an odd length puts the
                // extra character in the second. For length 9, the halves are 4 and 5 characters.
                r.Fields.Add("SwishOrderId1", SwishPam.TransactionId.Substring(0, SwishPam.TransactionId.Length / 2));
                r.Fields.Add("SwishOrderId2", SwishPam.TransactionId.Substring(SwishPam.TransactionId.Length / 2, SwishPam.TransactionId.Length - SwishPam.TransactionId.Length / 2));
                // The pattern's spaces are literal group gaps. Unused leading positions leave
                // spaces that Trim removes, so 1234.5 prints as "1 234.50" with "." as the decimal
                // separator.
                r.Fields.Add("SwishAmount", SwishPam.Amount.ToString("### ### ##0.00").Trim());
                r.Fields.Add("SwishCurrency", "SEK");
            }

            // A Vipps payment is a bank card payment whose Name contains "Vipps", matched
            // case-sensitively. It also feeds the card fields above when it is the first card
            // payment.
            Payment VippsPam = receipt.Payments.FirstOrDefault(e => e.PaymentType == PaymentType.BankCardPayment && e.Name.Contains("Vipps"));
            if (VippsPam != null)
            {
                r.Fields.Add("HasVippsData", "yes");
                r.Fields.Add("VippsPayStatus", VippsPam.Amount >= 0.0M ? Manager.Tr("KÖP GODKÄNT") : Manager.Tr("RETUR GODKÄND"));
                r.Fields.Add("VippsOrderId1", VippsPam.TransactionId.Substring(0, VippsPam.TransactionId.Length / 2));
                r.Fields.Add("VippsOrderId2", VippsPam.TransactionId.Substring(VippsPam.TransactionId.Length / 2, VippsPam.TransactionId.Length - VippsPam.TransactionId.Length / 2));
                r.Fields.Add("VippsAmount", VippsPam.Amount.ToString("### ### ##0.00").Trim());
                r.Fields.Add("VippsCurrency", "NOK");
            }

            Payment NbnplPam = receipt.Payments.FirstOrDefault(e => e.PaymentType == PaymentType.SoldatixBNPL);
            if (NbnplPam != null)
            {
                r.Fields.Add("HasNbnplData", "yes");
                r.Fields.Add("NbnplPayStatus", NbnplPam.Amount >= 0.0M ? Manager.Tr("KÖP GODKÄNT") : Manager.Tr("RETUR GODKÄND"));
                // Reference halves are added only for a non-blank transaction ID. The other Nbnpl
                // fields are added either way.
                if (!String.IsNullOrWhiteSpace(NbnplPam.TransactionId))
                {
                    r.Fields.Add("NbnplOrderReference1", NbnplPam.TransactionId.Substring(0, NbnplPam.TransactionId.Length / 2));
                    r.Fields.Add("NbnplOrderReference2", NbnplPam.TransactionId.Substring(NbnplPam.TransactionId.Length / 2, NbnplPam.TransactionId.Length - NbnplPam.TransactionId.Length / 2));
                }
                r.Fields.Add("NbnplAmount", NbnplPam.Amount.ToString("### ### ##0.00").Trim());
                r.Fields.Add("NbnplCurrency", "SEK");
                r.Fields.Add("NbnplBookedPaymentId", NbnplPam.BookedPaymentId);
            }

            // The public ID serves both as the barcode value and as its printed text, and both are
            // omitted when it is blank.
            if (!String.IsNullOrWhiteSpace(receipt.PublicId))
            {
                r.Fields.Add("ReceiptBarcodeCode", receipt.PublicId);
                r.Fields.Add("ReceiptBarcodeText", receipt.PublicId);
            }
        }

        public static Data.Receipt.ReceiptEntry GetCurrentReceipt()
        {
            return DS.CurrentReceipt;
        }

        /// <summary>
        /// The lookup is scoped to CurrentLegal as well as the receipt number.
        /// </summary>
        public static Data.Receipt.ReceiptEntry GetReceipt(int ReceiptNumber)
        {
            return DS.ReceiptDatastore.GetReceiptEntry(ReceiptNumber, CurrentLegal);
        }

        /// <summary>
        /// Checks Name1 and Name2, skipping empty names. Returns false when neither is configured
        /// and true as soon as one is online.
        /// </summary>
        static bool IsAnyReceiptPrinterOnline()
        {
            var printerNames = new[] { ReceiptPrinter.Name1, ReceiptPrinter.Name2 }.Where(x => !string.IsNullOrEmpty(x));
            if (!printerNames.Any()) return false;
            return printerNames.Any(pn => IsPrinterOnline(pn));
        }

        /// <summary>
        /// Any exception from the print system is logged and treated as offline, so callers get
        /// false instead of an exception.
        /// </summary>
        static bool IsPrinterOnline(string printerName)
        {
            try
            {
                return CheckIfWindowsPrinterIsOnline(printerName);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// A printer counts as online when its queue is found and not in an error state.
        /// </summary>
        static bool CheckIfWindowsPrinterIsOnline(string printerName)
        {
            var printServer = new PrintServer();
            var printQue = printServer.GetPrintQueue(printerName);
            if (printQue == null || printQue.IsInError)
                return false;
            return true;
        }

        /// <summary>
        /// Looks up the article. For scale articles, the given amount is replaced by
        /// GetWeightFromScale's result, and a failed reading skips the add. An unknown article
        /// number or a failed reading adds nothing, but UnlockNice is still called and the current
        /// receipt is returned.
        /// </summary>
        public static Data.Receipt.ReceiptEntry AddArticleToCurrentReceipt(string articleNumber, decimal amount, string overriddenArticleName = null)
        {
            var lastArticle = new Data.Receipt.LastArticleInfo() { ArticleNumber = articleNumber, Quantity = amount };
            var failedScaleReading = false;

            //  Get article
            var articleEntry = DS.ArticleDatastore.GetArticleEntry(articleNumber);
            if (articleEntry != null)
            {
                if (articleEntry.UseScale)
                {
                    amount = GetWeightFromScale(amount, out failedScaleReading);
                    lastArticle.Quantity = amount;
                }

                if (!failedScaleReading)
                {
                    //  Add article
                    var result = DS.CurrentReceipt.AddArticle(articleEntry, amount);
                    // The name override is applied to the added entry only after AddArticle
                    // succeeds, and a blank override keeps the article's own name.
                    if (result != null && !string.IsNullOrWhiteSpace(overriddenArticleName))
                        result.Name = overriddenArticleName;
                    if (result != null)
                    {
                        log.DebugFormat("[M1] Added article [{0}] to receipt. Type: [{1}], Legal: [{2}], Amount: [{3}], ReceiptLegal [{4}]", articleEntry.ArticleNumber, articleEntry.ArticleType, articleEntry.ForLegal ?? "", amount, DS.CurrentReceipt.Legal);

                        //  Update last article
                        lastArticle.ArticleName = articleEntry.Name;
                        // LastAddedArticle changes only when AddArticle returns an entry. Its
                        // quantity is the scale weight when a scale was used, and its unit price
                        // is the entry's NetPrice.
                        lastArticle.LastEntry = result;
                        lastArticle.UnitPrice = result.NetPrice;
                        LastAddedArticle = lastArticle;
                    }
                }
            }
            UnlockNice();
            return DS.CurrentReceipt;
        }

        /// <summary>
        /// Follows the same lookup, scale and last-article steps as AddArticleToCurrentReceipt. It
        /// passes isReturn and true on to AddArticle and logs under the M2 tag instead of M1.
        /// </summary>
        public static Data.Receipt.ReceiptEntry AddArticleToCurrentReceiptAsNonAccumulative(String articleNumber, decimal amount, bool isReturn = false, string overriddenArticleName = null)
        {
            var lastArticle = new Data.Receipt.LastArticleInfo() { ArticleNumber = articleNumber, Quantity = amount };
            var failedScaleReading = false;

            //  Get article
            var articleEntry = DS.ArticleDatastore.GetArticleEntry(articleNumber);
            if (articleEntry != null)
            {
                if (articleEntry.UseScale)
                {
                    amount = GetWeightFromScale(amount, out failedScaleReading);
                    lastArticle.Quantity = amount;
                }

                if (!failedScaleReading)
                {
                    //  Add article
                    var result = DS.CurrentReceipt.AddArticle(articleEntry, amount, isReturn, true);
                    if (result != null && !string.IsNullOrWhiteSpace(overriddenArticleName))
                        result.Name = overriddenArticleName;
                    if (result != null)
                    {
                        log.DebugFormat("[M2] Added article [{0}] to receipt. Type: [{1}], Legal: [{2}], Amount: [{3}], ReceiptLegal [{4}]", articleEntry.ArticleNumber, articleEntry.ArticleType, articleEntry.ForLegal ?? "", amount, DS.CurrentReceipt.Legal);

                        //  Update last article
                        lastArticle.ArticleName = articleEntry.Name;
                        lastArticle.LastEntry = result;
                        lastArticle.UnitPrice = result.NetPrice;
                        LastAddedArticle = lastArticle;
                    }
                }
            }
            UnlockNice();
            return DS.CurrentReceipt;
        }

        /// <summary>
        /// Delegates to _addArticleToCurrentReceipt with no order reference and true as the final
        /// argument. It returns the added article entry rather than the whole receipt.
        /// </summary>
        public static Data.Receipt.ReceiptArticleEntry AddArticleToCurrentReceipNoConnectedArticles(string articleNumber, decimal amount, bool isReturn, bool ignoreScale)
        {
            return _addArticleToCurrentReceipt(articleNumber, amount, isReturn, ignoreScale, null, true);
        }

        /// <summary>
        /// Shares the helper with the method above but passes false as the final argument, and it
        /// may pass an order reference.
        /// </summary>
        public static Data.Receipt.ReceiptArticleEntry AddArticleToCurrentReceipt(string articleNumber, decimal amount, bool isReturn, bool ignoreScale = false, String orderReference = null)
        {
            return _addArticleToCurrentReceipt(articleNumber, amount, isReturn, ignoreScale, orderReference, false);
        }

        /// <summary>
        /// A call with exactly three arguments resolves to this overload rather than the one with
        /// defaults. Both pass ignoreScale false and no order reference, so the result is the same.
        /// </summary>
        public static Data.Receipt.ReceiptArticleEntry AddArticleToCurrentReceipt(string articleNumber, decimal amount, bool isReturn)
        {
            return _addArticleToCurrentReceipt(articleNumber, amount, isReturn, false, null, false);
        }
    }

}
