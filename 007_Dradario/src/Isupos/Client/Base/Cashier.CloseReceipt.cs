/*
 * Closes the current receipt at checkout once StillToPay reports nothing left, after checking
 * system readiness, the amount limits and age, and asking the CashGuard cash machine whether it
 * can pay out any change. The card, mobile and invoice payment steps then run in a fixed order;
 * each returns false to stop checkout, and one that fails first zeroes its own payment amount and
 * calls StillToPay. After those steps, cash is sent to the cash machine, the receipt is completed,
 * a new receipt is started and the stored running cash total is updated. Every path that does not
 * return early prints any closed V2 orders and then calls Unlock(0).
 */
using System;
using System.Windows.Forms;
using Dradario.Bribera.Translation;
using log4net;
using System.IO.Ports;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.ReceiptPrinting;
using System.Security.Cryptography;
using FenviFen;
using Dradario.Isupos.CentralAPI;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Bribera.Client.Component.CashGuard;
using System.Threading;
using System.Windows.Threading;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.CentralAPI.WebAPI;
using Dradario.Isupos.Client.Base.Modules.AggregatedOrder;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl;
using Dradario.Isupos.CentralAPI.WebAPI.Smpnn;
using ralveRex.Lib.Std;
using Newtonsoft.Json;
using static Dradario.Isupos.Client.Base.Modules.VGADisplay;
using System.Reactive.Subjects;
using Dradario.Isupos.CentralAPI.WebAPI.ServeIT;
using Dradario.Isupos.CentralAPI.WebAPI.ServeIT.Entities;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment;
using ResursBankPayments.Models;
using ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models;
using Dradario.Isupos.CentralAPI.WebAPI.Leasing;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.MonetPlus;
using Dradario.Isupos.Client.Base.Data;

