namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
	using System;
	using System.Reflection;
	using System.Threading.Tasks;
	using System.Linq;
	using log4net;
	using ralveRex.Lib.Std.Integrations.PaymentMethods;
	using ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps;
	using ralveRex.Lib.Std.RestApiClient;
	using VippsVippsSettings = ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.VippsSettings;

	/// <summary>
	/// Represents a Vipps transaction.
	/// </summary>
	/// <remarks>Provides basic functionality to create a new transaction object and keep track of its state.</remarks>
	public abstract class TerminalTransaction : IDisposable
	{
		/// <summary>
		/// Logger of the transaction.
		/// </summary>
		protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

		/// <summary>
		/// Progress dialog associated to the transaction.
		/// </summary>
		protected ProgressDialog _progressDialog;

		/// <summary>
		/// Task that will contain the Vipps transaction state.
		/// </summary>
		protected Task _transactionExecutionTask = Task.CompletedTask;

		/// <summary>
		/// Transaction information to be displayed to the cashier.
		/// </summary>
		protected PaymentTransactionResult _transactionResult = new PaymentTransactionResult(CancelationReason.None, VippsPaymentStatus.Unknown);

		/// <summary>
		/// Connected cashier name.
		/// </summary>
		protected readonly string _cashierTag;

		/// <summary>
		/// Creates a new instance of the <see cref="TerminalTransaction"/> class.
		/// </summary>
		protected TerminalTransaction(string cashierTag)
		{
			_cashierTag = cashierTag;
		}

		private bool _disposed;

		/// <summary>
		/// Long tansaction status definition for the dialog to meet stakeholders requirements.
		/// </summary>
		public static bool LongLivingEnabled =>
			Cashier.VippsPayment.ExtraInformation.FirstOrDefault(e => e.Key.ToLower() == "expireafterminutes").Key != null &&
			Cashier.VippsPayment.ExtraInformation.FirstOrDefault(e => e.Key.ToLower() == "expireafterminutes").Value != null;

		/// <summary>
		/// Executes the transaction asynchronously.
		/// </summary>
		/// <returns>Transaction information representing the terminal result.</returns>
		public abstract Task<PaymentTransactionResult> ExecuteAsync();

		/// <summary>
		/// Instantiates the progress dialog.
		/// </summary>
		protected virtual void CreateProgressDialog()
		{
			_progressDialog = new ProgressDialog();
		}

		/// <summary>
		/// Builds the Vipps settings required by the Vipps API.
		/// </summary>
		/// <returns>Vipps settings.</returns>
		protected static VippsVippsSettings BuildVippsSettings()
		{
			// Settings missing from the till fall back to empty strings. The currency is the
			// default value of VippsCurrency.
			return new VippsVippsSettings(
				Cashier.GetSetting<string>("CentralServiceUrl", string.Empty),
				new ClientAuthentication
				{
					AuthenticationType = AuthenticationType.CUSTOM,
					Username = Cashier.GetSetting<string>("CentralServiceUsername", string.Empty),
					Password = Cashier.GetSetting<string>("CentralServicePassword", string.Empty)
				},
				default(VippsVippsSettings.VippsCurrency));
		}

		/// <summary>
		/// Dispose transaction. Disposes the associated progress dialog.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Everything has been released already, so a finalizer defined by a derived type does
			// not need to run.
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			try
			{
				// Repeated calls return here, so disposing more than once has no further effect.
				if (_disposed)
				{
					return;
				}

				// The dialog and task are disposed only on the explicit Dispose path. When
				// disposing is false, the references are just cleared.
				if (disposing)
				{
					// Task.Dispose throws if the task has not completed. The catch below then logs
					// it, and _disposed stays false.
					_transactionExecutionTask?.Dispose();
					_progressDialog?.Dispose();
				}

				// Clearing the fields makes the null-conditional calls above skip them on any
				// later attempt.
				_transactionExecutionTask = null;
				_progressDialog = null;

				// This is set last, so a call that fails above leaves the object undisposed and a
				// later call tries again.
				_disposed = true;
			}
			catch (Exception ex)
			{
				Log.Error("Error disposing Terminal Transaction.", ex);
			}
		}


		/// <summary>
		/// Factory method to instantiate a Transaction of type Terminal (For cancel Transactions).
		/// </summary>
		/// <param name="paymentCashierTag">The filterspecification for the cashier making the payment (if any)</param>
		/// <returns>Returns a touch terminal Transaction object device</returns>
		public static TerminalTransaction Create(string paymentCashierTag)
		{
			// The overload with only a cashier tag always produces a cancel transaction.
			return new TerminalCancelTransaction(paymentCashierTag);
		}

		/// <summary>
		/// Factory method to instantiate a Transaction of type Terminal.
		/// </summary>
		/// <param name="amount">Payment amount in Currency (&lt;0 indicates refund)</param>
		/// <param name="transactionMessage">Message to display in case of errors or success</param>
		/// <param name="cashierTag">Filter specification for the cashier making the payment (if any)</param>
		/// <param name="paymentReference">Payment reference linked to Vipps Sales</param>
		/// <param name="useQr">Flag to determine if QR code will bereturn to the client</param>
		/// <param name="mobileNumber">Mobile number of the payer</param>
		/// <returns>Returns a touch terminal Transaction object device</returns>
		public static TerminalTransaction Create(decimal amount, string transactionMessage, string cashierTag, string paymentReference, bool useQr, string mobileNumber)
		{
			// Arguments are passed through as given, with no checks here.
			return new TerminalPaymentTransaction(amount, transactionMessage, cashierTag, paymentReference, useQr, mobileNumber);
		}
	}
}
