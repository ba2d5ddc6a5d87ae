/*
 * Drives a COM payment terminal (CoBptiX3) and gives each terminal command a .NET method. Init
 * must run first: it creates the event sink and the COM object, subscribes the sink to the
 * object's event connection point, and then opens an RS232 or LAN link. Transaction methods call
 * start with a numeric code, store that code in currentTransType and then send amounts. Receipt
 * and report methods replace one of the shared static Receipt properties with an empty Receipt
 * before making their API call. Dispose unsubscribes the sink and releases every COM reference in
 * turn.
 */
using System;
using System.Runtime.InteropServices;
using Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment.Protocol;
using System.Runtime.InteropServices.ComTypes;
using BPTI;
using log4net;
using log4net.Appender;
using log4net.Config;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment
{

	public class BabsPaylink
	{
		public const bool Logging = false;
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private bool _isDisposed;

		/// <summary>
		/// Holds the code last passed to start by Pay, Refund or CloseBatch; no other method
		/// changes it.
		/// </summary>
		protected int currentTransType;
		/// <summary>
		/// Token returned by Advise in Init; Dispose passes it to Unadvise, and 0 means there is no
		/// subscription to remove.
		/// </summary>
		protected int cookie;

		public BPTIEventSink eventSink;

		protected IConnectionPoint icp;

		protected CoBptiX3 Api;

        protected IConnectionPointContainer icpc;
		#region Properties

		/// <summary>
		/// The static receipts are shared by every instance, so a request from any instance
		/// replaces the receipt that another one is holding.
		/// </summary>
		public static Receipt CustomerReceipt { get; set; }

		public static Receipt MerchantReceipt { get; set; }

		public static Receipt BatchReceipt { get; set; }

		/// <summary>
		/// Reused by PrintConfig, CurrentBatch, UnsentTransactions and the four transaction-log
		/// methods, which set its Type to Batch or Other; each call overwrites the previous one.
		/// </summary>
		public static Receipt OtherReceipt { get; set; }

		protected Receipt _customerReceipt = new Receipt { Type = ReceiptType.Customer };

		protected Receipt _merchantReceipt = new Receipt { Type = ReceiptType.Merchant };

		public static bool CustomerReceiptDirectPrint { get; set; }

		public static bool MerchantReceiptDirectPrint { get; set; }

		public static bool BatchReceiptDirectPrint { get; set; }

		public BabsPaymentForm UI { get; set; }

		public string LanAddress { get; set; }

		public int LanPort { get; set; }

		public int ComPort { get; set; }

		public string RS232ConfigString { get; set; }

		public ConnectionType ConnectionMethod { get; set; }

		public string Command { get; set; }

		public void ExecCommand()
		{

		}

		#endregion

		#region Get

		/// <summary>
		/// Returns -1 before Init has created the sink and after Dispose has cleared it; otherwise
		/// it passes on the sink's value.
		/// </summary>
		public int LastStatus
		{
			get
			{

				if (this.eventSink != null)
				{
					return this.eventSink.LastStatus;
				}
				else
				{
					return -1;
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Repeated calls reuse the existing sink, COM object and subscription, and only redo the
		/// connection step; every other method dereferences Api, so calling them before Init
		/// throws.
		/// </summary>
		public void Init()
		{
            if (this.eventSink == null)
            {
                this.eventSink = new BPTIEventSink();
            }

	    this.WriteToLog("Class construct: CoBpTiClass");

			if (this.Api == null)
			{
				this.Api = new BPTI.CoBptiX3();
			}

			// The null check on icp means the sink is advised only once, so it never receives each
			// event twice.
			if (this.icp == null)
			{
				this.icpc = (IConnectionPointContainer) Api;

                Guid pid = typeof(BPTI.ICoBpTiX2Events).GUID;

                // Looks up the connection point by the GUID of the event interface; Advise then
                // hooks the sink to it and returns the cookie.
                this.icpc.FindConnectionPoint(ref pid, out this.icp);

				this.icp.Advise(eventSink, out this.cookie);
			}

			// Any ConnectionMethod other than RS232 or Lan leaves the terminal without a
			// connection.
			if (this.ConnectionMethod == ConnectionType.RS232)
			{
					WriteToLog("Api.initRs232: " + this.ComPort + ", " + this.RS232ConfigString);
					this.Api.initRs232(this.ComPort, this.RS232ConfigString);

			}
			else if (this.ConnectionMethod == ConnectionType.Lan)
			{
					WriteToLog("Api.initLan: " + this.LanAddress + ", " + this.LanPort);
					this.Api.initLan(this.LanAddress, this.LanPort);
			}
		}

		public void CloseBatch()
		{
			// Reset before start so the batch receipt starts out empty.
			BatchReceipt = new Receipt { Type = ReceiptType.Batch };

			WriteToLog("Api.start(4358)");
			this.currentTransType = 4358;
			this.Api.start(4358);
		}

		public void Open()
		{
			WriteToLog("Api.open");
			this.Api.open();
		}

		public void Cancel()
		{
			WriteToLog("Api.cancel");
			this.Api.cancel();
		}

		public void Close()
		{
			WriteToLog("Api.close");
			this.Api.close();
		}

		public void BatchReport()
		{
			WriteToLog("Api.batchReport");
			this.Api.batchReport();
		}

		/// <summary>
		/// Disconnects, waits one second, then terminates. Any exception is discarded, and if
		/// disconnect throws, terminate is never called.
		/// </summary>
		public void Terminate()
		{
			try
			{
				this.Api.disconnect();
				System.Threading.Thread.Sleep(1000);
				this.Api.terminate();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// MagStripeYes and MagStripeNo differ only in the middle argument they pass to
		/// sendCardData.
		/// </summary>
		public void MagStripeYes()
		{
			this.Api.sendCardData("", "0", "");
		}

		public void MagStripeNo()
		{
			this.Api.sendCardData("", "2026", "");
		}

		/// <summary>
		/// With pDisposing false, this only marks the object disposed and releases nothing; after
		/// the first call, later calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool pDisposing)
		{
			if (!this._isDisposed)
			{
				if (pDisposing)
				{
					// Unadvise has to come before icp is released, because it needs a live
					// connection point.
					if (this.cookie > 0 && this.icp != null)
					{
						this.icp.Unadvise(this.cookie);
						this.cookie = 0;
					}

					if (this.icp != null)
					{
						Marshal.ReleaseComObject(this.icp);
						this.icp = null;
					}

					if (this.icpc != null)
					{
						Marshal.ReleaseComObject(this.icpc);
						this.icpc = null;
					}

					if (this.Api != null)
					{
						// FinalReleaseComObject drops every wrapper reference count at once,
						// rather than one as ReleaseComObject does.
						Marshal.FinalReleaseComObject(this.Api);
						this.Api = null;
					}

					if (this.eventSink != null)
					{
						Marshal.ReleaseComObject(this.eventSink);
						this.eventSink = null;
					}
				}

				this._isDisposed = true;
			}
		}


        public void SendCardData(string card, string expireData, string cvv)
        {
            WriteToLog("Api.sendCardData");
            this.Api.sendCardData("", "", "");
        }

        /// <summary>
        /// start must come before sendAmounts so the amounts go to this refund; Pay follows the
        /// same steps with its own code.
        /// </summary>
        public void Refund(int amount, int vat, int cashBack)
        {
            WriteToLog("Api.start(4353)");
            this.currentTransType = 4353;
            this.Api.start(4353);
            WriteToLog("Api.sendAmounts: " + amount + ", " + vat + ", " + cashBack);
            this.Api.sendAmounts(amount, vat, cashBack);
        }

		public void Pay(int amount, int vat, int cashBack)
		{
			WriteToLog("Api.start(4352)");
			this.currentTransType = 4352;
			this.Api.start(4352);
			WriteToLog("Api.sendAmounts: " + amount + ", " + vat + ", " + cashBack);
			this.Api.sendAmounts(amount, vat, cashBack);
		}


		public void CustReceipt()
		{
			CustomerReceipt = new Receipt { Type = ReceiptType.Customer };

			WriteToLog("Api.customerReceipt");
			this.Api.customerReceipt();
		}

		public void MerchReceipt()
		{
			MerchantReceipt = new Receipt { Type = ReceiptType.Merchant };

			WriteToLog("Api.merchantReceipt");
			this.Api.merchantReceipt();
		}


		public void PrintConfig()
		{
			OtherReceipt = new Receipt { Type = ReceiptType.Other };

			this.Api.terminalConfig();
			WriteToLog("Api.terminalConfig");
		}

		public void End()
		{
			WriteToLog("Api.end");
			this.Api.end();
		}

		public void Test()
		{
			WriteToLog("Api.testHostConnection");
			this.Api.testHostConnection();
		}

		/// <summary>
		/// Makes the same call as End, but does not write to the log.
		/// </summary>
		public void RestartTransaction()
		{
			this.Api.end();
		}

		public void SendApprovalCode(string code)
		{
			this.Api.sendApprovalCode(code);
		}

		public void CurrentBatch()
		{
			OtherReceipt = new Receipt { Type = ReceiptType.Batch };

			this.Api.currentBatch();
			WriteToLog("Api.currentBatch");
		}

		public void UnsentTransactions()
		{
			OtherReceipt = new Receipt { Type = ReceiptType.Other };

			this.Api.unsentTransactions();
			WriteToLog("Api.unsentTransactions");
		}


		/// <summary>
		/// DetailedTransLogByNbr and TotalTransLogByNbr differ only in the first argument to
		/// transLogByNbr and in the receipt Type they set; the two by-period methods differ in the
		/// same way.
		/// </summary>
		public void DetailedTransLogByNbr(int i)
		{
			OtherReceipt = new Receipt { Type = ReceiptType.Other };

			this.Api.transLogByNbr(11, i);
			WriteToLog("Api.transLogByNbr (11)");
		}

		public void TotalTransLogByNbr(int i)
		{
			OtherReceipt = new Receipt { Type = ReceiptType.Batch };

			this.Api.transLogByNbr(12, i);
			WriteToLog("Api.transLogByNbr (12)");
		}

		public void DetailedtransLogByPeriod(string from, string to)
		{
			OtherReceipt = new Receipt { Type = ReceiptType.Batch };

			this.Api.transLogByPeriod(21, from, to);
			WriteToLog("Api.transLogByPeriod (21)");
		}

		public void TotaltransLogByPeriod(string from, string to)
		{
			OtherReceipt = new Receipt { Type = ReceiptType.Batch };

			this.Api.transLogByPeriod(22, from, to);
			WriteToLog("Api.transLogByPeriod (22)");
		}

		public void WriteToLog(string info)
		{
		}
		#endregion
	}
}
