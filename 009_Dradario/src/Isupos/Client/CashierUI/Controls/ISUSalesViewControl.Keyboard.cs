/*
 * Handles the cashier sales view's keypad actions and related buttons: coupon and gift card
 * payments, cancelling the current receipt, adding an article by typed number, opening the drawer,
 * filtering the article list and applying discounts. Each payment handler first refreshes the
 * current receipt from Cashier. It stops if a required customer is missing or the receipt has no
 * articles. It then replaces or adds a ReceiptPayment and refreshes the LCD, the payment list, the
 * keypad line and the totals, in that order. Return mode is read from the static
 * ISUNumericKeyboardControl.IsReturn; it flips the sign of typed payment amounts and decides how
 * negative discount sums are treated. The discount helpers recompute a line's net price sum from
 * the article datastore net price, or from the line's OrgNetPrice when that price is zero or
 * below, and then reload every receipt view.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.CashierUI.Controls;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data;
using Dradario.Isupos.Client.Base.Modules;
using UIManagerBase.Display;
using Dradario.Isupos.Client.CashierUI.Dialogs;
using Dradario.Bribera.Translation;
using UIManagerBase.Dialogs;
using Dradario.Illicium.Base;
using log4net;
using Dradario.Lagerkoll.CentralServiceLibrary;

using ReceiptEntry = Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry;
using ReceiptArticleEntry = Dradario.Isupos.Client.Base.Data.Receipt.ReceiptArticleEntry;
namespace Dradario.Isupos.Client.CashierUI.Controls
{
    public partial class ISUSalesViewControl : UserControl
    {
        /// <summary>
        /// Adds or replaces a coupon payment from the keypad entry. A typed positive value becomes
        /// the amount, negated in return mode, so 50 becomes -50. Any other entry except "0" or
        /// "00", including an empty one, pays whatever StillToPay(true) returns. Only one of the
        /// two if/else pairs below can act, because each pair is gated on IsReturn.
        /// </summary>
        private void numericKeyboardControl1_Coupon()
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            // Refresh runs before the article count checks so that they see the receipt's current
            // content.
            receipt.Refresh();
            if (RequiredCustomerMissing()) return;
            // Together with the next line, this returns whenever the receipt has no articles, in
            // both sale and return mode.
            if (receipt.ArticleCount <= 0 && !ISUNumericKeyboardControl.IsReturn) return; // Return if no articles are added
            if (receipt.ArticleCount <= 0 && ISUNumericKeyboardControl.IsReturn) return; // Return if no articles are added

            // Remove potential earlier coupon payment, then add the current amount as payment
            int selectedPayment = isuPaymentList1.GetSelectedPayment();
            {
                // Remove previous coupon
                if (selectedPayment >= 0 && receipt.Payments[selectedPayment].PaymentType == ReceiptPaymentEnum.Coupon)
                {
                    // The removal happens only when the selected payment row is itself a coupon.
                    // Selecting a coupon and entering a new amount therefore replaces it rather
                    // than stacking a second coupon.
                    isuPaymentList1.RemoveSelectedPayment();
                }
                // DataValue is nullable, so it is tested for null first. A value of zero or below
                // falls through to the else branch, which pays with StillToPay unless the entry
                // reads "0" or "00".
                if (numericKeyboardControl1.DataValue != null && numericKeyboardControl1.DataValue > 0 && !ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = (decimal)numericKeyboardControl1.DataValue,
                        PaymentType = ReceiptPaymentEnum.Coupon,
                        Reference = "",
                    }); // use DataValue so + and - can be used
                    // Called after the payment has been added; its return value is not used here.
                    StillToPay(true);
                }
                else if (numericKeyboardControl1.DataString != "0" && numericKeyboardControl1.DataString != "00" && !ISUNumericKeyboardControl.IsReturn)
                {
                    // Here the amount is what StillToPay(true) returns before this coupon is in
                    // the payment list.
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = StillToPay(true),
                        PaymentType = ReceiptPaymentEnum.Coupon,
                        Reference = "",
                    });
                }

                // Return-mode counterpart of the pair above: the typed amount is stored negated,
                // so a typed 50 is recorded as -50.
                if (numericKeyboardControl1.DataValue != null && numericKeyboardControl1.DataValue > 0 && ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = -(decimal)numericKeyboardControl1.DataValue,
                        PaymentType = ReceiptPaymentEnum.Coupon,
                        Reference = "",
                    }); // use DataValue so + and - can be used
                    StillToPay(true);
                }
                else if (numericKeyboardControl1.DataString != "0" && numericKeyboardControl1.DataString != "00" && ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = StillToPay(true),
                        PaymentType = ReceiptPaymentEnum.Coupon,
                        Reference = "",
                    });
                }

                // The LCD receives the receipt's coupon payment value and total net price, so this
                // call must come after the payment change above.
                Cashier.LCD.ShowPayment(Manager.Tr("Kupong"), receipt.PaymentCoupon, receipt.TotalNetPrice);
                isuPaymentList1.ReloadPaymentList();
                numericKeyboardControl1.ClearLine();
                CloseWithCashier();
                UpdateTotalSum();
            }
        }

        /// <summary>
        /// Follows the same flow as the coupon handler, but for external gift card payments.
        /// Selecting an existing external gift card row and entering an amount replaces that row. A
        /// typed positive value is paid, negated in return mode. Any other entry except "0" or "00"
        /// pays the StillToPay(true) amount.
        /// </summary>
        private void numericKeyboardControl1_OtherGiftCard()
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            receipt.Refresh();
            if (RequiredCustomerMissing()) return;
            if (receipt.ArticleCount <= 0 && !ISUNumericKeyboardControl.IsReturn) return; // Return if no articles are added
            if (receipt.ArticleCount <= 0 && ISUNumericKeyboardControl.IsReturn) return; // Return if no articles are added

            // Remove potential earlier gift card payment, then add the current amount as payment
            int selectedPayment = isuPaymentList1.GetSelectedPayment();
            {
                // Remove previous GiftCard
                if (selectedPayment >= 0 && receipt.Payments[selectedPayment].PaymentType == ReceiptPaymentEnum.ExternalGiftCard)
                {
                    isuPaymentList1.RemoveSelectedPayment();
                }
                // A positive typed value is used as entered; zero, negative or null values fall to
                // the StillToPay branch below.
                if (numericKeyboardControl1.DataValue != null && numericKeyboardControl1.DataValue > 0 && !ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = (decimal)numericKeyboardControl1.DataValue,
                        PaymentType = ReceiptPaymentEnum.ExternalGiftCard,
                        Reference = ""
                    });
                    StillToPay(true);
                }
                else if (numericKeyboardControl1.DataString != "0" && numericKeyboardControl1.DataString != "00" && !ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = StillToPay(true),
                        PaymentType = ReceiptPaymentEnum.ExternalGiftCard,
                        Reference = ""
                    });
                }

                // In return mode the typed amount is negated, so a typed 80 becomes a payment of
                // -80.
                if (numericKeyboardControl1.DataValue != null && numericKeyboardControl1.DataValue > 0 && ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = -(decimal)numericKeyboardControl1.DataValue,
                        PaymentType = ReceiptPaymentEnum.ExternalGiftCard,
                        Reference = ""
                    });
                    StillToPay(true);
                }
                else if (numericKeyboardControl1.DataString != "0" && numericKeyboardControl1.DataString != "00" && ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = StillToPay(true),
                        PaymentType = ReceiptPaymentEnum.ExternalGiftCard,
                        Reference = ""
                    });
                }

                // Shows the receipt's external gift card payment total against the net total,
                // after the payment list has changed.
                Cashier.LCD.ShowPayment(Manager.Tr("Presentkort"), receipt.PaymentExternalGiftCard,
                    receipt.TotalNetPrice);
                isuPaymentList1.ReloadPaymentList();
                numericKeyboardControl1.ClearLine();
                CloseWithCashier();
                UpdateTotalSum();
            }
        }
        /// <summary>
        /// Handles the store's own gift cards and prepayments. When the central service is off, it
        /// hands over to OwnGiftCardNoCentral. When it is on, an empty receipt opens the card
        /// dialog for lookup only. Otherwise the dialog is offered the StillToPay(true) amount, and
        /// on OK the returned card type, card number and amount become a payment.
        /// </summary>
        private void numericKeyboardControl1_OwnGiftCard()
        {
            // GetSetting's result is unboxed to bool, so the setting must hold a boolean value.
            if (!(bool)Cashier.GetSetting("CentralServiceActive"))
            {
                OwnGiftCardNoCentral();
                return;
            }

            Cashier.GetCurrentReceipt().Refresh();

            if (RequiredCustomerMissing()) return;

            // With no articles this opens the dialog only to look up a card, and it returns
            // regardless of return mode.
            if (Cashier.GetCurrentReceipt().ArticleCount <= 0)// Return if no articles are added
            {
                GiftCardInformation dlgN = new GiftCardInformation();
                if (numericKeyboardControl1.DataString != null && numericKeyboardControl1.DataString != "")
                { // Transfer the input value to the search string
                    // Whatever was typed on the keypad is prefilled as the card number to search
                    // for.
                    dlgN.SearchCardNumber.Text = numericKeyboardControl1.DataString;
                }
                // DisablePurchase is called before ShowDialog, so the lookup dialog cannot be used
                // to pay.
                dlgN.DisablePurchase(); // Don't allow purchase
                dlgN.ShowDialog(this.ParentForm);
                dlgN.Dispose();
                dlgN = null;

                return;
            }

            // Open the GiftCard Dialog
            GiftCardInformation dlg = new GiftCardInformation();
            if (numericKeyboardControl1.DataString != null && numericKeyboardControl1.DataString != "")
            { // Transfer the input value to the search string
                dlg.SearchCardNumber.Text = numericKeyboardControl1.DataString;
            }
            // Offers the amount returned by StillToPay(true). The dialog may change it, so the
            // value is read back after the dialog closes.
            dlg.PurchaseAmount = StillToPay(true);
            DialogResult res = dlg.ShowDialog(this.ParentForm);
            // The results are copied into locals before Dispose, so they can still be used after
            // the dialog has been released.
            decimal PurchasedAmount = dlg.PurchaseAmount;
            String CardNum = dlg.CardNumber;
            ReceiptPaymentEnum CardType = dlg.CardType;
            dlg.Dispose();
            dlg = null;

            // Return if cancel button was pressed
            if (res != DialogResult.OK) return;
            // The receipt is fetched again after the modal dialog. In return mode an empty receipt
            // is not stopped by the check on the next line.
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            if (receipt.ArticleCount <= 0 && !ISUNumericKeyboardControl.IsReturn) return; // No articles - Cancel

            // Check to see if werent paid with this GiftCard occasion before, if that is the case, dont add it
            if (receipt.Payments.Where(e => e.PaymentType == CardType && e.Reference == CardNum).Count() == 0 && PurchasedAmount != 0)
            {
                // A payment is added only when the amount is not zero and no existing payment has
                // the same card type and card number. Paying twice with the same card and type
                // therefore keeps only the first payment.
                receipt.Payments.Add(new ReceiptPayment()
                {
                    Amount = PurchasedAmount,
                    PaymentType = CardType,
                    Reference = CardNum
                });
            }

            // Runs whether or not a payment was added above.
            StillToPay(true);

            // Only InternalGiftCard and Prepay update the LCD. Any other card type skips the
            // display but still reloads the list and totals below.
            switch (CardType)
            {
                case ReceiptPaymentEnum.InternalGiftCard:
                    Cashier.LCD.ShowPayment(Manager.Tr("Presentkort"), receipt.PaymentIntermalGiftCard,
                        receipt.TotalNetPrice);
                    break;
                case ReceiptPaymentEnum.Prepay:
                    Cashier.LCD.ShowPayment(Manager.Tr("Handpenning"), receipt.PaymentPrepay,
                        receipt.TotalNetPrice);
                    break;
            }

            isuPaymentList1.ReloadPaymentList();
            numericKeyboardControl1.ClearLine();
            CloseWithCashier();
            UpdateTotalSum();
        }

        /// <summary>
        /// Own gift card path used when the central service is off. It follows the same
        /// replace-then-add pattern as the coupon handler, using InternalGiftCard payments with an
        /// empty reference, so there is no per-card duplicate check.
        /// </summary>
        private void OwnGiftCardNoCentral()
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            receipt.Refresh();
            if (RequiredCustomerMissing()) return;
            if (receipt.ArticleCount <= 0 && !ISUNumericKeyboardControl.IsReturn) return; // Return if no articles are added
            if (receipt.ArticleCount <= 0 && ISUNumericKeyboardControl.IsReturn) return; // Return if no articles are added
            // Remove potential earlier gift card payment, then add the current amount as payment
            int selectedPayment = isuPaymentList1.GetSelectedPayment();
            {
                // Remove previous GiftCard
                if (selectedPayment >= 0 && receipt.Payments[selectedPayment].PaymentType == ReceiptPaymentEnum.InternalGiftCard)
                {
                    // Only a selected row that is already an internal gift card payment is removed
                    // before the new amount is added.
                    isuPaymentList1.RemoveSelectedPayment();
                }
                if (numericKeyboardControl1.DataValue != null && numericKeyboardControl1.DataValue > 0 && !ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = (decimal)numericKeyboardControl1.DataValue,
                        PaymentType = ReceiptPaymentEnum.InternalGiftCard,
                        Reference = ""
                    });
                    StillToPay(true);
                }
                else if (numericKeyboardControl1.DataString != "0" && numericKeyboardControl1.DataString != "00" && !ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = StillToPay(true),
                        PaymentType = ReceiptPaymentEnum.InternalGiftCard,
                        Reference = ""
                    });
                }
                // Return mode stores the typed amount negated.
                if (numericKeyboardControl1.DataValue != null && numericKeyboardControl1.DataValue > 0 && ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = -(decimal)numericKeyboardControl1.DataValue,
                        PaymentType = ReceiptPaymentEnum.InternalGiftCard,
                        Reference = ""
                    });
                    StillToPay(true);
                }
                else if (numericKeyboardControl1.DataString != "0" && numericKeyboardControl1.DataString != "00" && ISUNumericKeyboardControl.IsReturn)
                {
                    receipt.Payments.Add(new ReceiptPayment()
                    {
                        Amount = StillToPay(true),
                        PaymentType = ReceiptPaymentEnum.InternalGiftCard,
                        Reference = ""
                    });
                }
                // Shows the receipt's internal gift card payment total against the net total.
                Cashier.LCD.ShowPayment(Manager.Tr("Presentkort"), receipt.PaymentIntermalGiftCard,
                    receipt.TotalNetPrice);
                isuPaymentList1.ReloadPaymentList();
                numericKeyboardControl1.ClearLine();
                CloseWithCashier();
                UpdateTotalSum();
            }
        }

        /// <summary>
        /// When the receipt has articles, it asks for Yes/No confirmation and, on Yes, cancels the
        /// receipt. When the receipt is empty, it only clears the customer and table marker. The
        /// three calls at the end run on every path, including when the cashier answers No.
        /// </summary>
        private void numericKeyboardControl1_ClearReceiptClicked()
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            receipt.Refresh();
            if (receipt.ArticleCount > 0)
            {
                DialogResult res = MessageBox.Show(Manager.Tr("Vill du avbryta detta pågående kvitto?"), Manager.Tr("Bekräfta"), MessageBoxButtons.YesNo);
                if (res == DialogResult.Yes)
                {
                    //if central service is active / sync articles is active, check to see if we should delete pending ID in syncservice,
                    //and unmark the pending id field in article list
                    bool cwf = (bool)Cashier.GetSetting("CentralServiceActive");
                    // The parked copy on the central side is deleted only when both settings are
                    // on and the receipt has a positive central entry id.
                    if (cwf && (bool)Cashier.GetSetting("CentralParkedReceiptWarehousing") && Cashier.DS.CurrentReceipt.CentalEntryId > 0)
                    {
                        Result deleteResult = Cashier.CentralWcf.DeleteWarehouseDataEntry(Cashier.DS.CurrentReceipt.CentalEntryId);
                        if (deleteResult.Status != ResultStatusEnum.Ok)
                        {
                            // A failed delete throws here. The cancel counter, the cash-guard
                            // rollback and NewReceipt are then all skipped, and the receipt stays
                            // open.
                            throw new Exception(Manager.Tr("Kan inte ta bort parkerat kvitto från Central") + "\n\n" + Manager.Tr("Felmeddelande") + ": " + deleteResult.Message);
                        }
                        // Reached only after a successful delete.
                        Cashier.CentralWcf.SetParkedReceiptLastUpdateTime();
                    }

                    // Counts cancelled receipts in the "__receiptCancel" setting, which defaults
                    // to 0. The prefix increment means the stored value is the new count, so 3
                    // becomes 4.
                    decimal receiptCancel = Cashier.GetSetting("__receiptCancel", 0M);
                    Cashier.SetSetting("__receiptCancel", ++receiptCancel);
                    numericKeyboardControl1.AlternativeButtons(false);
                    // Regret(true) is called only when a CashGuard exists and holds a nonzero
                    // inserted amount, and it runs before NewReceipt replaces the receipt.
                    if (Cashier.CashGuard != null)
                        if (Cashier.CashGuard.InsertedAmount != 0)
                            Cashier.CashGuard.Regret(true);
                    NewReceipt();
                }
            }
            else
            {
                // An empty receipt is not replaced. Its customer and table fields are blanked
                // instead, and the tab falls back to the store customer label.
                receipt.CustomerName = "";
                receipt.CustomerNumber = "";
                receipt.TableMarker = "";
                TabCustomer.Text = Manager.Tr("Kund") + ": " + Manager.Tr("Butikskund (ej vald)");
                UpdateCustomerTab();
                UpdateReceiptList();
            }
            // These refreshes run after either branch, whether or not the receipt was actually
            // cancelled.
            OnReceiptCanceled(null);
            discountSummary_DiscountsChanged(null, null);
            isuButtonMatrixControl1.SetTableMarker();

        }


        /// <summary>
        /// Adds one unit of the article whose number was typed on the keypad. An empty entry does
        /// nothing. An entry that ButtonScanned also handles only clears the line.
        /// </summary>
        private void numericKeyboardControl1_AddArtNr()
        {
            if (numericKeyboardControl1.DataString == null || numericKeyboardControl1.DataString == "") return;

            if (ButtonScanned(numericKeyboardControl1.DataString))
            {
                numericKeyboardControl1.ClearLine();
                return; // Return if the typed string is scanned in the same time
            }

            decimal amount = 1;
            if (VerifyArticleAmount(amount, numericKeyboardControl1.DataString))
            {
                // IsReturn is passed through, so the article is added in return mode when that
                // mode is on.
                Cashier.AddArticleToCurrentReceipt(numericKeyboardControl1.DataString, amount, ISUNumericKeyboardControl.IsReturn, false);

                isuArticleList1_AddArticleToReceipt();
            }
            // The totals are refreshed and the line is cleared even when VerifyArticleAmount
            // rejects the article.
            UpdateTotalSum();
            numericKeyboardControl1.ClearLine();
        }

        private void numericKeyboardControl1_OpenDrawer()
        {
            Cashier.OpenDrawer();
        }

        //Filterknappen inne på artikellista
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Opens the filter dialog preset to the last chosen field. OK applies the filter and
            // remembers the field. Any other result reloads the list unfiltered, so cancelling
            // also drops an active filter.
            ArticleFilterDialog dlg = new ArticleFilterDialog();
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.FilterOption = lastSelectedField;
            DialogResult res = dlg.ShowDialog();
            if (res == DialogResult.OK)
            {
                isuArticleList1.ReloadArticleList(dlg.FilterText, dlg.FilterOption);
                lastSelectedField = dlg.FilterOption;
            }

            else
                isuArticleList1.ReloadArticleList();
            // Close runs after the dialog results have been read.
            dlg.Close();

            // The clear button's visibility follows the list's own FilterActive flag after either
            // reload.
            if (isuArticleList1.FilterActive)
                btnClearFilter.Visible = true;
            else
            {
                btnClearFilter.Visible = false;
            }
        }

        private void btnClearFilter_Click(object sender, EventArgs e)
        {
            // Reloads the list without a filter and hides the button.
            isuArticleList1.ReloadArticleList();
            btnClearFilter.Visible = false;
        }






        /// <summary>
        /// Does nothing when the receipt has no articles. Otherwise it opens the discount dialog,
        /// passing the selected line if there is one. The discount summary is refreshed afterwards,
        /// whatever the dialog result.
        /// </summary>
        private void numericKeyboardControl1_DiscountClicked()
        {
            if (Cashier.GetCurrentReceipt().Articles.Count == 0)
                return;

            DiscountDialog dlg = new DiscountDialog();
            int selectedArticleIndex = isuSmallReceiptContent1.GetSelectedArticle();
            if (selectedArticleIndex >= 0)
            {
                dlg.Article = Cashier.GetCurrentReceipt().Articles[selectedArticleIndex];
            }
            dlg.ShowDialog();
            dlg.Close();
            dlg.Dispose();
            dlg = null;
            discountSummary_DiscountsChanged(null, null);
        }

        /// <summary>
        /// Older discount flow that works through DiscountDialog_old. It prefills the dialog with
        /// the selected line's note and insurance flag and with the stored whole-receipt percent.
        /// On OK it applies a percent or currency discount to the selected line, or a percent to
        /// the whole receipt.
        /// </summary>
        private void old_numericKeyboardControl1_DiscountClicked()
        {
            int selectedArticleIndex = isuSmallReceiptContent1.GetSelectedArticle();
            String discountNote = ""; // The note previously selected for this discount
            bool DiscountIsInsuranceRefund = false;

            // A value of -1 means no line is selected, so the note stays empty and the flag stays
            // false.
            if (selectedArticleIndex > -1)
            {
                discountNote = Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].DiscountNote;
                DiscountIsInsuranceRefund = Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].DiscountIsInsuranceRefund;
            }

            DiscountDialog_old dlg = new DiscountDialog_old();
            dlg.chkWholeReceipt.Checked = DiscountWholeReceipt;

            if (DiscountWholeReceipt)
            { // Old setting
                dlg.NumericValue = WholeReceiptDiscountPercent;
                // The "#.##" format shows 12.5 as "12.5" and 12 as "12", and renders zero as empty
                // text.
                dlg.Value.Text = WholeReceiptDiscountPercent.ToString("#.##");
            }
            dlg.DiscountNote = discountNote;
            dlg.IsInsuranceRefund = DiscountIsInsuranceRefund;
            DialogResult res = dlg.ShowDialog();
            if (res != DialogResult.OK)
            {
                dlg.Close();
                return;
            }
            // Values are read from the dialog before Close is called.
            discountNote = dlg.DiscountNote;
            DiscountWholeReceipt = dlg.chkWholeReceipt.Checked;
            decimal newValue = dlg.NumericValue;
            bool ValueInPercent = dlg.ValueInPercent;
            dlg.Close();


            if (!DiscountWholeReceipt)
            { // Just discount the selected article
                if (ValueInPercent)
                {
                    // A percent outside 0–100 is ignored without a message. A currency amount goes
                    // to SetDiscountCurrency without a range check here.
                    if (newValue >= 0 && newValue <= 100)
                        SetDiscountPercent(newValue);
                }
                else
                {
                    SetDiscountCurrency(newValue);
                }
                // Set note
                if (selectedArticleIndex > -1)
                {
                    // The note and insurance flag are stored on the selected line only.
                    Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].DiscountNote = discountNote;
                    Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].DiscountIsInsuranceRefund = dlg.IsInsuranceRefund;
                }
            }
            else
            { // Discount whole receipt
                // A whole-receipt percent outside 0–100 leaves every stored whole-receipt setting
                // unchanged.
                if (newValue >= 0 && newValue <= 100)
                {
                    // Remembered so that the next time this dialog opens, it is prefilled with
                    // this percent.
                    WholeReceiptDiscountPercent = newValue;
                    RecalculateReceiptDiscount(newValue, discountNote);
                    DiscountWholeReceiptNote = discountNote;
                    DiscountWholeReceiptIsInsuranceRefund = dlg.IsInsuranceRefund;
                }
            }
        }

        /// <summary>
        /// Applies one percentage discount to every line of the current receipt, and does nothing
        /// if the percent is outside 0–100. For example, 25 gives a multiplier of 0.75, so a line
        /// of quantity 2 at datastore net 200 becomes 300. When the datastore net price is zero or
        /// below, the line's OrgNetPrice is used instead.
        /// </summary>
        private void RecalculateReceiptDiscount(decimal value, string discountNote)
        {
            if (value < 0 || value > 100)
                return;
            decimal valueOrig = value;
            value = 1 - value / 100;

            foreach (ReceiptArticleEntry art in Cashier.DS.CurrentReceipt.Articles)
            {
                decimal quantity = art.Quantity;
                var articleEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(art.ArticleNumber);

                // A null note keeps each line's existing note. Any non-null note, including an
                // empty one, overwrites it.
                if (discountNote != null)
                {
                    art.DiscountNote = discountNote;
                }
                decimal priceSum = 0;
                if (articleEntry.NetPrice <= 0)
                    priceSum = art.Quantity * art.OrgNetPrice * value;
                else
                    priceSum = articleEntry.NetPrice * quantity * value;

                // In return mode a negative sum is made positive, so -300 becomes 300.
                if (priceSum < 0 && ISUNumericKeyboardControl.IsReturn)
                {
                    priceSum = -priceSum;
                }

                // The datastore gross and net prices are passed along with the new sum.
                // DiscountPercent keeps the entered percent, such as 25, not the 0.75 multiplier.
                art.SetNewNetPriceSum(articleEntry.GrossPrice, articleEntry.NetPrice, priceSum);
                art.DiscountType = "Percent";
                art.DiscountPercent = valueOrig;
            }
            isuSmallReceiptContent1.ReloadReceiptContent();
            isuLargeReceiptContentControl1.ReloadReceiptContent();
            if (VGADisplay.ExternalMonitor != null)
                VGADisplay.ExternalMonitor.UpdateReceiptContent();
            numericKeyboardControl1.ClearLine();
            UpdateTotalSum();
            // The LCD sum is shown only when the receipt still has articles.
            if (Cashier.DS.CurrentReceipt.ArticleCount != 0)
                Cashier.LCD.ShowSumOnly(Cashier.DS.CurrentReceipt.TotalNetPrice);

        }

        /// <summary>
        /// Sets a percentage discount on the line at articleListId. The quantity is read before the
        /// range check, so the index must be valid even when the percent is rejected. For example,
        /// quantity 3 at net 40 with 10 percent gives 40 × 0.9 × 3 = 108.
        /// </summary>
        private void SetDiscountPercent(decimal value, int articleListId)
        {

            var articleListIdQty = Cashier.DS.CurrentReceipt.Articles[articleListId].Quantity;

            if (value < 0 || value > 100)
                return;
            decimal valueOrig = value;
            value = 1 - value / 100;
            var articleEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(Cashier.DS.CurrentReceipt.Articles[articleListId].ArticleNumber);
            decimal priceSum = 0;
            if (articleEntry.NetPrice <= 0)
                priceSum = Cashier.DS.CurrentReceipt.Articles[articleListId].OrgNetPrice * value * articleListIdQty;
            else
                priceSum = articleEntry.NetPrice * value * articleListIdQty;

            // In return mode a negative sum is made positive, as in RecalculateReceiptDiscount.
            if (priceSum < 0 && ISUNumericKeyboardControl.IsReturn)
            {
                priceSum = -priceSum;
            }

            Cashier.DS.CurrentReceipt.Articles[articleListId].SetNewNetPriceSum(articleEntry.GrossPrice, articleEntry.NetPrice, priceSum);
            Cashier.DS.CurrentReceipt.Articles[articleListId].DiscountType = "Percent";
            Cashier.DS.CurrentReceipt.Articles[articleListId].DiscountPercent = valueOrig;

            // The unit price shown on the LCD is the new NetPriceSum divided by the line quantity.
            Cashier.LCD.ShowCorrectingArticle(articleEntry.Name,
                Cashier.DS.CurrentReceipt.Articles[articleListId].Quantity,
                Cashier.DS.CurrentReceipt.Articles[articleListId].NetPriceSum /
                Cashier.DS.CurrentReceipt.Articles[articleListId].Quantity,
                Cashier.DS.CurrentReceipt.Articles[articleListId].NetPriceSum,
                Cashier.DS.CurrentReceipt.TotalNetPriceDisplay);

            isuSmallReceiptContent1.ReloadReceiptContent();
            isuLargeReceiptContentControl1.ReloadReceiptContent();
            if (VGADisplay.ExternalMonitor != null)
                VGADisplay.ExternalMonitor.UpdateReceiptContent();
            numericKeyboardControl1.ClearLine();
            UpdateTotalSum();
        }

        /// <summary>
        /// Works on the line selected in the small receipt view, and does nothing when no line is
        /// selected.
        /// </summary>
        private void SetDiscountPercent(decimal value)
        {
            int selectedArticleIndex = isuSmallReceiptContent1.GetSelectedArticle();
            if (selectedArticleIndex < 0)
                return;
            SetDiscountPercent(value, selectedArticleIndex);
        }


        /// <summary>
        /// Subtracts a fixed amount from the selected line's total. For example, quantity 2 at net
        /// 100 with value 30 gives 170. Outside return mode a negative result is clamped to 0, so a
        /// value of 250 gives 0. In return mode a base of -100 with value 10 gives -110, then 110 -
        /// 10 - 10 = 90.
        /// </summary>
        private void SetDiscountCurrency(decimal value)
        {
            int selectedArticleIndex = isuSmallReceiptContent1.GetSelectedArticle();
            if (selectedArticleIndex < 0)
            {
                return;
            }

            var articleEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].ArticleNumber);
            decimal priceSum = 0;

            // The price basis is the same as for percent discounts: the datastore net price, or
            // the line's OrgNetPrice when that price is zero or below.
            if (articleEntry.NetPrice <= 0)
                priceSum = Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].Quantity * Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].OrgNetPrice;
            else
                priceSum = Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].Quantity * articleEntry.NetPrice;


            priceSum = priceSum - value;
            if (priceSum < 0 && !ISUNumericKeyboardControl.IsReturn)
            {
                priceSum = 0;
            }
            else if (priceSum < 0 && ISUNumericKeyboardControl.IsReturn)
            {
                priceSum = -priceSum - value - value;
            }

            Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].SetNewNetPriceSum(articleEntry.GrossPrice, articleEntry.NetPrice, priceSum);
            // Only DiscountType is set here; DiscountPercent keeps whatever value it already had.
            Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].DiscountType = "Currency";
            Cashier.LCD.ShowCorrectingArticle(articleEntry.Name,
                Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].Quantity,
                Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].NetPriceSum /
                Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].Quantity,
                Cashier.DS.CurrentReceipt.Articles[selectedArticleIndex].NetPriceSum,
                Cashier.DS.CurrentReceipt.TotalNetPriceDisplay);

            isuSmallReceiptContent1.ReloadReceiptContent();
            isuLargeReceiptContentControl1.ReloadReceiptContent();
            if (VGADisplay.ExternalMonitor != null)
                VGADisplay.ExternalMonitor.UpdateReceiptContent();
            numericKeyboardControl1.ClearLine();
            UpdateTotalSum();
        }
    }
}