namespace Dradario.Isupos.Client.Base
{
    public partial class Cashier
    {
        /// <summary>
        /// isReturn is passed straight to StillToPay. When an amount is still owed, the whole
        /// payment block is skipped, and the method goes directly to the closed-order printing and
        /// Unlock(0) at the end.
        /// </summary>
        public static async System.Threading.Tasks.Task CloseReceipt(bool isReturn)
        {
            // The mobile QR flag is computed before any check so it can be passed unchanged to
            // PayWithSwishAsync. It is true only when both settings are true.
            bool useQrCode = Modules.ExternalPayments.Swish.Settings.CanUseQrCode && Modules.ExternalPayments.Swish.Settings.UseQrCode;
            decimal stillToPay = StillToPay(isReturn);
            ReceiptEntry currentReceipt = GetCurrentReceipt();
            // Checkout only proceeds on an exact zero balance. A partly paid receipt, or an
            // overpaid one that StillToPay does not report as zero, leaves the payment steps
            // untouched.
            if (stillToPay == 0)
            {
                if (!IsSystemReady())
                {
                    return;
                }
                // Limits compare the absolute net price, so a large return (negative total) is
                // blocked or questioned exactly like a large sale. The hard deny limit is tested
                // first, so an amount above both limits is refused without the confirmation
                // prompt.
                if (Math.Abs(currentReceipt.TotalNetPrice) > GetSetting("DenyTransactionAmount", 9999999999M))
                {
                    MessageBox.Show(Manager.Tr("Köpet är för stort och går inte att slutföra!") + Environment.NewLine + Environment.NewLine + Manager.Tr("Maxbeloppet för köp kan ändras under inställningarna för Bong och Kvitto."), Manager.Tr("För stort köp"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else if (Math.Abs(currentReceipt.TotalNetPrice) > GetSetting("VerifyTransactionAmount", 100000M))
                {
                    // Any answer other than Yes, including closing the dialog, ends the method
                    // here without unlocking, because this return comes before the final
                    // Unlock(0).
                    if (MessageBox.Show(
                            Manager.Tr("Du kommer nu genomföra ett köp över ") + (string.Format("{0:C}", GetSetting("VerifyTransactionAmount", 100000M)) + "." + Environment.NewLine + Environment.NewLine) + Manager.Tr("Gränsen för stora köp kan ändras under inställningarna för Bong och Kvitto.") +
                            Environment.NewLine + Environment.NewLine + Manager.Tr("Vill du genomföra köpet?"), Manager.Tr("Bekräfta köp"),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // The age check comes after the amount checks and before anything is shown on the
                // external monitor or asked of the cash machine, so a refusal leaves no device
                // state changed.
                if (!VerifyAge()) return;

                var monitor = VGADisplay.ExternalMonitor;
                if (monitor != null)
                {
                    monitor.ResetToStatus(StatusEnum.Finish);
                }

                // These payout queries only ask whether the machine can pay out; the actual Pay
                // calls happen later, after every external payment step has succeeded.
                if (CashGuard != null)
                {
                    if (currentReceipt.Exchange != 0)
                    {
                        // Exchange is negated for the query. For example, change of 20 becomes
                        // AskPayout(-20). A missing-means or error status stops checkout before
                        // any card or mobile payment is started.
                        var askPaymentStatus = CashGuard.AskPayout(-currentReceipt.Exchange);
                        if (askPaymentStatus.Status == CashGuardStatusEnum.MissingMeans)
                        {
                            MessageBox.Show(string.Format(Manager.Tr("Det saknas medel i CashGuard för att kunna betala ut {0:C}"), askPaymentStatus.MissingAmount));
                            return;
                        }
                        else if (askPaymentStatus.Status == CashGuardStatusEnum.Error)
                        {
                            MessageBox.Show(Manager.Tr("Meddelande från CashGuard") + ": " + askPaymentStatus.Message);
                            return;
                        }
                    }
                    else if (currentReceipt.PaymentCashAmount < 0)
                    {
                        // This branch is reached only when Exchange is zero. A negative cash
                        // amount, as on a cash refund, is passed as it is. For example, -150 is
                        // asked as AskPayout(-150).
                        var askPaymentStatus = CashGuard.AskPayout(Convert.ToDecimal(currentReceipt.PaymentCashAmount));
                        if (askPaymentStatus.Status == CashGuardStatusEnum.MissingMeans)
                        {
                            MessageBox.Show(string.Format("Det saknas medel i CashGuard för att kunna betala ut {0:C}", askPaymentStatus.MissingAmount));
                            return;
                        }
                        else if (askPaymentStatus.Status == CashGuardStatusEnum.Error)
                        {
                            MessageBox.Show(Manager.Tr("Meddelande från CashGuard") + ": " + askPaymentStatus.Message);
                            return;
                        }
                    }
                    else
                    {
                        // A zero request still goes to the cash machine, so an error
                        // blocks checkout even when nothing is paid out.
                        var askPaymentStatus = CashGuard.AskPayout(0);
                        if (askPaymentStatus.Status == CashGuardStatusEnum.Error)
                        {
                            MessageBox.Show(string.Format(Manager.Tr("Det saknas medel i CashGuard för att kunna betala ut {0:C}"), askPaymentStatus.MissingAmount));
                            return;
                        }
                    }
                }

                // The phone number for the mobile payment comes from the customer's address
                // cellphone. It stays empty when there is no customer, no address or no number.
                string swishNo = "";
                if (currentReceipt.Customer?.Address != null)
                {
                    swishNo = currentReceipt.Customer.Address.Cellphone ?? "";
                }

                // The mobile payment step uses a QR code when the QR settings above allow and
                // enable it.
                bool swishUseQr = useQrCode;

                try
                {
                    // Each step below returns true when its integration is off or has nothing to
                    // pay, so they can all run in sequence. The first step that returns false ends
                    // checkout without reaching CompleteCurrentReceipt or the final Unlock(0).
                    if (!PayWithBabsIntegration(currentReceipt)) return;

                    if (!await PayWithWestIntIntegrationAsync(currentReceipt)) return;


                    if (!await PayWithPaypointIntegrationAsync(currentReceipt)) return;

                    if (!await PayWithPayworksIntegrationAsync(currentReceipt)) return;

                    if (!await PayWithBelrirexIntegrationAsync(currentReceipt)) return;

                    if (!await PayWithBaxiIntegrationAsync(currentReceipt)) return;

                    if (!await PayWithPaxAsync(currentReceipt)) return;

                    if (!await PayWithMonetPlusAsync(currentReceipt)) return;

                    if (!await PayWithSwishAsync(currentReceipt, swishUseQr, swishNo)) return;

                    if (!await PayWithVippsAsync(currentReceipt)) return;

                    if (!await PayWithSoldatixBnplAsync(currentReceipt)) return;
                    // Runs only after every external step succeeded and only when some cash is
                    // recorded on the receipt. A failed Pay shows a message but does not stop the
                    // receipt from being completed.
                    if (currentReceipt.PaymentCashAmount != 0 && CashGuard != null)
                    {
                        // Only the cash share of the net price goes to the cash machine. For
                        // example, a total of 300 with a card payment of 100 and cash of 200 sends
                        // Pay(200). Every payment whose type is not Cash is subtracted.
                        decimal cashReciptSum = currentReceipt.TotalNetPrice;
                        foreach (ReceiptPayment payment in currentReceipt.Payments)
                        {
                            if (payment.PaymentType != ReceiptPaymentEnum.Cash)
                            {
                                cashReciptSum -= payment.Amount;
                            }
                        }
                        var paymentStatus = CashGuard.Pay(cashReciptSum, "n/a");
                        if (paymentStatus.Status != global::Dradario.Bribera.Client.Component.CashGuard.PaymentStatusEnum.Ok)
                        {
                            MessageBox.Show(Manager.Tr("Meddelande från CashGuard") + ": " + paymentStatus.Message);
                        }
                    }
                    // This covers change with no cash tendered, such as cash back on a card
                    // payment. For example, Exchange 50 sends Pay(-50), so the machine pays the
                    // money out.
                    if (currentReceipt.Exchange > 0 && CashGuard != null && currentReceipt.PaymentCashAmount == 0)
                    {
                        var paymentStatus = CashGuard.Pay(-1 * currentReceipt.Exchange, "n/a");
                        if (paymentStatus.Status != global::Dradario.Bribera.Client.Component.CashGuard.PaymentStatusEnum.Ok)
                        {
                            MessageBox.Show(Manager.Tr("Meddelande från CashGuard") + ": " + paymentStatus.Message);
                        }
                    }

                    // When completion fails, Unlock(0) is called and the method returns at once,
                    // so closed V2 orders are not printed on this path.
                    if (CompleteCurrentReceipt(""))
                    {
                        NewReceipt();

                        // currentReceipt still refers to the finished receipt even after
                        // NewReceipt(), so its amounts are used here. For example, cash 200 with
                        // change 50 adds 150 to the stored __currentCash value.
                        decimal currentCash = GetSetting("__currentCash", 0M);
                        currentCash += (currentReceipt.PaymentCashAmount - currentReceipt.Exchange);
                        SetSetting("__currentCash", currentCash);
                    }
                    else
                    {
                        // This returns immediately, so the closed-order block at the end is
                        // skipped. Unlock(0) is therefore called here explicitly.
                        Unlock(0);
                        return;
                    }
                }
                catch (InvalidControlCodeException ex)
                {
                    // A card receipt or a payment carrying a SwishPayment means money has already
                    // moved, so the card slip is printed and a message says the transaction will
                    // be voided. The mobile check comes before the Vipps check, so with both
                    // enabled the mobile text is shown.
                    if (GetCurrentReceipt().CardReciptContent != null || GetCurrentReceipt().Payments.Count(swish => swish.SwishPayment != null) > 0)
                    {
                        PrintCardReceipt(GetCurrentReceipt().CardReciptContent);
                        if (SwishPayment.IsEnabled)
                        {
                            MessageBox.Show(Manager.Tr("Det gick inte att få en kontrollkod från kontrollboxen.") + Environment.NewLine + Environment.NewLine + Manager.Tr("Kort- / swishtransaktionen har gått igenom, men den kommer nu att makuleras eftersom inget kvitto i kassan kan skapas."), Manager.Tr("Programfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (VippsPayment.IsEnabled)
                        {
                            MessageBox.Show(Manager.Tr("Det gick inte att få en kontrollkod från kontrollboxen.") + Environment.NewLine + Environment.NewLine + Manager.Tr("Kort- / vippstransaktionen har gått igenom, men den kommer nu att makuleras eftersom inget kvitto i kassan kan skapas."), Manager.Tr("Programfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show(Manager.Tr("Det gick inte att få en kontrollkod från kontrollboxen.") + Environment.NewLine + Environment.NewLine + Manager.Tr("Korttransaktionen har gått igenom, men den kommer nu att makuleras eftersom inget kvitto i kassan kan skapas."), Manager.Tr("Programfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Manager.Tr("Det gick inte att få en kontrollkod från kontrollboxen.") + Environment.NewLine + Environment.NewLine + Manager.Tr("Inget kvitto är att skapat."), Manager.Tr("Programfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // Execution continues after this catch to the closed-order printing and
                    // Unlock(0), and the receipt is not completed.
                    log.Error("Unable to retrieve a control code from the controll unit\n" + ex.StackTrace);
                }
                catch (Exception ex)
                {
                    // Any other failure in the payment steps or in completion lands here. The card
                    // slip is printed once, and then the stored card content and all twenty
                    // transaction rows are cleared on the current receipt.
                    MessageBox.Show(ex.Message, Manager.Tr("Programfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    log.Error("Unable to complete transaction.", ex);
                    //try clear
                    if (GetCurrentReceipt().CardReciptContent != null)
                    {
                        PrintCardReceipt(GetCurrentReceipt().CardReciptContent);

                        GetCurrentReceipt().CardReciptContent = null;
                        GetCurrentReceipt().CardTransRow0 = "";
                        GetCurrentReceipt().CardTransRow1 = "";
                        GetCurrentReceipt().CardTransRow2 = "";
                        GetCurrentReceipt().CardTransRow3 = "";
                        GetCurrentReceipt().CardTransRow4 = "";
                        GetCurrentReceipt().CardTransRow5 = "";
                        GetCurrentReceipt().CardTransRow6 = "";
                        GetCurrentReceipt().CardTransRow7 = "";
                        GetCurrentReceipt().CardTransRow8 = "";
                        GetCurrentReceipt().CardTransRow9 = "";
                        GetCurrentReceipt().CardTransRow10 = "";
                        GetCurrentReceipt().CardTransRow11 = "";
                        GetCurrentReceipt().CardTransRow12 = "";
                        GetCurrentReceipt().CardTransRow13 = "";
                        GetCurrentReceipt().CardTransRow14 = "";
                        GetCurrentReceipt().CardTransRow15 = "";
                        GetCurrentReceipt().CardTransRow16 = "";
                        GetCurrentReceipt().CardTransRow17 = "";
                        GetCurrentReceipt().CardTransRow18 = "";
                        GetCurrentReceipt().CardTransRow19 = "";
                    }
                }

            }

            // This runs whether or not the receipt was just closed. Each closed order's invoice
            // voucher is printed before the document dialog. The list is then set to null so the
            // same orders are not printed again on the next call.
            if (ClosedV2Orders != null)
            {
                foreach (CloseCentralV2OrderResponse order in ClosedV2Orders)
                {
                    var orderData = order.OrderData;
                    PrintOrderV2InvoiceVoucher(orderData.Data);
                }

                ShowServeITDocumentDialog(ClosedV2Orders);
                ClosedV2Orders = null;
            }

            // This is the normal exit. The amount-limit, age, cash machine and payment-step early
            // returns leave before this call.
            Unlock(0);
        }

        /// <summary>
        /// Returns true without touching the terminal when the integration is disabled or the
        /// receipt has no card amount. isRefund is worked out only to be passed to StillToPay on
        /// failure.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> PayWithMonetPlusAsync(ReceiptEntry e)
        {
            var isRefund = e.Articles.Any(i => i.ReturnedArticle);
            if (!Modules.ExternalPayments.MonetPlus.Settings.Enabled)
                return true;

            if (e.PaymentCreditCardAmount == 0)
                return true;

            decimal paymentAmount = 0;
            decimal cashbackAmount = 0;
            // Cash back is offered only when the card is the sole tender. For example, a card
            // amount of 500 with Exchange 100 charges 400 plus 100 cash back. With any other
            // tender, the full card amount is charged and cash back is 0.
            if (e.PaymentCashAmount == 0
                && e.PaymentCheckAmount == 0
                && e.PaymentCoupon == 0
                && e.PaymentExternalGiftCard == 0
                && e.PaymentIntermalGiftCard == 0
                && e.PaymentCashRefundSlip == 0
                )
            {
                paymentAmount = e.PaymentCreditCardAmount - e.Exchange;
                cashbackAmount = e.Exchange;
            }
            else
            {
                paymentAmount = e.PaymentCreditCardAmount;
                cashbackAmount = 0;
            }

            var monetPlusTerminal = new Modules.ExternalPayments.MonetPlus.Terminal();
            // The second argument is always 0, and the Repurchase fields of the receipt are passed
            // through unchanged.
            var success = monetPlusTerminal.Transaction(
                paymentAmount,
                0,
                cashbackAmount,
                e.RepurchaseRefundId,
                e.RepurchaseCardAID,
                e.RepurchaseCardCardNumber,
                e.RepurchaseCardProduct);

            // A declined transaction zeroes the card amount before StillToPay runs, so the receipt
            // shows that sum as still owed and checkout stops.
            if (!success)
            {
                e.PaymentCreditCardAmount = 0;
                StillToPay(isRefund);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts only on the first payment of the mapped type that has a nonzero amount and is not
        /// yet Paid. The terminal is called only on a refund: the first article must be a returned
        /// article and RepurchaseSoldatixBnpl must be set. Every other case falls through to return
        /// true.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> PayWithSoldatixBnplAsync(ReceiptEntry receipt)
        {
            {
                var isRefund = receipt.Articles.Any(i => i.ReturnedArticle);
                if (!SoldatixBnpl.IsEnabled)
                    return true;
                if (!SoldatixBnplSettings.MappedTo.HasValue)
                    return true;
                var payment = receipt.Payments
                    .FirstOrDefault(
                    x => x.PaymentType == SoldatixBnplSettings.MappedTo.Value
                    && x.Amount != 0
                    && !x.Paid);
                if (payment == null)
                    return true;
                // Only the first article is tested for ReturnedArticle, unlike the isRefund value
                // above, which checks every article.
                if (receipt.Articles != null &&
                    receipt.Articles.Count > 0 &&
                    receipt.Articles[0].ReturnedArticle && receipt.RepurchaseSoldatixBnpl != null)
                {
                    // A refund without an original receipt id cannot be matched to an invoice, so
                    // the payment is zeroed and checkout stops.
                    if (string.IsNullOrWhiteSpace(receipt.OriginalReceiptId))
                    {
                        // repurchase without receipt
                        payment.Amount = 0;
                        StillToPay(isRefund);
                        return false;
                    }

                    // The receipt is mapped to an aggregated order. It is checked in as a new
                    // order only when the receipt has no AggregatedOrderId yet.
                    var order = AggregatedOrderMapper.ToAggregatedOrder(receipt);
                    order.Note = $"Refund of Soldatix invoice {DateTime.Now}";
                    if (string.IsNullOrWhiteSpace(receipt.AggregatedOrderId))
                    {
                        order = AggregatedOrderManager.CheckInNewOrder(order, false);
                    }
                    // If checkout by Guid returns null, the order is checked in again as new and
                    // checked out once more. Only a second null reaches the guard below.
                    var checkedOutOrder = AggregatedOrderManager.CheckoutOrder(order.Guid);
                    if (checkedOutOrder == null)
                    {
                        order = AggregatedOrderManager.CheckInNewOrder(order, false);
                        order = AggregatedOrderManager.CheckoutOrder(order.Guid);
                    }
                    else
                    {
                        order = checkedOutOrder;
                    }
                    // If no order could be checked out, the payment is zeroed and checkout stops.
                    if (order == null)
                    {
                        payment.Amount = 0;
                        StillToPay(isRefund);
                        return false;
                    }
                    // The order id is stored on the receipt before the transaction, so the failure
                    // branch can close that order by id.
                    receipt.AggregatedOrderId = order.Guid;
                    using (var nb = new Modules.ExternalPayments.SoldatixBnpl.Terminal())
                    {
                        // The payment amount is passed as an absolute value. For example, a refund
                        // payment of -400 is sent as 400, together with the original receipt id.
                        var transactionResult = await nb.Transaction(order, Math.Abs(payment.Amount), receipt.OriginalReceiptId);
                        // A failed transaction zeroes the payment and closes the aggregated order.
                        // If the close fails, an exception is thrown, which CloseReceipt's general
                        // catch reports.
                        if (!transactionResult.Success)
                        {
                            payment.Amount = 0;
                            StillToPay(isRefund);
                            if (!AggregatedOrderManager.Close(receipt.AggregatedOrderId))
                            {
                                throw new Exception(Manager.Tr("Kan inte ta bort parkerat kvitto från Apps."));
                            }
                            receipt.AggregatedOrderId = null;
                            MessageBox.Show(Manager.Tr("Refund failed!") + " " + transactionResult.Error);
                            return false;
                        }
                        // Only a Done state marks the payment Paid. The amount and payment data
                        // are taken from the result rather than from the receipt, and the merchant
                        // copy flag is set on the current receipt.
                        if (transactionResult.PaymentResult.State == BookedPayment.States.Done)
                        {
                            payment.Amount = transactionResult.PaymentResult.Payment.Amount;
                            payment.SoldatixBnplPayment = transactionResult.PaymentResult.Payment;
                            payment.Paid = true;
                            GetCurrentReceipt().MerchantReceiptCopy = true;
                            return true;
                        }

                        // When cancelled, the order id is read from the returned payment rather
                        // than from the receipt. It is closed only when that id is present.
                        if (transactionResult.PaymentResult.State == BookedPayment.States.Cancelled)
                        {
                            MessageBox.Show(Manager.Tr("Refund has cancelled!"));
                            payment.Amount = 0;
                            StillToPay(isRefund);
                            if (!string.IsNullOrWhiteSpace(transactionResult.PaymentResult.Payment.AggregatedOrderId))
                            {
                                if (!AggregatedOrderManager.Close(transactionResult.PaymentResult.Payment.AggregatedOrderId))
                                {
                                    throw new Exception(Manager.Tr("Kan inte ta bort parkerat kvitto från Apps."));
                                }
                                receipt.AggregatedOrderId = null;
                            }
                            // not successful
                            return false;
                        }
                        // Any other state counts as still pending. The order is released so it can
                        // be followed under parked orders, a paused-receipt entry is written to
                        // the journal, and checkout stops.
                        MessageBox.Show(Manager.Tr("Refund is in progress. Check Parked order to see status!"));
                        AggregatedOrderManager.Release(transactionResult.PaymentResult.Payment.AggregatedOrderId);
                        WriteReceiptPausedInJournal();
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// This is the only synchronous step. It runs when the BabsActive setting is true and a
        /// card amount exists. GetSetting's result is cast to bool, so it must hold a bool.
        /// </summary>
        private static bool PayWithBabsIntegration(ReceiptEntry e)
        {
            if ((bool)GetSetting("BabsActive") && e.PaymentCreditCardAmount != 0)
            {
                if (e.PaymentCashAmount == 0
                    && e.PaymentCheckAmount == 0
                    && e.PaymentCoupon == 0
                    && e.PaymentExternalGiftCard == 0
                    && e.PaymentIntermalGiftCard == 0
                    && e.PaymentCashRefundSlip == 0
                    )
                {
                    // Amounts are sent in hundredths after rounding to two decimals. For example,
                    // 123.456 rounds to 123.46 and is sent as 12346. VAT and cash back are sent
                    // only when the card is the sole tender.
                    CTerm.Amount = (int)(Math.Round(e.PaymentCreditCardAmount, 2) * 100);
                    CTerm.Vat = (int)(e.TotalVATSum * 100);
                    CTerm.CashBack = (int)(Math.Round(e.Exchange, 2) * 100);
                }
                else
                {
                    CTerm.Amount = (int)(Math.Round(e.PaymentCreditCardAmount, 2) * 100);
                    CTerm.Vat = 0;
                    CTerm.CashBack = 0;
                }

                CTerm.AutoHide = true;
                // Only Cancel counts as failure. The card amount is then zeroed, StillToPay is
                // called, and a message is shown before checkout stops.
                if (CTerm.ShowDialog() == DialogResult.Cancel)
                {
                    e.PaymentCreditCardAmount = 0;
                    StillToPay(e.Articles.Any(i => i.ReturnedArticle));
                    MessageBox.Show(Manager.Tr("Kortbetalning genomfördes ej"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same split of payment and cash back as the other terminals. For example, card
        /// 300 with Exchange 50 gives a payment of 250 and cash back of 50.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> PayWithWestIntIntegrationAsync(ReceiptEntry e)
        {
            if ((bool)GetSetting("WestActive") && e.PaymentCreditCardAmount != 0)
            {
                decimal paymentAmount = 0;
                decimal cashbackAmount = 0;
                if (e.PaymentCashAmount == 0
                    && e.PaymentCheckAmount == 0
                    && e.PaymentCoupon == 0
                    && e.PaymentExternalGiftCard == 0
                    && e.PaymentIntermalGiftCard == 0
                    && e.PaymentCashRefundSlip == 0
                    )
                {
                    paymentAmount = e.PaymentCreditCardAmount - e.Exchange;
                    cashbackAmount = e.Exchange;
                }
                else
                {
                    paymentAmount = e.PaymentCreditCardAmount;
                    cashbackAmount = 0;
                }

                // Lock(0) and Unlock(0) bracket the terminal call. If Transaction throws,
                // Unlock(0) is skipped and the exception reaches CloseReceipt's handlers.
                Lock(0);
                bool success = WestTerminal.Transaction(paymentAmount, cashbackAmount);
                Unlock(0);

                if (!success)
                {
                    e.PaymentCreditCardAmount = 0;
                    StillToPay(e.Articles.Any(i => i.ReturnedArticle));
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Works like the other card steps: it is gated on its own setting and a nonzero card
        /// amount, and the split puts cash back only on card-only receipts.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> PayWithPaypointIntegrationAsync(ReceiptEntry e)
        {
            if ((bool)GetSetting("PaypointActive") && e.PaymentCreditCardAmount != 0)
            {
                decimal paymentAmount = 0;
                decimal cashbackAmount = 0;
                if (e.PaymentCashAmount == 0
                    && e.PaymentCheckAmount == 0
                    && e.PaymentCoupon == 0
                    && e.PaymentExternalGiftCard == 0
                    && e.PaymentIntermalGiftCard == 0
                    && e.PaymentCashRefundSlip == 0
                    )
                {
                    paymentAmount = e.PaymentCreditCardAmount - e.Exchange;
                    cashbackAmount = e.Exchange;
                }
                else
                {
                    paymentAmount = e.PaymentCreditCardAmount;
                    cashbackAmount = 0;
                }

                // On decline, the card amount is zeroed and StillToPay is called, leaving that sum
                // owed on the receipt.
                bool success = PaypointTerminal.Transaction(paymentAmount, cashbackAmount);
                if (!success)
                {
                    e.PaymentCreditCardAmount = 0;
                    StillToPay(e.Articles.Any(i => i.ReturnedArticle));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The split is logged around the call, but the terminal receives only a single sum.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> PayWithPayworksIntegrationAsync(ReceiptEntry e)
        {
            if ((bool)GetSetting("PayworksActive") && e.PaymentCreditCardAmount != 0)
            {
                decimal paymentAmount = 0;
                decimal cashbackAmount = 0;
                if (e.PaymentCashAmount == 0
                    && e.PaymentCheckAmount == 0
                    && e.PaymentCoupon == 0
                    && e.PaymentExternalGiftCard == 0
                    && e.PaymentIntermalGiftCard == 0
                    && e.PaymentCashRefundSlip == 0
                    )
                {
                    paymentAmount = e.PaymentCreditCardAmount - e.Exchange;
                    cashbackAmount = e.Exchange;
                }
                else
                {
                    paymentAmount = e.PaymentCreditCardAmount;
                    cashbackAmount = 0;
                }

                log.Debug($"Invoking Payworks Transaction");
                // payment plus cash back always equals PaymentCreditCardAmount in both branches.
                // For example, 250 + 50 = 300. The second argument is read from DS.CurrentReceipt
                // rather than from e.
                bool success = PayworksTerminal.Transaction(paymentAmount + cashbackAmount, DS.CurrentReceipt.Legal);
                log.Debug($"Payworks Transaction invokation return with a: {success}");
                if (!success)
                {
                    e.PaymentCreditCardAmount = 0;
                    StillToPay(e.Articles.Any(i => i.ReturnedArticle));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends a single sum in the same way as the Payworks step.
        /// </summary>
        private static async System.Threading.Tasks.Task<bool> PayWithBelrirexIntegrationAsync(ReceiptEntry e)
        {
            if ((bool)GetSetting("BelrirexActive") && e.PaymentCreditCardAmount != 0)
            {
                decimal paymentAmount = 0;
                decimal cashbackAmount = 0;
                if (e.PaymentCashAmount == 0
                    && e.PaymentCheckAmount == 0
                    && e.PaymentCoupon == 0
                    && e.PaymentExternalGiftCard == 0
                    && e.PaymentIntermalGiftCard == 0
                    && e.PaymentCashRefundSlip == 0
                    )
                {
                    paymentAmount = e.PaymentCreditCardAmount - e.Exchange;
                    cashbackAmount = e.Exchange;
                }
                else
                {
                    paymentAmount = e.PaymentCreditCardAmount;
                    cashbackAmount = 0;
                }

                log.Debug($"Invoking Belrirex Transaction");
                bool success = false;
                // An exception from the terminal is logged and treated as a decline, so this step
                // never passes an exception up to CloseReceipt.
                try
                {
                    success = BelrirexTerminal.Transaction(paymentAmount + cashbackAmount);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                log.Debug($"Belrirex Transaction invokation return with a: {success}");
                // Reached both on a decline and after a caught exception. Either way, the card
                // amount is zeroed and checkout stops.
                if (!success)
                {
                    e.PaymentCreditCardAmount = 0;
                    StillToPay(e.Articles.Any(i => i.ReturnedArticle));
                    return false;
                }
            }
            return true;
        }
    }
}
