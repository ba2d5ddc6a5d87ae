/*
 * Finishes a sale once nothing is left to pay, and handles the check key and the float-cash keys
 * of the sales view. CloseReceipt first checks payouts with Cashier.CashGuard and then runs the
 * card amount through each enabled card terminal in turn. It then logs cash to CashGuard,
 * completes the receipt and calls NewReceipt, which resets every list and display for the next
 * customer. A forceBreak flag blocks a second close while one is running, and every return after
 * it is set clears it again. The check handler adds a check payment from the keyed amount or from
 * the remaining sum and then calls CloseWithCashier; the cash-in and cash-out handlers change the
 * float through Cashier.RegisterCash.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Bribera.Client.Component.CashGuard;
using log4net;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
  public partial class ISUSalesViewControl : UserControl
  {
    /// <summary>
    /// The external monitor is set to Finish first and NewReceipt sets it to Closed at the end, so
    /// a close that stops early leaves Finish showing.
    /// </summary>
    private void CloseReceipt()
    {
      if (VGADisplay.ExternalMonitor != null)
      {
        VGADisplay.ExternalMonitor.ResetToStatus(StatusEnum.Finish);
      }

      // A CashGuard error stored earlier in LastCashGuardStatus stops the close before forceBreak
      // is set, so the cashier can try again once the error is cleared.
      if (Cashier.CashGuard != null && LastCashGuardStatus != null &&
        LastCashGuardStatus.Status == CashGuardStatusEnum.Error)
      {
        MessageBox.Show(
          Translation.Manager.Tr("CashGuard har rapporterat ett fel.") + "\r\n" + 
          "\r\n" + 
          Translation.Manager.Tr(
          "Åtgärda felet för att kunna genomföra transaktionen."), 
          Translation.Manager.Tr("CashGuard fel"), 
          MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // A second call while a close is running returns at once and leaves the flag alone, because
      // the first call still owns it.
      if (forceBreak) return;
      forceBreak = true;

      // StillToPay(false) is read once here. The whole completion path below runs only when it is
      // exactly zero; otherwise the method just clears forceBreak and unlocks.
      decimal stillToPay = StillToPay(false);
      ReceiptEntry receipt = Cashier.GetCurrentReceipt();

      if (stillToPay == 0)
      {
        // With CashGuard attached, a payout is asked for before any card terminal runs. Change
        // takes priority, then a negative cash amount for a return, else a zero-amount request.
        if (Cashier.CashGuard != null)
        {
          //does the receipt have an exchange amount?
          if (receipt.Exchange != 0)
          {
            // Exchange is passed negated, so change of 20 becomes AskPayout(-20). MissingMeans,
            // Error and Warning each stop the close with forceBreak cleared; any other status lets
            // it go on.
            AskPaymentStatus cashGuardStatus = Cashier.CashGuard.AskPayout(-receipt.Exchange);

            if (cashGuardStatus.Status == CashGuardStatusEnum.MissingMeans)
            {
              //Inte tillräckligt med pengar för betalning.
              MessageBox.Show(String.Format(
                Translation.Manager.Tr(
                "Det saknas medel i CashGuard för att kunna betala ut {0:C}"),
                cashGuardStatus.MissingAmount));
              forceBreak = false;
              return;
            }
            else if (cashGuardStatus.Status == CashGuardStatusEnum.Error ||
              cashGuardStatus.Status == CashGuardStatusEnum.Warning)
            {
              MessageBox.Show(
                Translation.Manager.Tr(
                "Meddelande från CashGuard") + ": " +
                cashGuardStatus.Message);
              forceBreak = false;
              return;
            }
          }
          else if (receipt.PaymentCashAmount < 0)
          {
            //retur

            AskPaymentStatus cashGuardStatus =
              Cashier.CashGuard.AskPayout(receipt.PaymentCashAmount);

            // PaymentCashAmount is already negative in this branch, so it is passed as it is: a
            // cash return of 150 asks for AskPayout(-150). The statuses are handled as in the
            // change branch.
            if (cashGuardStatus.Status == CashGuardStatusEnum.MissingMeans)
            {
              //Inte tillräckligt med pengar för betalning.
              MessageBox.Show(String.Format(
                "Det saknas medel i CashGuard för att kunna betala ut {0:C}",
                cashGuardStatus.MissingAmount));
              forceBreak = false;
              return;
            }
            else if (cashGuardStatus.Status == CashGuardStatusEnum.Error ||
              cashGuardStatus.Status == CashGuardStatusEnum.Warning)
            {
              MessageBox.Show(
                Translation.Manager.Tr(
                "Meddelande från CashGuard") + ": " +
                cashGuardStatus.Message);
              forceBreak = false;
              return;
            }
          }
          else
          {
            // With neither change nor a cash return, a zero payout is still requested, so an Error
            // or Warning from the machine blocks the close. MissingMeans is not checked here.
            AskPaymentStatus cashGuardStatus =
              Cashier.CashGuard.AskPayout(0);

            if (cashGuardStatus.Status == CashGuardStatusEnum.Error ||
              cashGuardStatus.Status == CashGuardStatusEnum.Warning)
            {
              MessageBox.Show(String.Format(
                Translation.Manager.Tr(
                "Det saknas medel i CashGuard för att kunna betala ut {0:C}"),
                cashGuardStatus.MissingAmount));
              forceBreak = false;
              return;
            }
          }
        }

        // Card terminals run in a fixed order: BabsActive, WestActive, PaypointActive,
        // PayworksActive, BelrirexActive. Each runs only when its setting is true and a card
        // amount remains. On a failure the card amount is zeroed and StillToPay(false) recomputed.
        // The method then returns with forceBreak cleared and the receipt still open.
        try
        {
          if ((bool)Cashier.GetSetting("BabsActive") &&
            receipt.PaymentCreditCardAmount != 0)
          {
            //if there are only credit cards involved then pay back exchange
            //on the credit card
            if (receipt.PaymentCashAmount == 0 &&
              receipt.PaymentCheckAmount == 0 &&
              receipt.PaymentCoupon == 0 &&
              receipt.PaymentExternalGiftCard == 0 &&
              receipt.PaymentIntermalGiftCard == 0)
            {
              // CTerm takes whole cents: the card amount is rounded to two decimals and multiplied
              // by 100, so 123.456 becomes 123.46 and then 12346. The change goes in as CashBack,
              // converted the same way, only when every other payment type is zero.
              Cashier.CTerm.Amount =
                (int)(Math.Round(receipt.PaymentCreditCardAmount, 2) *
                    100);
              // VAT is not rounded first, so the int cast truncates: 24.689 gives 2468.9 and then
              // 2468.
              Cashier.CTerm.Vat = (int)(receipt.TotalVATSum * 100);
              Cashier.CTerm.CashBack =
                (int)(Math.Round(receipt.Exchange, 2) * 100);
            }
            //else, just pay back to the account
            else
            {
              Cashier.CTerm.Amount =
                (int)(Math.Round(receipt.PaymentCreditCardAmount, 2) *
                    100);
              // With mixed payments only the card amount is sent, and VAT and cashback are zero.
              Cashier.CTerm.Vat = 0;
              Cashier.CTerm.CashBack = 0;
            }

            Cashier.CTerm.AutoHide = true;

            // Only Cancel counts as a failed card payment; any other dialog result lets the close
            // go on.
            DialogResult dialogChoice = Cashier.CTerm.ShowDialog();

            if (dialogChoice == DialogResult.Cancel)
            {
              receipt.PaymentCreditCardAmount = 0;
              StillToPay(false);
              MessageBox.Show(
                Translation.Manager.Tr("Kortbetalning genomfördes ej"), "",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
              forceBreak = false;
              return;
            }
          }

          if ((bool)Base.Cashier.GetSetting("WestActive") &&
            receipt.PaymentCreditCardAmount != 0)
          {
            decimal creditCardAmount = 0;
            decimal creditCardCashBack = 0;

            //if there are only credit cards involved then pay back exchange
            //on the credit card
            if (receipt.PaymentCashAmount == 0 &&
              receipt.PaymentCheckAmount == 0 &&
              receipt.PaymentCoupon == 0 &&
              receipt.PaymentExternalGiftCard == 0 &&
              receipt.PaymentIntermalGiftCard == 0)
            {
              // With card only, the change is split out as cashback: card 500 with change 100
              // sends amount 400 and cashback 100.
              creditCardAmount = receipt.PaymentCreditCardAmount - receipt.Exchange;
              creditCardCashBack = receipt.Exchange;
            }
            //else, just pay back to the account
            else
            {
              creditCardAmount = receipt.PaymentCreditCardAmount;
              creditCardCashBack = 0;
            }

            Cashier.Lock();
            bool transactionOK = Cashier.WestTerminal.Transaction(creditCardAmount, creditCardCashBack);
            Cashier.Unlock();
            if (!transactionOK)
            {
              receipt.PaymentCreditCardAmount = 0;
              StillToPay(false);
              forceBreak = false;
              return;
            }
          }

          if ((bool)Base.Cashier.GetSetting("PaypointActive") &&
            receipt.PaymentCreditCardAmount != 0)
          {
            decimal creditCardAmount = 0;
            decimal creditCardCashBack = 0;

            //if there are only credit cards involved then pay back exchange
            //on the credit card
            if (receipt.PaymentCashAmount == 0 &&
              receipt.PaymentCheckAmount == 0 &&
              receipt.PaymentCoupon == 0 &&
              receipt.PaymentExternalGiftCard == 0 &&
              receipt.PaymentIntermalGiftCard == 0)
            {
              creditCardAmount = receipt.PaymentCreditCardAmount - receipt.Exchange;
              creditCardCashBack = receipt.Exchange;
            }
            //else, just pay back to the account
            else
            {
              creditCardAmount = receipt.PaymentCreditCardAmount;
              creditCardCashBack = 0;
            }

            // Unlike the WestTerminal call, this call is not wrapped in Cashier.Lock and Unlock.
            bool transactionOK =
              Cashier.PaypointTerminal.Transaction(
              creditCardAmount, creditCardCashBack);

            if (!transactionOK)
            {
              //if transaction fails then reset creditamount
              //and update paymentlist
              receipt.PaymentCreditCardAmount = 0;
              StillToPay(false);

              forceBreak = false;
              return;
            }
          }

          if ((bool)Base.Cashier.GetSetting("PayworksActive") &&
            receipt.PaymentCreditCardAmount != 0)
          {
            decimal creditCardAmount = 0;
            decimal creditCardCashBack = 0;

            if (receipt.PaymentCashAmount == 0 &&
              receipt.PaymentCheckAmount == 0 &&
              receipt.PaymentCoupon == 0 &&
              receipt.PaymentExternalGiftCard == 0 &&
              receipt.PaymentIntermalGiftCard == 0)
            {
              creditCardAmount = receipt.PaymentCreditCardAmount - receipt.Exchange;
              creditCardCashBack = receipt.Exchange;
            }
            else
            {
              creditCardAmount = receipt.PaymentCreditCardAmount;
              creditCardCashBack = 0;
            }

            log.Debug("Invoking Payworks Transaction");
            // The sum of amount and cashback always equals PaymentCreditCardAmount: 400 + 100 =
            // 500 in the card-only example, and the card amount plus 0 otherwise. receipt.Legal is
            // passed along with it.
            bool transactionOK =
              Cashier.PayworksTerminal.Transaction(
              creditCardAmount + creditCardCashBack, receipt.Legal);

            log.Debug("Payworks Transaction invokation return with a: " + transactionOK.ToString());
            if (!transactionOK)
            {
              //if transaction fails then reset creditamount
              //and update paymentlist
              receipt.PaymentCreditCardAmount = 0;
              StillToPay(false);

              forceBreak = false;
              return;
            }
          }

          if ((bool)Base.Cashier.GetSetting("BelrirexActive") &&
                receipt.PaymentCreditCardAmount != 0)
          {
            decimal creditCardAmount = 0;
            decimal creditCardCashBack = 0;

            if (receipt.PaymentCashAmount == 0 &&
              receipt.PaymentCheckAmount == 0 &&
              receipt.PaymentCoupon == 0 &&
              receipt.PaymentExternalGiftCard == 0 &&
              receipt.PaymentIntermalGiftCard == 0)
            {
              // Same split as Payworks. Belrirex is also sent the sum, which equals the card
              // amount.
              creditCardAmount = receipt.PaymentCreditCardAmount - receipt.Exchange;
              creditCardCashBack = receipt.Exchange;
            }
            else
            {
              creditCardAmount = receipt.PaymentCreditCardAmount;
              creditCardCashBack = 0;
            }

            log.Debug("Invoking Belrirex Transaction");
            bool transactionOK =
              Cashier.BelrirexTerminal.Transaction(
              creditCardAmount + creditCardCashBack);

            log.Debug("Belrirex Transaction invokation return with a: " + transactionOK.ToString());
            if (!transactionOK)
            {
              //if transaction fails then reset creditamount
              //and update paymentlist
              receipt.PaymentCreditCardAmount = 0;
              StillToPay(false);

              forceBreak = false;
              return;
            }
          }

          //log cash payment
          if (receipt.PaymentCashAmount != 0 &&
            Cashier.CashGuard != null)
          {
            // CashGuard is told the cash share of the sale, which is the net price minus every
            // non-cash payment: net 300 with a card payment of 200 gives Pay(100). Change is not
            // taken off here; it is logged further down, and only when no cash was paid.
            decimal totalWithoutDep = receipt.TotalNetPrice;

            foreach (ReceiptPayment payment in receipt.Payments)
            {
              if (payment.PaymentType != ReceiptPaymentEnum.Cash)
              {
                totalWithoutDep -= payment.Amount;
              }
            }

            PaymentStatus cashStatus =
              Cashier.CashGuard.Pay(totalWithoutDep, "n/a", false, false);

            // A status other than Ok only shows a message, and the close goes on.
            if (cashStatus.Status != PaymentStatusEnum.Ok)
            {
              MessageBox.Show(
                Translation.Manager.Tr("Meddelande från CashGuard") + ": " +
                cashStatus.Message);
            }
          }

          // Without CashGuard, positive change is shown to the cashier in a dialog that closes by
          // itself. With CashGuard and no cash payment, the change is logged as a negative Pay.
          // With CashGuard and a cash payment, nothing is done here.
          if (receipt.Exchange > 0)
          {
            if (Cashier.CashGuard == null)
            {
              CashBackAutoCloseDialog nDialog =
                new CashBackAutoCloseDialog();
              nDialog.ShowDialogWithAutoClose(
                String.Format(Translation.Manager.Tr(
                "Ge kunden {0:C2} tillbaka i växel."), receipt.Exchange));
            }
            else if (receipt.PaymentCashAmount == 0 &&
              Cashier.CashGuard != null)
            {
              //log exchange as payout
              PaymentStatus cashStatus =
                Cashier.CashGuard.Pay(-receipt.Exchange, "n/a", false, false);

              if (cashStatus.Status != PaymentStatusEnum.Ok)
              {
                MessageBox.Show(
                  Translation.Manager.Tr("Meddelande från CashGuard") + ": " +
                  cashStatus.Message);
              }
            }
          }

          // The receipt is completed before NewReceipt starts the next one; the button matrix and
          // keypad are then reset for the next sale.
          Base.Cashier.CompleteCurrentReceipt("");

          NewReceipt();
          isuButtonMatrixControl1.BuildButtomMatrix("");
          numericKeyboardControl1.AlternativeButtons(false);

          // Update current cash stock
          decimal currentCash =
            (decimal)Base.Cashier.GetSetting("__currentCash", (decimal)0);
          // The float stored under __currentCash, which starts at 0, grows by cash received minus
          // change. It uses the receipt captured at the start of the method, so cash 200 with
          // change 30 adds 170.
          currentCash += (decimal)receipt.PaymentCashAmount -
                         (decimal)receipt.Exchange;
          Base.Cashier.SetSetting("__currentCash", currentCash);
        }
        catch (InvalidControlCodeException cex)
        {
          // When a control code cannot be had after a card payment, the receipt holds a card slip.
          // The slip is printed, the cashier is warned, and MalfunctionReversal is called on each
          // terminal whose setting is true; the settings are read with a default of false.
          if (Cashier.GetCurrentReceipt().CardReciptContent != null)
          {
            //if there was a transaction with Westerr card, 
            //then we must cancel the transaction
            Cashier.PrintCardReceipt(Cashier.GetCurrentReceipt().CardReciptContent);
            MessageBox.Show(this, Translation.Manager.Tr(
              "Det gick inte att få en kontrollkod från kontrollboxen.") +
              "\r\n" + "\r\n" +
              Translation.Manager.Tr(
              "Korttransaktionen har gått igenom, men den kommer nu att" +
              " makuleras eftersom inget kvitto i kassan kan skapas."), Translation.Manager.Tr("Programfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);

            if ((bool)Cashier.GetSetting("WestActive", false))
            {
              Cashier.WestTerminal.MalfunctionReversal();
            }
            if ((bool)Cashier.GetSetting("PaypointActive", false))
            {
              Cashier.PaypointTerminal.MalfunctionReversal();
            }
            if ((bool)Cashier.GetSetting("PayworksActive", false))
            {
              Cashier.PayworksTerminal.MalfunctionReversal();
            }
            if ((bool)Cashier.GetSetting("BelrirexActive", false))
            {
              Cashier.BelrirexTerminal.MalfunctionReversal();
            }
          }
          else
          {
            MessageBox.Show(this,
              Translation.Manager.Tr(
              "Det gick inte att få en kontrollkod från kontrollboxen.") +
              "\r\n" + "\r\n" +
              Translation.Manager.Tr(
              "Inget kvitto är att skapat."), Translation.Manager.Tr("Programfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);
          }

          // Both branches end here. The error is logged, and every card field on the current
          // receipt is cleared: CardReciptContent is set to null and CardTransRow0 through
          // CardTransRow19 to empty strings.
          log.Error("Unable to complete transaction.", cex);

          // The card transaction was not complete (or at least no confirmation
          // was recieved so we should remove it from the current receipt data
          Cashier.GetCurrentReceipt().CardReciptContent = null;
          Cashier.GetCurrentReceipt().CardTransRow0 = "";
          Cashier.GetCurrentReceipt().CardTransRow1 = "";
          Cashier.GetCurrentReceipt().CardTransRow2 = "";
          Cashier.GetCurrentReceipt().CardTransRow3 = "";
          Cashier.GetCurrentReceipt().CardTransRow4 = "";
          Cashier.GetCurrentReceipt().CardTransRow5 = "";
          Cashier.GetCurrentReceipt().CardTransRow6 = "";
          Cashier.GetCurrentReceipt().CardTransRow7 = "";
          Cashier.GetCurrentReceipt().CardTransRow8 = "";
          Cashier.GetCurrentReceipt().CardTransRow9 = "";
          Cashier.GetCurrentReceipt().CardTransRow10 = "";
          Cashier.GetCurrentReceipt().CardTransRow11 = "";
          Cashier.GetCurrentReceipt().CardTransRow12 = "";
          Cashier.GetCurrentReceipt().CardTransRow13 = "";
          Cashier.GetCurrentReceipt().CardTransRow14 = "";
          Cashier.GetCurrentReceipt().CardTransRow15 = "";
          Cashier.GetCurrentReceipt().CardTransRow16 = "";
          Cashier.GetCurrentReceipt().CardTransRow17 = "";
          Cashier.GetCurrentReceipt().CardTransRow18 = "";
          Cashier.GetCurrentReceipt().CardTransRow19 = "";
        }
        catch (Exception ex)
        {
          // Any other exception from the try block ends up here, and its raw message is shown to
          // the cashier.
          MessageBox.Show(this,
            ex.Message, Translation.Manager.Tr("Programfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);

          log.Error("Unable to complete transaction.", ex);

          // On any other error the card slip is printed, each active terminal is asked to reverse
          // the transaction unless the receipt was already stored, and the card data is dropped.
          if (Cashier.GetCurrentReceipt().CardReciptContent != null)
          {
            //if there was a transaction with Westerr card, 
            //then we must cancel the transaction
            Cashier.PrintCardReceipt(Cashier.GetCurrentReceipt().CardReciptContent);

            if (Cashier.GetCurrentReceipt().Status != ReceiptEntryStatus.TransactionComplete)
            {
              if ((bool)Cashier.GetSetting("WestActive", false))
              {
                Cashier.WestTerminal.MalfunctionReversal();
              }
              if ((bool)Cashier.GetSetting("PaypointActive", false))
              {
                Cashier.PaypointTerminal.MalfunctionReversal();
              }
              if ((bool)Cashier.GetSetting("PayworksActive", false))
              {
                Cashier.PayworksTerminal.MalfunctionReversal();
              }
              if ((bool)Cashier.GetSetting("BelrirexActive", false))
              {
                Cashier.BelrirexTerminal.MalfunctionReversal();
              }
            }
            Cashier.GetCurrentReceipt().CardReciptContent = null;

            // Remove the get the transaction messages as well
            Cashier.GetCurrentReceipt().CardTransRow0 = "";
            Cashier.GetCurrentReceipt().CardTransRow1 = "";
            Cashier.GetCurrentReceipt().CardTransRow2 = "";
            Cashier.GetCurrentReceipt().CardTransRow3 = "";
            Cashier.GetCurrentReceipt().CardTransRow4 = "";
            Cashier.GetCurrentReceipt().CardTransRow5 = "";
            Cashier.GetCurrentReceipt().CardTransRow6 = "";
            Cashier.GetCurrentReceipt().CardTransRow7 = "";
            Cashier.GetCurrentReceipt().CardTransRow8 = "";
            Cashier.GetCurrentReceipt().CardTransRow9 = "";
            Cashier.GetCurrentReceipt().CardTransRow10 = "";
            Cashier.GetCurrentReceipt().CardTransRow11 = "";
            Cashier.GetCurrentReceipt().CardTransRow12 = "";
            Cashier.GetCurrentReceipt().CardTransRow13 = "";
            Cashier.GetCurrentReceipt().CardTransRow14 = "";
            Cashier.GetCurrentReceipt().CardTransRow15 = "";
            Cashier.GetCurrentReceipt().CardTransRow16 = "";
            Cashier.GetCurrentReceipt().CardTransRow17 = "";
            Cashier.GetCurrentReceipt().CardTransRow18 = "";
            Cashier.GetCurrentReceipt().CardTransRow19 = "";
          }
        }

        // Reached after success and after either catch. The terminal failures and CashGuard
        // refusals return before this line.
        OnReceiptClosed(null);
      }

      // Also reached when stillToPay was not zero, in which case nothing above changed the
      // receipt.
      forceBreak = false;
      Base.Cashier.Unlock();
    }

    /// <summary>
    /// Clears the whole-receipt discount and the price list id, and calls Base.Cashier.NewReceipt
    /// before every list, display, keypad line and customer tab is reloaded. CloseReceipt calls it
    /// after a completed sale.
    /// </summary>
    private void NewReceipt()
    {
      DiscountWholeReceipt = false;
      WholeReceiptDiscountPercent = 0;

      Base.Cashier.NewReceipt();

      Cashier.LCD.ShowNewCustomerMessage();

      ArticleEntry.CurrentPriceListId = "";

      isuArticleList1.Refresh();
      isuLargeReceiptContentControl1.ReloadReceiptContent();
      isuSmallReceiptContent1.ReloadReceiptContent();

      // The monitor first gets the new content, and at the end is set to Closed, replacing the
      // Finish status that CloseReceipt set.
      if (VGADisplay.ExternalMonitor != null)
      {
        VGADisplay.ExternalMonitor.UpdateReceiptContent();
      }
      
      isuLargeReceiptContentControl1.FooterText = "";

      numericKeyboardControl1.ClearLine();

      isuPaymentList1.ReloadPaymentList();
      UpdateTotalSum();
      numericKeyboardControl1.ResetRefundButton();

      TabCustomer.Text = Translation.Manager.Tr("Kund") + ": " +
        Translation.Manager.Tr("Butikskund (ej vald)");

      UpdateCustomerTab();

      if (VGADisplay.ExternalMonitor != null)
      {
        VGADisplay.ExternalMonitor.ResetToStatus(StatusEnum.Closed);
      }

      isuButtonMatrixControl1.SetTableMarker();
    }

    /// <summary>
    /// Campaigns are applied to the current receipt first; then the same path as the keypad check
    /// key runs.
    /// </summary>
    private void isuPaymentButtonControl1_CheckButtonClicked()
    {
      Cashier.CampaignManager.ApplyCampaigns(Cashier.GetCurrentReceipt());
      numericKeyboardControl1_Check();
    }

    /// <summary>
    /// Only a positive keyed value is registered. RegisterCash returns the new float, which is
    /// shown to the cashier. The keypad line is cleared whether or not anything was registered.
    /// </summary>
    private void numericKeyboardControl1_CashIn()
    {
      if (numericKeyboardControl1.DataValue != null &&
        numericKeyboardControl1.DataValue > 0 &&
        numericKeyboardControl1.DataValue != null)
      {
        decimal cash;
        cash = Cashier.RegisterCash((decimal)numericKeyboardControl1.DataValue);

        MessageBox.Show(String.Format(
          Translation.Manager.Tr("Växelkassan är nu {0:C}"),
          cash), Translation.Manager.Tr("Växelkassa ändrad"));
      }
      numericKeyboardControl1.ClearLine();
    }

    /// <summary>
    /// Works like cash-in with the amount negated: keying 500 calls RegisterCash(-500).
    /// </summary>
    private void numericKeyboardControl1_CashOut()
    {
      if (numericKeyboardControl1.DataValue != null &&
        numericKeyboardControl1.DataValue > 0 &&
        numericKeyboardControl1.DataValue != null)
      {
        decimal cash;

        cash = Cashier.RegisterCash(
          -((decimal)numericKeyboardControl1.DataValue));

        MessageBox.Show(String.Format(
          Translation.Manager.Tr("Växelkassan är nu {0:C}"),
          cash), Translation.Manager.Tr("Växelkassa ändrad"));
      }
      numericKeyboardControl1.ClearLine();
    }

    /// <summary>
    /// Records a check payment and tries to close. Nothing happens when RequiredCustomerMissing is
    /// true or the receipt has no articles.
    /// </summary>
    private void numericKeyboardControl1_Check()
    {

      ReceiptEntry receipt = Cashier.GetCurrentReceipt();
      receipt.Refresh();

      // Dont Check/pay if no articles are added
      if (RequiredCustomerMissing()) return;
      // Together the two article checks return whenever ArticleCount is zero or less, whether in
      // return mode or not.
      if (receipt.ArticleCount <= 0 &&
        !ISUNumericKeyboardControl.IsReturn) return;
      if (receipt.ArticleCount <= 0 && ISUNumericKeyboardControl.IsReturn)
      {
        return;
      }

      // If the selected payment is a check payment, remove it
      int selectedPaymentId = isuPaymentList1.GetSelectedPayment();
      // A selected check payment is removed first, so keying a new check replaces it instead of
      // adding a second one. The selected id is used as an index into receipt.Payments and is
      // negative when nothing is selected.
      if (selectedPaymentId >= 0 &&
        receipt.Payments[selectedPaymentId].PaymentType == ReceiptPaymentEnum.Check)
      {
        isuPaymentList1.RemoveSelectedPayment();
      }

      // In sale mode at most one of the two branches adds a payment: a positive keyed value
      // becomes the check amount; otherwise, unless the line reads 0 or 00, the remaining sum is
      // used. StillToPay(true) runs before Add, so with 250 remaining, keying 100 adds 100 and
      // keying nothing adds 250.
      if ((numericKeyboardControl1.DataValue != null) &&
        (numericKeyboardControl1.DataValue > 0) &&
        numericKeyboardControl1.DataValue != null &&
        !ISUNumericKeyboardControl.IsReturn)
      {
        // We have a amount to pay -> Add it as a check payment
        receipt.Payments.Add(new ReceiptPayment()
        {
          Amount = (decimal)numericKeyboardControl1.DataValue,
          PaymentType = ReceiptPaymentEnum.Check,
          Reference = ""
        });

        // Calc the rest to pay (returns rest to pay....)
        StillToPay( true );
      }
      else
      {
        if (numericKeyboardControl1.DataString != "0" &&
          numericKeyboardControl1.DataString != "00" && 
          !ISUNumericKeyboardControl.IsReturn)
        {
          // Pay with remaining amount instead...
          receipt.Payments.Add(new ReceiptPayment()
          {
            Amount = StillToPay(true),
            PaymentType = ReceiptPaymentEnum.Check,
            Reference = ""
          });
        }
      }

      // Return mode mirrors the sale branches: a keyed value is added negated, so 100 becomes
      // -100, and otherwise the remaining sum is used. In sale mode this pair adds nothing, and
      // the pair above adds nothing in return mode.
      if ((numericKeyboardControl1.DataValue != null) && 
        (numericKeyboardControl1.DataValue > 0) &&
        numericKeyboardControl1.DataValue != null && 
        ISUNumericKeyboardControl.IsReturn)
      {
        // We have a amount to pay -> Add it as a check payment
        receipt.Payments.Add(new ReceiptPayment()
        {
          //return, amount is negated
          Amount = -numericKeyboardControl1.DataValue.Value,
          PaymentType = ReceiptPaymentEnum.Check,
          Reference = ""
        });

        // Calc the rest to pay (returns rest to pay....)
        StillToPay( true );
      }
      else
      {
        if (numericKeyboardControl1.DataString != "0" && 
          numericKeyboardControl1.DataString != "00" && 
          ISUNumericKeyboardControl.IsReturn)
        {
          // Pay with remaining amount instead...
          receipt.Payments.Add(new ReceiptPayment()
          {
            Amount = StillToPay(true),
            PaymentType = ReceiptPaymentEnum.Check,
            Reference = ""
          });
        }
      }

      // The customer display shows the AccountPaymentCheckAlias setting with the total check
      // amount against the net price.
      Cashier.LCD.ShowPayment(
        Cashier.GetSettingString("AccountPaymentCheckAlias"),
        receipt.PaymentCheckAmount, receipt.TotalNetPrice);

      isuPaymentList1.ReloadPaymentList();
      numericKeyboardControl1.ClearLine();
      // The close completes the sale only when nothing is left to pay. Otherwise the receipt
      // stays open with the check recorded.
      CloseWithCashier();

      // UpdateTotalSum runs after the close attempt, so it shows whatever state that attempt left.
      UpdateTotalSum();
    }
  }
}
