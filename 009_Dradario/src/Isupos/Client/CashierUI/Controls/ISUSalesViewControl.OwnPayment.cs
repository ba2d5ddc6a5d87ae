/*
 * Turns the cashier's tap on a payment key into a payment row on the current receipt, for both
 * sales and return mode. AddOwnPayment first rejects receipts that have no articles or lack a
 * required customer. It then toggles off a selected payment of the same type and adds the new
 * amount. For Klarna in sale mode, the amount comes from a dialog. Otherwise it comes from the
 * numeric keypad, or from StillToPay when the keypad is empty, and it is negated for a keyed
 * return amount. Afterwards it shows the type's running total on the LCD, clears the keypad and
 * refreshes the list and totals.
 */
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using log4net;
using System;
using System.Windows.Forms;
using Dradario.Lagerkoll.WCF;
using Dradario.Isupos.UiManager;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
	/// <summary>
	/// Sales UserControl i butiksklient.
	/// Används för att styra ett kvitto igenom GUI.
	/// </summary>
	public partial class ISUSalesViewControl : UserControl
	{
		#region AddOwnPayment
		/// <summary>
		/// Lägger till ett betalsätt på aktuellt kvitto.
		/// </summary>
		/// <param name="payment"></param>
		private void AddOwnPayment( ReceiptPaymentEnum payment )
		{
			// Refresh runs before ArticleCount is read, so the guards below see current data.
			ReceiptEntry receipt = Cashier.GetCurrentReceipt();
			receipt.Refresh();

			if(RequiredCustomerMissing())
			{
				return;
			}

            // Together with the next check, any receipt with zero or fewer articles returns here,
            // whether or not return mode is on.
            if ((receipt.ArticleCount <= 0) && (!ISUNumericKeyboardControl.IsReturn))
			{
				return;
			}

            if ((receipt.ArticleCount <= 0) && (ISUNumericKeyboardControl.IsReturn))
			{
				return;
			}
			// When the selected row already has this payment type, it is removed first, so
			// pressing the same key replaces that row instead of stacking a second one.
			int idx = isuPaymentList1.GetSelectedPayment();
			//toggla
            if ((idx >= 0) && (receipt.Payments[idx].PaymentType == payment))
			{
				isuPaymentList1.RemoveSelectedPayment();
			}

			if( payment == ReceiptPaymentEnum.Klarna && !ISUNumericKeyboardControl.IsReturn)   // inte i returläge
			{
				// A blank Legal value is passed on as null rather than as an empty or whitespace
				// string.
				String rcptnr = null;
				if (!string.IsNullOrWhiteSpace(Cashier.DS.CurrentReceipt.Legal))
					rcptnr = Cashier.DS.CurrentReceipt.Legal;

				decimal amount = StillToPay(true);


				KlarnaRequestDialog dialog = new KlarnaRequestDialog();
				dialog.KlarnaAmount = amount;
				// For example, cashier number 3 and a peeked number of 1024 give "3-1024". Peek is
				// used because the receipt is not yet closed.
				dialog.ReceiptNumber = Cashier.GetSetting("CashierNumber") + "-" + Cashier.DS.ReceiptDatastore.PeekNextReceiptNumber(rcptnr).ToString();
				dialog.ParseReceipt();
				DialogResult result = dialog.ShowDialog();
				switch( result )
				{
					case DialogResult.OK:
						// A payment row is added only on OK. Abort and Cancel leave the receipt
						// unchanged apart from any toggled-off row.
						receipt.Payments.Add( new ReceiptPayment { Amount = amount, PaymentType = payment, Reference = "" } );
						if( dialog.StatusResponse != null )
						{
							Cashier.DS.CurrentReceipt.KlarnaInvoiceID = dialog.StatusResponse.InvoiceID;
							Cashier.DS.CurrentReceipt.KlarnaOrderID = dialog.StatusResponse.ID;
							if( dialog.StatusResponse.Customer != null )
							{
								// A missing given or family name becomes empty, so
								// only-family-name yields " Smith".
								Cashier.DS.CurrentReceipt.CustomerName = ( dialog.StatusResponse.Customer.GivenName ?? "" ) + " " + ( dialog.StatusResponse.Customer.FamilyName ?? "" );
							}
						}
						break;
					case DialogResult.Abort:
						break;
					case DialogResult.Cancel:
						break;
				}
			}
			else
			{
                if ((numericKeyboardControl1.DataValue != null) && (numericKeyboardControl1.DataValue > 0) && (!ISUNumericKeyboardControl.IsReturn))
				{
					receipt.Payments.Add(new ReceiptPayment { Amount = numericKeyboardControl1.DataValue.Value, PaymentType = payment, Reference = "" });
					StillToPay( true );
				}
                else if ((numericKeyboardControl1.DataString != "0") && (numericKeyboardControl1.DataString != "00") && (!ISUNumericKeyboardControl.IsReturn))
				{
					// An untouched keypad pays the amount StillToPay returns for this type. A
					// typed "0" or "00" adds nothing.
					receipt.Payments.Add( new ReceiptPayment { Amount = StillToPay( true, payment ), PaymentType = payment, Reference = "" } );
				}
			}


			// returläge
			if (payment != ReceiptPaymentEnum.Klarna || ISUNumericKeyboardControl.IsReturn)
			{
                // Return mode stores the keyed amount as negative, so 50 becomes -50.
                if ((numericKeyboardControl1.DataValue != null) && (numericKeyboardControl1.DataValue > 0) && (ISUNumericKeyboardControl.IsReturn))
				{
					receipt.Payments.Add(new ReceiptPayment { Amount = -(numericKeyboardControl1.DataValue.Value), PaymentType = payment, Reference = "" });
					StillToPay(true);
				}
				else
				{
                    if ((numericKeyboardControl1.DataString != "0") && (numericKeyboardControl1.DataString != "00") && (ISUNumericKeyboardControl.IsReturn))
					{
						receipt.Payments.Add(new ReceiptPayment { Amount = StillToPay(true, payment), PaymentType = payment, Reference = "" });
					}
				}
			}


			ShowLCDMessage(payment, receipt);

			// The list, keypad, close check and total are updated only after all payment rows have
			// been added.
			isuPaymentList1.ReloadPaymentList();
			numericKeyboardControl1.ClearLine();
			CloseWithCashier();
			UpdateTotalSum();
		}


		/// <summary>
		/// Picks the receipt's running total for this type, plus a configured label keyed per Own
		/// slot. Other payment types show an empty label and 0.
		/// </summary>
		private void ShowLCDMessage(ReceiptPaymentEnum payment, ReceiptEntry receipt)
		{
			string success = "";
			decimal amount = 0;
			switch (payment)
			{
				case ReceiptPaymentEnum.Own0:
					amount = receipt.PaymentOwn0;
					success = Cashier.GetSetting("AccountPaymentOwn0_Label", payment.ToString());
					break;
				case ReceiptPaymentEnum.Own1:
					amount = receipt.PaymentOwn1;
					success = Cashier.GetSetting("AccountPaymentOwn1_Label", payment.ToString());
					break;
				case ReceiptPaymentEnum.Own2:
					amount = receipt.PaymentOwn2;
					success = Cashier.GetSetting("AccountPaymentOwn2_Label", payment.ToString());
					break;
				case ReceiptPaymentEnum.Own3:
					amount = receipt.PaymentOwn3;
					success = Cashier.GetSetting("AccountPaymentOwn3_Label", payment.ToString());
					break;
				case ReceiptPaymentEnum.Klarna:
					amount = receipt.PaymentKlarna;
					success = "Klarna";
					break;
			}
			Cashier.LCD.ShowPayment(success, amount, receipt.TotalNetPrice);
		}


		/// <summary>
		/// Keypad Klarna event routed through the same path as the other payment keys.
		/// </summary>
		private void numericKeyboardControl1_Klarna()
		{
			AddOwnPayment(ReceiptPaymentEnum.Klarna);
		}
		#endregion
    }
}
