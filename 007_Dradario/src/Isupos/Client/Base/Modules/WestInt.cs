/*
 * Drives a card terminal through a BelnoBexLib Terminal and maps its events onto the
 * OperationalStatus field. Connect reads host, port and POI id from settings; OnConnected then
 * sets addresses and logs in, and OnLoggedIn marks the terminal Ready. Transaction and CloseBatch
 * set a busy status, start the terminal call, then pump Windows Forms messages every 100 ms until
 * an event handler moves the status on. Disconnect only logs out, and OnLoggedOut drops the
 * connection unless the logout was manual. Print requests either fill card fields on the current
 * receipt or print a card receipt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Linq;

using log4net;
using ralveRex.Lib.Std.Data;
using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports;

using Dradario.Isupos.Client.ReceiptPrinting;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Modules.EMV;
using Dradario.Isupos.CentralAPI;
using Dradario.Isupos.CentralAPI.Model;
using Newtonsoft.Json;
using Dradario.Bribera.BelnoBexLib;
using Dradario.Bribera.BelnoBexLib.DataModel;
namespace Dradario.Isupos.Client.Base.Modules
{
	public class WestInt
	{
		Dradario.Bribera.BelnoBexLib.Terminal wt;
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Event handlers write this field and the wait loops in Transaction and CloseBatch read
		/// it, so it is the only signal that ends those loops.
		/// </summary>
		public OperationalStatusEnum OperationalStatus;
		/// <summary>
		/// Set by OnPaymentResponseRecieved and read by Transaction after its loop ends; volatile
		/// keeps that read from using a cached value.
		/// </summary>
		private volatile bool transactionSuccessfull = false;

        string poiId = "";
		/// <summary>
		/// Set by CloseBatch and read when the reconciliation response arrives.
		/// </summary>
		bool printReconciliationReport = true;
        /// <summary>
        /// Set by the terminal's ManualLogout event so that the next OnLoggedOut keeps the
        /// connection; it is cleared after that one logout.
        /// </summary>
        bool manualLogout = false;


		#region Methods
		/// <summary>
		/// Constructor.
		/// </summary>
		public WestInt()
        {
            // Every handler is attached once, here, so all status changes come from these events.
            wt = new Dradario.Bribera.BelnoBexLib.Terminal();
            wt.PromptNotificationRecieved += OnPromptNotificationRecieved;
            wt.DisplayUpdated += OnDisplayUpdated;
			wt.EventNotificationRecieved += OnEventNotificationRecieved;
			wt.PrintRequestRecieved += OnPrintRequestRecieved;

			wt.Connected += OnConnected;
			wt.Disconnected += OnDisconnected;
			wt.LoggedIn += OnLoggedIn;
			wt.LoggedOut += OnLoggedOut;

			wt.ReconciliationResponseRecieved += OnReconciliationResponseRecieved;
			wt.PaymentResponseRecieved += OnPaymentResponseRecieved;
			wt.ReversalResponseReceived += OnReversalResponseReceived;

            wt.ReconciliationFormHidden += OnReconciliationFormHidden;

            wt.ExceptionOccured += OnExceptionOccured;

            wt.ManualLogout += OnManualLogout;

        }

        private void OnManualLogout(object sender, EventArgs e)
        {
            log.Debug("ManualLogout event recieved.");
            manualLogout = true;
        }

        private void OnExceptionOccured(object sender, EventArgs e)
        {
            log.Debug("ExceptionOccured event recieved.");
            // Setting Disconnected also ends any wait loop in Transaction or CloseBatch.
            OperationalStatus = OperationalStatusEnum.Disconnected;
        }

        /// <summary>
        /// Connect to terminal. Does nothing unless disconnected.
        /// </summary>
        public void Connect()
        {
            // Calls made while connected, busy or reconciling are ignored.
            if (OperationalStatus != OperationalStatusEnum.Disconnected) return;
            try
            {
                this.poiId = Cashier.GetSettingString("WestPOIID");
                wt.Host = Cashier.GetSettingString("WestTerminalIp");
                wt.Port = Cashier.GetSettingString("WestTerminalPort");
                wt.PoiID = poiId;
                wt.Connect();

                // The cancel handler is attached only when Connect does not throw, and each call
                // that gets this far adds it once more; Disconnect removes one.
                Cashier.AbortEverything += wt.OnCancelPressed;
            }
            catch (AlreadyConnectedException) { }
            catch (Exception ex)
            {
                log.Error("Problems while connecting to West Terminal.", ex);
            }
        }

        /// <summary>
        /// A negative amount is sent as its absolute value with the last argument true, so -150.00
        /// goes out as 150.00 with true, while 150.00 goes out with false; the currency is always
        /// SEK.
        /// </summary>
        public bool Transaction(decimal amount, decimal cashBack)
        {
            this.transactionSuccessfull = false;
            OperationalStatus = OperationalStatusEnum.OngoingTransaction;
            if (amount < 0) wt.Transaction("SEK", Math.Abs(amount), cashBack, true);
            else wt.Transaction("SEK", amount, cashBack, false);

            // The loop ends only when a payment response sets Ready or an exception or disconnect
            // sets Disconnected. The result is true only if a Success response arrived.
            while (OperationalStatus == OperationalStatusEnum.OngoingTransaction)
            {
                // DoEvents keeps the form responsive while this call blocks the UI thread.
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }

            return this.transactionSuccessfull;
        }
		
		/// <summary>
		/// CloseBatch will send any ongoing transactions.
		/// </summary>
		public void CloseBatch(bool printReport = true)
		{
            // A second call during reconciliation returns at once without waiting.
            if (this.OperationalStatus == OperationalStatusEnum.Reconciliation) return;
            OperationalStatus = OperationalStatusEnum.Reconciliation;

			this.printReconciliationReport = printReport;
			wt.Reconciliation();

			// The reconciliation response does not change the status; the wait ends when the
			// reconciliation form is hidden, or when the terminal disconnects or throws.
			while (OperationalStatus == OperationalStatusEnum.Reconciliation)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(100);
			}
		}
		
		/// <summary>
		/// Disconnect from the terminal by logging out.
		/// </summary>
		public void Disconnect()
		{
			// Only the logout happens here; the disconnect follows in OnLoggedOut, because
			// manualLogout is false for this path.
			if (this.OperationalStatus != OperationalStatusEnum.Disconnected)
			{
				Cashier.AbortEverything -= wt.OnCancelPressed;
				wt.Logout();
			}
		}

        public void ShowControlPanel()
        {
            wt.ShowControlPanel();
        }

        public void MalfunctionReversal()
        {
            wt.MalfunctionReversal();
        }


		#endregion

		#region TW Events
		void OnReversalResponseReceived(object sender, ReversalResponseEventArgs e)
		{
			log.Debug("Reversal: " + e.ToString());
		}

		void OnPaymentResponseRecieved(object sender, PaymentResponseEventArgs e)
		{
			// Any result other than Success counts as failure, and setting Ready releases the wait
			// in Transaction.
			if (e.Result == PaymentResultEnum.Success) this.transactionSuccessfull = true;
			else this.transactionSuccessfull = false;
			OperationalStatus = OperationalStatusEnum.Ready;
			log.Debug("Payment: " + e.ToString());
		}

		/// <summary>
		/// Builds the Z-report lines: a header, an optional reason, then for each card brand its
		/// payment totals and loyalty totals. Blocks are separated by dashed lines. The Date line
		/// is local time when the response arrives. Amounts use "0.00", so 1234.5 prints as
		/// "1234.50".
		/// </summary>
		void OnReconciliationResponseRecieved(object sender, ReconciliationEventArgs e)
		{
			log.Debug("Reconciliation: " + e.ToString());

			List<CardZReportEntry> report = new List<CardZReportEntry>();
			report.Add(new CardZReportEntry() { Field = "BatchID: ", Data = e.BatchID });
            report.Add(new CardZReportEntry() { Field = "Date:    ", Data = DateTime.Now.ToString() });
			report.Add(new CardZReportEntry() { Field = "Result:  ", Data = e.Result });
			// The reason takes two lines, a label and the response text in the Field column, so
			// long text is not squeezed into the Data column.
			if (string.IsNullOrEmpty(e.AdditionalResponse) == false)
			{
				report.Add(new CardZReportEntry() { Field = "Reason:", Data = "" });
				report.Add(new CardZReportEntry() { Field = e.AdditionalResponse, Data = "" });
			}
			foreach (TransactionTotalData total in e.TransactionTotal)
			{
				report.Add(new CardZReportEntry() { Field = "---------------------------------", Data = "" });
				report.Add(new CardZReportEntry() { Field = "CardBrand:  ", Data = total.CardBrand });
				report.Add(new CardZReportEntry() { Field = "AcquirerID: ", Data = total.AcquirerID });
				if (string.IsNullOrEmpty(total.ReconciliationID) == false)
					report.Add(new CardZReportEntry() { Field = "Reconcil.ID:", Data = total.ReconciliationID });
				if (string.IsNullOrEmpty(total.PaymentCurrency) == false)
					report.Add(new CardZReportEntry() { Field = "Currency:   ", Data = total.PaymentCurrency });

				foreach (PaymentTotalsData total2 in total.PaymentTotals)
				{
					report.Add(new CardZReportEntry() { Field = "", Data = "" });
					report.Add(new CardZReportEntry() { Field = "  Type:     ", Data = total2.TransactionType });
					report.Add(new CardZReportEntry() { Field = "  Count:    ", Data = total2.TransactionCount.ToString() });
					report.Add(new CardZReportEntry() { Field = "  Amount:   ", Data = total2.TransactionAmount.ToString("0.00") });
				}

				foreach (PaymentTotalsData total2 in total.LoyaltyTotals)
				{
					report.Add(new CardZReportEntry() { Field = "", Data = "" });
					report.Add(new CardZReportEntry() { Field = "  Type:     ", Data = total2.TransactionType });
					report.Add(new CardZReportEntry() { Field = "  Count:    ", Data = total2.TransactionCount.ToString() });
					report.Add(new CardZReportEntry() { Field = "  Amount:   ", Data = total2.TransactionAmount.ToString("0.00") });
				}
			}
			report.Add(new CardZReportEntry() { Field = "---------------------------------", Data = "" });

			// The report is always built and logged, but printed only if CloseBatch asked for it.
			if (this.printReconciliationReport)
				Cashier.PrintCardZReport(report, (Cashier.PrinterInfo)null, "Kortintegration Z-Dagrapport");
			
		}

		void OnReconciliationFormHidden(object sender, EventArgs e)
		{
			log.Debug("ReconciliationFormHidden event recieved.");
            // Disconnected is not overwritten, so a disconnect during reconciliation still ends
            // CloseBatch as Disconnected.
            if(OperationalStatus != OperationalStatusEnum.Disconnected) OperationalStatus = OperationalStatusEnum.Ready;
		}

		void OnLoggedOut(object sender, LoggedOutEventArgs e)
		{
			// After logout the status falls back to Connected unless already Disconnected. A
			// non-manual logout then drops the connection, which later raises OnDisconnected.
			if (OperationalStatus != OperationalStatusEnum.Disconnected)
				OperationalStatus = OperationalStatusEnum.Connected;
            if (!manualLogout) wt.Disconnect();
            manualLogout = false;
			log.Debug("Logged out from terminal.");
		}

		void OnLoggedIn(object sender, LoggedInEventArgs e)
		{
			OperationalStatus = OperationalStatusEnum.Ready;
			log.Debug("Logged on to terminal.");
		}

		void OnDisconnected(object sender, DisconnectedEventArgs e)
		{
			OperationalStatus = OperationalStatusEnum.Disconnected;
			log.Debug("Disconnected from terminal.");
		}

		void OnConnected(object sender, ConnectedEventArgs e)
		{
			// Login is started right after connecting; Ready is only set once OnLoggedIn fires.
			OperationalStatus = OperationalStatusEnum.Connected;
			wt.TxnAddress = Cashier.GetSettingString("WestTxnAddress");
			wt.ConfigAddress = Cashier.GetSettingString("WestConfigAddress");
			wt.Language = "sv";
            wt.Login();
			log.Debug("Connected to terminal.");
		}

		/// <summary>
		/// An authorized debit or credit customer receipt only stores card data on the current
		/// receipt and prints nothing. An authorized debit or credit cashier receipt prints only
		/// when its text contains the phrase tested below. Any other document is printed as
		/// received, with a copy label.
		/// </summary>
		void OnPrintRequestRecieved(object sender, PrintRequestEventArgs e)
		{
			log.Debug("Recieved PrintRequestEventArgs:\n" + e.ToString());

			if (e.DocumentQualifier == "CustomerReceipt" && e.TransactionStatus.Status == TransactionStatusEnum.Authorized)
			{
				if (e.Transaction.Type.ToLower() == "debit" || e.Transaction.Type.ToLower() == "credit")
				{
					#region Customer receipt
					Cashier.GetCurrentReceipt().CardBank = e.BankAgentName;
					Cashier.GetCurrentReceipt().CardMerchantId = e.AcquirerReference;
					Cashier.GetCurrentReceipt().CardTerminalId = e.TerminalId;
					Cashier.GetCurrentReceipt().CardPinUsed = "Pin used";
					// Credit transactions get one label and every other type, here debit, gets the
					// other.
					Cashier.GetCurrentReceipt().CardMisc1 = e.Transaction.Type.ToLower() == "credit" ? "RETUR" : "KÖP";
					Cashier.GetCurrentReceipt().CardMisc2 = e.Transaction.CurrencyCode;
					Cashier.GetCurrentReceipt().CardMisc3 = e.Transaction.Amount.ToString();
					Cashier.GetCurrentReceipt().CardMisc4 = e.Transaction.Total.ToString();
					// A zero gratuity leaves the text field empty, while the numeric Gratuity is
					// always copied.
					if (e.Transaction.Gratuity != 0)
						Cashier.GetCurrentReceipt().CardMisc5 = e.Transaction.Gratuity.ToString();
					else
						Cashier.GetCurrentReceipt().CardMisc5 = "";
					Cashier.GetCurrentReceipt().Gratuity = e.Transaction.Gratuity;
					Cashier.GetCurrentReceipt().CardCardNumber = e.Card.MaskedPan;
					Cashier.GetCurrentReceipt().CardValidTo = "";
					Cashier.GetCurrentReceipt().CardProduct = e.Card.Name;
					Cashier.GetCurrentReceipt().CardAccountType = "";
					// The first three values are joined without spaces and the rest are separated
					// by spaces, so A, B, C, D, E, F, G, H gives "ABC D E F G H".
					Cashier.GetCurrentReceipt().CardAuthInfo = string.Format("{0}{1}{2} {3} {4} {5} {6} {7}",
                        e.Authorisation.PosEntryMode,
                        e.Authorisation.IdMethod,
                        e.Authorisation.Channel,
                        e.Authorisation.Responder,
                        e.Authorisation.ResponseCode,
                        e.Authorisation.FinancialInstitution,
                        e.Authorisation.BatchNumber,
                        e.Authorisation.ApprovalCode);
                    Cashier.GetCurrentReceipt().CardReferenceNo = e.Transaction.ReferenceNumber;
					Cashier.GetCurrentReceipt().CardAID = e.EMV.ApplicationId;
                    Cashier.GetCurrentReceipt().CardTVR = e.EMV.Tvr;
                    Cashier.GetCurrentReceipt().CardTSI = e.EMV.Tsi;
                    Resolver.SetAccountFromAID(e.EMV.ApplicationId);
					List<CardZReportEntry> cardZEntryList = new List<CardZReportEntry>();
                    // Listing "\r\n" before "\n" makes a CRLF count as one break;
                    // StringSplitOptions.None keeps blank lines, so the layout is kept.
                    foreach (var l in e.OutputText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                    {
                        cardZEntryList.Add(new CardZReportEntry() { Field = l, Data = "" });
                    }

					Cashier.GetCurrentReceipt().CardReciptContent = cardZEntryList;
					#endregion
					// The return keeps the fallback block below from also printing the customer
					// receipt.
					return;
				}
			}

            if (e.DocumentQualifier == "CashierReceipt" && e.TransactionStatus.Status == TransactionStatusEnum.Authorized)
            {
                if (e.Transaction.Type.ToLower() == "debit" || e.Transaction.Type.ToLower() == "credit")
                {
                    #region Save cashier receipt, supercopy and print

                    bool accepted = false;
                    List<CardZReportEntry> cardZEntryList = new List<CardZReportEntry>();
                    foreach (var l in e.OutputText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                    {
                        cardZEntryList.Add(new CardZReportEntry() { Field = l, Data = "" });
                        // The match ignores case because each line is lowercased first; without a
                        // matching line the store copy is not printed.
                        if (l.ToLower().Contains("godkännes för debitering")) accepted = true;

                    }
                    cardZEntryList.Add(new CardZReportEntry(){Field = "",Data = ""});
                    cardZEntryList.Add(new CardZReportEntry() { Field = "BUTIKENS EXEMPLAR", Data = "" });

                    if(accepted) Cashier.PrintCardReceipt(cardZEntryList);
                    #endregion

                    return;
                }
            }

            {
                // Reached by every document that is not an authorized debit or credit customer or
                // cashier receipt. Only "CustomerReceipt" gets the customer copy label; every
                // other qualifier gets the store copy label.
                List<CardZReportEntry> cardZEntryList = new List<CardZReportEntry>();
                foreach (var l in e.OutputText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                {
                    cardZEntryList.Add(new CardZReportEntry() { Field = l, Data = "" });
                }
                cardZEntryList.Add(new CardZReportEntry(){Field = "",Data = ""});
                if (e.DocumentQualifier == "CustomerReceipt")
                {
                    cardZEntryList.Add(new CardZReportEntry() { Field = "KUNDENS EXEMPLAR", Data = "" });
                }
                else
                {
                    cardZEntryList.Add(new CardZReportEntry() { Field = "BUTIKENS EXEMPLAR", Data = "" });
                }

                Cashier.PrintCardReceipt(cardZEntryList);
            }

		}

		void OnEventNotificationRecieved(object sender, EventRequestEventArgs e)
		{
			log.Debug("Event recieved: " + e.ToString());
		}

		void OnDisplayUpdated(object sender, DisplayRequestEventArgs e)
		{
			log.Debug("Display update: " + e.ToString());
		}

		void OnPromptNotificationRecieved(object sender, PromptEventArgs e)
		{
			// Prompts are only logged when they carry options; nothing is sent back to the
			// terminal.
			if (e.HasOptions)
			{
				log.Debug("Options: " + e.ToString());
			}
		}
		#endregion
		
	}
}
