/*
 * Drives a card terminal component for the cashier. It starts payments, refunds, reversals and
 * settlements, waits for the terminal to report the outcome through events, and turns that outcome
 * into receipt rows or fields on the current receipt. Each public operation sets shared status
 * fields under DavyJonesLocker, calls the component, then polls every 250 ms while pumping Windows
 * Forms messages. The wait ends when an event handler sets OngoingTransaction back to 0, and the
 * result flag that handler left becomes the operation's result. Receipts and settlement reports
 * are printed through Cashier.PrintCardZReport, in Swedish customer and merchant layouts or in a
 * Norwegian merchant layout chosen by the card's AID. All operations share one set of flags, so a
 * nested call, such as the reversal started from Belrirex_TransactionAborted while a payment
 * waits, overwrites them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Linq;
using Dradario.Isupos.Belrirex.Lib;
using Dradario.Isupos.Belrirex.Lib.DataModel;
using Dradario.Isupos.Client.ReceiptPrinting;
using Dradario.Bribera.Translation;
using Dradario.Isupos.Client.Base.Modules.EMV;
using log4net;
using System.Reflection;
using Tr = Dradario.Bribera.Translation.Manager;
using Legal = Dradario.Isupos.Client.Base.Legal;

namespace Dradario.Isupos.Client.Base.Modules
{
	/// <summary>
	/// One instance owns one Terminal component for its lifetime. Every event handler is private
	/// and wired in the constructor, so callers work only through Connect, Disconnect, Transaction,
	/// MalfunctionReversal, ShowControlPanel and CloseBatch.
	/// </summary>
	public class BelrirexTerminal
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// The terminal component, created once in the constructor and never replaced, so the event
		/// subscriptions made there stay attached to the instance every public method uses.
		/// </summary>
		private Terminal belrirex;

		/// <summary>
		/// Guards OngoingTransaction, TransactionSuccessfull, settlmentSuccessfull,
		/// ignoreVoidException and voidTransactionErrorType. Each handler writes its result flag
		/// and clears OngoingTransaction in one locked block, so a waiter that sees 0 under the
		/// lock also sees the result.
		/// </summary>
		private object DavyJonesLocker = new object();
		/// <summary>
		/// 1 while a public operation waits for the terminal and 0 otherwise. Every completion,
		/// failure and unsupported-protocol handler sets it back to 0, and that is the only thing
		/// that ends the waiting loops.
		/// </summary>
		private int _ongoingTransaction = 0;
		/// <summary>
		/// Setting the property also copies the value into the component's own OngoingTransaction,
		/// so the terminal side sees the same busy state as this class.
		/// </summary>
		private int OngoingTransaction
		{
			get { return _ongoingTransaction; }
			set { _ongoingTransaction = value; if (belrirex != null) { belrirex.OngoingTransaction = value; } }
		}

		/// <summary>
		/// Set to 1 only by belrirex_SettleCompleted. CloseBatch resets it to 0 before each
		/// settlement and returns it as is.
		/// </summary>
		private int settlmentSuccessfull = 0;
		/// <summary>
		/// Set to 1 by belrirex_TransactionCompleted and belrirex_ReversalCompleted, and to 0 by
		/// the failure handlers and at the start of Transaction and MalfunctionReversal.
		/// Transaction returns true only if it is nonzero once the wait has ended.
		/// </summary>
		private int TransactionSuccessfull { get; set; }

		/// <summary>
		/// Written by CloseBatch and read in belrirex_SettleCompleted, so it only affects the
		/// settlement started by that call.
		/// </summary>
		private bool printReconciliationReport = true;

		/// <summary>
		/// One-shot permission for the component's VoidTransaction event. While false,
		/// Belrirex_VoidTransaction throws. That handler clears the flag after reading it, so each
		/// time the flag is set it covers a single event.
		/// </summary>
		private bool ignoreVoidException = false;

		/// <summary>
		/// Chooses which alert Belrirex_VoidTransaction shows. The operation waiting when the event
		/// arrives has set the value.
		/// </summary>
		public enum VoidTransactionErrorType
		{
			Reversal = 0,
			Settle = 1,
			Transaction = 2
		}

		/// <summary>
		/// Defaults to Transaction, which shows no alert. Transaction, MalfunctionReversal and
		/// CloseBatch each overwrite it under the lock before they call the component.
		/// </summary>
		private VoidTransactionErrorType voidTransactionErrorType = VoidTransactionErrorType.Transaction;

		/// <summary>
		/// Wires every component event to a handler in this class. The control panel's Settlement
		/// and Reversal buttons are routed to CloseBatch(true) and MalfunctionReversal, so they
		/// block and print exactly as calls made from the cashier do.
		/// </summary>
		public BelrirexTerminal()
		{
			// Create component instance
			belrirex = new Terminal();

			// Subscribe events
			belrirex.BeforeDisplayError += new EventHandler<EventArgs>(belrirex_BeforeDisplayError);
			belrirex.Connected += new EventHandler<EventArgs>(belrirex_Connected);
			belrirex.ConnectionFailed += new EventHandler<Dradario.Isupos.Belrirex.Lib.DataModel.ErrorEventArgs>(belrirex_ConnectionFailed);
			belrirex.ControlPanelHidden += new EventHandler<EventArgs>(belrirex_ControlPanelHidden);
			belrirex.ControlPanelShown += new EventHandler<EventArgs>(belrirex_ControlPanelShown);
			belrirex.Disconnected += new EventHandler<EventArgs>(belrirex_Disconnected);
			belrirex.DisconnectionFailed += new EventHandler<Dradario.Isupos.Belrirex.Lib.DataModel.ErrorEventArgs>(belrirex_DisconnectionFailed);
			belrirex.DisplayError += new EventHandler<ErrorDisplayEventArgs>(belrirex_DisplayError);
			belrirex.DisplayUpdated += new EventHandler<DisplayEventArgs>(belrirex_DisplayUpdated);
			belrirex.ForcedCancel += new EventHandler<EventArgs>(belrirex_ForcedCancel);
			belrirex.ReversalCompleted += new EventHandler<TransactionEndedEventArgs>(belrirex_ReversalCompleted);
			belrirex.ReversalFailed += new EventHandler<TransactionEndedEventArgs>(belrirex_ReversalFailed);
			belrirex.SettleCompleted += new EventHandler<SettleCompletedEventArgs>(belrirex_SettleCompleted);
			belrirex.SettleFailed += new EventHandler<Dradario.Isupos.Belrirex.Lib.DataModel.ErrorEventArgs>(belrirex_SettleFailed);
			belrirex.TransactionCompleted += new EventHandler<TransactionEndedEventArgs>(belrirex_TransactionCompleted);
			belrirex.TransactionFailed += new EventHandler<TransactionEndedEventArgs>(belrirex_TransactionFailed);
			belrirex.VoidTransaction += new EventHandler<EventArgs>(Belrirex_VoidTransaction);
			belrirex.TransactionFormHidden += new EventHandler<EventArgs>(belrirex_TransactionFormHidden);
			belrirex.TransactionFormShown += new EventHandler<EventArgs>(belrirex_TransactionFormShown);
			belrirex.ErrorMessage += new EventHandler<EventArgs>(belrirex_ErrorMessage);
			belrirex.NetworkMessage += new EventHandler<EventArgs>(belrirex_NetworkMessage);
			belrirex.TransactionAborted += new EventHandler<TransactionEndedEventArgs>(Belrirex_TransactionAborted);
			belrirex.controlPanel.Settlement += new EventHandler<EventArgs>(ControlPanel_Settlement);
			belrirex.controlPanel.Reversal += new EventHandler<EventArgs>(ControlPanel_Reversal);
			belrirex.UnsupportedProtocol += new EventHandler<EventArgs>(Belrirex_UnsupportedProtocol);

		}

		/// <summary>
		/// Clears both flags before showing the alert, so a waiting Transaction leaves its loop and
		/// returns false instead of polling on.
		/// </summary>
		private void Belrirex_UnsupportedProtocol(object sender, EventArgs e)
		{
			log.Warn("Unsupported protocol");
			lock (DavyJonesLocker)
			{
				TransactionSuccessfull = 0;
				OngoingTransaction = 0;
			}
			Cashier.UI.AlertThem(Tr.Tr("Det gick inte att starta transaktionen.\r\n\r\nTerminalens stödjer inte aktuellt protokoll och behöver därför uppdateras."), Tr.Tr("Transaktion misslyckad"), MessageIcon.None, false);
		}

		/// <summary>
		/// Reversal button on the terminal control panel. It runs the same blocking reversal as a
		/// direct call, including the alert when no earlier transaction is known.
		/// </summary>
		void ControlPanel_Reversal(object sender, EventArgs e)
		{
			MalfunctionReversal();
		}

		/// <summary>
		/// Settlement button. It always prints the reconciliation report because print is passed as
		/// true, and the returned result is discarded.
		/// </summary>
		void ControlPanel_Settlement(object sender, EventArgs e)
		{
			CloseBatch(true);
		}

		/// <summary>
		/// Prints the customer copy of the aborted payment, then reverses it. ignoreVoidException
		/// is set first so that a VoidTransaction event raised while that reversal runs does not
		/// throw. MalfunctionReversal blocks until the reversal ends, and
		/// belrirex_ReversalCompleted sets TransactionSuccessfull to 1, so the reset below has to
		/// come after the call to win.
		/// </summary>
		private void Belrirex_TransactionAborted(object sender, TransactionEndedEventArgs e)
		{
			log.Debug("Transaction aborted due to black flagging.");
			Cashier.PrintCardZReport(GetCustomerReceipt(e), null, "Kortintegration Z-Dagrapport");
			ignoreVoidException = true;
			MalfunctionReversal();
			// The aborted payment must not be reported as successful to the waiting Transaction.
			lock (DavyJonesLocker)
			{
				TransactionSuccessfull = 0;
			}
		}

		/// <summary>
		/// Reads and clears ignoreVoidException in one locked step. A single set of the flag
		/// therefore covers exactly one event, and the next event starts from false again.
		/// </summary>
		private void Belrirex_VoidTransaction(object sender, EventArgs e)
		{
			bool ivx = false;
			lock (DavyJonesLocker)
			{
				ivx = ignoreVoidException;
				ignoreVoidException = false;
			}
			// Without the flag, the handler throws a plain Exception, which propagates to the
			// component that raised the event, and no alert is shown.
			if (ivx == false)
				throw new Exception();
			// Reversal and Settle both show the settlement alert below. Transaction and any other
			// value show nothing and just return.
			switch (voidTransactionErrorType)
			{
				case VoidTransactionErrorType.Reversal:
					Cashier.UI.AlertThem(Tr.Tr("Det gick inte att genomföra ett dagsavslut i terminalen.\r\n\r\nSe till att terminalen är ansluten och gör om dagsavslutet manuellt via kontrollpanelen."), Tr.Tr("Dagsavslut misslyckad"), MessageIcon.None, false);
					break;

				case VoidTransactionErrorType.Settle:
					Cashier.UI.AlertThem(Tr.Tr("Det gick inte att genomföra ett dagsavslut i terminalen.\r\n\r\nSe till att terminalen är ansluten och gör om dagsavslutet manuellt via kontrollpanelen."), Tr.Tr("Dagsavslut misslyckad"), MessageIcon.None, false);
					break;

				case VoidTransactionErrorType.Transaction:
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Only logged. The event data is not read, and no state changes.
		/// </summary>
		private void belrirex_NetworkMessage(object sender, EventArgs e)
		{
			log.Debug("Network message recieved.");
		}

		private void belrirex_ErrorMessage(object sender, EventArgs e)
		{
			log.Debug("Error message recieved.");
		}

		/// <summary>
		/// Locks the cashier while the terminal's transaction form is shown.
		/// belrirex_TransactionFormHidden unlocks it again.
		/// </summary>
		private void belrirex_TransactionFormShown(object sender, EventArgs e)
		{
			Cashier.Lock();
		}

		private void belrirex_TransactionFormHidden(object sender, EventArgs e)
		{
			Cashier.Unlock();
		}

		/// <summary>
		/// Builds and prints a Swedish merchant copy of a transaction. Rows are added in a fixed
		/// order: result header, print time, company details, transaction type, amount, card
		/// details, labelled reference values, DCC block, encrypted data and footer. Each optional
		/// row is skipped when its value is null or whitespace, so the layout shrinks rather than
		/// printing empty labels.
		/// </summary>
		private void PrintMerchantReceipt(TransactionEndedEventArgs e)
		{
			var rows = new List<CardZReportEntry>();

			// Header from the result code. Any code other than Ok, Denied or Aborted gets the
			// aborted text plus an extra unexpected-error line, so unknown codes never print as
			// completed.
			if (e.TransactionResult == (int)TransactionResult.Ok)
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION GENOMFÖRD", Data = "" });
			else if (e.TransactionResult == (int)TransactionResult.Denied)
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION MEDGES EJ", Data = "" });
			else if (e.TransactionResult == (int)TransactionResult.Aborted)
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION AVBRUTEN", Data = "" });
			else
			{
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION AVBRUTEN", Data = "" });
				rows.Add(new CardZReportEntry { Field = "  -- OVÄNTAT FEL -- ", Data = "" });
			}

			rows.Add(new CardZReportEntry { Field = "", Data = "" });
			// Time of printing, taken from the local clock, not a time reported by the terminal.
			rows.Add(new CardZReportEntry { Field = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			string str = "";

			// Company details come from Legal, one row per value, and each row is left out when
			// its value is blank.
			if (string.IsNullOrWhiteSpace(Legal.CompanyName) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyName, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyOrgNr) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyOrgNr, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine1) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine1, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine2) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine2, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPostalCode) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPostalCode, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyCity) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyCity, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPhone) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPhone, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyFax) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyFax, Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			// Type line. Payment and refund get a suffix for Denied or Aborted: a denied payment
			// prints KÖP NEKAT and an aborted refund prints RETUR AVBRUTEN. Any other type prints
			// as received, and a null type prints no line. The type is lowercased before
			// comparing, so PAYMENT and Payment match too.
			if (e.TransactionType != null)
			{
				if (e.TransactionType.ToLower() == "payment")
				{
					string tr = "";
					if (e.TransactionResult == (int)TransactionResult.Denied)
						tr = " NEKAT";
					if (e.TransactionResult == (int)TransactionResult.Aborted)
						tr = " AVBRUTET";
					rows.Add(new CardZReportEntry { Field = "KÖP" + tr, Data = "" });
				}
				else if (e.TransactionType.ToLower() == "refund")
				{
					string tr = "";
					if (e.TransactionResult == (int)TransactionResult.Denied)
						tr = " NEKAD";
					if (e.TransactionResult == (int)TransactionResult.Aborted)
						tr = " AVBRUTEN";
					rows.Add(new CardZReportEntry { Field = "RETUR" + tr, Data = "" });
				}
				else
				{
					rows.Add(new CardZReportEntry { Field = e.TransactionType, Data = "" });
				}
			}

			// The amount line appears only when BaseAmount is nonzero. For example, CurrencyCode
			// SEK and 1234.5 print as SEK: 1234.50, with the current culture's decimal separator.
			if (e.BaseAmount != 0)
				rows.Add(new CardZReportEntry { Field = e.CurrencyCode + ": " + e.BaseAmount.ToString("0.00"), Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			str = e.EntryMode;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.VerificationMethodString;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.CardNumber;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.Product;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			// Reference rows use labels padded with spaces to one width, so the values line up in
			// a column on the printout.
			str = e.MerchantId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Butik:  " + str, Data = "" });

			str = e.TerminalId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Term:   " + str, Data = "" });

			str = e.AcquirerId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "AcqId:  " + str, Data = "" });

			str = e.TransactionId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Löpnr:  " + str, Data = "" });

			str = e.CardAuthInfo;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Auth:   " + str, Data = "" });

			str = e.ReferenceNo;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "RefNr:  " + str, Data = "" });

			str = e.AID;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "AID:    " + str, Data = "" });

			str = e.TVR;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "TVR:    " + str, Data = "" });

			str = e.TSI;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "TSI:    " + str, Data = "" });

			// DCC block. Amount, rate and margin are formatted with at most four decimals and no
			// trailing zeros. For example, a rate of 0.09123456 with CurrencyCode SEK and symbol
			// EUR prints as 1 SEK = 0.0912 EUR, and a margin of 3.5 prints as 3.5%.
			if (e.HasDcc)
			{
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Transaktionsvaluta", Data = "" });
				rows.Add(new CardZReportEntry { Field = e.DccCurrencySymbol + ":    ", Data = string.Format("{0:0.####}", e.DccAmount) });
				rows.Add(new CardZReportEntry { Field = "Kurs:   ", Data = string.Format("1 {0} = {1:0.####} {2}", e.CurrencyCode, e.DccExchangeRate, e.DccCurrencySymbol) });
				rows.Add(new CardZReportEntry { Field = "Avgift: ", Data = string.Format("{0:0.####}%", e.DccMarginRate) });
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				// Wraps the disclaimer into rows of at most 25 characters. Regex.Split keeps
				// captured groups: the first alternative captures up to 25 characters that end
				// before whitespace or the end of the text, and the second cuts a hard
				// 25-character piece when no break fits. The Length filter drops the empty strings
				// left between matches. For example, "The cardholder accepted the offered rate"
				// becomes "The cardholder accepted" and "the offered rate", and the break space is
				// not printed.
				Regex.Split(e.DccMerchantDisclaimer, @"(.{1,25})(?:\s|$)|(.{25})").Where(x => x.Length > 0).ToList().ForEach(
					row => {
						rows.Add(new CardZReportEntry { Data = "", Field = row });
					}
				);
			}

			// Encrypted strings print one per row under a heading, without wrapping. A null or
			// empty list adds nothing.
			if (e.EncryptedInformation != null && e.EncryptedInformation.Count > 0)
			{
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Encrypted information", Data = "" });
				foreach (var x in e.EncryptedInformation)
				{
					rows.Add(new CardZReportEntry { Field = x, Data = "" });
				}
			}

			rows.Add(new CardZReportEntry { Field = "", Data = "" });
			rows.Add(new CardZReportEntry { Field = "BUTIKENS EXEMPLAR", Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			Cashier.PrintCardZReport(rows, null, "Kortintegration Z-Dagrapport");
		}

		/// <summary>
		/// Norwegian merchant copy with the same outline as PrintMerchantReceipt. It prints
		/// UnmaskedPan and AccountType instead of CardNumber, adds ATC, ARC and PSN, can add a
		/// signature block, and splits the encrypted data into labelled 24-character rows.
		/// belrirex_TransactionCompleted calls it only for offline transactions whose AID has the
		/// fixed prefix, passing PrintSignReceipt as signatureRequired.
		/// </summary>
		private void PrintMerchantReceiptNO(TransactionEndedEventArgs e, bool signatureRequired)
		{
			var rows = new List<CardZReportEntry>();

			// Same result-code mapping as the Swedish layout. Unknown codes get the cancelled text
			// plus an unexpected-error line.
			if (e.TransactionResult == (int)TransactionResult.Ok)
				rows.Add(new CardZReportEntry { Field = "KJØP AUTORISERT", Data = "" });
			else if (e.TransactionResult == (int)TransactionResult.Denied)
				rows.Add(new CardZReportEntry { Field = "TRANSAKSJON IKKE TILLATT", Data = "" });
			else if (e.TransactionResult == (int)TransactionResult.Aborted)
				rows.Add(new CardZReportEntry { Field = "TRANSAKSJON KANSELLERT", Data = "" });
			else
			{
				rows.Add(new CardZReportEntry { Field = "TRANSAKSJON KANSELLERT", Data = "" });
				rows.Add(new CardZReportEntry { Field = "  -- UVENTET FEIL --  ", Data = "" });
			}

			rows.Add(new CardZReportEntry { Field = "", Data = "" });
			rows.Add(new CardZReportEntry { Field = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			string str = "";

			if (string.IsNullOrWhiteSpace(Legal.CompanyName) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyName, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyOrgNr) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyOrgNr, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine1) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine1, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine2) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine2, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPostalCode) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPostalCode, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyCity) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyCity, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPhone) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPhone, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyFax) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyFax, Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			// Same suffix logic as the Swedish layout, except that denied and aborted use the same
			// words for payment and refund.
			if (e.TransactionType != null)
			{
				if (e.TransactionType.ToLower() == "payment")
				{
					string tr = "";
					if (e.TransactionResult == (int)TransactionResult.Denied)
						tr = " NEKTET";
					if (e.TransactionResult == (int)TransactionResult.Aborted)
						tr = " AVLYST";
					rows.Add(new CardZReportEntry { Field = "KJØP" + tr, Data = "" });
				}
				else if (e.TransactionType.ToLower() == "refund")
				{
					string tr = "";
					if (e.TransactionResult == (int)TransactionResult.Denied)
						tr = " NEKTET";
					if (e.TransactionResult == (int)TransactionResult.Aborted)
						tr = " AVLYST";
					rows.Add(new CardZReportEntry { Field = "RETURN" + tr, Data = "" });
				}
				else
				{
					rows.Add(new CardZReportEntry { Field = e.TransactionType, Data = "" });
				}
			}

			if (e.BaseAmount != 0)
				rows.Add(new CardZReportEntry { Field = e.CurrencyCode + ": " + e.BaseAmount.ToString("0.00"), Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			str = e.EntryMode;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.VerificationMethodString;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			// Product comes before the card number here, and the unmasked PAN field is printed
			// rather than CardNumber.
			str = e.Product;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.UnmaskedPan;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.AccountType;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			// Only when signatureRequired. Blank rows and underscore lines leave room on paper for
			// a card check number, identification and a signature.
			if (signatureRequired)
			{
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Kortkontrollnummer:", Data = "" });
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "_________________________________", Data = "" });

				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "", Data = "" });

				rows.Add(new CardZReportEntry { Field = "GODKJENNES FØR DEBITERING AV MIN", Data = "" });
				rows.Add(new CardZReportEntry { Field = "    KONTO I HENHOLD TIL OVER    ", Data = "" });

				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "", Data = "" });

				rows.Add(new CardZReportEntry { Field = "Legitimasjon:", Data = "" });
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "_________________________________", Data = "" });

				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Signatur:", Data = "" });
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "_________________________________", Data = "" });

				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
			}

			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			str = e.MerchantId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Butikk: " + str, Data = "" });

			str = e.TerminalId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Term:   " + str, Data = "" });

			str = e.AcquirerId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "AcqId:  " + str, Data = "" });

			str = e.TransactionId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Løpnr:  " + str, Data = "" });

			str = e.CardAuthInfo;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Auth:   " + str, Data = "" });

			str = e.ReferenceNo;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "RefNr:  " + str, Data = "" });

			// ATC and ARC appear only on this layout. The Swedish copies skip them.
			str = e.ATC;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "ATC:    " + str, Data = "" });

			str = e.ARC;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "ARC:    " + str, Data = "" });

			str = e.AID;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "AID:    " + str, Data = "" });

			str = e.TVR;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "TVR:    " + str, Data = "" });

			str = e.TSI;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "TSI:    " + str, Data = "" });

			str = e.PSN;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "PSN:    " + str, Data = "" });

			if (e.HasDcc)
			{
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Transaksjonsvaluta", Data = "" });
				rows.Add(new CardZReportEntry { Field = e.DccCurrencySymbol + ":    ", Data = string.Format("{0:0.####}", e.DccAmount) });
				rows.Add(new CardZReportEntry { Field = "Kurs:   ", Data = string.Format("1 {0} = {1:0.####} {2}", e.CurrencyCode, e.DccExchangeRate, e.DccCurrencySymbol) });
				rows.Add(new CardZReportEntry { Field = "Avgift: ", Data = string.Format("{0:0.####}%", e.DccMarginRate) });
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				Regex.Split(e.DccMerchantDisclaimer, @"(.{1,25})(?:\s|$)|(.{25})").Where(x => x.Length > 0).ToList().ForEach(
					row => {
						rows.Add(new CardZReportEntry { Data = "", Field = row });
					}
				);
			}

			// Splits the encrypted data into printer-width pieces and labels only the first two.
			if (e.EncryptedInformation != null && e.EncryptedInformation.Count > 0)
			{
				// Counts pieces across all strings, not per string. The KSN label therefore goes
				// before the first piece overall and the INFO DATA label before the second, and
				// later pieces get no label.
				int i = 0;
				List<string> rowData = new List<string>();
				foreach (string cpk in e.EncryptedInformation)
				{
					// Splits each string left to right into 24-character pieces, with a shorter
					// last piece. Strings of 20 and 50 characters give pieces of 20, 24, 24 and 2,
					// so KSN labels the 20-character piece and INFO DATA the first piece of the
					// second string. The dot does not match a newline, so a line break also ends a
					// piece and is itself dropped.
					Regex.Matches(cpk, ".{1,24}").Cast<Match>().Select(m => m.Value).ToList().ForEach(g =>
					{
						rowData.Add(g);
					});
				}
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				foreach (var x in rowData)
				{
					switch (i++)
					{
						case 0:
							rows.Add(new CardZReportEntry { Field = "KSN:", Data = "" });
							break;
						case 1:
							rows.Add(new CardZReportEntry { Field = "INFO DATA:", Data = "" });
							break;
					}
					rows.Add(new CardZReportEntry { Field = x, Data = "" });
				}
			}

			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			rows.Add(new CardZReportEntry { Field = "", Data = "" });
			// Leading spaces centre the two footer lines by hand, because rows carry no alignment
			// of their own.
			rows.Add(new CardZReportEntry { Field = "       TA VARE PÅ KVITTERING", Data = "" });
			rows.Add(new CardZReportEntry { Field = "        FORHANDLERENS KOPI", Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			Cashier.PrintCardZReport(rows, null, "Kortintegration Z-Dagrapport");
		}

		/// <summary>
		/// Builds the Swedish customer copy without printing it. belrirex_TransactionCompleted
		/// stores it on the current receipt, while belrirex_ReversalCompleted and
		/// Belrirex_TransactionAborted print it straight away. Compared with PrintMerchantReceipt,
		/// it adds a Status line and a reversal reference block, has no DCC block, and prints the
		/// amount with a fixed SEK prefix instead of CurrencyCode.
		/// </summary>
		private List<CardZReportEntry> GetCustomerReceipt(TransactionEndedEventArgs e)
		{
			var rows = new List<CardZReportEntry>();

			if (e.TransactionResult == (int)TransactionResult.Ok)
			{
				// An Ok reversal gets its own header. The null-coalesce lets a null type fall
				// through to the normal Ok header instead of throwing.
				if((e.TransactionType ?? "").ToLower() == "reversal")
				{
					rows.Add(new CardZReportEntry { Field = "TRANSAKTION ÅTERKALLAD", Data = "" });
				}
				else
				{
					rows.Add(new CardZReportEntry { Field = "TRANSAKTION GENOMFÖRD", Data = "" });
				}
			}
			else if (e.TransactionResult == (int)TransactionResult.Denied)
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION MEDGES EJ", Data = "" });
			else if (e.TransactionResult == (int)TransactionResult.Aborted)
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION AVBRUTEN", Data = "" });
			else
			{
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION AVBRUTEN", Data = "" });
				rows.Add(new CardZReportEntry { Field = "  -- OVÄNTAT FEL -- ", Data = "" });
			}

			rows.Add(new CardZReportEntry { Field = "", Data = "" });
			rows.Add(new CardZReportEntry { Field = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			string str = "";

			if (string.IsNullOrWhiteSpace(Legal.CompanyName) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyName, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyOrgNr) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyOrgNr, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine1) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine1, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine2) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine2, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPostalCode) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPostalCode, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyCity) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyCity, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPhone) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPhone, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyFax) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyFax, Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			// Type line as in PrintMerchantReceipt, except that a reversal adds no line, because
			// its Ok header already names it.
			if (e.TransactionType != null)
			{
				if (e.TransactionType.ToLower() == "payment")
				{
					string tr = "";
					if (e.TransactionResult == (int)TransactionResult.Denied)
						tr = " NEKAT";
					if (e.TransactionResult == (int)TransactionResult.Aborted)
						tr = " AVBRUTET";
					rows.Add(new CardZReportEntry { Field = "KÖP" + tr, Data = "" });
				}
				else if (e.TransactionType.ToLower() == "refund")
				{
					string tr = "";
					if (e.TransactionResult == (int)TransactionResult.Denied)
						tr = " NEKAD";
					if (e.TransactionResult == (int)TransactionResult.Aborted)
						tr = " AVBRUTEN";
					rows.Add(new CardZReportEntry { Field = "RETUR" + tr, Data = "" });
				}
				else if (e.TransactionType.ToLower() == "reversal")
				{
					
				}
				else
				{
					rows.Add(new CardZReportEntry { Field = e.TransactionType, Data = "" });
				}
			}

			// The prefix is the fixed text SEK regardless of e.CurrencyCode, for example SEK:
			// 99.00 for 99.
			if (e.BaseAmount != 0)
				rows.Add(new CardZReportEntry { Field = "SEK: " + e.BaseAmount.ToString("0.00"), Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			str = e.EntryMode;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.VerificationMethodString;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.CardNumber;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.Product;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			// Status appears only when present, set off from the card rows by a blank row.
			str = e.Status;
			if (String.IsNullOrWhiteSpace(str) == false)
			{
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Status: " + str, Data = "" });
			}

			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			str = e.MerchantId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Butik:  " + str, Data = "" });

			str = e.TerminalId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Term:   " + str, Data = "" });

			str = e.AcquirerId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "AcqId:  " + str, Data = "" });

			str = e.TransactionId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Löpnr:  " + str, Data = "" });

			str = e.CardAuthInfo;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Auth:   " + str, Data = "" });

			str = e.ReferenceNo;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "RefNr:  " + str, Data = "" });

			str = e.AID;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "AID:    " + str, Data = "" });

			str = e.TVR;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "TVR:    " + str, Data = "" });

			str = e.TSI;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "TSI:    " + str, Data = "" });

			str = e.PSN;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "PSN:    " + str, Data = "" });

			if (e.EncryptedInformation != null && e.EncryptedInformation.Count > 0)
			{
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Encrypted information", Data = "" });
				foreach (var x in e.EncryptedInformation)
				{
					rows.Add(new CardZReportEntry { Field = x, Data = "" });
				}
			}
			// When the event carries a reversal reference, it is printed as a transaction number
			// under its own heading after the encrypted data.
			str = e.ReversalReference;
			if (String.IsNullOrWhiteSpace(str) == false)
			{
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Återkallat", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Löpnr:  " + str, Data = "" });
			}
			rows.Add(new CardZReportEntry { Field = "", Data = "" });
			rows.Add(new CardZReportEntry { Field = "KUNDENS EXEMPLAR", Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			return rows;
		}

		/// <summary>
		/// Ends the wait with failure first, then builds and prints a customer copy inline. It has
		/// the same rows as GetCustomerReceipt up to PSN, but no encrypted data, reversal handling
		/// or reversal reference, and a different footer. The header still maps the result code, so
		/// an Ok code arriving here prints the completed text.
		/// </summary>
		private void belrirex_TransactionFailed(object sender, TransactionEndedEventArgs e)
		{
			log.Debug("Transaction failed.");
			lock (DavyJonesLocker)
			{
				TransactionSuccessfull = 0;
				OngoingTransaction = 0;
			}

			var rows = new List<CardZReportEntry>();

			if (e.TransactionResult == (int)TransactionResult.Ok)
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION GENOMFÖRD", Data = "" });
			else if (e.TransactionResult == (int)TransactionResult.Denied)
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION MEDGES EJ", Data = "" });
			else if (e.TransactionResult == (int)TransactionResult.Aborted)
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION AVBRUTEN", Data = "" });
			else
			{
				rows.Add(new CardZReportEntry { Field = "TRANSAKTION AVBRUTEN", Data = "" });
				rows.Add(new CardZReportEntry { Field = "  -- OVÄNTAT FEL -- ", Data = "" });
			}

			rows.Add(new CardZReportEntry { Field = "", Data = "" });
			rows.Add(new CardZReportEntry { Field = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			string str = "";

			if (string.IsNullOrWhiteSpace(Legal.CompanyName) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyName, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyOrgNr) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyOrgNr, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine1) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine1, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine2) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine2, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPostalCode) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPostalCode, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyCity) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyCity, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPhone) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPhone, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyFax) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyFax, Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			if (e.TransactionType != null)
			{
				if (e.TransactionType.ToLower() == "payment")
				{
					string tr = "";
					if (e.TransactionResult == (int)TransactionResult.Denied)
						tr = " NEKAT";
					if (e.TransactionResult == (int)TransactionResult.Aborted)
						tr = " AVBRUTET";
					rows.Add(new CardZReportEntry { Field = "KÖP" + tr, Data = "" });
				}
				else if (e.TransactionType.ToLower() == "refund")
				{
					string tr = "";
					if (e.TransactionResult == (int)TransactionResult.Denied)
						tr = " NEKAD";
					if (e.TransactionResult == (int)TransactionResult.Aborted)
						tr = " AVBRUTEN";
					rows.Add(new CardZReportEntry { Field = "RETUR" + tr, Data = "" });
				}
				else
				{
					rows.Add(new CardZReportEntry { Field = e.TransactionType, Data = "" });
				}
			}

			if (e.BaseAmount != 0)
				rows.Add(new CardZReportEntry { Field = "SEK: " + e.BaseAmount.ToString("0.00"), Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			str = e.EntryMode;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.VerificationMethodString;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.CardNumber;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.Product;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = str, Data = "" });

			str = e.Status;
			if (String.IsNullOrWhiteSpace(str) == false)
			{
				rows.Add(new CardZReportEntry { Field = "", Data = "" });
				rows.Add(new CardZReportEntry { Field = "Status: " + str, Data = "" });
			}

			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			str = e.MerchantId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Butik:  " + str, Data = "" });

			str = e.TerminalId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Term:   " + str, Data = "" });

			str = e.AcquirerId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "AcqId:  " + str, Data = "" });

			str = e.TransactionId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Löpnr:  " + str, Data = "" });

			str = e.CardAuthInfo;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Auth:   " + str, Data = "" });

			str = e.ReferenceNo;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "RefNr:  " + str, Data = "" });

			str = e.AID;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "AID:    " + str, Data = "" });

			str = e.TVR;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "TVR:    " + str, Data = "" });

			str = e.TSI;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "TSI:    " + str, Data = "" });

			str = e.PSN;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "PSN:    " + str, Data = "" });

			rows.Add(new CardZReportEntry { Field = "", Data = "" });
			rows.Add(new CardZReportEntry { Field = "SPARA KVITTOT - KUNDENS EXEMPLAR", Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			Cashier.PrintCardZReport(rows, null, "Kortintegration Z-Dagrapport");
		}

		/// <summary>
		/// Runs for a successful transaction. It may print a merchant copy, then copies the event's
		/// card data into Cashier.GetCurrentReceipt(). Only after that does it set
		/// TransactionSuccessfull to 1 and clear OngoingTransaction, so the waiting Transaction
		/// returns after the receipt already holds the card details.
		/// </summary>
		private void belrirex_TransactionCompleted(object sender, TransactionEndedEventArgs e)
		{
			log.Debug("Belrirex reported transaction as completed.");
			// AIDs with this fixed prefix use the Norwegian layout, printed only for offline
			// transactions, with the signature block when PrintSignReceipt is set.
			// PrintSignReceipt is then forced to false whether or not it printed, so for these
			// AIDs CardPinUsed always gets the fixed non-empty value.
			if ((e.AID ?? "").StartsWith("D5780000021010"))
			{
				if (e.OfflineTransaction == true)
				{
					PrintMerchantReceiptNO(e, e.PrintSignReceipt);
				}
				e.PrintSignReceipt = false;
			}
			else if (e.OfflineTransaction == true && e.PrintSignReceipt == false)
			{
				// Other AIDs print the Swedish merchant copy only for offline transactions that
				// did not ask for a signature receipt.
				PrintMerchantReceipt(e);
			}

			// GetCurrentReceipt() is called again for every field. All these writes rely on it
			// returning the same receipt throughout this handler.
			Cashier.GetCurrentReceipt().CardBank = e.Bank;
			Cashier.GetCurrentReceipt().CardMerchantId = e.MerchantId;
			Cashier.GetCurrentReceipt().CardTerminalId = e.TerminalId;
			// Empty when a signature receipt is requested, otherwise the fixed marker string.
			Cashier.GetCurrentReceipt().CardPinUsed = (e.PrintSignReceipt == true) ? "" : "TERVE";

			if (e.TransactionType != null)
			{
				if (e.TransactionType.ToLower() == "payment")
				{
					// Refunds also set MerchantSignature. Other types copy the raw type name into
					// CardMisc1, and a null type leaves CardMisc1 as it was.
					Cashier.GetCurrentReceipt().CardMisc1 = Tr.Tr("KÖP GODKÄNT");
				}
				else if (e.TransactionType.ToLower() == "refund")
				{
					Cashier.GetCurrentReceipt().CardMisc1 = Tr.Tr("RETUR GODKÄND");
					Cashier.GetCurrentReceipt().MerchantSignature = true;
				}
				else
				{
					Cashier.GetCurrentReceipt().CardMisc1 = e.TransactionType;
				}
			}

			Cashier.GetCurrentReceipt().CardMisc2 = e.CurrencyCode;
			Cashier.GetCurrentReceipt().CardMisc3 = e.BaseAmount.ToString("0.00");
			Cashier.GetCurrentReceipt().CardMisc4 = e.TotalAmount.ToString("0.00");
			// Gratuity and CardMisc5 are written only for a positive ExtraAmount. Zero leaves
			// whatever the receipt already held.
			if (e.ExtraAmount > 0.00M)
			{
				Cashier.GetCurrentReceipt().CardMisc5 = e.ExtraAmount.ToString("0.00");
				Cashier.GetCurrentReceipt().Gratuity = e.ExtraAmount;
			}

			Cashier.GetCurrentReceipt().CardCardNumber = e.CardNumber;
			Cashier.GetCurrentReceipt().CardValidTo = ""; // Ej i bruk längre
			Cashier.GetCurrentReceipt().CardProduct = e.Product;
			Cashier.GetCurrentReceipt().CardAccountType = e.AccountType;

			Cashier.GetCurrentReceipt().CardAuthInfo = e.CardAuthInfo;
			Cashier.GetCurrentReceipt().CardReferenceNo = e.ReferenceNo;
			Cashier.GetCurrentReceipt().CardAID = e.AID;
			Cashier.GetCurrentReceipt().CardTVR = e.TVR;
			Cashier.GetCurrentReceipt().CardTSI = e.TSI;
			Cashier.GetCurrentReceipt().CardPSN = e.PSN;
			Cashier.GetCurrentReceipt().CardAcquirerId = e.AcquirerId;

			Cashier.GetCurrentReceipt().CardTransactionId = e.TransactionId;
			Cashier.GetCurrentReceipt().CardEntryMode = e.EntryMode;
			Cashier.GetCurrentReceipt().CardVerificationMode = e.VerificationMethodString;

			// The customer copy rows are stored on the receipt here rather than printed.
			Cashier.GetCurrentReceipt().CardReciptContent = GetCustomerReceipt(e);

			// DCC fields are copied only when HasDcc is set. Otherwise the receipt keeps its
			// earlier DCC values.
			if (e.HasDcc)
			{
				Cashier.GetCurrentReceipt().CardHasDcc = e.HasDcc;
				Cashier.GetCurrentReceipt().CardDccAmount = e.DccAmount;
				Cashier.GetCurrentReceipt().CardDccCurrencyExponent = e.DccCurrencyExponent;
				Cashier.GetCurrentReceipt().CardDccCurrencyCode = e.DccCurrencyCode;
				Cashier.GetCurrentReceipt().CardDccCurrencySymbol = e.DccCurrencySymbol;
				Cashier.GetCurrentReceipt().CardDccExchangeRate = e.DccExchangeRate;
				Cashier.GetCurrentReceipt().CardDccMarginRate = e.DccMarginRate;
				Cashier.GetCurrentReceipt().CardDccMerchantDisclaimer = e.DccMerchantDisclaimer;
				Cashier.GetCurrentReceipt().CardDccCardholderDisclaimer = e.DccCardholderDisclaimer;
			}

			// Runs after the receipt fields are set and before the success flag, so it also
			// completes before the waiting Transaction returns.
			Resolver.SetAccountFromAID(e.AID);

			lock (DavyJonesLocker)
			{
				TransactionSuccessfull = 1;
				OngoingTransaction = 0;
			}
		}

		/// <summary>
		/// Clears OngoingTransaction to end CloseBatch's wait. settlmentSuccessfull stays at the 0
		/// that CloseBatch set, so CloseBatch returns 0. TransactionSuccessfull is cleared as well,
		/// though CloseBatch does not read it.
		/// </summary>
		private void belrirex_SettleFailed(object sender, Dradario.Isupos.Belrirex.Lib.DataModel.ErrorEventArgs e)
		{
			log.Debug("Settle Failed");
			lock (DavyJonesLocker)
			{
				TransactionSuccessfull = 0;
				OngoingTransaction = 0;
			}
		}

		/// <summary>
		/// Builds the settlement report from company details, merchant, terminal and acquirer ids,
		/// batch reference, the covered period and one row per card total string. It prints only
		/// when the current CloseBatch asked for it. In both cases it sets settlmentSuccessfull to
		/// 1 and clears OngoingTransaction last, so CloseBatch returns 1 after any printing is
		/// done.
		/// </summary>
		private void belrirex_SettleCompleted(object sender, SettleCompletedEventArgs e)
		{
			log.Debug("Settle Completed");
			var rows = new List<CardZReportEntry>();

			rows.Add(new CardZReportEntry { Field = "Settlement report", Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			string str = "";

			if (string.IsNullOrWhiteSpace(Legal.CompanyName) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyName, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyOrgNr) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyOrgNr, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine1) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine1, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyAddressLine2) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyAddressLine2, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPostalCode) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPostalCode, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyCity) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyCity, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyPhone) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyPhone, Data = "" });
			if (string.IsNullOrWhiteSpace(Legal.CompanyFax) == false)
				rows.Add(new CardZReportEntry { Field = Legal.CompanyFax, Data = "" });
			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			str = e.MerchantId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Butik: " + str, Data = "" });

			str = e.TerminalId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Term:  " + str, Data = "" });

			str = e.AcquirerId;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "AcqId: " + str, Data = "" });

			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			str = e.BatchReference;
			if (String.IsNullOrWhiteSpace(str) == false)
				rows.Add(new CardZReportEntry { Field = "Batch: " + str, Data = "" });

			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			// Terminal timestamps are twelve digits with no separators: two-digit year, month,
			// day, hour, minute and second. They are reprinted with a four-digit year and without
			// seconds. ParseExact with InvariantCulture accepts only that exact shape.
			var d1 = DateTime.ParseExact(e.FromTimestamp, "yyMMddHHmmss", CultureInfo.InvariantCulture);
			var d2 = DateTime.ParseExact(e.ToTimestamp, "yyMMddHHmmss", CultureInfo.InvariantCulture);

			rows.Add(new CardZReportEntry { Field = "From: " + d1.ToString("yyyy-MM-dd HH:mm"), Data = "" });
			rows.Add(new CardZReportEntry { Field = "To:   " + d2.ToString("yyyy-MM-dd HH:mm"), Data = "" });

			rows.Add(new CardZReportEntry { Field = "", Data = "" });

			// Each CardTotals string becomes one printed row, passed through unchanged.
			e.CardTotals.ForEach(r =>
			{
				rows.Add(new CardZReportEntry { Field = r, Data = "" });
			});

			if (printReconciliationReport)
				Cashier.PrintCardZReport(rows, null, "Kortintegration Z-Dagrapport");

			lock (DavyJonesLocker)
			{
				settlmentSuccessfull = 1;
				OngoingTransaction = 0;
			}

		}

		/// <summary>
		/// Ends MalfunctionReversal's wait without printing anything. The failure shows only as
		/// TransactionSuccessfull staying at 0.
		/// </summary>
		private void belrirex_ReversalFailed(object sender, TransactionEndedEventArgs e)
		{
			log.Debug("Reversal Failed");
			lock (DavyJonesLocker)
			{
				TransactionSuccessfull = 0;
				OngoingTransaction = 0;
			}
		}

		/// <summary>
		/// Marks success and clears OngoingTransaction before printing the customer copy of the
		/// reversal. Its header reads as a reversal when the event's type is reversal.
		/// </summary>
		private void belrirex_ReversalCompleted(object sender, TransactionEndedEventArgs e)
		{
			log.Debug("Reversal Completed");
			lock (DavyJonesLocker)
			{
				TransactionSuccessfull = 1;
				OngoingTransaction = 0;
			}

			Cashier.PrintCardZReport(GetCustomerReceipt(e), null, "Kortintegration Z-Dagrapport");
			return;
		}

		/// <summary>
		/// This handler and the ones below up to belrirex_BeforeDisplayError are subscribed in the
		/// constructor but empty, apart from the two control panel lock handlers. These events
		/// change no state here.
		/// </summary>
		private void belrirex_ForcedCancel(object sender, EventArgs e)
		{
		}

		private void belrirex_DisplayUpdated(object sender, DisplayEventArgs e)
		{
		}

		private void belrirex_DisplayError(object sender, ErrorDisplayEventArgs e)
		{
		}

		private void belrirex_DisconnectionFailed(object sender, Dradario.Isupos.Belrirex.Lib.DataModel.ErrorEventArgs e)
		{
		}

		private void belrirex_Disconnected(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Locks the cashier while the terminal control panel is shown. belrirex_ControlPanelHidden
		/// unlocks it again.
		/// </summary>
		private void belrirex_ControlPanelShown(object sender, EventArgs e)
		{
			Cashier.Lock();
		}

		private void belrirex_ControlPanelHidden(object sender, EventArgs e)
		{
			Cashier.Unlock();
		}

		private void belrirex_ConnectionFailed(object sender, Dradario.Isupos.Belrirex.Lib.DataModel.ErrorEventArgs e)
		{
		}

		private void belrirex_Connected(object sender, EventArgs e)
		{
		}

		private void belrirex_BeforeDisplayError(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Does nothing if the component already reports a connection. Otherwise it builds
		/// ClientInformation from cashier settings, assigns it to ClientInfo, and then calls
		/// Connect on the component.
		/// </summary>
		public void Connect()
		{
			if (belrirex.ConnectionStatus() == true)
				return;
			ClientInformation ci;
			// Serial mode falls back to COM1 at 19200 baud. Ethernet mode needs BelrirexPort and
			// BelrirexIP to be set.
			if (Cashier.GetSetting("BelrirexUseSerial", false))
			{
				ci = new ClientInformation
				{
					ConnectionType = TerminalConnectionType.Serial,
					DialogOption = '1',
					LogPath = Cashier.CommonAppDataPath + @"\Logfiles",
					CurrencyCode = LocaleManager.BelrirexCurrencyCode,
					ComPort = Cashier.GetSetting("BelrirexComPort", 1),
					BaudRate = Cashier.GetSetting("BelrirexBaudRate", 19200),
				};
			}
			else
			{
				// In Ethernet mode the port setting has no default and the IP comes from a string
				// setting. ExternalNetworking defaults to true.
				ci = new ClientInformation
				{
					ConnectionType = TerminalConnectionType.Ethernet,
					DialogOption = '1',
					LogPath = Cashier.CommonAppDataPath + @"\Logfiles",
					CurrencyCode = LocaleManager.BelrirexCurrencyCode,
					Port = (int)Cashier.GetSetting("BelrirexPort"),
					IpAddress = Cashier.GetSettingString("BelrirexIP"),
					ExternalNetworking = Cashier.GetSetting("BelrirexExternalNetworking", true)
				};
			}
			belrirex.ClientInfo = ci;
			belrirex.Connect();
		}

		public void Disconnect()
		{
			belrirex.Disconnect();
		}


		/// <summary>
		/// Runs a payment or refund and blocks until the terminal reports the end. Returns true
		/// only if belrirex_TransactionCompleted ran.
		/// </summary>
		public bool Transaction(decimal amount)
		{
			// Resets the shared state for this call. ignoreVoidException is cleared, so a
			// VoidTransaction event during a plain payment throws unless
			// Belrirex_TransactionAborted sets the flag again first.
			lock (DavyJonesLocker)
			{
				TransactionSuccessfull = 0;
				OngoingTransaction = 1;
				ignoreVoidException = false;
				voidTransactionErrorType = VoidTransactionErrorType.Transaction;
			}
			try
			{
				// Positive amounts start a payment. Zero and negative amounts start a refund of
				// the negated amount: -150.00 refunds 150.00, and 0 calls Refund(0).
				if (amount > 0)
					belrirex.Transaction(amount);
				else
					belrirex.Refund(-amount);
				bool working = true;
				while (working)
				{
					// Polls every 250 ms and calls DoEvents, so the Windows Forms message queue
					// keeps being processed while this call blocks. The loop ends only when a
					// handler sets OngoingTransaction to 0, and there is no timeout.
					System.Threading.Thread.Sleep(250);
					System.Windows.Forms.Application.DoEvents();
					lock (DavyJonesLocker)
					{
						if (OngoingTransaction == 0)
							working = false;
					}
				}
			}
			catch
			{
				// Any exception from starting or waiting ends the operation.
				// TransactionSuccessfull keeps its value, which is 0 unless a completion handler
				// has already run.
				lock (DavyJonesLocker)
				{
					OngoingTransaction = 0;
				}
			}
			bool returnValue = false;
			lock (DavyJonesLocker)
			{
				if (TransactionSuccessfull != 0)
				{
					returnValue = true;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Reverses the last transaction the component remembers and blocks until the reversal
		/// ends. With no LastInternalReference, it only shows an alert and leaves all state
		/// untouched. It returns nothing, so the outcome shows only in TransactionSuccessfull and
		/// in the receipt printed by belrirex_ReversalCompleted.
		/// </summary>
		public void MalfunctionReversal()
		{
			if (string.IsNullOrWhiteSpace(belrirex.LastInternalReference) == true)
			{
				Cashier.UI.AlertThem(Tr.Tr("Det går inte att makulera något tidigare köp, eftersom det inte har varit något tidigare köp sedan omstart av kassan."), Tr.Tr("Makulering omöjlig"), MessageIcon.None, false);
				return;
			}
			lock (DavyJonesLocker)
			{
				TransactionSuccessfull = 0;
				OngoingTransaction = 1;
				// ignoreVoidException is not touched here. It stays as the caller left it: true on
				// the Belrirex_TransactionAborted path, and whatever an earlier operation left
				// otherwise.
				voidTransactionErrorType = VoidTransactionErrorType.Reversal;
			}
			try
			{
				belrirex.Reversal();
				bool working = true;
				while (working)
				{
					System.Threading.Thread.Sleep(250);
					System.Windows.Forms.Application.DoEvents();
					lock (DavyJonesLocker)
					{
						if (OngoingTransaction == 0)
							working = false;
					}
				}
			}
			catch
			{
				lock (DavyJonesLocker)
				{
					OngoingTransaction = 0;
				}
			}
		}

		/// <summary>
		/// Opens the component's control panel. The panel's shown and hidden events lock and unlock
		/// the cashier, and its buttons lead back into CloseBatch and MalfunctionReversal.
		/// </summary>
		public void ShowControlPanel()
		{
			belrirex.ShowControlPanel();
		}

		/// <summary>
		/// Runs a settlement and blocks until belrirex_SettleCompleted or belrirex_SettleFailed
		/// clears OngoingTransaction. It then returns 1 if the settlement completed and 0
		/// otherwise. print decides whether the reconciliation report is printed.
		/// </summary>
		public int CloseBatch(bool print)
		{
			lock (DavyJonesLocker)
			{
				settlmentSuccessfull = 0;
				OngoingTransaction = 1;
				// A VoidTransaction event during settlement is allowed and shows the settlement
				// alert instead of throwing.
				ignoreVoidException = true;
				voidTransactionErrorType = VoidTransactionErrorType.Settle;
			}
			// Written outside the lock but before Settle starts, so the completion handler for
			// this settlement reads the value passed in here.
			printReconciliationReport = print;
			belrirex.Settle(true);
			// Same 250 ms polling as in Transaction. There is no catch here, so an exception from
			// Settle or the loop reaches the caller.
			bool working = true;
			while (working)
			{
				System.Threading.Thread.Sleep(250);
				System.Windows.Forms.Application.DoEvents();
				lock (DavyJonesLocker)
				{
					if (OngoingTransaction == 0)
						working = false;
				}
			}
			int returnValue = 0;
			lock (DavyJonesLocker)
			{
				returnValue = settlmentSuccessfull;
			}
			return returnValue;
		}

	}
}
