/*
 * Drives a card payment terminal through Connector for sales, refunds, malfunction reversals,
 * confirmations, end-of-day batch close and device status, and turns the terminal's ResultResponse
 * into receipt fields or printed slips. Every public method builds a fresh Connector from the
 * current MonetPlus settings. Transaction, MalfunctionReversal and CloseBatch wire its callbacks
 * to a modal TransactionDialog, start the request, then block on ShowDialog until the dialog
 * closes. For sales, refunds and reversals the result arrives through the TransactionEnded
 * callback, which stores it in TransResponse so the code after ShowDialog can read it. An approved
 * sale or refund is written into the cashier's current receipt; other outcomes, reversals and the
 * connector's signature or cancel callbacks produce customer and store copies through PrintSlips.
 */
using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Modules.EMV;
using Dradario.Isupos.Client.ReceiptPrinting;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Helper;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models;
using TransactionType = ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models.TransactionType;
using static Dradario.Bribera.Translation.Manager;
using Legal = Dradario.Isupos.Client.Base.Legal;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.MonetPlus
{
    /// <summary>
    /// Holds only the last transaction response between calls; each operation creates and discards
    /// its own Connector and dialog.
    /// </summary>
    public class Terminal
    {
        /// <summary>
        /// Lock object for TransResponse, which is written from a connector callback and read by
        /// the calling method once the dialog has closed.
        /// </summary>
        private object Lokker = new object();

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Backing field for TransResponse; touch it only through the property so every read and
        /// write takes the lock.
        /// </summary>
        private ResultResponse _tResp;

        /// <summary>
        /// Latest response delivered by TransactionEnded, or null when none has arrived yet;
        /// Transaction and MalfunctionReversal reset it to null before starting, so a response left
        /// over from an earlier call can never be mistaken for the current one.
        /// </summary>
        private ResultResponse TransResponse
        {
            get
            {
                lock (Lokker)
                {
                    return _tResp;
                }
            }
            set
            {
                lock (Lokker)
                {
                    _tResp = value;
                }
            }
        }

        /// <summary>
        /// Runs one sale or refund and returns true only when the dialog closes with
        /// DialogResult.OK. The sign of amount and the presence of refundId pick the connector
        /// call, and on success the response fills the current receipt; otherwise the response, if
        /// any, is printed as slips. Returns false without contacting the terminal when integration
        /// is disabled.
        /// </summary>
        public bool Transaction(decimal amount, decimal tip, decimal cashBack, string refundId = null, string refundAID = null, string refundCardNo = null, string cardProduct = null)
        {
            if (!Settings.Enabled)
            {
                return false;
            }

            var settings = Settings.GetMonetPlusSettings();
            var saleCompleted = false;
            TransResponse = null;
            using (var dlg = new TransactionDialog())
            {
                // The signature callbacks connect in both directions: the connector asks the
                // dialog to verify, and the dialog's answer is passed back through
                // VerifyAndContinue so the connector can proceed.
                var monetplus = new Connector(settings);
                monetplus.StatusMessage = statusText => dlg.SetStatusText(0, statusText);

                monetplus.TransactionEnded = (transactionApproved, response) => this.TransactionEnded(transactionApproved, response, dlg);

                monetplus.VerifySignature = () => dlg.VerifySignature();
                monetplus.PrintSignReceipt = (response) => this.PrintSignSlip(response);
                monetplus.PrintCanceledReceipt = (response) => this.PrintCanceledSlip(response);

                dlg.SignatureVerified = isVerified =>
                {
                    monetplus.VerifyAndContinue(isVerified);
                };

                // Example: amount -50 with refundId null, empty or only spaces takes this branch;
                // the same amount with refundId "abc" takes the referral branch. A zero or
                // positive amount always goes to Sale, whatever refundId holds.
                if (amount < decimal.Zero && string.IsNullOrWhiteSpace(refundId))
                {
                    // Refund without refund ID (without reference to an earlier transaction) 
                    monetplus.Refund(amount, tip, ref dlg.Cancel);
                }
                else if (amount < decimal.Zero && !string.IsNullOrWhiteSpace(refundId))
                {
                    // Refund WITH refund ID (with reference to an earlier transaction) 
                    monetplus.ReferralRefund(amount, tip, refundId, refundAID, refundCardNo, cardProduct, ref dlg.Cancel);
                }
                else
                {
                    // Sale takes cash back before tip, while both refund calls take only tip; keep
                    // this order if arguments are added.
                    monetplus.Sale(amount, cashBack, tip, ref dlg.Cancel);
                }

                // The request has already been started above, so status texts from the connector
                // can reach the dialog before it is shown.
                dlg.SetStatusText(-99, "Förbereder");

                // Blocks here until the dialog closes; the outcome of the transaction is decided
                // by the dialog result, not by the contents of TransResponse.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    saleCompleted = true;
                }

                if (saleCompleted)
                {
                    // Clears any card report content on the receipt before PopulateReceipt writes
                    // the fresh card fields; tip is passed through so a reversed tip amount can
                    // appear on the receipt.
                    Cashier.GetCurrentReceipt().CardReciptContent = new List<CardZReportEntry>();
                    this.PopulateReceipt(TransResponse, tip);
                }
                else
                {
                    // PrintSlips returns at once on null, so a transaction that ended without any
                    // response prints nothing.
                    this.PrintSlips(TransResponse);
                }

                // Avaktivera anslutningens återanrop så inga callbacks i (från ett annat
                // element) fortsätter utifrån efter dialogen är borttagen.
                monetplus.StatusMessage = null;
                // Callbacks are detached one by one while the dialog still exists; anything added
                // to the wiring above needs a matching null here.
                monetplus.TransactionEnded = null;
                monetplus.AuthError = null;
                monetplus.VerifySignature = null;
                monetplus.PrintSignReceipt = null;
                monetplus.PrintCanceledReceipt = null;
                // dlg.Cancel was handed to the connector by reference, so clearing the dialog's
                // field also changes what the connector sees through that reference.
                dlg.Cancel = null;
            }

            return saleCompleted;
        }

        /// <summary>
        /// Asks the terminal to reverse a transaction after a malfunction and returns true when the
        /// dialog closes with OK. Unlike Transaction, the response is always printed as slips and
        /// never written to the receipt.
        /// </summary>
        public bool MalfunctionReversal()
        {
            if (!Settings.Enabled)
            {
                return false;
            }

            var settings = Settings.GetMonetPlusSettings();
            var saleCompleted = false;
            TransResponse = null;
            using (var dlg = new TransactionDialog())
            {
                // Only status and end callbacks are wired here; no signature verification or
                // receipt printing is requested for a reversal.
                var monetplus = new Connector(settings)
                {
                    StatusMessage = statusText => dlg.SetStatusText(0, statusText),
                    TransactionEnded = (transactionApproved, response) => this.TransactionEnded(transactionApproved, response, dlg)
                };

                monetplus.MalfunctionReversal();

                dlg.SetStatusText(-99, "Förbereder");

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    saleCompleted = true;
                }

                // Printing runs whether or not the dialog returned OK, giving a slip for both a
                // completed and a failed reversal when a response arrived.
                this.PrintSlips(TransResponse);

                // Avaktivera anslutningens återanrop så inga callbacks i (från ett annat
                // element) fortsätter utifrån efter dialogen är borttagen.
                monetplus.StatusMessage = null;
                monetplus.TransactionEnded = null;
                dlg.Cancel = null;
            }

            return saleCompleted;
        }

        /// <summary>
        /// Sends a confirmation for the given transaction id without a dialog and without waiting
        /// for or reporting a result; does nothing when integration is disabled.
        /// </summary>
        public void SendConfirmation(bool isConfirmed, string transactionId)
        {
            if (!Settings.Enabled)
            {
                return;
            }

            var settings = Settings.GetMonetPlusSettings();
            var monetplus = new Connector(settings);
            
            monetplus.SendConfirmation(isConfirmed, transactionId);
        }

        /// <summary>
        /// Closes the terminal's batch for the day, optionally printing a Z report, and returns
        /// true only when the dialog closes with OK and a response is present.
        /// </summary>
        public bool CloseBatch(bool print)
        {
            if (!Settings.Enabled)
            {
                return false;
            }

            var settings = Settings.GetMonetPlusSettings();
            var eodCompleted = false;
            using (var dlg = new TransactionDialog())
            {
                // The end callback goes straight to the dialog instead of through
                // TransactionEnded, so TransResponse is not updated here and the result is read
                // back from dlg.TransactionResponse.
                var monetplus = new Connector(settings)
                {
                    StatusMessage = (statusText) => dlg.SetStatusText(0, statusText),
                    TransactionEnded = (status, response) => dlg.SetTransactionStatus(status, response),
                };

                dlg.SetStatusText(-99, "Genomför dagsavslut");

                monetplus.EndOfDay(ref dlg.Cancel);

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    eodCompleted = true;
                }

                var response1 = dlg.TransactionResponse;
                // A missing response counts as failure even after an OK result, which also keeps
                // PrintEOD from receiving null.
                if (response1 == null)
                {
                    eodCompleted = false;
                }

                // Both operands are bool, so the non-short-circuit & gives the same result as &&
                // here; printing needs both the flag and success.
                if (print & eodCompleted)
                {
                    this.PrintEOD(response1);
                }

                monetplus.StatusMessage = null;
                monetplus.TransactionEnded = null;
                dlg.Cancel = null;
            }

            return eodCompleted;
        }

        /// <summary>
        /// Shows the control panel with the terminal's device status. The status request starts
        /// before the modal dialog opens, and its result is handed to the dialog through
        /// StatusCompleted.
        /// </summary>
        public void ShowControlPanel()
        {
            using (ControlPanelDialog dlg = new ControlPanelDialog(this))
            {
                var monetPlus = new Connector(Settings.GetMonetPlusSettings());
                monetPlus.DeviceStatusCompleted = (result, response) => dlg.StatusCompleted(result, response);

                monetPlus.DeviceStatus();

                dlg.ShowDialog();

                // Detached after the dialog closes so a late status reply is not delivered to a
                // disposed dialog.
                monetPlus.DeviceStatusCompleted = null;
            }
        }

        /// <summary>
        /// Fetches the terminal id on a new background thread and reports it through callback,
        /// passing null when the status request fails. The callback runs on whatever thread the
        /// connector raises DeviceStatusCompleted on; this method does not marshal it to the UI
        /// thread.
        /// </summary>
        public void GetTerminalId(Action<string> callback)
        {
            // Marked as a background thread so a pending request does not keep the process alive
            // at exit.
            new Thread(() =>
            {
                var monetPlus = new Connector(Settings.GetMonetPlusSettings());
                monetPlus.DeviceStatusCompleted = (result, response) =>
                {
                    if (result)
                    {
                        callback?.Invoke(response.TerminalId);
                    }
                    else
                    {
                        callback?.Invoke(null);
                    }
                };

                monetPlus.DeviceStatus();
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Shared end handler for Transaction and MalfunctionReversal; it stores the response
        /// before telling the dialog, so the response is in place before the dialog is told the
        /// outcome.
        /// </summary>
        private void TransactionEnded(bool transactionApproved, ResultResponse response, TransactionDialog dlg)
        {
            TransResponse = response;
            dlg.SetTransactionStatus(transactionApproved, response);
        }

        /// <summary>
        /// Copies an approved response into the cashier's current receipt. The terminal reports
        /// amounts in minor units, so each is divided by 100 before being stored as a two-decimal
        /// string.
        /// </summary>
        private void PopulateReceipt(ResultResponse response, decimal reversedTipAmount)
        {
            var receipt = Cashier.GetCurrentReceipt();
            // Clears merchant receipt data before the new card fields are written.
            receipt.MerchantCardReceiptData = null;
            if (receipt.CardPaymentInternalTransIds == null)
            {
                // Created on first use; later card payments on the same receipt append their
                // transaction ids instead of replacing earlier ones.
                receipt.CardPaymentInternalTransIds = new List<string>();
            }
            receipt.CardPaymentInternalTransIds.Add(response.TransactionId);
            receipt.CardMerchantId = response.MerchantIdIssuer;
            receipt.CardTerminalId = response.TerminalIdIssuer;
            receipt.CardPinUsed = "Pin used";
            if (response.CvmTypeList != null)
            {
                // Set only when the terminal sent a CVM list, true when it contains Signature;
                // with no list the receipt keeps its earlier value.
                receipt.CustomerSignature = response.CvmTypeList.Contains(CvmType.Signature) ? true : false;
            }
            // CardMisc1 is built in steps: transaction type, replaced by the reversal text if
            // reversed, then an approved or declined suffix. Example: an approved online sale
            // gives the translated "KÖP GODKÄNT"; a reversed one gives "MAKULERING" followed by
            // the suffix.
            receipt.CardMisc1 = this.TransactionTypeText(response);
            if (response.IsReversed)
            {
                receipt.CardMisc1 = Tr("MAKULERING");
            }

            if (ResultCodeParser.IsSuccess(response.ResponseCode))
            {
                receipt.CardMisc1 = receipt.CardMisc1 + " " + Tr("GODKÄNT");
            }
            else
            {
                receipt.CardMisc1 = receipt.CardMisc1 + " " + Tr("NEKAT");
            }
            
            decimal tip = 0;
            decimal amount = 0;
            decimal fullAmount = 0;
            decimal cashBack = 0;
            
            // Worked example: Amount 12550 and TipAmount 1000 give amount 115.50, tip 10.00 and
            // fullAmount 125.50, as cashBack stays 0 here.
            amount = (response.Amount - response.TipAmount) / 100M;
            tip = response.TipAmount / 100M;
            fullAmount = tip + amount + cashBack;
            
            receipt.Gratuity = tip;
            receipt.CardMisc2 = this.ISOCurrencySymbol(response.Currency);
            receipt.CardMisc3 = amount.ToString("0.00");
            receipt.CardMisc4 = fullAmount.ToString("0.00");
            // The absolute value is used, so a reversedTipAmount of -5 is written as "5.00".
            if (reversedTipAmount != decimal.Zero)
            {
                receipt.CardMisc5 = Math.Abs(reversedTipAmount).ToString("0.00");
            }
            
            // Runs after the reversed tip step, so a nonzero tip from the response overwrites
            // CardMisc5.
            if (tip != decimal.Zero)
            {
                receipt.CardMisc5 = tip.ToString("0.00");
            }

            if (cashBack != decimal.Zero)
            {
                receipt.CardMisc10 = cashBack.ToString("0.00");
            }
            receipt.CardCardNumber = response.Pan + " / " + response.PanSequenceNumber;
            receipt.CardProduct = response.AppLabel;
            receipt.CardAuthInfo = response.AuthCode;
            // The sequence number is written both as transaction id and as reference number.
            receipt.CardTransactionId = response.SequenceNumber.ToString();
            receipt.CardAID = response.Aid;
            Resolver.SetAccountFromAID(response.Aid);
            // Entry mode is left unchanged when the terminal did not report how the card was read.
            if (response.CardInputType.HasValue)
            {
                receipt.CardEntryMode = response.CardInputType.ToString();
            }
            receipt.CardReferenceNo = response.SequenceNumber.ToString();

            receipt.CardRefundId = response.RefundId;
        }

        /// <summary>
        /// Prints the end-of-day Z report from the batch totals: a header, company details,
        /// terminal and print time, then count and total for sales, returns and adjustments,
        /// followed by a net line.
        /// </summary>
        private void PrintEOD(ResultResponse e)
        {
            var slip = new List<CardZReportEntry>();

            slip.Add(new CardZReportEntry() { Field = "Z-Rapport", Data = "" });
            slip.Add(new CardZReportEntry() { Field = "", Data = "" });

            // Each company detail is printed only when it is not blank, so the block shrinks
            // rather than showing empty labels.
            if (!string.IsNullOrWhiteSpace(Legal.CompanyName))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyName, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyOrgNr))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyOrgNr, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyAddressLine1))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyAddressLine1, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyAddressLine2))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyAddressLine2, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyPostalCode))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyPostalCode, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyCity))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyCity, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyPhone))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyPhone, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyFax))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyFax, Data = "" });
            }

            slip.Add(new CardZReportEntry() { Field = "", Data = "" });

            if (!string.IsNullOrWhiteSpace(e.TerminalId))
            {
                slip.Add(new CardZReportEntry() { Field = $"Term:   {e.TerminalId}", Data = "" });
            }

            // The date is the POS machine's local time at printing, not a time reported by the
            // terminal.
            slip.Add(new CardZReportEntry() { Field = $"Datum:  {DateTime.Now.ToString("yyyy-MM-dd HH:mm")}", Data = "" });
            slip.Add(new CardZReportEntry() { Field = "", Data = "" });
            slip.Add(new CardZReportEntry() { Field = "FÖRSÄLJNING", Data = "" });
            slip.Add(new CardZReportEntry() { Field = $"Antal:  {e.BatchTotals.DebitsCount}", Data = "" });
            // Batch amounts are in minor units; 250000 prints as "Totalt: 2500.00".
            slip.Add(new CardZReportEntry() { Field = $"Totalt: {(e.BatchTotals.DebitsAmount / 100M):0.00}", Data = "" });
            slip.Add(new CardZReportEntry() { Field = "", Data = "" });
            slip.Add(new CardZReportEntry() { Field = "RETUR", Data = "" });
            slip.Add(new CardZReportEntry() { Field = $"Antal:  {e.BatchTotals.CreditsCount}", Data = "" });
            slip.Add(new CardZReportEntry() { Field = $"Totalt: {(e.BatchTotals.CreditsAmount / 100M):0.00}", Data = "" });
            slip.Add(new CardZReportEntry() { Field = "", Data = "" });
            slip.Add(new CardZReportEntry() { Field = "KOMPLETTERING", Data = "" });
            slip.Add(new CardZReportEntry() { Field = $"Antal:  {e.BatchTotals.AdjsCount}", Data = "" });
            slip.Add(new CardZReportEntry() { Field = $"Totalt: {(e.BatchTotals.AdjsAmount / 100M):0.00}", Data = "" });

            slip.Add(new CardZReportEntry() { Field = "", Data = "" });
            slip.Add(new CardZReportEntry() { Field = "NET TOTAL", Data = "" });
            // The count adds all three groups, while the net amount subtracts returns. Example:
            // debits 100000, adjustments 2000 and credits 15000 print as 870.00.
            slip.Add(new CardZReportEntry() { Field = $"Antal:  {e.BatchTotals.DebitsCount + e.BatchTotals.CreditsCount + e.BatchTotals.AdjsCount}", Data = "" });
            slip.Add(new CardZReportEntry() { Field = $"Totalt: {((e.BatchTotals.DebitsAmount + e.BatchTotals.AdjsAmount - e.BatchTotals.CreditsAmount) / 100M):0.00}", Data = "" });

            Cashier.PrintCardZReport(slip, null, "Kortintegration Z-Dagrapport");
        }

        /// <summary>
        /// Connector callback for a transaction that needs a signature; it prints slips with a
        /// signature block on the store copy.
        /// </summary>
        private void PrintSignSlip(ResultResponse e)
        {
            this.PrintSlips(e, true);
        }

        /// <summary>
        /// Connector callback for a cancelled transaction; it prints slips without a signature
        /// block.
        /// </summary>
        private void PrintCanceledSlip(ResultResponse e)
        {
            this.PrintSlips(e);
        }

        /// <summary>
        /// Builds one slip body from the response and prints it twice, first as the customer's copy
        /// and then as the store's copy, which may carry a signature block. A null response prints
        /// nothing.
        /// </summary>
        private void PrintSlips(ResultResponse e, bool customerSignature = false, bool refundSignature = false)
        {
            if (e == null)
            {
                return;
            }

            var slip = new List<CardZReportEntry>();

            // The top line shows the plain success text, or for any other code the reason chosen
            // by ReasonText.
            if (ResultCodeParser.IsSuccess(e.ResponseCode))
            {
                slip.Add(new CardZReportEntry() { Field = "TRANSAKTION GENOMFÖRD", Data = "" });
            }
            else
            {
                var reasonText = this.ReasonText(e);
                slip.Add(new CardZReportEntry() { Field = reasonText, Data = "" });
            }

            slip.Add(new CardZReportEntry() { Field = "", Data = "" });

            // Prefers the time reported by the terminal and falls back to local time only when it
            // is absent.
            if (e.DateTimeTerminal.HasValue)
            {
                slip.Add(new CardZReportEntry() { Field = e.DateTimeTerminal.Value.ToString("yyyy-MM-dd HH:mm:ss"), Data = "" });
            }
            else
            {
                slip.Add(new CardZReportEntry() { Field = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Data = "" });
            }

            slip.Add(new CardZReportEntry() { Field = "", Data = "" });

            if (!string.IsNullOrWhiteSpace(Legal.CompanyName))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyName, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyOrgNr))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyOrgNr, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyAddressLine1))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyAddressLine1, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyAddressLine2))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyAddressLine2, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyPostalCode))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyPostalCode, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyCity))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyCity, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyPhone))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyPhone, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(Legal.CompanyFax))
            {
                slip.Add(new CardZReportEntry() { Field = Legal.CompanyFax, Data = "" });
            }

            slip.Add(new CardZReportEntry() { Field = "", Data = "" });
            // Second status line, combining transaction type with a declined, cancelled or voided
            // suffix where the code calls for one.
            slip.Add(new CardZReportEntry() { Field = this.TransactionStatusReasonText(e), Data = "" });

            // With a tip the slip shows base amount, tip and total; without one it shows a single
            // amount line. Example: Amount 12550 and TipAmount 1000 print 115.50, EXTRA 10.00 and
            // TOTAL 125.50.
            if (e.TipAmount != 0)
            {
                if (e.Amount != decimal.Zero)
                {
                    // The base amount is Amount minus TipAmount, so Amount here is taken to
                    // include the tip.
                    slip.Add(new CardZReportEntry() { Field = this.ISOCurrencySymbol(e.Currency) + ":   " + ((decimal)(e.Amount - e.TipAmount) / 100M).ToString("0.00"), Data = "" });
                }

                if (e.TipAmount != decimal.Zero)
                {
                    slip.Add(new CardZReportEntry() { Field = "EXTRA: " + ((decimal)e.TipAmount / 100M).ToString("0.00"), Data = "" });
                }

                if (e.Amount != decimal.Zero)
                {
                    slip.Add(new CardZReportEntry() { Field = "TOTAL: " + ((decimal)e.Amount / 100M).ToString("0.00"), Data = "" });
                }
            }
            else if (e.Amount != decimal.Zero)
            {
                slip.Add(new CardZReportEntry() { Field = this.ISOCurrencySymbol(e.Currency) + ": " + ((decimal)e.Amount / 100M).ToString("0.00"), Data = "" });
            }

            slip.Add(new CardZReportEntry() { Field = "", Data = "" });
            if (e.CardInputType.HasValue)
            {
                slip.Add(new CardZReportEntry() { Field = e.CardInputType.ToString(), Data = "" });
            }

            if (e.CvmTypeList != null)
            {
                // Each cardholder verification method the terminal reports gets its own line.
                foreach (var value in e.CvmTypeList)
                {
                    slip.Add(new CardZReportEntry() { Field = value.ToString(), Data = "" });
                }
            }

            slip.Add(new CardZReportEntry() { Field = e.Pan + " / " + e.PanSequenceNumber, Data = "" });
            if (!string.IsNullOrEmpty(e.Conto))
            {
                slip.Add(new CardZReportEntry() { Field = e.Conto, Data = "" });
            }

            slip.Add(new CardZReportEntry() { Field = "", Data = "" });
            if (!string.IsNullOrWhiteSpace(e.MerchantIdIssuer))
            {
                slip.Add(new CardZReportEntry() { Field = "Butik:  " + e.MerchantIdIssuer, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(e.TerminalIdIssuer))
            {
                slip.Add(new CardZReportEntry() { Field = "Term:   " + e.TerminalIdIssuer, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(e.MerchantIdAcquirer))
            {
                slip.Add(new CardZReportEntry() { Field = "MID:    " + e.MerchantIdAcquirer, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(e.TerminalIdAcquirer))
            {
                slip.Add(new CardZReportEntry() { Field = "TID:    " + e.TerminalIdAcquirer, Data = "" });
            }

            // The custom format pads to at least six digits, so sequence number 42 prints as
            // "000042" and 1234567 as "1234567".
            slip.Add(new CardZReportEntry() { Field = "Löpnr:  " + e.SequenceNumber.ToString("###000000"), Data = "" });
            if (!string.IsNullOrWhiteSpace(e.AuthCode))
            {
                slip.Add(new CardZReportEntry() { Field = "Auth:   " + e.AuthCode, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(e.Aid))
            {
                slip.Add(new CardZReportEntry() { Field = "AID:    " + e.Aid, Data = "" });
            }

            if (!string.IsNullOrWhiteSpace(e.AppLabel))
            {
                slip.Add(new CardZReportEntry() { Field = "        " + e.AppLabel, Data = "" });
            }

            // A copy of the shared body, so the customer's footer lines do not end up on the store
            // copy.
            var cme = slip.ToList();

            cme.Add(new CardZReportEntry() { Field = "", Data = "" });
            cme.Add(new CardZReportEntry() { Field = "KUNDENS EXEMPLAR", Data = "" });
            cme.Add(new CardZReportEntry() { Field = "", Data = "" });

            // The printer returned for the customer copy is passed back in for the store copy so
            // both go to the same printer.
            var printer = Cashier.PrintCardZReport(cme, null, "Kortintegration Z-Dagrapport");
            // Second copy of the shared body for the store, which may receive a signature block
            // below.
            var mod = slip.ToList();

            // The signature block is added only for signature slips, and only for the sale and
            // return types named below; any other type gets the plain store copy.
            if (customerSignature)
            {
                // Sales get an approval text with lines for identification and signature.
                if (e.TransactionType == TransactionType.SaleOnline || e.TransactionType == TransactionType.SaleOffline)
                {
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "GODKÄNNES FÖR DEBITERING", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "AV MITT KONTO ENLIGT OVAN", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "Legitimation:", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "_________________________________", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "Underskrift:", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "_________________________________", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                
                }
                else if (e.TransactionType == TransactionType.ReturnOnline ||
                    e.TransactionType == TransactionType.ReturnOffline ||
                    e.TransactionType == TransactionType.ReferralReturn)
                {
                    // Returns get lines for name, phone and signature instead of the approval
                    // text.
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "Namn:", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "_________________________________", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "Telefon:", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "_________________________________", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "Underskrift:", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "_________________________________", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                    mod.Add(new CardZReportEntry() { Field = "", Data = "" });
                }
            }

            mod.Add(new CardZReportEntry() { Field = "", Data = "" });
            mod.Add(new CardZReportEntry() { Field = "BUTIKENS EXEMPLAR", Data = "" });
            mod.Add(new CardZReportEntry() { Field = "", Data = "" });
            Cashier.PrintCardZReport(mod, printer, "Kortintegration Z-Dagrapport");
        }

        /// <summary>
        /// Maps the numeric ISO 4217 currency code to its letter code for the two codes handled;
        /// any other code is printed as its number.
        /// </summary>
        private string ISOCurrencySymbol(int code)
        {
            switch (code)
            {
                case 578: return @"NOK";
                case 752: return @"SEK";
                default: return code.ToString();
            }
        }

        /// <summary>
        /// Chooses the header text for a response that did not succeed. The code is compared in
        /// lower case, so "EMV_DENIAL" and "emv_denial" match alike, and unknown codes fall back to
        /// the terminal's own message.
        /// </summary>
        private string ReasonText(ResultResponse e)
        {
            switch (e.ResponseCode.ToLower())
            {
                case "invalidsignature":
                    return "SIGNATUR EJ GODKÄND";
                case "emv_rsp_err":
                case "emv_key_exp":
                case "emv_sum_err":
                case "emv_no_data":
                case "emv_app_block":
                case "emv_no_pinpad":
                case "emv_not_found":
                case "emv_no_app":
                case "emv_denial":
                case "emv_time_out":
                case "emv_data_err":
                case "emv_overflow":
                case "emv_not_accept":
                case "emv_no_password":
                    return Tr("TRANSAKTION MEDGES EJ");
                case "emv_user_cancel":
                    return Tr("TRANSAKTION AVBRUTEN");
                case "malfunction_reversal":
                    return Tr("TRANSAKTION MAKULERAD");
                default:
                    return e.ResponseMessage;
            }
        }

        /// <summary>
        /// Returns a purchase or return label for the matching types and the enum name for any
        /// other type.
        /// </summary>
        private string TransactionTypeText(ResultResponse response)
        {
            var type = response.TransactionType;
            if (type == TransactionType.SaleOnline || type == TransactionType.SaleOffline)
            {
                return Tr("KÖP");
            }

            if (type == TransactionType.ReturnOnline || 
                type == TransactionType.ReturnOffline || 
                type == TransactionType.ReferralReturn)
            {
                return Tr("ÅTERKÖP");
            }

            return response.TransactionType.ToString();

        }

        /// <summary>
        /// Builds the status line for a slip. A successful, unreversed response shows only the
        /// type; otherwise a known code adds a suffix, and anything else shows the terminal's
        /// message. Example: a sale with code "malfunction_reversal" gives the type label plus the
        /// translated "MAKULERAT".
        /// </summary>
        private string TransactionStatusReasonText(ResultResponse e)
        {
            if (ResultCodeParser.IsSuccess(e.ResponseCode) && !e.IsReversed)
            {
                return this.TransactionTypeText(e);
            }

            // A successful but reversed response also reaches this switch, so its text depends on
            // its response code, not on the success check above.
            switch (e.ResponseCode.ToLower())
            {
                case "invalidsignature":
                case "emv_rsp_err":
                case "emv_key_exp":
                case "emv_sum_err":
                case "emv_no_data":
                case "emv_app_block":
                case "emv_no_pinpad":
                case "emv_not_found":
                case "emv_no_app":
                case "emv_denial":
                case "emv_time_out":
                case "emv_data_err":
                case "emv_overflow":
                case "emv_not_accept":
                case "emv_no_password":
                    return this.TransactionTypeText(e) + " " + Tr("NEKAT");
                case "emv_user_cancel":
                    return this.TransactionTypeText(e) + " " + Tr("AVBRUTEN");
                case "malfunction_reversal":
                    return this.TransactionTypeText(e) + " " + Tr("MAKULERAT");
                default:
                    return e.ResponseMessage;
            }

        }
    }
}
