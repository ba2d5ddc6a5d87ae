/*
 * Copies everything a printed receipt needs into the named field collection of a receipt document,
 * so a print layout can look values up by key. The single static method works through fixed
 * sections in order: company text, cashier and user identity, receipt totals and order numbers, an
 * optional second-currency total, VAT amounts, card terminal data with DCC disclaimers wrapped to
 * two widths, one block each for Swish, Vipps and Soldatix payments, and a QR code value. It reads
 * from the receipt entry and from the Legal, LIC, DS, Modules and CB sources and from settings.
 * Some keys are added with empty values, and others are added only when their data exists, so a
 * template can test whether a key is present.
 */
using System;
using System.Globalization;
using System.Linq;
using Dradario.Isupos.Client.ReceiptPrinting;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Currency;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base
{
    public partial class Cashier
    {
        /// <summary>
        /// Fills r.Fields from receipt. includeCustomerName decides whether the CustomerName key is
        /// added at all. Keys are added one after another with no check for existing keys, so
        /// calling this twice on the same document adds every key again.
        /// </summary>
        private static void AddPrintFields(ReceiptDocument r, ReceiptEntry receipt, bool includeCustomerName)
        {
            #region Company fields
            r.Fields.Add("CompanyName", Legal.CompanyName);
            r.Fields.Add("CompanyOrganisationNumber", Legal.CompanyOrgNr);
            r.Fields.Add("CompanyAddressLine1", Legal.CompanyAddressLine1);
            r.Fields.Add("CompanyAddressLine2", Legal.CompanyAddressLine2);
            r.Fields.Add("CompanyZIP", Legal.CompanyPostalCode);
            r.Fields.Add("CompanyCity", Legal.CompanyCity);
            r.Fields.Add("CompanyPhone", Legal.CompanyPhone);
            r.Fields.Add("CompanyFax", Legal.CompanyFax);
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

            r.Fields.Add("CompanyHomepage", Legal.CompanyHomePage);
            // CompanyEmail gets an empty string instead of a Legal value, so a template that uses
            // it prints nothing.
            r.Fields.Add("CompanyEmail", "");
            #endregion

            #region Cashier fields
            r.Fields.Add("CashierNumber", Legal.CashierNumber);
            r.Fields.Add("CashierLic", LIC.LicenseNumberString);

            // Uses the user who completed the transaction and falls back to the current user only
            // when TransactionCompletedBy is null. The chosen name is also the key for the user
            // datastore lookup.
            string userName = receipt.TransactionCompletedBy == null ? DS.CurrentUser.Username : receipt.TransactionCompletedBy;
            UserEntry ue = DS.UserDatastore.GetUserEntry(userName);
            r.Fields.Add("UserId", userName);
            // If no user entry is found, the user name goes into UserFirstname and UserLastname is
            // not added at all.
            if (ue != null)
            {
                r.Fields.Add("UserFirstname", ue.Firstname);
                r.Fields.Add("UserLastname", ue.Lastname);
            }
            else
                r.Fields.Add("UserFirstname", userName);
            #endregion
            #region Receipt fields
            r.Fields.Add("ReceiptNumber", receipt.ReceiptNumber);
            r.Fields.Add("ReceiptTransactionTime", receipt.TransactionCompletedTime);

            r.Fields.Add("ReceiptTotalPrice", receipt.TotalNetPrice);
            r.Fields.Add("ReceiptTotalVat", receipt.TotalVATSum);
            r.Fields.Add("ReceiptArticleCount", receipt.ArticleCount);
            r.Fields.Add("ReceiptExchange", receipt.Exchange);
            r.Fields.Add("ReceiptRounding", receipt.Rounding);

            // Denna ska vara tom om fältet inte ska skrivas ut.
            if (includeCustomerName)
                r.Fields.Add("CustomerName", receipt.CustomerName);

            r.Fields.Add("CustomerNumber", receipt.CustomerNumber);           
            r.Fields.Add("KlarnaInvoice", receipt.KlarnaInvoiceID);
            
            // preferera centralorder men faller tillbaka på fortnox-ordernr.
            if (receipt.CentralOrderNumber > 0)
            {
                r.Fields.Add("CentralOrderNumber", receipt.CentralOrderNumber.ToString());
            }
            else if (receipt.FortnoxOrderNumber > 0)
            {
                r.Fields.Add("CentralOrderNumber", receipt.FortnoxOrderNumber.ToString());
            }
            else
            {
                // The key is still added, as an empty string, when neither order number is
                // positive. This covers both zero and negative values.
                r.Fields.Add("CentralOrderNumber", "");
            }

            if (receipt.CentralServiceOrderNumber > 0)
            {
                r.Fields.Add("CentralServiceOrderNumber", receipt.CentralServiceOrderNumber.ToString());
            }
            else
            {
                // Same pattern as above: the key is added as empty when the service order number
                // is zero or less.
                r.Fields.Add("CentralServiceOrderNumber", "");
            }

            // Valutor

            if (Modules.CurrencyDatastore.GetList().Count(p => p.ShowOnReceipt) > 0)
            {
                // Only the first currency marked ShowOnReceipt is printed. Any further marked
                // currencies are ignored.
                CurrencyEntry c = Modules.CurrencyDatastore.GetList().First(p => p.ShowOnReceipt == true);
                r.Fields.Add("ReceiptTotalPriceAltCurrencyText", c.Description);
                // The current culture's NumberFormat is cloned so its group separator can be
                // changed without touching the culture. Copying the currency group separator makes
                // "#,0.00" group digits the way currency amounts are grouped. For example, a
                // converted value of 1234.5 named "EUR", with "," for grouping and "." for
                // decimals, gives "1,234.50 EUR".
                NumberFormatInfo nfi = (NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
                nfi.NumberGroupSeparator = nfi.CurrencyGroupSeparator;
                r.Fields.Add("ReceiptTotalPriceAltCurrency", string.Format(nfi, "{0:#,0.00} {1}", c.Convert(receipt.TotalNetPrice), c.Name));
            }
            #endregion
            #region Payment fields
            try
            {
                // The VAT rates come from the settings Vat1, Vat2 and Vat3, and their amounts go
                // under the fixed names PaymentVat6, PaymentVat12 and PaymentVat25. Any exception
                // falls back to zero, for example when a rate is missing from TotalVAT or a
                // setting can't be cast to decimal.
                r.Fields.Add("PaymentVat6", receipt.TotalVAT[(decimal)GetSetting("Vat1")]);
            }
            catch { r.Fields.Add("PaymentVat6", decimal.Zero); }

            try
            {
                r.Fields.Add("PaymentVat12", receipt.TotalVAT[(decimal)GetSetting("Vat2")]);
            }
            catch { r.Fields.Add("PaymentVat12", decimal.Zero); }

            try
            {
                r.Fields.Add("PaymentVat25", receipt.TotalVAT[(decimal)GetSetting("Vat3")]);
            }
            catch { r.Fields.Add("PaymentVat25", decimal.Zero); }

            // Numbers each nonzero VAT rate in the order TotalVAT.Keys returns them, starting at
            // 1. For example, keys 0, 12 and 25 give PaymentVat1 with VatPercentage1 = 12 and
            // PaymentVat2 with VatPercentage2 = 25. The zero rate uses up no number.
            int i = 1;
            foreach (decimal d in receipt.TotalVAT.Keys)
            {
                if (d == 0) continue;
                try
                {
                    r.Fields.Add(string.Format("PaymentVat{0}", i), receipt.TotalVAT[d]);
                }
                catch
                {
                    r.Fields.Add(string.Format("PaymentVat{0}", i), decimal.Zero);
                }
                r.Fields.Add(string.Format("VatPercentage{0}", i), d);
                i++;
            }
            r.Fields.Add("ControlID", CB.PrintableControlId(receipt.ControlID));
            // The register ID comes from the PosSerialNumber setting as a string, not from the
            // receipt.
            r.Fields.Add("CashierRegisterID", GetSettingString("PosSerialNumber"));
            r.Fields.Add("ControlBoxID", receipt.ControlBoxIdentity);

            r.Fields.Add("PaymentCash", receipt.PaymentCashAmount);
            r.Fields.Add("PaymentCheck", receipt.PaymentCheckAmount);
            r.Fields.Add("PaymentCoupon", receipt.PaymentCoupon);
            r.Fields.Add("PaymentCreditCard", receipt.PaymentCreditCardAmount);
            r.Fields.Add("PaymentExternalGiftCard", receipt.PaymentExternalGiftCard);
            r.Fields.Add("PaymentInternalGiftCard", receipt.PaymentIntermalGiftCard);
            r.Fields.Add("PaymentNote", receipt.PaymentNote);
            r.Fields.Add("CardBank", receipt.CardBank);
            r.Fields.Add("CardMerchantId", receipt.CardMerchantId);
            r.Fields.Add("CardTerminalId", receipt.CardTerminalId);
            r.Fields.Add("CardPinUsed", receipt.CardPinUsed);
            r.Fields.Add("CardCardNumber", receipt.CardCardNumber);
            r.Fields.Add("CardValidTo", receipt.CardValidTo);
            r.Fields.Add("CardProduct", receipt.CardProduct);
            r.Fields.Add("CardAccountType", receipt.CardAccountType);
            r.Fields.Add("CardAuthInfo", receipt.CardAuthInfo);
            r.Fields.Add("CardReferenceNo", receipt.CardReferenceNo);
            /* EMV-sepcifik info */
            r.Fields.Add("CardAID", receipt.CardAID);
            r.Fields.Add("CardTVR", receipt.CardTVR);
            r.Fields.Add("CardTSI", receipt.CardTSI);
            r.Fields.Add("CardPSN", receipt.CardPSN);
            /* /EMV-sepcifik info */
            r.Fields.Add("CardAcquirerId", receipt.CardAcquirerId);
            r.Fields.Add("CardTransactionId", receipt.CardTransactionId);
            r.Fields.Add("CardVerificationMode", receipt.CardVerificationMode);
            r.Fields.Add("CardEntryMode", receipt.CardEntryMode);
            r.Fields.Add("CardMisc1", receipt.CardMisc1);
            r.Fields.Add("CardMisc2", receipt.CardMisc2);
            r.Fields.Add("CardMisc3", receipt.CardMisc3);
            r.Fields.Add("CardMisc4", receipt.CardMisc4);
            r.Fields.Add("CardMisc5", receipt.CardMisc5);
            r.Fields.Add("CardMisc6", receipt.CardMisc6);
            r.Fields.Add("CardMisc7", receipt.CardMisc7);
            r.Fields.Add("CardMisc8", receipt.CardMisc8);
            r.Fields.Add("CardMisc9", receipt.CardMisc9);
            r.Fields.Add("CardMisc10", receipt.CardMisc10);
            r.Fields.Add("CardTransRow0", receipt.CardTransRow0);
            r.Fields.Add("CardTransRow1", receipt.CardTransRow1);
            r.Fields.Add("CardTransRow2", receipt.CardTransRow2);
            r.Fields.Add("CardTransRow3", receipt.CardTransRow3);
            r.Fields.Add("CardTransRow4", receipt.CardTransRow4);
            r.Fields.Add("CardTransRow5", receipt.CardTransRow5);
            r.Fields.Add("CardTransRow6", receipt.CardTransRow6);
            r.Fields.Add("CardTransRow7", receipt.CardTransRow7);
            r.Fields.Add("CardTransRow8", receipt.CardTransRow8);
            r.Fields.Add("CardTransRow9", receipt.CardTransRow9);
            r.Fields.Add("CardTransRow10", receipt.CardTransRow10);
            r.Fields.Add("CardTransRow11", receipt.CardTransRow11);
            r.Fields.Add("CardTransRow12", receipt.CardTransRow12);
            r.Fields.Add("CardTransRow13", receipt.CardTransRow13);
            r.Fields.Add("CardTransRow14", receipt.CardTransRow14);
            r.Fields.Add("CardTransRow15", receipt.CardTransRow15);
            r.Fields.Add("CardTransRow16", receipt.CardTransRow16);
            r.Fields.Add("CardTransRow17", receipt.CardTransRow17);
            r.Fields.Add("CardTransRow18", receipt.CardTransRow18);
            r.Fields.Add("CardTransRow19", receipt.CardTransRow19);

            // CardHasDcc is "true" or empty, so a template can test whether it has a value. The
            // DCC fields below are added only when the flag is set.
            r.Fields.Add("CardHasDcc", receipt.CardHasDcc ? "true" : "");
            if (receipt.CardHasDcc)
            {
                r.Fields.Add("CardDccAmount", receipt.CardDccAmount);
                r.Fields.Add("CardDccCurrencySymbol", receipt.CardDccCurrencySymbol);
                r.Fields.Add("CardDccMarginRate", receipt.CardDccMarginRate);
                // Puts CardMisc2 in the base-currency position of the exchange line and shows the
                // rate with up to four decimals. For example, a rate of 0.0912 gives "1
                // {CardMisc2} = 0.0912 {symbol}".
                r.Fields.Add("CardDccExchangeText", string.Format("1 {0} = {1:0.####} {2}", receipt.CardMisc2, receipt.CardDccExchangeRate, receipt.CardDccCurrencySymbol));

                //Ätteknån fördelar texten hela bredden "-80" -> 80 teckenbredd
                var merchantRow80 = 0;
                // Wraps the merchant disclaimer into rows of at most 58 characters. The first
                // alternative takes the longest run that is followed by whitespace or the end of
                // the text. The second alternative cuts a 58-character piece when no break point
                // fits. Regex.Split returns the captured rows along with empty strings between
                // matches, and the Length filter drops those empty strings. Rows are numbered from
                // 0 with the suffix "-80". The disclaimer must not be null here, because
                // Regex.Split throws on null input.
                System.Text.RegularExpressions.Regex.Split(receipt.CardDccMerchantDisclaimer, @"(.{1,58})(?:\s|$)|(.{58})")
                    .Where(x => x.Length > 0).ToList().ForEach(row =>
                    {
                        r.Fields.Add($"CardDccMDisclaimer{merchantRow80++}-80", row);
                    });

                //Ätteknån fördelar texten hela bredden "-80" -> 80 teckenbredd
                var cardholderRow80 = 0;
                // Same 58-character wrap for the cardholder disclaimer. It has its own counter, so
                // its row numbers also start at 0.
                System.Text.RegularExpressions.Regex.Split(receipt.CardDccCardholderDisclaimer, @"(.{1,58})(?:\s|$)|(.{58})")
                .Where(x => x.Length > 0).ToList().ForEach(row =>
                {
                    r.Fields.Add($"CardDccCDisclaimer{cardholderRow80++}-80", row);
                });

                //Ätteknån fördelar texten hela bredden "-57"
                var merchantRow57 = 0;
                // A second, narrower wrap of the same merchant text into rows of at most 40
                // characters, stored under the "-57" suffix. Both widths are always produced, and
                // the layout uses whichever suffix it needs.
                System.Text.RegularExpressions.Regex.Split(receipt.CardDccMerchantDisclaimer, @"(.{1,40})(?:\s|$)|(.{40})")
                  .Where(x => x.Length > 0).ToList().ForEach(row =>
                  {
                      r.Fields.Add($"CardDccMDisclaimer{merchantRow57++}-57", row);
                  });

                //Ätteknån fördelar texten hela bredden "-57"
                var cardholderRow57 = 0;
                // Cardholder disclaimer wrapped at 40 characters, numbered from 0 with the "-57"
                // suffix.
                System.Text.RegularExpressions.Regex.Split(receipt.CardDccCardholderDisclaimer, @"(.{1,40})(?:\s|$)|(.{40})")
                  .Where(x => x.Length > 0).ToList().ForEach(row =>
                  {
                      r.Fields.Add($"CardDccCDisclaimer{cardholderRow57++}-57", row);
                  });
            }

            // "yes" or empty, so the layout can check whether a merchant signature line is needed.
            r.Fields.Add("MerchantSignature", receipt.MerchantSignature ? "yes" : "");

            r.Fields.Add("TableMarker", receipt.TableMarker);
            r.Fields.Add("___!!footerText@@", receipt.ReceiptFooter);

            // HasCardData is added only when there is customer card data. Otherwise the key is
            // missing entirely, not empty.
            if (receipt.CustomerCardReceiptData.Count() > 0)
                r.Fields.Add("HasCardData", "yes");
            #endregion

            #region Swish details
            // Only the first payment that carries Swish data is printed.
            var swishPayment = receipt.Payments.FirstOrDefault(e => e.SwishPayment != null);
            if (swishPayment != null)
            {
                r.Fields.Add("HasSwishData", "yes");
                // Unlike the Vipps and Soldatix texts, these status and title strings are not
                // passed through Manager.Tr.
                r.Fields.Add("SwishPayStatus", swishPayment.SwishPayment.TransType == TransactionType.Payment ? "KÖP GODKÄNT" : "RETUR GODKÄND");
                // The order ID is split into two halves for two printed lines, and an odd length
                // puts the extra character in the second half. For example, 9 characters become 4
                // + 5. OrderId is split without a blank check, unlike the reference below.
                r.Fields.Add("SwishOrderId1", swishPayment.SwishPayment.OrderId.Substring(0, swishPayment.SwishPayment.OrderId.Length / 2));
                r.Fields.Add("SwishOrderId2", swishPayment.SwishPayment.OrderId.Substring(swishPayment.SwishPayment.OrderId.Length / 2, swishPayment.SwishPayment.OrderId.Length - swishPayment.SwishPayment.OrderId.Length / 2));
                // The spaces in the format are literal group breaks, and unused "#" places print
                // nothing. For example, 1234.5 becomes " 1 234.50" and Trim turns it into "1
                // 234.50". The decimal separator comes from the current culture.
                r.Fields.Add("SwishAmount", swishPayment.SwishPayment.Amount.ToString("### ### ##0.00").Trim());
                r.Fields.Add("SwishCurrency", swishPayment.SwishPayment.Currency);
                r.Fields.Add("SwishMessage", swishPayment.SwishPayment.Message);
                r.Fields.Add("SwishDatePaid", swishPayment.SwishPayment.DatePaid);
                // For a payment, the payee is shown as the counterparty and the payer alias is
                // masked. For any other transaction type, the roles swap: the payer alias is shown
                // and the payee alias is masked.
                r.Fields.Add("SwishPayeeTitle", swishPayment.SwishPayment.TransType == TransactionType.Payment ? "Mottagare:" : "Avsändare:");
                r.Fields.Add("SwishPayeeAlias", swishPayment.SwishPayment.TransType == TransactionType.Payment ? swishPayment.SwishPayment.SwishPayeeAlias : swishPayment.SwishPayment.SwishPayerAlias);
                r.Fields.Add("SwishPayerAlias", swishPayment.SwishPayment.TransType == TransactionType.Payment ? MaskOut(swishPayment.SwishPayment.SwishPayerAlias) : MaskOut(swishPayment.SwishPayment.SwishPayeeAlias));
                r.Fields.Add("SwishPaymentId", swishPayment.SwishPayment.SwishPaymentId);
                // The reference halves are added only when the reference is not blank. Otherwise
                // both keys are missing.
                if (!String.IsNullOrWhiteSpace(swishPayment.SwishPayment.SwishPaymentReference))
                {
                    r.Fields.Add("SwishPaymentReference1", swishPayment.SwishPayment.SwishPaymentReference.Substring(0, swishPayment.SwishPayment.SwishPaymentReference.Length / 2));
                    r.Fields.Add("SwishPaymentReference2", swishPayment.SwishPayment.SwishPaymentReference.Substring(swishPayment.SwishPayment.SwishPaymentReference.Length / 2, swishPayment.SwishPayment.SwishPaymentReference.Length - swishPayment.SwishPayment.SwishPaymentReference.Length / 2));
                }
            }
            #endregion

            #region Vipps details
            var vippsPayment = receipt.Payments.FirstOrDefault(e => e.VippsPayment != null);
            if (vippsPayment != null)
            {
                // Vipps uses the same half-split and amount formatting as Swish. It has no payee
                // or payer alias fields, and its status text goes through Manager.Tr.
                var vippsDetails = vippsPayment.VippsPayment;
                r.Fields.Add("HasVippsData", "yes");
                r.Fields.Add("VippsPayStatus", vippsDetails.TransType == TransactionType.Payment ? Manager.Tr("KÖP GODKÄNT") : Manager.Tr("RETUR GODKÄND"));
                r.Fields.Add("VippsOrderId1", vippsDetails.OrderId.Substring(0, vippsDetails.OrderId.Length / 2));
                r.Fields.Add("VippsOrderId2", vippsDetails.OrderId.Substring(vippsDetails.OrderId.Length / 2, vippsDetails.OrderId.Length - vippsDetails.OrderId.Length / 2));
                r.Fields.Add("VippsAmount", vippsDetails.Amount.ToString("### ### ##0.00").Trim());
                r.Fields.Add("VippsCurrency", vippsDetails.Currency);
                r.Fields.Add("VippsMessage", vippsDetails.Message);
                r.Fields.Add("VippsDatePaid", vippsDetails.DatePaid);
                // As with Swish, a blank payment reference leaves both reference keys out.
                if (!String.IsNullOrWhiteSpace(vippsDetails.PaymentReference))
                {
                    r.Fields.Add("VippsPaymentReference1", vippsDetails.PaymentReference.Substring(0, vippsDetails.PaymentReference.Length / 2));
                    r.Fields.Add("VippsPaymentReference2", vippsDetails.PaymentReference.Substring(vippsDetails.PaymentReference.Length / 2, vippsDetails.PaymentReference.Length - vippsDetails.PaymentReference.Length / 2));
                }
            }
            #endregion

            #region Soldatix Bnpl
            // Only the first payment that carries Soldatix data is printed.
            var soldatixBnplPayment = receipt.Payments.FirstOrDefault(e => e.SoldatixBnplPayment != null);
            if (soldatixBnplPayment != null)
            {
                var nbnplDetails = soldatixBnplPayment.SoldatixBnplPayment;
                // The Soldatix fields use the "Nbnpl" key prefix and a HasNbnplData flag, which a
                // template can test for the block.
                r.Fields.Add("HasNbnplData", "yes");
                r.Fields.Add("NbnplPayStatus", nbnplDetails.TransType == TransactionType.Payment ? Manager.Tr("KÖP GODKÄNT") : Manager.Tr("RETUR GODKÄND"));
                // Unlike the Swish and Vipps order IDs, the order reference is checked for blank
                // before it is split into halves.
                if (!String.IsNullOrWhiteSpace(nbnplDetails.OrderReference))
                {
                    r.Fields.Add("NbnplOrderReference1", nbnplDetails.OrderReference.Substring(0, nbnplDetails.OrderReference.Length / 2));
                    r.Fields.Add("NbnplOrderReference2", nbnplDetails.OrderReference.Substring(nbnplDetails.OrderReference.Length / 2, nbnplDetails.OrderReference.Length - nbnplDetails.OrderReference.Length / 2));
                }
                // Uses the same trimmed "### ### ##0.00" amount format as the other payment
                // blocks.
                r.Fields.Add("NbnplAmount", nbnplDetails.Amount.ToString("### ### ##0.00").Trim());
                r.Fields.Add("NbnplCurrency", nbnplDetails.CurrencyCode);
                r.Fields.Add("NbnplBookedPaymentId", nbnplDetails.BookedPaymentId);
                r.Fields.Add("NbnplPaidTime", nbnplDetails.PaidTime);
            }
            #endregion

            #region QR code fields
            // When PublicId is not blank, it is used both as the encoded code and as its printed
            // text. When it is blank, neither key is added.
            if (!String.IsNullOrWhiteSpace(receipt.PublicId))
            {
                r.Fields.Add("ReceiptBarcodeCode", receipt.PublicId);
                r.Fields.Add("ReceiptBarcodeText", receipt.PublicId);
            }
            #endregion
        }
    }
}
