/*
 * Lays out the payment part of an A4 receipt: the total or refund row, one row per payment, the
 * VAT table and rounding, the control unit data, and detail blocks for card, SwishPayment and BNPL
 * transactions. Each method only appends sections to the ContainerSection it is given. The printed
 * order therefore follows the order in which the caller invokes these methods. They read the
 * receipt and receiptData fields and the fonts and brush held elsewhere in the partial class, and
 * every label goes through Translation.Manager.Tr.
 */
using Translation = Dradario.Bribera.Translation;
#region Imports

using System;
using System.Linq;
using System.Text;
using System.Drawing.Printing;
using System.Drawing;
using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.ReceiptPrinting.v2;
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;

#endregion

namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating
{
    public partial class A4ReceiptPrinter
    {
        /// <summary>
        /// Appends the heading row with the signed total, then one row per payment, then a closing
        /// space. This always produces the heading and the final space, even when there are no
        /// payments.
        /// </summary>
        private void AddPayments(ContainerSection s)
        {
            // Local helper that returns the translated label and, only for a ValuecardPayment,
            // adds a second line with the translated remaining-credit label and CreditLeft in its
            // default string form. For every other payment type it returns just the translated
            // label.
            string trWithPayment(string name, Data.WebAPI.Receipts.Payment e)
            {
                var b = new StringBuilder();
                b.Append(Translation.Manager.Tr(name));

                // The switch has a single type pattern and no default, so a payment that is not a
                // ValuecardPayment leaves the builder unchanged.
                switch (e)
                {
                    case Data.WebAPI.Receipts.ValuecardPayment valuecardPayment:
                        b.Append($"\r\n{Translation.Manager.Tr("Belopp kvar")}: {valuecardPayment.CreditLeft}");
                        break;
                }

                return b.ToString();
            }

            // The sign of the total picks the heading, and zero counts as a sale. Both branches
            // format the amount with :C under the current culture, so a refund prints with that
            // culture's negative currency form.
            if (receipt.TotalPriceIncVat >= 0)
            {
                s.AddSection(RowSection.Row(
                CellSection.Text(50, Translation.Manager.Tr("ATT BETALA"), fontBoldM),
                CellSection.Text(50, $"{receipt.TotalPriceIncVat:C}", null, Align.Right)
                ));
            }
            else
            {
                s.AddSection(RowSection.Row(
                CellSection.Text(50, Translation.Manager.Tr("ÅTERKÖP"), fontBoldM),
                CellSection.Text(50, $"{receipt.TotalPriceIncVat:C}", null, Align.Right)
                ));
            }

            //Payments
            if (receipt.Payments != null && receipt.Payments.Count > 0)
            {
                // This space is only added when payments exist, so it separates the total from the
                // payment list.
                s.AddSection(SpaceSection.Space(15));
                foreach (var p in receipt.Payments)
                {
                    // Captures the current p, so every card-type label below carries the
                    // remaining-credit line when this payment is a ValuecardPayment.
                    string tr(string name)
                    {
                        return trWithPayment(name, p);
                    }

                    // App card payments get a label built from the member card type. All other
                    // payments print p.Name as it stands, without translation.
                    if (p.PaymentType == Data.WebAPI.Receipts.PaymentType.AppsCardPayment)
                    {
                        // If AppsTransaction is null the label stays empty, and the row shows only
                        // the amount.
                        string cardtype = "";
                        if (p.AppsTransaction != null)
                        {
                            switch (p.AppsTransaction.MemberCardType)
                            {
                                case Data.WebAPI.Receipts.MemberCardType.Debit:
                                    cardtype = tr("Debitkort");
                                    break;
                                case Data.WebAPI.Receipts.MemberCardType.Value:
                                    cardtype = tr("Värdekort");
                                    break;
                                case Data.WebAPI.Receipts.MemberCardType.Gift:
                                    cardtype = tr("Presentkort");
                                    break;
                                case Data.WebAPI.Receipts.MemberCardType.PrePay:
                                    cardtype = tr("Handpenning");
                                    break;
                                case Data.WebAPI.Receipts.MemberCardType.Member:
                                    cardtype = tr("Medlemskort");
                                    break;
                                case Data.WebAPI.Receipts.MemberCardType.CashRefundSlip:
                                    cardtype = tr("Tillgodokvitto");
                                    break;
                                // Any card type not listed above falls back to the same label as
                                // MemberCardType.Value.
                                default:
                                    cardtype = tr("Värdekort");
                                    break;
                            }
                            // A non-blank card number is appended in parentheses after the type
                            // label, giving "label (number)".
                            if (!string.IsNullOrWhiteSpace(p.AppsTransaction.MemberCardNumber))
                            {
                                cardtype += " (" + p.AppsTransaction.MemberCardNumber + ")";
                            }
                        }
                        s.AddSection(RowSection.Row(
                        CellSection.Text(50, cardtype),
                        CellSection.Text(50, $"{p.Amount:C}", null, Align.Right)
                        ));
                    }
                    else
                    {
                        s.AddSection(RowSection.Row(
                        CellSection.Text(50, p.Name),
                        CellSection.Text(50, $"{p.Amount:C}", null, Align.Right)
                        ));
                    }
                }
            }

            // This closing space is added unconditionally, even when the payment list was skipped.
            s.AddSection(SpaceSection.Space(15));
        }
        
        /// <summary>
        /// Prints a four-column VAT table with equal widths of 25, followed by an optional rounding
        /// row, then a closing space. The closing space is added even when neither part is printed.
        /// </summary>
        private void AddVat(ContainerSection s)
        {
            if (receipt.Vat != null && receipt.Vat.Count > 0)
            {
                s.AddSection(RowSection.Row(
                CellSection.Text(25, Translation.Manager.Tr("Moms"), fontBoldM),
                CellSection.Text(25, Translation.Manager.Tr("Belopp"), fontBoldM, Align.Right),
                CellSection.Text(25, Translation.Manager.Tr("Netto"), fontBoldM, Align.Right),
                CellSection.Text(25, Translation.Manager.Tr("Brutto"), fontBoldM, Align.Right)
                ));

                // OrderBy yields a sorted sequence, so rows print from the lowest rate up without
                // reordering receipt.Vat itself.
                foreach (var v in receipt.Vat.OrderBy(e => e.VatRate))
                {
                    // Net is derived as gross minus VAT; for example, TotalAmount 125 with
                    // TotalVat 25 prints net 100. The rate uses "0.##", so 25 prints as 25% and
                    // 12.5 keeps one decimal.
                    s.AddSection(RowSection.Row(
                    CellSection.Text(25, $"{v.VatRate:0.##}%"),
                    CellSection.Text(25, $"{v.TotalVat:C}", null, Align.Right),
                    CellSection.Text(25, $"{v.TotalAmount - v.TotalVat:C}", null, Align.Right),
                    CellSection.Text(25, $"{v.TotalAmount:C}", null, Align.Right)
                    ));
                }
            }

            // The rounding row appears only when a Rounding object exists and its amount is
            // nonzero.
            if (receipt.Rounding != null && receipt.Rounding.Amount != 0)
            {
                s.AddSection(RowSection.Row(
                CellSection.Text(50, Translation.Manager.Tr("Öresavrundning")),
                CellSection.Text(50, $"{receipt.Rounding.Amount:C}", null, Align.Right)
                ));
            }

            s.AddSection(SpaceSection.Space(15));
        }

        /// <summary>
        /// Writes the control unit id under its label, but only when UnitId is non-blank. The
        /// control code is added below it, after a space, only when it is also non-blank. Unlike
        /// the other methods, this one adds no closing space.
        /// </summary>
        private void AddControlUnit(ContainerSection s)
        {
            if (receipt.ControlUnit != null && !string.IsNullOrWhiteSpace(receipt.ControlUnit.UnitId))
            {
                s.AddSection(RowSection.Row(
                CellSection.Text(100, Translation.Manager.Tr("Kontrollenhet") + ":")
                ));
                s.AddSection(RowSection.Row(
                CellSection.Text(100, receipt.ControlUnit.UnitId)
                ));

                if (!string.IsNullOrWhiteSpace(receipt.ControlUnit.ControlCode))
                {
                    s.AddSection(SpaceSection.Space(15));
                    s.AddSection(RowSection.Row(
                    CellSection.Text(100, Translation.Manager.Tr("Kontrollkod") + ":")
                    ));
                    s.AddSection(RowSection.Row(
                    CellSection.Text(100, receipt.ControlUnit.ControlCode)
                    ));
                }
            }
        }

        /// <summary>
        /// Prints one transaction block per payment whose bank card transaction has non-blank
        /// CardAuthInfo. The leading space is added whenever Payments is non-null, even if no
        /// payment qualifies.
        /// </summary>
        private void AddCardDetails(ContainerSection s)
        {
            if (receipt.Payments == null)
            {
                return;
            }

            s.AddSection(SpaceSection.Space(15));

            // The ?. turns a missing BankCardTransaction into null, which fails the blank check,
            // so bankCardTransaction is non-null inside the loop.
            foreach (var p in receipt.Payments.Where(e => !string.IsNullOrWhiteSpace(e.BankCardTransaction?.CardAuthInfo)))
            {
                s.AddSection(new TextSection
                {
                    Font = fontBoldS,
                    Brush = brush,
                    Text = Translation.Manager.Tr("KORTTRANSAKTION"),
                });
                s.AddSection(SpaceSection.Space(10));

                // The payment's own Amount sign, not the bank transaction amounts, chooses between
                // the refund and purchase approval lines.
                if (p.Amount < 0)
                {
                    s.AddSection(new TextSection
                    {
                        Font = fontS,
                        Brush = brush,
                        Text = Translation.Manager.Tr("ÅTERKÖP GODKÄNT"),
                    });
                }
                else
                {
                    s.AddSection(new TextSection
                    {
                        Font = fontS,
                        Brush = brush,
                        Text = Translation.Manager.Tr("KÖP GODKÄNT"),
                    });
                }

                var bankCardTransaction = p.BankCardTransaction;

                // The first row uses the currency symbol as its label and the base amount as its
                // value. The extra and total amounts follow with translated labels.
                AddCardDetailRow(bankCardTransaction.CurrencySymbol, bankCardTransaction.BaseAmount, s);
                AddCardDetailRow(Translation.Manager.Tr("EXTRA"), bankCardTransaction.ExtraAmount, s);
                AddCardDetailRow(Translation.Manager.Tr("TOTALT"), bankCardTransaction.TotalAmount, s);

                AddCardDetailRow(Translation.Manager.Tr("Butiksnummerr"), bankCardTransaction.MerchantId, s);
                AddCardDetailRow(Translation.Manager.Tr("Redovisningsnummer"), bankCardTransaction.AcquirerId, s);
                AddCardDetailRow(Translation.Manager.Tr("Löpnummer"), bankCardTransaction.TransactionId, s);

                // These four rows pass an empty label, so only the value text identifies them.
                AddCardDetailRow("", bankCardTransaction.EntryMode, s);
                AddCardDetailRow("", bankCardTransaction.VerificationMethod, s);
                AddCardDetailRow("", bankCardTransaction.MaskedPAN, s);
                AddCardDetailRow("", bankCardTransaction.ProductName, s);
                // "Auth" and the EMV tags below are printed verbatim and are not translated.
                AddCardDetailRow("Auth", bankCardTransaction.CardAuthInfo, s);
                AddCardDetailRow(Translation.Manager.Tr("Referensnummer"), bankCardTransaction.ReferenceNo, s);
                AddCardDetailRow("AID", bankCardTransaction.EmvAID, s);
                AddCardDetailRow("ARC", bankCardTransaction.EmvARC, s);
                AddCardDetailRow("ATC", bankCardTransaction.EmvATC, s);
                AddCardDetailRow("TSI", bankCardTransaction.EmvTSI, s);
                AddCardDetailRow("TVR", bankCardTransaction.EmvTVR, s);
                AddCardDetailRow("PSN", bankCardTransaction.EmvPSN, s);
            }
        }

        /// <summary>
        /// Only the first payment in receiptData with a SwishPayment is printed. If there is none,
        /// nothing is added, not even the leading space.
        /// </summary>
        private void AddSwishDetails(ContainerSection s)
        {
            var p = receiptData.Payments?.FirstOrDefault(e => e.SwishPayment != null);
            if (p == null)
                return;

            s.AddSection(SpaceSection.Space(15));
            s.AddSection(new TextSection
            {
                Font = fontBoldS,
                Brush = brush,
                Text = Translation.Manager.Tr("SWISHTRANSAKTION"),
            });
            s.AddSection(SpaceSection.Space(10));

            // TransactionType.Payment selects the purchase approval text, and every other type
            // selects the return approval text.
            s.AddSection(new TextSection
            {
                Font = fontS,
                Brush = brush,
                Text = p.SwishPayment.TransType == Data.Receipt.TransactionType.Payment ? Translation.Manager.Tr("KÖP GODKÄNT") : Translation.Manager.Tr("RETUR GODKÄND"),
            });

            // The custom pattern groups digits with literal spaces, and Trim strips the leading
            // spaces left by empty digit places. For example, 1234.5 becomes "1 234" followed by
            // the culture's decimal separator and "50". The next row repeats the same amount in :C
            // currency form.
            AddCardDetailRow(p.SwishPayment.Currency, p.SwishPayment.Amount.ToString("### ### ##0.00").Trim(), s);
            AddCardDetailRow(Translation.Manager.Tr("TOTALT"), string.Format("{0:C}", p.SwishPayment.Amount), s);
            AddCardDetailRow(Translation.Manager.Tr("Order ID"), p.SwishPayment.OrderId, s);
            // For a payment, the label and alias are those of the payee; for any other type they
            // are those of the payer.
            AddCardDetailRow(p.SwishPayment.TransType == Data.Receipt.TransactionType.Payment ? Translation.Manager.Tr("Mottagare") : Translation.Manager.Tr("Avsändare"), p.SwishPayment.TransType == Data.Receipt.TransactionType.Payment ? p.SwishPayment.SwishPayeeAlias : p.SwishPayment.SwishPayerAlias, s);
            AddCardDetailRow(Translation.Manager.Tr("Referens ID"), p.SwishPayment.SwishPaymentReference, s);
            // Prints the opposite party's alias to the one above, passed through MaskOut, with an
            // empty label.
            AddCardDetailRow("", p.SwishPayment.TransType == Data.Receipt.TransactionType.Payment ? MaskOut(p.SwishPayment.SwishPayerAlias) : MaskOut(p.SwishPayment.SwishPayeeAlias), s);
        }

        private void AddVippsDetails(ContainerSection s)
        {
        }

        /// <summary>
        /// Uses the first payment in receiptData that carries a BNPL object. It prints a heading,
        /// an approval or return line chosen by TransType as in the SwishPayment block, then the
        /// total and the order reference. If no payment qualifies, nothing is added.
        /// </summary>
        private void AddBNPLDetails(ContainerSection s)
        {
            var p = receiptData.Payments?.FirstOrDefault(e => e.SoldatixBnplPayment != null);
            if (p == null)
                return;

            var bnpl = p.SoldatixBnplPayment;

            s.AddSection(SpaceSection.Space(15));
            s.AddSection(new TextSection
            {
                Font = fontBoldS,
                Brush = brush,
                Text = Translation.Manager.Tr("SOLDATIX FAKTURA"),
            });
            s.AddSection(SpaceSection.Space(10));

            s.AddSection(new TextSection
            {
                Font = fontS,
                Brush = brush,
                Text = bnpl.TransType == Data.Receipt.TransactionType.Payment ? Translation.Manager.Tr("KÖP GODKÄNT") : Translation.Manager.Tr("RETUR GODKÄND"),
            });

            AddCardDetailRow(Translation.Manager.Tr("TOTALT"), string.Format("{0:C}", bnpl.Amount), s);
            AddCardDetailRow(Translation.Manager.Tr("Order referens"), bnpl.OrderReference, s);
        }
    }
}
