/*
 * Wraps a Payworks terminal object so the cashier code can connect, take card payments and
 * refunds, show the terminal's control panel and request reversals. The constructor subscribes a
 * handler to each terminal event, and Connect builds the client settings before connecting.
 * Transaction sets OperationalStatus to OngoingTransaction, starts a payment or refund, and keeps
 * the UI responsive until a handler moves the status elsewhere; it then returns the
 * transactionSuccessfull flag that handler set. Handlers that end a transaction either copy card
 * data onto the current receipt or print receipts. Connection handlers change the status only
 * outside a transaction, so a connection event cannot end the wait early.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using Dradario.Isupos.PayworksLib.DataModel;
using System.Windows.Forms;
using Dradario.Isupos.Client.ReceiptPrinting;
using Dradario.Isupos.Client.Base.Modules.EMV;
using System.Threading;

namespace Dradario.Isupos.Client.Base.Modules
{
	public class PayworksTerminal
	{
		Dradario.Isupos.PayworksLib.Terminal miura;
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Set by the transaction and reversal handlers and returned by Transaction once its wait
		/// loop ends; between transactions it keeps the last outcome.
		/// </summary>
		bool transactionSuccessfull;

		/// <summary>
		/// Shared state between Transaction's polling loop and the event handlers: the loop runs
		/// while this equals OngoingTransaction, and a handler ends the wait by setting Connected,
		/// or Ready for an invalid refund pin.
		/// </summary>
		public OperationalStatusEnum OperationalStatus;

		/// <summary>
		/// Every handler is attached here, before Connect or Transaction can be called, so terminal
		/// events raised by those calls always have a receiver.
		/// </summary>
		public PayworksTerminal()
		{
			miura = new Isupos.PayworksLib.Terminal();

			// Connecting
			miura.Connected += new EventHandler<EventArgs>(miura_Connected);
			miura.ConnectionFailed += new EventHandler<ErrorEventArgs>(miura_ConnectionFailed);

			// Disconnecting
			miura.Disconnected += new EventHandler<EventArgs>(miura_Disconnected);
			miura.DisconnectionFailed += new EventHandler<ErrorEventArgs>(miura_DisconnectionFailed);

			miura.ReversalCompleted += new EventHandler<TransactionEndedEventArgs>(miura_ReversalCompleted);
			miura.ReversalFailed += new EventHandler<TransactionEndedEventArgs>(miura_ReversalFailed);

            miura.TransactionCompleted += new EventHandler<TransactionEndedEventArgs>(miura_TransactionCompleted);
            miura.TransactionFailed += new EventHandler<TransactionEndedEventArgs>(miura_TransactionFailed);
            miura.TransactionFormHidden += new EventHandler<EventArgs>(miura_TransactionFormHidden);
            miura.TransactionFormShown += new EventHandler<EventArgs>(miura_TransactionFormShown);

            miura.ControlPanelShown += new EventHandler<EventArgs>(miura_ControlPanelShown);
            miura.ControlPanelHidden += new EventHandler<EventArgs>(miura_ControlPanelHidden);

            miura.VoidTransaction += new EventHandler<EventArgs>(miura_VoidTransaction);
			miura.ForcedCancel += new EventHandler<EventArgs>(miura_ForcedCancel);

			miura.DisplayError += new EventHandler<ErrorDisplayEventArgs>(miura_DisplayError);

			miura.InvalidRefundPin += new EventHandler<EventArgs>(miura_InvalidRefundPin);
        }

        /// <summary>
        /// Ends a pending refund as a failure: leaving OngoingTransaction releases the wait in
        /// Transaction, which then returns false, and the cashier lock taken there is released.
        /// </summary>
        void miura_InvalidRefundPin(object sender, EventArgs e)
        {
            OperationalStatus = OperationalStatusEnum.Ready;

			transactionSuccessfull = false;

            Cashier.Unlock();
        }

        /// <summary>
        /// Prints a fixed cancel notice on the card receipt path. Assuming the translations hold no
        /// newline, splitting "\n\nFEL\n===\n\n&lt;message&gt;\n\n" on '\n' yields 8 entries: two
        /// blank lines, the heading, the underline, a blank, the message and two trailing blanks.
        /// </summary>
        void miura_ForcedCancel(object sender, EventArgs e)
        {
            log.Debug("** ForcedCancel");

			transactionSuccessfull = false;

			string failString = "\n\n" + Translation.Manager.Tr("FEL") + "\n===\n\n" + Translation.Manager.Tr("Transaktionen har avbrutits.") + "\n\n";

			List<CardZReportEntry> o = new List<CardZReportEntry>();
			foreach (string s in failString.Split('\n'))
			{
				o.Add(new CardZReportEntry() { Data = s });
			}
			Cashier.PrintCardReceipt(o);

			OperationalStatus = OperationalStatusEnum.Connected;
        }

        void miura_DisplayError(object sender, ErrorDisplayEventArgs e)
        {
            log.Debug("** DisplayError");
        }

        /// <summary>
        /// Ends the wait in Transaction as a failure without printing anything.
        /// </summary>
        void miura_VoidTransaction(object sender, EventArgs e)
        {
            log.Debug("** VoidTransaction");

			transactionSuccessfull = false;

			OperationalStatus = OperationalStatusEnum.Connected;
        }

        /// <summary>
        /// Releases the lock taken by ShowControlPanel.
        /// </summary>
        void miura_ControlPanelHidden(object sender, EventArgs e)
        {
            log.Debug("** ControlPanelHidden");
			Cashier.Unlock();
        }

        void miura_ControlPanelShown(object sender, EventArgs e)
        {
            log.Debug("** ControlPanelShown");
        }

        void miura_TransactionFormShown(object sender, EventArgs e)
        {
            log.Debug("** TransactionFormShown");
        }

        /// <summary>
        /// Releases the cashier lock when the terminal's transaction form closes; this is separate
        /// from the status change that ends Transaction's wait.
        /// </summary>
        void miura_TransactionFormHidden(object sender, EventArgs e)
        {
            log.Debug("** TransactionFormHidden");

			Cashier.Unlock();
        }

		/// <summary>
		/// A status other than OngoingTransaction is only logged; the failure is still recorded and
		/// both receipts printed. Customer and merchant receipts are printed in that order, each
		/// split on '\n' into one entry per line.
		/// </summary>
		void miura_TransactionFailed(object sender, TransactionEndedEventArgs e)
		{
			log.Debug("** TransactionFailed");

			if (OperationalStatus != OperationalStatusEnum.OngoingTransaction)
			{
				log.Error("***************** SHEIT, Operational status is WRONG: " + OperationalStatus.ToString());
			}

			log.Debug("Payworks reported transaction as failed.");

			transactionSuccessfull = false;

			List<CardZReportEntry> o = new List<CardZReportEntry>();
			foreach (string s in e.CustomerReceiptString.Split('\n'))
			{
				o.Add(new CardZReportEntry() { Data = s });
			}
			Cashier.PrintCardReceipt(o);

			o = new List<CardZReportEntry>();
			foreach (string s in e.MerchantReceiptString.Split('\n'))
			{
				o.Add(new CardZReportEntry() { Data = s });
			}
			Cashier.PrintCardReceipt(o);

			OperationalStatus = OperationalStatusEnum.Connected;
		}

		/// <summary>
		/// Fills the current receipt from the event and sets the status last, so Transaction
		/// returns true only after every card field is in place. GetCurrentReceipt is called again
		/// for each field rather than cached.
		/// </summary>
		void miura_TransactionCompleted(object sender, TransactionEndedEventArgs e)
		{
			log.Debug("** TransactionCompleted");

			if (OperationalStatus != OperationalStatusEnum.OngoingTransaction)
			{
				log.Error("***************** SHEIT, Operational status is WRONG: " + OperationalStatus.ToString());
			}

			log.Debug("Payworks reported transaction as completed.");

			transactionSuccessfull = true;

            Cashier.GetCurrentReceipt().CardBank = e.Bank;
			Cashier.GetCurrentReceipt().CardMerchantId = e.MerchantId;
			Cashier.GetCurrentReceipt().CardTerminalId = e.TerminalId;
			Cashier.GetCurrentReceipt().CardPinUsed = "Pin used";

			// The comparison ignores case, so "Payment" and "PAYMENT" also get the translated
			// purchase label; any other type is stored exactly as received.
			if (e.TransactionType.ToLower() == "payment")
			{
				Cashier.GetCurrentReceipt().CardMisc1 = Translation.Manager.Tr("KÖP");
			}
			else
			{
				Cashier.GetCurrentReceipt().CardMisc1 = e.TransactionType;
			}

			Cashier.GetCurrentReceipt().CardMisc2 = e.CurrencyCode;
			// Amounts are formatted with two decimals, for example 12.5M becomes "12.50", using
			// the current culture's decimal separator.
			Cashier.GetCurrentReceipt().CardMisc3 = e.Amount.ToString("0.00");
			Cashier.GetCurrentReceipt().CardMisc4 = e.TotalAmount.ToString("0.00");

			// A zero or negative extra amount leaves CardMisc5 and Gratuity as they were on the
			// receipt.
			if (e.ExtraAmount > 0.00M)
			{
				Cashier.GetCurrentReceipt().CardMisc5 = e.ExtraAmount.ToString("0.00");
				Cashier.GetCurrentReceipt().Gratuity = e.ExtraAmount;
			}

			Cashier.GetCurrentReceipt().CardCardNumber = e.CardNumber;
			Cashier.GetCurrentReceipt().CardValidTo = "";
			Cashier.GetCurrentReceipt().CardProduct = e.Product;
			Cashier.GetCurrentReceipt().CardAccountType = "";
			Cashier.GetCurrentReceipt().CardAuthInfo = e.AuthInfo;
			Cashier.GetCurrentReceipt().CardReferenceNo = e.ReferenceNo;
			Cashier.GetCurrentReceipt().CardAID = e.AID;
            
            Resolver.SetAccountFromAID(e.AID);
            
            Cashier.GetCurrentReceipt().CardMisc6 = e.Source;

			// If PWID has one element, only CardMisc7 is set before the index error is swallowed;
			// if it is empty or null, neither field is set.
			try
			{
				Cashier.GetCurrentReceipt().CardMisc7 = e.PWID[0];
				Cashier.GetCurrentReceipt().CardMisc8 = e.PWID[1];
			}
			catch { }

			Cashier.GetCurrentReceipt().CardMisc9 = e.Subject;

			// The merchant receipt is stored on the receipt here rather than printed, unlike the
			// failure and reversal handlers.
			List<CardZReportEntry> o = new List<CardZReportEntry>();
			foreach (string s in e.MerchantReceiptString.Split('\n'))
			{
				o.Add(new CardZReportEntry() { Data = s });
			}
			Cashier.GetCurrentReceipt().CardReciptContent = o;

			// The signature flag is only ever set to true here, never cleared.
			if (e.SignatureRequiredOnMerchantReceipt)
			{
				Cashier.GetCurrentReceipt().CustomerSignature = true;
			}

			OperationalStatus = OperationalStatusEnum.Connected;
		}

		/// <summary>
		/// Reversal outcomes print both receipts and set Connected whether or not a Transaction
		/// wait is running, since MalfunctionReversal starts no wait.
		/// </summary>
		void miura_ReversalFailed(object sender, TransactionEndedEventArgs e)
		{
			log.Debug("** ReversalFailed");

			transactionSuccessfull = false;

			List<CardZReportEntry> o = new List<CardZReportEntry>();
			foreach (string s in e.CustomerReceiptString.Split('\n'))
			{
				o.Add(new CardZReportEntry() { Data = s });
			}
			Cashier.PrintCardReceipt(o);

			o = new List<CardZReportEntry>();
			foreach (string s in e.MerchantReceiptString.Split('\n'))
			{
				o.Add(new CardZReportEntry() { Data = s });
			}
			Cashier.PrintCardReceipt(o);

			OperationalStatus = OperationalStatusEnum.Connected;
		}

		void miura_ReversalCompleted(object sender, TransactionEndedEventArgs e)
		{
			log.Debug("** ReversalCompleted");

			// A successful reversal sets the flag true; it reaches a caller only if Transaction
			// happens to be waiting.
			transactionSuccessfull = true;

			List<CardZReportEntry> o = new List<CardZReportEntry>();
			foreach (string s in e.CustomerReceiptString.Split('\n'))
			{
				o.Add(new CardZReportEntry() { Data = s });
			}
			Cashier.PrintCardReceipt(o);

			o = new List<CardZReportEntry>();
			foreach (string s in e.MerchantReceiptString.Split('\n'))
			{
				o.Add(new CardZReportEntry() { Data = s });
			}
			Cashier.PrintCardReceipt(o);

			OperationalStatus = OperationalStatusEnum.Connected;
		}

		void miura_DisconnectionFailed(object sender, ErrorEventArgs e)
		{
			log.Debug("** DisconnectionFailed");
			// A failed disconnect leaves the terminal connected, so the status goes back to
			// Connected unless a transaction is in progress.
			if (OperationalStatus != OperationalStatusEnum.OngoingTransaction) { OperationalStatus = OperationalStatusEnum.Connected;  }
		}

		void miura_Disconnected(object sender, EventArgs e)
		{
			log.Debug("** Disconnected");
			// The OngoingTransaction guard keeps a disconnect from ending Transaction's wait with
			// a stale result; the transaction handlers alone end it.
			if (OperationalStatus != OperationalStatusEnum.OngoingTransaction) { OperationalStatus = OperationalStatusEnum.Disconnected; }
		}

		void miura_ConnectionFailed(object sender, ErrorEventArgs e)
		{
			log.Debug("** ConnectionFailed");
			// A failed connection sets Disconnected, as does Disconnected, while DisconnectionFailed
			// sets Connected.
			if (OperationalStatus != OperationalStatusEnum.OngoingTransaction) { OperationalStatus = OperationalStatusEnum.Disconnected; }
		}

		void miura_Connected(object sender, EventArgs e)
		{
			log.Debug("** Connected");
			// Same guard as the other connection handlers: during a transaction the status is left
			// for the transaction handlers to change.
			if (OperationalStatus != OperationalStatusEnum.OngoingTransaction) { OperationalStatus = OperationalStatusEnum.Connected; }
        }

        /// <summary>
        /// Every client setting is reread on each call. The direct casts require
        /// PayworksTestEnvironment and PayworksAutoBindTerminal to hold bools, PayworksServerPort
        /// an int and PayworksRefundPin a string; only EnableTipping has a default, false.
        /// </summary>
        public void Connect()
        {
            miura.ClientInfo = new ClientInformation
            {
                CardReaderId = Cashier.GetSettingString("PayworksCardReaderID"),
                Environment = ((bool)Cashier.GetSetting("PayworksTestEnvironment") ? PayworksEnvironment.Test : PayworksEnvironment.Live),
                MerchantId = Cashier.GetSettingString("PayworksMerchantID"),
                MerchantKey = Cashier.GetSettingString("PayworksMerchantKey"),
                ServerHost = Cashier.GetSettingString("PayworksServerHost"),
                ServerPort = (int)(Cashier.GetSetting("PayworksServerPort")),
                RefundPin = (string)Cashier.GetSetting("PayworksRefundPin"),
                AutoBindTerminal = (bool)Cashier.GetSetting("PayworksAutoBindTerminal"),
                SubMerchants = new Dictionary<string, SubMerchant>(),
                ServiceBaseURL = Cashier.GetSettingString("CentralServiceUrl"),
                CentralUserName = Cashier.GetSettingString("CentralServiceUsername"),
                CentralPassword = Cashier.GetSettingString("CentralServicePassword"),
                EnableTipping = Cashier.GetSetting<bool>("PayworksEnableTipping", false)
            };

            // Add submerchant payworks credentials
            foreach (Data.SubLegalEntity sub in SubLegal.Manager.GetList(false))
            {
                // Only entities with both a non-blank merchant ID and key are registered. Entries
                // are keyed by CompanyOrgNr, so two such entities sharing an org number make
                // Dictionary.Add throw before Connect is reached.
                if (!string.IsNullOrWhiteSpace(sub.PayworksMerchantID) && !string.IsNullOrWhiteSpace(sub.PayworksMerchantKey))
                {
                    miura.ClientInfo.SubMerchants.Add(sub.CompanyOrgNr, new SubMerchant { MerchantId = sub.PayworksMerchantID, MerchantKey = sub.PayworksMerchantKey });
                }
            }

            miura.Connect("");
        }

        public void Disconnect()
        {
            miura.Disconnect();
        }

        /// <summary>
        /// Blocks the caller until a handler ends the transaction. The sign selects the operation:
        /// -25.00 becomes Refund(25.00), while 0 and positive amounts go to Transaction.
        /// </summary>
        public bool Transaction(decimal amount, string legalEntity)
        {
            Cashier.Lock();
            OperationalStatus = OperationalStatusEnum.OngoingTransaction;

            // Initiate
            if (amount < 0)
            {
                miura.Refund(-amount, "", legalEntity);
            }
            else
            {
                miura.Transaction(amount, "", legalEntity);
            }

            log.Debug("Payworks transaction started. OperationalStatus: " + OperationalStatus.ToString());

            // Wait for the transaction to finish
            while (OperationalStatus == OperationalStatusEnum.OngoingTransaction)
            {
                // DoEvents processes queued window messages so the form and any handlers raised on
                // the UI thread can run, and the 100 ms sleep limits polling. The loop exits only
                // when some handler changes OperationalStatus.
                Application.DoEvents();
                Thread.Sleep(100);
            }

            log.Debug("Payworks transaction finished with status: " + transactionSuccessfull);

            return transactionSuccessfull;
        }

        public void ShowControlPanel()
        {
            // The matching unlock happens in the ControlPanelHidden handler.
            Cashier.Lock();
            miura.ShowControlPanel();
        }

        public void MalfunctionReversal()
        {
            // No lock is taken and no wait is started; the result arrives only through the
            // reversal handlers.
            miura.Reversal();
        }
    }
}
