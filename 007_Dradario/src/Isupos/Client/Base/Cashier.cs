/*
 * Builds flat, single-line Swedish journal texts from receipt data and passes each to WriteJournal
 * under a label naming the event: sale or refund, parked, cleared, resumed or split receipt. Each
 * method starts from an empty string and appends an optional customer part, one bracketed block
 * per article and one VAT total per rate. It then wraps that text in an outer format with the
 * user, GetSetting("CashierNumber") and the receipt sums. The sale method also adds payments, card
 * terminal data, Swish, Vipps and pay-later references and voucher VAT. All methods except the
 * split one read DS.CurrentReceipt and DS.CurrentUser, so they must run while that receipt is
 * still current. The parked, cleared and resumed methods call an EventManager.Log method after the
 * journal write.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using FenviFen.Cashier;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using System.Windows.Threading;

namespace Dradario.Isupos.Client.Base
{
    public partial class Cashier
    {
        // Writes the receipt to journal
        static void WriteReceiptToJournal(bool refund)
        {
            // The text grows by concatenation in a fixed order: customer, articles, payments, card
            // data, wallet references, terminal rows, merchant receipt data, VAT totals and
            // voucher VAT. That order is the layout readers of the journal see, so moving a block
            // changes every sale entry. The finished text becomes argument {6} of the outer format
            // at the end.
            string rows = "";

            // The customer part is added only when the number differs from the empty string, and
            // it ends with a space.
            if (DS.CurrentReceipt.CustomerNumber != "")
                rows += string.Format("Kund:={0} ", DS.CurrentReceipt.CustomerNumber);

            // Articles
            foreach (var row in DS.CurrentReceipt.Articles)
            {
                // A comma goes before every article once rows holds anything. With a customer the
                // text reads "Kund:=123 , [ArtNr=...]", and without one the first article starts
                // the string with no comma.
                if (rows != "")
                    rows += ", ";

                // Prices and sums use the 0.00 pattern, so 12.5 prints as 12.50 with the current
                // culture's decimal separator. Quantity and Vat use their default string form.
                rows += string.Format(
                            "[ArtNr={0} ArtNamn={1} Antal={2} Á-pris (exkl moms)={3:0.00} Moms={4} Summa (exkl moms)={5:0.00} Summa moms={6:0.00} Rabatt (ink moms)={7:0.00}]"
                            , row.ArticleNumber
                            , row.Name
                            , row.Quantity
                            , row.GrossPrice
                            , row.Vat
                            , row.PriceSumExVat
                            , row.totVat
                            , row.DiscountSum
                        );
            }

            // A single space separates the last article bracket from the first payment label.
            rows += " ";

            //Payments
            foreach (var row in DS.CurrentReceipt.Payments)
            {
                // Each payment becomes "Label=amount " with a fixed Swedish label. Check and Own0
                // to Own3 take their labels from alias properties on the receipt, and any other
                // enum value falls back to the enum's name, so a payment type with no case still
                // reaches the journal.
                switch (row.PaymentType)
                {
                    case ReceiptPaymentEnum.Cash: // Kontant
                        rows += string.Format("Kontant={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.Check: // Check
                        // The arguments are in reverse order here, so {1} is the alias and {0} the
                        // amount. The same holds for the Own0 to Own3 cases and the default case.
                        rows += string.Format("{1}={0:0.00} ", row.Amount, DS.CurrentReceipt.PaymentCheckAlias);
                        break;
                    case ReceiptPaymentEnum.Coupon: // Coupon
                        rows += string.Format("Kupong={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.CreditCard: // Card
                        rows += string.Format("Kort={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.ExternalGiftCard: // Other giftcard
                        rows += string.Format("Övriga presentkort={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.InternalGiftCard: // Own giftcard
                        rows += string.Format("Egna presentkort={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.CashRefundSlip: // Deposit
                        rows += string.Format("Tillgodokvitto={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.Own0: // Own check0
                        rows += string.Format("{1}={0:0.00} ", row.Amount, DS.CurrentReceipt.PaymentOwn0Alias);
                        break;
                    case ReceiptPaymentEnum.Own1: // Own check1
                        rows += string.Format("{1}={0:0.00} ", row.Amount, DS.CurrentReceipt.PaymentOwn1Alias);
                        break;
                    case ReceiptPaymentEnum.Own2: // Own check2
                        rows += string.Format("{1}={0:0.00} ", row.Amount, DS.CurrentReceipt.PaymentOwn2Alias);
                        break;
                    case ReceiptPaymentEnum.Own3: // Own check3
                        rows += string.Format("{1}={0:0.00} ", row.Amount, DS.CurrentReceipt.PaymentOwn3Alias);
                        break;
                    case ReceiptPaymentEnum.ValueCard: // Value card
                        rows += string.Format("Värdekort={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.Exchange: // Change
                        rows += string.Format("Växel={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.Rounding: // Öresavrundning
                        rows += string.Format("Öresavrundning={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.Prepay: // Handpenning
                        rows += string.Format("Handpenning={0:0.00} ", row.Amount);
                        break;
                    case ReceiptPaymentEnum.Klarna:
                        rows += string.Format("Klarna={0:0.00} ", row.Amount);
                        break;
                    default:
                        rows += string.Format("{1}={0:0.00} ", row.Amount, row.PaymentType.ToString());
                        break;
                }
            }

            // Card terminal fields are written only when CardAuthInfo holds non-whitespace text,
            // and then all thirteen are written whatever their own values. An exception while
            // building them is logged and the method goes on, so the entry is still written
            // without the card part.
            try
            {
                if (!String.IsNullOrWhiteSpace(DS.CurrentReceipt.CardAuthInfo))
                {
                    rows += string.Format("CardBank={0} ", DS.CurrentReceipt.CardBank);
                    rows += string.Format("CardMerchantId={0} ", DS.CurrentReceipt.CardMerchantId);
                    rows += string.Format("CardTerminalId={0} ", DS.CurrentReceipt.CardTerminalId);
                    rows += string.Format("CardPinUsed={0} ", DS.CurrentReceipt.CardPinUsed);
                    rows += string.Format("CardCardNumber={0} ", DS.CurrentReceipt.CardCardNumber);
                    rows += string.Format("CardValidTo={0} ", DS.CurrentReceipt.CardValidTo);
                    rows += string.Format("CardProduct={0} ", DS.CurrentReceipt.CardProduct);
                    rows += string.Format("CardAccountType={0} ", DS.CurrentReceipt.CardAccountType);
                    rows += string.Format("CardAuthInfo={0} ", DS.CurrentReceipt.CardAuthInfo);
                    rows += string.Format("CardReferenceNo={0} ", DS.CurrentReceipt.CardReferenceNo);
                    rows += string.Format("CardAID={0} ", DS.CurrentReceipt.CardAID);
                    rows += string.Format("CardTVR={0} ", DS.CurrentReceipt.CardTVR);
                    rows += string.Format("CardTSI={0} ", DS.CurrentReceipt.CardTSI);
                }
            }
            catch (Exception ex) { log.Error(ex); }

            try
            {
                // Every payment carrying a Swish object adds five labelled values, so two Swish
                // payments repeat the set twice. As in the other wallet blocks, an exception is
                // logged and the text built so far is kept.
                foreach (var pmnt in DS.CurrentReceipt?.Payments?.Where(pmnt => pmnt.SwishPayment != null))
                {
                    rows += string.Format("SwishOrderId={0} ", pmnt.SwishPayment.OrderId);
                    rows += string.Format("SwishPayeeAlias={0} ", pmnt.SwishPayment.SwishPayeeAlias);
                    rows += string.Format("SwishPayerAlias={0} ", pmnt.SwishPayment.SwishPayerAlias);
                    rows += string.Format("SwishPaymentId={0} ", pmnt.SwishPayment.SwishPaymentId);
                    rows += string.Format("SwishPaymentReference={0} ", pmnt.SwishPayment.SwishPaymentReference);
                }
            }
            catch (Exception ex) { log.Error(ex); }

            try
            {
                // Vipps payments add only the order id and payment reference, one pair for each
                // payment that has a Vipps object.
                foreach (var pmnt in DS.CurrentReceipt?.Payments?.Where(pmnt => pmnt.VippsPayment != null))
                {
                    rows += string.Format("VippsOrderId={0} ", pmnt.VippsPayment.OrderId);
                    rows += string.Format("VippsPaymentReference={0} ", pmnt.VippsPayment.PaymentReference);
                }
            }
            catch (Exception ex) { log.Error(ex); }


            try
            {
                // Same pattern for the Soldatix pay-later reference. Only the order reference is
                // journaled.
                foreach (var pmnt in DS.CurrentReceipt?.Payments?.Where(pmnt => pmnt.SoldatixBnplPayment != null))
            {
                    rows += string.Format("NbnplOrderReference={0} ", pmnt.SoldatixBnplPayment.OrderReference);
                }
            }
            catch (Exception ex) { log.Error(ex); }

            // Terminal rows 0 to 19 are each added only when they hold non-whitespace text, and
            // they are trimmed first. The label keeps the row number, so with only rows 0 and 3
            // set the text holds "CardTransRow0=... CardTransRow3=..." and the gap stays visible.
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow0) && DS.CurrentReceipt.CardTransRow0.Trim() != "")
                rows += string.Format("CardTransRow0={0} ", DS.CurrentReceipt.CardTransRow0.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow1) && DS.CurrentReceipt.CardTransRow1.Trim() != "")
                rows += string.Format("CardTransRow1={0} ", DS.CurrentReceipt.CardTransRow1.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow2) && DS.CurrentReceipt.CardTransRow2.Trim() != "")
                rows += string.Format("CardTransRow2={0} ", DS.CurrentReceipt.CardTransRow2.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow3) && DS.CurrentReceipt.CardTransRow3.Trim() != "")
                rows += string.Format("CardTransRow3={0} ", DS.CurrentReceipt.CardTransRow3.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow4) && DS.CurrentReceipt.CardTransRow4.Trim() != "")
                rows += string.Format("CardTransRow4={0} ", DS.CurrentReceipt.CardTransRow4.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow5) && DS.CurrentReceipt.CardTransRow5.Trim() != "")
                rows += string.Format("CardTransRow5={0} ", DS.CurrentReceipt.CardTransRow5.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow6) && DS.CurrentReceipt.CardTransRow6.Trim() != "")
                rows += string.Format("CardTransRow6={0} ", DS.CurrentReceipt.CardTransRow6.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow7) && DS.CurrentReceipt.CardTransRow7.Trim() != "")
                rows += string.Format("CardTransRow7={0} ", DS.CurrentReceipt.CardTransRow7.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow8) && DS.CurrentReceipt.CardTransRow8.Trim() != "")
                rows += string.Format("CardTransRow8={0} ", DS.CurrentReceipt.CardTransRow8.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow9) && DS.CurrentReceipt.CardTransRow9.Trim() != "")
                rows += string.Format("CardTransRow9={0} ", DS.CurrentReceipt.CardTransRow9.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow10) && DS.CurrentReceipt.CardTransRow10.Trim() != "")
                rows += string.Format("CardTransRow10={0} ", DS.CurrentReceipt.CardTransRow10.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow11) && DS.CurrentReceipt.CardTransRow11.Trim() != "")
                rows += string.Format("CardTransRow11={0} ", DS.CurrentReceipt.CardTransRow11.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow12) && DS.CurrentReceipt.CardTransRow12.Trim() != "")
                rows += string.Format("CardTransRow12={0} ", DS.CurrentReceipt.CardTransRow12.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow13) && DS.CurrentReceipt.CardTransRow13.Trim() != "")
                rows += string.Format("CardTransRow13={0} ", DS.CurrentReceipt.CardTransRow13.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow14) && DS.CurrentReceipt.CardTransRow14.Trim() != "")
                rows += string.Format("CardTransRow14={0} ", DS.CurrentReceipt.CardTransRow14.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow15) && DS.CurrentReceipt.CardTransRow15.Trim() != "")
                rows += string.Format("CardTransRow15={0} ", DS.CurrentReceipt.CardTransRow15.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow16) && DS.CurrentReceipt.CardTransRow16.Trim() != "")
                rows += string.Format("CardTransRow16={0} ", DS.CurrentReceipt.CardTransRow16.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow17) && DS.CurrentReceipt.CardTransRow17.Trim() != "")
                rows += string.Format("CardTransRow17={0} ", DS.CurrentReceipt.CardTransRow17.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow18) && DS.CurrentReceipt.CardTransRow18.Trim() != "")
                rows += string.Format("CardTransRow18={0} ", DS.CurrentReceipt.CardTransRow18.Trim());
            if (!string.IsNullOrWhiteSpace(DS.CurrentReceipt.CardTransRow19) && DS.CurrentReceipt.CardTransRow19.Trim() != "")
                rows += string.Format("CardTransRow19={0} ", DS.CurrentReceipt.CardTransRow19.Trim());
            // Merchant receipt entries are skipped when their Data is null or whitespace. Kept
            // entries reuse the CardTransRow label with FieldNum as its number and put the trimmed
            // Name in brackets before the trimmed Data. A null Name or Data is treated as empty.
            if (DS.CurrentReceipt.MerchantCardReceiptData != null)
            {
                foreach (var d in DS.CurrentReceipt.MerchantCardReceiptData.Where(row => !String.IsNullOrWhiteSpace(row.Data)))
                {
                    rows += string.Format("CardTransRow{0}=[{1}] {2} ", d.FieldNum, (d.Name ?? "").Trim(), (d.Data ?? "").Trim());
                }
            }

            //Total VAT
            foreach (decimal d in DS.CurrentReceipt.TotalVAT.Keys)
            {
                // The rate key is {1} and the total is {0}, so a key of 25 with a total of 12.5
                // gives "Total moms 25%=12.50 ". The key prints in its default decimal form, so a
                // key stored as 25.00 prints as "25.00%".
                rows += string.Format("Total moms {1}%={0:0.00} ", DS.CurrentReceipt.TotalVAT[d], d);
            }

            // Enfunktionsvoucher
            Dictionary<decimal, decimal> prevVatDict;
            // Both dictionaries are keyed by VAT rate and always gain the same keys together,
            // which is why totalDict[v] in the output loop below cannot miss a key taken from
            // prevVatDict.
            Dictionary<decimal, decimal> totalDict;

            prevVatDict = new Dictionary<decimal, decimal>();
            totalDict = new Dictionary<decimal, decimal>();

            // Only payments with a positive VatRate are grouped. Two payments at 25 with amounts
            // 100 and 50 and UsedVatAmount 20 and 10 give one item: "Enfunktonsvoucher
            // 25%=[Tot=150.00, Tidigare bet. moms=30.00]".
            foreach (var p in DS.CurrentReceipt.Payments.Where(e => e.VatRate > 0))
            {
                if (!prevVatDict.ContainsKey(p.VatRate))
                {
                    // A new rate starts at zero in both dictionaries, so the additions below
                    // always have a value to add to.
                    prevVatDict.Add(p.VatRate, 0);
                    totalDict.Add(p.VatRate, 0);
                }

                prevVatDict[p.VatRate] += p.UsedVatAmount;
                totalDict[p.VatRate] += p.Amount;
            }

            // The surrounding "Betalmedel innefattar [ ... ] " text is written only when at least
            // one rate was grouped. A receipt without such payments shows nothing here.
            if (prevVatDict.Keys.Count > 0)
                rows += "Betalmedel innefattar [ ";

            foreach (decimal v in prevVatDict.Keys)
            {
                rows += string.Format("Enfunktonsvoucher {0}%=[Tot={1:0.00}, Tidigare bet. moms={2:0.00}] ", v, totalDict[v], prevVatDict[v]);
            }

            if (prevVatDict.Keys.Count > 0)
                rows += "] ";

            // The refund flag only picks the journal label. The text is built the same way for a
            // sale and for a refund.
            string t = refund ? "ÅTERKÖP" : "FÖRSÄLJNING";

            // Order and service order numbers appear only when non-zero, and each starts with a
            // space, so they follow the receipt number directly, e.g. "Kvitto=1001 Ordernr=55
            // Kassa=...".
            string ordnr = DS.CurrentReceipt.CentralOrderNumber != 0 ? " Ordernr=" + DS.CurrentReceipt.CentralOrderNumber : "";
            string servno = DS.CurrentReceipt.CentralServiceOrderNumber != 0 ? " Serviceorder=" + DS.CurrentReceipt.CentralServiceOrderNumber : "";

            // Arguments {7}, {8} and {9} are username, first name and last name, giving
            // "Användare=[user, First Last]". {10} and {11} are the optional order parts built
            // above.
            WriteJournal(t, string.Format("Användare=[{7}, {8} {9}] Kvitto={0}{10}{11} Kassa={1} Summa (exkl moms)={2:0.00} Moms={3:0.00} Kontrollbox={4} Kontrollkod={5} Artiklar: {6}"
                , DS.CurrentReceipt.ReceiptNumber
                , GetSetting("CashierNumber")
                , DS.CurrentReceipt.TotalGrossPriceEx2
                , DS.CurrentReceipt.TotalVATSum
                , DS.CurrentReceipt.ControlBoxIdentity
                , DS.CurrentReceipt.ControlID
                , rows
                , DS.CurrentUser.Username
                , DS.CurrentUser.Firstname
                , DS.CurrentUser.Lastname
                , ordnr
                , servno
            ));
        }

        /// <summary>
        /// Writes a parked-receipt entry from DS.CurrentReceipt holding only customer, articles and
        /// VAT totals, then calls EventManager.Log.SuspendReceipt. The journal write comes first,
        /// so if it throws the suspend event is not logged.
        /// </summary>
        public static void WriteReceiptPausedInJournal()
        {
            string rows = "";
            if (DS.CurrentReceipt.CustomerNumber != "")
                rows += string.Format("Kund:={0} ", DS.CurrentReceipt.CustomerNumber);

            // Articles
            foreach (var row in DS.CurrentReceipt.Articles)
            {
                // As in the sale entry, a customer part puts a comma before the first article.
                if (rows != "")
                    rows += ", ";

                rows += string.Format(
                            "[ArtNr={0} ArtNamn={1} Antal={2} Á-pris (exkl moms)={3:0.00} Moms={4} Summa (exkl moms)={5:0.00} Summa moms={6:0.00} Rabatt (ink moms)={7:0.00}]"
                            , row.ArticleNumber
                            , row.Name
                            , row.Quantity
                            , row.GrossPrice
                            , row.Vat
                            , row.PriceSumExVat
                            , row.totVat
                            , row.DiscountSum
                        );
            }

            rows += " ";

            //Total VAT
            foreach (decimal d in DS.CurrentReceipt.TotalVAT.Keys)
            {
                rows += string.Format("Total moms {1}%={0:0.00} ", DS.CurrentReceipt.TotalVAT[d], d);
            }

            // Here the name part is {9} {8}, last name before first name, the reverse of the sale
            // entry. Notering holds the pause note after GetFirstLine, and no receipt number is
            // written.
            WriteJournal("PARKERA KVITTO", string.Format("Användare=[{7}, {9} {8}] Notering=[{0}] Kassa={1} Summa (exkl moms)={2:0.00} Moms={3:0.00} Artiklar: {6}"
                , GetFirstLine(DS.CurrentReceipt.PauseNote)
                , GetSetting("CashierNumber")
                , DS.CurrentReceipt.TotalGrossPriceEx2
                , DS.CurrentReceipt.TotalVATSum
                , DS.CurrentReceipt.ControlBoxIdentity
                , DS.CurrentReceipt.ControlID
                , rows
                , DS.CurrentUser.Username
                , DS.CurrentUser.Firstname
                , DS.CurrentUser.Lastname
                , DS.CurrentUser.Username
            ));

            EventManager.Log.SuspendReceipt("");
        }

        /// <summary>
        /// Produces the same customer, article and VAT text as the parked entry but joins items
        /// with LINQ, then writes it under "RENSAT KVITTO" and logs an aborted transaction.
        /// Aggregate without a seed throws on an empty sequence, so the DefaultIfEmpty calls are
        /// what let a receipt with no articles or no VAT rates be journaled.
        /// </summary>
        public static void WriteReceiptAbortedInJournal()
        {
            // The receipt and user are read once into locals, so every part of the entry is taken
            // from the same two objects.
            var receipt = DS.CurrentReceipt;
            var user = DS.CurrentUser;

            string rows = "";
            if (receipt.CustomerNumber != "")
                rows += string.Format("Kund:={0} ", receipt.CustomerNumber);

            // An empty article list yields an empty string through DefaultIfEmpty. Unlike the
            // loops elsewhere, no comma is put
            // between the customer and the first article.
            rows += receipt.Articles.Select(a =>
                        string.Format(
                            "[ArtNr={0} ArtNamn={1} Antal={2} Á-pris (exkl moms)={3:0.00} Moms={4} Summa (exkl moms)={5:0.00} Summa moms={6:0.00} Rabatt (ink moms)={7:0.00}]"
                            , a.ArticleNumber
                            , a.Name
                            , a.Quantity
                            , a.GrossPrice
                            , a.Vat
                            , a.PriceSumExVat
                            , a.totVat
                            , a.DiscountSum
                        )
                    ).DefaultIfEmpty("").Aggregate((a, b) => a + ", " + b);

            // This space separates the article text from the VAT text, as in the other methods.
            rows += " ";

            // No VAT rates likewise yield an empty string. Each VAT item already ends in a space, so
            // joined items read "...=12.50 , Total moms...".
            rows += receipt.TotalVAT.Keys.Select(vat =>
                        string.Format("Total moms {1}%={0:0.00} ", receipt.TotalVAT[vat], vat)
                    ).DefaultIfEmpty("").Aggregate((a, b) => a + ", " + b);



            // The outer format matches the parked entry, so the cleared entry differs only in its
            // label and in how items are joined.
            WriteJournal("RENSAT KVITTO", string.Format("Användare=[{7}, {9} {8}] Notering=[{0}] Kassa={1} Summa (exkl moms)={2:0.00} Moms={3:0.00} Artiklar: {6}"
                , GetFirstLine(receipt.PauseNote)
                , GetSetting("CashierNumber")
                , receipt.TotalGrossPriceEx2
                , receipt.TotalVATSum
                , receipt.ControlBoxIdentity
                , receipt.ControlID
                , rows
                , user.Username
                , user.Firstname
                , user.Lastname
                , user.Username
            ));

            // Runs only after the journal write has returned, and passes a fixed English message.
            EventManager.Log.AbortTransaction("The transaction was aborted by user.");
        }

        /// <summary>
        /// Builds the same text as the parked entry but labels it "HÄMTA KVITTO", then calls
        /// EventManager.Log.ResumeReceipt after the journal write.
        /// </summary>
        public static void WriteReceiptResumedInJournal()
        {
            string rows = "";
            if (DS.CurrentReceipt.CustomerNumber != "")
                rows += string.Format("Kund:={0} ", DS.CurrentReceipt.CustomerNumber);

            // Articles
            foreach (var row in DS.CurrentReceipt.Articles)
            {
                if (rows != "")
                    rows += ", ";

                rows += string.Format(
                            "[ArtNr={0} ArtNamn={1} Antal={2} Á-pris (exkl moms)={3:0.00} Moms={4} Summa (exkl moms)={5:0.00} Summa moms={6:0.00} Rabatt (ink moms)={7:0.00}]"
                            , row.ArticleNumber
                            , row.Name
                            , row.Quantity
                            , row.GrossPrice
                            , row.Vat
                            , row.PriceSumExVat
                            , row.totVat
                            , row.DiscountSum
                        );
            }

            rows += " ";

            //Total VAT
            foreach (decimal d in DS.CurrentReceipt.TotalVAT.Keys)
            {
                rows += string.Format("Total moms {1}%={0:0.00} ", DS.CurrentReceipt.TotalVAT[d], d);
            }

            // Uses the same layout as the parked entry, including last name before first name.
            WriteJournal("HÄMTA KVITTO", string.Format("Användare=[{7}, {9} {8}] Notering=[{0}] Kassa={1} Summa (exkl moms)={2:0.00} Moms={3:0.00} Artiklar: {6}"
                , GetFirstLine(DS.CurrentReceipt.PauseNote)
                , GetSetting("CashierNumber")
                , DS.CurrentReceipt.TotalGrossPriceEx2
                , DS.CurrentReceipt.TotalVATSum
                , DS.CurrentReceipt.ControlBoxIdentity
                , DS.CurrentReceipt.ControlID
                , rows
                , DS.CurrentUser.Username
                , DS.CurrentUser.Firstname
                , DS.CurrentUser.Lastname
                , DS.CurrentUser.Username
            ));

            EventManager.Log.ResumeReceipt("");
        }

        /// <summary>
        /// Writes one journal entry covering two receipts, each with its own customer, article and
        /// VAT text. The first half is prefixed with the current user and note1, the second half
        /// starts with note2 only, and three spaces join them under "DELAT KVITTO". The user always
        /// comes from DS.CurrentUser, not from either entry.
        /// </summary>
        public static void WriteSplitReceiptToJournal(string note1, string note2, ReceiptEntry entry1, ReceiptEntry entry2)
        {
            string rows = "";
            // The customer part comes from entry1, not from the current receipt, with the same
            // empty-string check as the other methods.
            if (entry1.CustomerNumber != "")
                rows += string.Format("Kund:={0} ", entry1.CustomerNumber);

            // Articles
            foreach (var row in entry1.Articles)
            {
                if (rows != "")
                    rows += ", ";

                rows += string.Format(
                            "[ArtNr={0} ArtNamn={1} Antal={2} Á-pris (exkl moms)={3:0.00} Moms={4} Summa (exkl moms)={5:0.00} Summa moms={6:0.00} Rabatt (ink moms)={7:0.00}]"
                            , row.ArticleNumber
                            , row.Name
                            , row.Quantity
                            , row.GrossPrice
                            , row.Vat
                            , row.PriceSumExVat
                            , row.totVat
                            , row.DiscountSum
                        );
            }

            rows += " ";

            //Total VAT
            foreach (decimal d in entry1.TotalVAT.Keys)
            {
                rows += string.Format("Total moms {1}%={0:0.00} ", entry1.TotalVAT[d], d);
            }

            // rows is passed as argument {6} before the assignment replaces it, so the article
            // text ends up inside the formatted first half. After this line rows holds the whole
            // first half, with note1 and a colon placed after the user part.
            rows = string.Format("Användare=[{7}, {9} {8}] {11}: Notering=[{0}] Kassa={1} Summa (exkl moms)={2:0.00} Moms={3:0.00} Artiklar: {6}"
                            , GetFirstLine(entry1.PauseNote)
                            , GetSetting("CashierNumber")
                            , entry1.TotalGrossPriceEx2
                            , entry1.TotalVATSum
                            , entry1.ControlBoxIdentity
                            , entry1.ControlID
                            , rows
                            , DS.CurrentUser.Username
                            , DS.CurrentUser.Firstname
                            , DS.CurrentUser.Lastname
                            , DS.CurrentUser.Username
                            , note1
                        );


            // Three spaces mark the boundary between the two halves in the single journal text.
            rows += "   ";
            // The second entry's article text is built in its own variable because rows already
            // holds the formatted first half.
            string rows2 = "";
            if (entry2.CustomerNumber != "")
                rows2 += string.Format("Kund:={0} ", entry2.CustomerNumber);

            // Articles
            foreach (var row in entry2.Articles)
            {
                if (rows2 != "")
                    rows2 += ", ";

                rows2 += string.Format(
                            "[ArtNr={0} ArtNamn={1} Antal={2} Á-pris (exkl moms)={3:0.00} Moms={4} Summa (exkl moms)={5:0.00} Summa moms={6:0.00} Rabatt (ink moms)={7:0.00}]"
                            , row.ArticleNumber
                            , row.Name
                            , row.Quantity
                            , row.GrossPrice
                            , row.Vat
                            , row.PriceSumExVat
                            , row.totVat
                            , row.DiscountSum
                        );
            }

            rows2 += " ";

            //Total VAT
            foreach (decimal d in entry2.TotalVAT.Keys)
            {
                rows2 += string.Format("Total moms {1}%={0:0.00} ", entry2.TotalVAT[d], d);
            }

            // The second half repeats the layout without the user part and starts with note2 and a
            // colon. Its customer, articles and sums come from entry2, while the cashier number is
            // read again from the same setting.
            rows += string.Format("{11}: Notering=[{0}] Kassa={1} Summa (exkl moms)={2:0.00} Moms={3:0.00} Artiklar: {6}"
                            , GetFirstLine(entry2.PauseNote)
                            , GetSetting("CashierNumber")
                            , entry2.TotalGrossPriceEx2
                            , entry2.TotalVATSum
                            , entry2.ControlBoxIdentity
                            , entry2.ControlID
                            , rows2
                            , DS.CurrentUser.Username
                            , DS.CurrentUser.Firstname
                            , DS.CurrentUser.Lastname
                            , DS.CurrentUser.Username
                            , note2
                        );

            // Both halves go out in one WriteJournal call, so the split is journaled as a single
            // entry.
            WriteJournal("DELAT KVITTO", rows);
        }
    }
}
