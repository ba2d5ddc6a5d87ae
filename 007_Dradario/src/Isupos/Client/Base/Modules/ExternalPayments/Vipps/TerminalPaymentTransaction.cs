/*
 * Runs one Vipps terminal transaction, a payment or a refund chosen by the sign of the amount.
 * ExecuteAsync starts the Vipps work on a background task and then shows the progress dialog and
 * the QR or mobile-number dialog on the UI side. For a payment, the task starts the payment, polls
 * the payment details until the last successful operation settles, and captures a reservation. For
 * a refund, it polls the details and refunds only a captured payment. The task and the dialog
 * callbacks all write the shared _transactionResult, which ExecuteAsync returns once the task has
 * finished; the shared cancellation source lets the dialogs stop the polling.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base.Data.Receipt;
using log4net;
using ralveRex.Lib.Std.Integrations.PaymentMethods;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
	public class TerminalPaymentTransaction : TerminalTransaction
	{
		/// <summary>
		/// Never negative: the constructor strips the sign, and the direction is kept only in
		/// _transType.
		/// </summary>
		private readonly decimal _amount;
		private readonly string _transactionMessage;
		private readonly string _paymentReference;
		private readonly bool _useQr;
		private readonly string _mobileNumber;
		private readonly ConfirmMobileNumberDialog _confirmMobileNumberDialog = new ConfirmMobileNumberDialog();
		private readonly QrCodeDialog _qrCodeDialog = new QrCodeDialog();
		/// <summary>
		/// Currency code sent with every request: the name of the default value of
		/// VippsSettings.VippsCurrency, formatted with "G".
		/// </summary>
		private readonly string _currency = default(VippsSettings.VippsCurrency).ToString("G");
		/// <summary>
		/// Cancelled by the progress dialog's Cancel and change-to-QR actions and by a failed
		/// payment start. The payment task checks it before it starts and again after polling.
		/// </summary>
		private readonly CancellationTokenSource _cancelPaymentReservationTokenSource = new CancellationTokenSource();
		private readonly TransactionType _transType;
		private bool _isDisposed = false;
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Only an amount above zero is a payment. For example, -150 gives _amount 150 with Refund,
		/// and 0 also gives Refund.
		/// </summary>
		public TerminalPaymentTransaction(decimal amount, string transactionMessage, string cashierTag, string paymentReference, bool useQr, string mobileNumber) : 
			base(cashierTag)
		{
			_amount = Math.Abs(amount);
			_transactionMessage = transactionMessage;
			_paymentReference = paymentReference;
			_useQr = useQr;
            _mobileNumber = mobileNumber;
			_transType = amount > 0 ? TransactionType.Payment : TransactionType.Refund;
		}

		protected override void CreateProgressDialog()
		{
			base.CreateProgressDialog();
			// Cancels the payment at Vipps before recording the reason. The last known payment
			// status is kept, so the caller can retry with a phone number.
			_progressDialog.ChangeToPhoneNumber = async () =>
			{
				await CancelPayment(_cashierTag);
				_transactionResult = new PaymentTransactionResult(CancelationReason.ChangeToPhoneNumber, _transactionResult.PaymentStatus);
				_progressDialog.NiceClose();
			};
			// Only cancels the token and does not call Vipps. The payment task notices the token
			// after polling returns and then cancels at Vipps itself.
			_progressDialog.ChangeToQrCode = () =>
			{
				_cancelPaymentReservationTokenSource.Cancel();
				_transactionResult = new PaymentTransactionResult(CancelationReason.ChangeToQrCode, _transactionResult.PaymentStatus);
				_progressDialog.NiceClose();
			};
			_progressDialog.Cancel = () =>
			{
				_cancelPaymentReservationTokenSource.Cancel();
			};
			_progressDialog.SetText(Translation.Manager.Tr("Ansluter till Vipps..."));
		}

		public override async Task<PaymentTransactionResult> ExecuteAsync()
		{
			// Visa progressdialog och initialisera payment
			if(Settings.ShowProgressDialog)
			{
				CreateProgressDialog();
			}

			// The task starts before any dialog is shown, so the Vipps calls run while the modal
			// ShowDialog below blocks. The token passed to Task.Run only stops the payment task
			// from starting if it is already cancelled.
			_transactionExecutionTask = _transType == TransactionType.Payment ? Task.Run(() => ExecutePaymentTransaction(_cancelPaymentReservationTokenSource.Token), _cancelPaymentReservationTokenSource.Token) : Task.Run(() => ExecuteRefundTransaction());

			if(_useQr)
			{
				_progressDialog?.EnableChangeToCellphone();
				_progressDialog?.SetText(Translation.Manager.Tr("Visar QR kod"));

				// The separate QR dialog is shown unless the QR is embedded in the progress
				// dialog's HTML and is not meant for the external display.
				if(!Settings.UseEmbeddedHTML || Settings.ShowQrCodeOnExtenalDisplay)
				{
					_qrCodeDialog.Show();
				}
			}
			else
			{
				_progressDialog?.EnableChangeToQr();
				_progressDialog?.SetText(Translation.Manager.Tr("Visar mobilnummer"));

				if(!Settings.UseEmbeddedHTML)
				{
					_confirmMobileNumberDialog.Show();
				}
			}

			if(Settings.ShowProgressDialog)
			{
				// ShowDialog is modal and returns only when the progress dialog closes. It is
				// owned by the cashier form when one exists.
				var cashUIForm = Cashier.GetCashUIForm();
				if(cashUIForm != null)
				{
					_progressDialog?.ShowDialog(cashUIForm);
				}
				else
				{
					_progressDialog?.ShowDialog();
				}

				if(!_useQr)
				{
					_progressDialog?.EnableSelfFocusTimer();
					await _transactionExecutionTask;
				}
			}
			else
			{
				await _transactionExecutionTask;
			}

			// Covers the QR path, which skips the await above, so the result is never returned
			// before the background task has written it.
			if(!_transactionExecutionTask.IsCompleted)
			{
				await _transactionExecutionTask;
			}

			return _transactionResult;
		}

		/// <summary>
		/// Safe to call more than once because of _isDisposed. The dialogs and the token source are
		/// disposed only when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(_isDisposed)
			{
				return;
			}

			if(disposing)
			{
				_confirmMobileNumberDialog.Dispose();
				_qrCodeDialog.Dispose();
				_cancelPaymentReservationTokenSource?.Dispose();
			}

			_isDisposed = true;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Refunds _amount against the payment known under the cashier tag. It first waits for a
		/// successful details response, then refunds only a payment in state Captured or
		/// Captureinitiated.
		/// </summary>
		private async Task ExecuteRefundTransaction()
		{
			// Sätt status... timeout... dölj knappar

			_progressDialog?.SetEnableToChangeReservationWay(false);
			_progressDialog?.SetEnableDetachPayment(false);

			var connector = new VippsConnector(BuildVippsSettings());

			PaymentDetailsResponse details = null;
			var startCheckinStatusTimestamp = DateTime.Now;
			var statusNotValid = true;
			// Polls for up to about 20 seconds with a one-second pause after each failed attempt.
			// If each failing call takes one second, that gives about ten attempts.
			do
			{
				details = await connector.GetPaymentDetails(_cashierTag);

				if(!details.Success)
				{
					await Task.Delay(TimeSpan.FromSeconds(1)); // Vänta en sekund innan vi frågar länge										
				}
				else
				{
					statusNotValid = false;
					break;
				}
			} while(statusNotValid && startCheckinStatusTimestamp.AddSeconds(20) > DateTime.Now);

			// Om vi inte lyckades hämta payment details, avbryt
			if(details.Success == false)
			{
				_transactionResult = new PaymentTransactionResult(CancelationReason.Canceled, VippsPaymentStatus.Unknown);
				_progressDialog?.SetText(Translation.Manager.Tr("Kunde inte starta återköp"));
				_progressDialog?.ShowClose();
				return;
			}

			// Om vi fick statusen capture eller captureInitiated, fortsätt med refund
			if(details.Status != ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models.VippsPaymentStatus.Captured && details.Status != ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models.VippsPaymentStatus.Captureinitiated)
			{
				_transactionResult = new PaymentTransactionResult(CancelationReason.Canceled, VippsPaymentStatus.Refunded);
				_progressDialog?.SetText(Translation.Manager.Tr("Kunde inte starta återköp"));
				_progressDialog?.ShowClose();
				return;
			}

			// A new Guid is generated for every refund request sent.
			var refundResult = await connector.RefundPayment(_cashierTag, new RefundPaymentRequest(Guid.NewGuid().ToString(), _amount, _currency, _transactionMessage));

			if(refundResult.Success)
			{
				// The entry records the refunded amount reported by Vipps rather than _amount,
				// plus the order id and reference from the earlier details call.
				_transactionResult = new PaymentTransactionResult(CancelationReason.None, VippsPaymentStatus.Refunded, new VippsPaymentEntry
				{
					Amount = refundResult.TransactionSummary.RefundedAmount,
					CashierTag = refundResult.CashierTag,
					Currency = _currency,
					DatePaid = DateTime.Now,
					Message = _transactionMessage,
					OrderId = details.VippsOrderId,
					PaymentReference = details.PaymentReference,
					TransType = TransactionType.Refund
				});

				_progressDialog?.SetText(Translation.Manager.Tr("Väntar på att återköpet skall genomföras"));
				_progressDialog?.SetText(Translation.Manager.Tr("Återköpet genomförd"));
				_progressDialog?.NiceClose();
			}
			else
			{
				// A failed refund maps the transaction status: Success becomes Verified, Failed
				// becomes Failed, and anything else becomes Refunded.
				_transactionResult = new PaymentTransactionResult(CancelationReason.Canceled, refundResult.Status == VippsTransactionInfoStatuses.Success ? VippsPaymentStatus.Verified : refundResult.Status == VippsTransactionInfoStatuses.Failed ? VippsPaymentStatus.Failed : VippsPaymentStatus.Refunded);
				_progressDialog?.SetText(Translation.Manager.Tr("Kunde inte starta återköp"));
				_progressDialog?.SetText(string.Format(Translation.Manager.Tr("Ett fel har uppstått vid återköpet.\n\r\n\r Felmeddelande från Vipps:{0}"), refundResult.ExtraInformation?.FirstOrDefault()));
				_progressDialog?.ShowClose();
			}
		}

		/// <summary>
		/// Starts the payment and wires the dialog callbacks for the chosen mode. It then polls the
		/// status and captures a reservation. Any exception marks the result Canceled and is
		/// logged.
		/// </summary>
		private async Task ExecutePaymentTransaction(CancellationToken cancellationToken)
		{
			if(cancellationToken.IsCancellationRequested)
			{
				return;
			}

			try
			{
				var connector = new VippsConnector(BuildVippsSettings());

				var startPaymentResult = await connector.StartPayment(new StartPaymentRequest(_amount, _cashierTag, _currency, _paymentReference, _transactionMessage, _useQr, _mobileNumber));

				// On a failed start, both dialogs are closed and the token is cancelled. The
				// progress dialog stays open showing the Vipps error message.
				if(!startPaymentResult.Success)
				{
					_qrCodeDialog.CloseOk();
					_confirmMobileNumberDialog.CloseOk();
					_cancelPaymentReservationTokenSource.Cancel();
					_progressDialog?.SetText(Translation.Manager.Tr("Kunde inte starta betalning"));
					_progressDialog?.SetText(string.Format(Translation.Manager.Tr("Ett fel har uppstått vid betalning.\n\r\n\r Felmeddelande från Vipps:{0}"), startPaymentResult.ExtraInformation?.FirstOrDefault()));
					_progressDialog?.ShowClose();
					return;
				}

				if(_useQr)
				{
					if(Settings.UseEmbeddedHTML && !Settings.ShowQrCodeOnExtenalDisplay)
					{
						// Detaching is offered only when the returned URL is not a deeplink and
						// long-living payments are enabled.
						var detachPayment = !IsDeeplink(startPaymentResult.Url) && LongLivingEnabled;
						_progressDialog.ShowEmbeddedQrCode(QrCodeHandler.GetQrCodeHtml(startPaymentResult.QRCode), detachPayment);
                        // Detaching sets a flag on this connector. GetPaymentStatus checks the
                        // flag before each request and returns Detach.
                        _progressDialog.DetachtPayment = () =>
                        {
							connector.IsDetachPaymentRequested = true;
							_progressDialog.Close();
						};
                    }
					else
					{
						_qrCodeDialog.ChangeToPhoneNumber = async () =>
						{
							await CancelPayment(_cashierTag);
							_transactionResult = new PaymentTransactionResult(CancelationReason.ChangeToPhoneNumber, VippsPaymentStatus.Initiated);
						};
						// Closing the QR dialog with any result other than OK cancels the payment
						// at Vipps.
						_qrCodeDialog.Closed += async (sender, args) =>
						{
							if(_qrCodeDialog.DialogResult != DialogResult.OK)
							{
								// Gå tillbaka till CashierCl och avboka betalning	
								await CancelPayment(_cashierTag);							
							}
						};
						_qrCodeDialog.ShowQrCode(startPaymentResult.QRCode);						
					}
				}
				else
				{
					if(Settings.UseEmbeddedHTML)
					{
						if (!String.IsNullOrWhiteSpace(startPaymentResult.Url))
						{
							_progressDialog.ShowMobileNumber(startPaymentResult.Url);
                        }
						else
						{
							_progressDialog.SetText(Translation.Manager.Tr("Väntar på betalning"));
							if(LongLivingEnabled)
							{
								_progressDialog.EnableDetachedPayment(false);
							}
						}
						
						_progressDialog.DetachtPayment = () =>
						{
							connector.IsDetachPaymentRequested = true;
							_progressDialog.Close();
						};
					}
					else
					{
						_confirmMobileNumberDialog.DetachtPayment = () =>
						{
							connector.IsDetachPaymentRequested = true;
							_progressDialog.Close();
							_confirmMobileNumberDialog.Close();
						};
						_confirmMobileNumberDialog.ShowUrl(startPaymentResult.Url);
						// Same cancel-on-close rule, except when the close came from a detach
						// request.
						_confirmMobileNumberDialog.Closed += async (sender, args) =>
						{
							if(_confirmMobileNumberDialog.DialogResult != DialogResult.OK && !connector.IsDetachPaymentRequested)
							{
								// Gå tillbaka till CashierCl och avboka betalning	
								await CancelPayment(_cashierTag);
							}
						};
					}
				}

				// Pinga server för att se ifall användaren har reserverat, captured, refunded etc				
				var paymentStatus = await GetPaymentStatus(_cashierTag, connector, cancellationToken);

				// A cancelled token overrides whatever status polling found, and the payment is
				// cancelled at Vipps.
				if(cancellationToken.IsCancellationRequested)
				{
					await CancelPayment(_cashierTag);
					return;
				}

				// Only a reservation is captured. Switching and detaching are disabled first, so
				// the dialog cannot interrupt the capture.
				if(paymentStatus == VippsPaymentStatus.Reserved)
				{
					_progressDialog?.SetEnableToChangeReservationWay(false);
					_progressDialog?.SetEnableDetachPayment(false);
					var captureResult = await connector.CapturePayment(_cashierTag, new CapturePaymentRequest(_amount, default(VippsSettings.VippsCurrency).ToString("G"),  _transactionMessage));

					if(!captureResult.Success)
					{
						// A failed capture keeps the status Reserved and the earlier cancellation
						// reason.
						_transactionResult = new PaymentTransactionResult(_transactionResult.CancellationReason, VippsPaymentStatus.Reserved);
						_progressDialog?.SetText(Translation.Manager.Tr("Betalningen nekades"));
						_progressDialog?.ShowClose();
						return;
					}

					_progressDialog?.SetText(Translation.Manager.Tr("Betalningen genomförd"));
					_progressDialog?.NiceClose();
					_transactionResult = new PaymentTransactionResult(CancelationReason.None, VippsPaymentStatus.Captured, new VippsPaymentEntry
					{
						Amount = captureResult.TransactionSummary.CapturedAmount,
						CashierTag = captureResult.CashierTag,
						Currency = _currency,
						DatePaid = DateTime.Now,
						Message = _transactionMessage,
						OrderId = startPaymentResult.OrderId,
						PaymentReference = captureResult.PaymentReference,
						TransType = _transType == TransactionType.Payment ? TransactionType.Payment : TransactionType.Refund
					});
				}
				else
				{
					// For example, status Cancelled with no reason yet gives Canceled. Detach,
					// Initiated or Unknown keep the existing reason, so a detach with none
					// recorded still reports None.
					_transactionResult = new PaymentTransactionResult((_transactionResult.CancellationReason == CancelationReason.None) && (paymentStatus == VippsPaymentStatus.Cancelled) ? CancelationReason.Canceled : _transactionResult.CancellationReason, paymentStatus);
					_progressDialog?.SetText(Translation.Manager.Tr("Betalningen avbröts"));
					_progressDialog?.SetText(string.Format(Translation.Manager.Tr("Betalningen status är {0}"), paymentStatus));
					_progressDialog?.ShowClose();
				}

			}
			catch(Exception e)
			{
				// Keeps the last known status, marks the result Canceled, and leaves the progress
				// dialog unchanged.
				_transactionResult = new PaymentTransactionResult(CancelationReason.Canceled, _transactionResult.PaymentStatus);
				Log.Error("Unknown exception during execution of payment transaction", e);
			}
		}

		/// <summary>
		/// Polls the payment details once a second for up to ten minutes. The status comes from the
		/// newest successful operation. Reserve, or any operation other than Initiate, ends
		/// polling. Initiate gives Initiated and polling continues. No successful operation, an
		/// error response, or an exception leaves the previous status and keeps polling. If time
		/// runs out, the last status is returned, for example Initiated.
		/// </summary>
		private static async Task<VippsPaymentStatus> GetPaymentStatus(string cashierTag, VippsConnector connector, CancellationToken cancellationToken)
		{
			PaymentDetailsResponse details = null;
			var statusNotValid = true;
			var startCheckinStatusTimestamp = DateTime.Now;

			var status = VippsPaymentStatus.Unknown; // Sätt till Unknow från början
            if (cancellationToken.IsCancellationRequested)
            {
	            // A token already cancelled returns Unknown without asking Vipps.
	            return status;
            }
			do
			{
				try
				{
					if (connector.IsDetachPaymentRequested)
					{
						status = VippsPaymentStatus.Detach;
						return status;
					}
					details = await connector.GetPaymentDetails(cashierTag);
					if(details.Success)
					{
						Log.Debug("Payment details - success response");
						// Unsuccessful operations are ignored; the newest of the successful ones
						// by TimeStamp decides the status.
						var lastTransactionSuccess = details.TransactionLogHistory.Where(i => i.OperationSuccess).OrderByDescending(o => o.TimeStamp).FirstOrDefault();
						if(lastTransactionSuccess == null)
						{
							Log.Debug("Payment details - last transaction is null");

						}
						else
						{
							if(lastTransactionSuccess.Operation == VippsTransactionOperations.Reserve)
							{
								Log.Debug("Payment details - last transaction is reserve");
								statusNotValid = false;
								status = VippsPaymentStatus.Reserved;
							}
							else if(lastTransactionSuccess.Operation != VippsTransactionOperations.Initiate)
							{
								Log.Debug("Payment details - last transaction is not initiate");
								statusNotValid = false;
								switch(lastTransactionSuccess.Operation)
								{
									case VippsTransactionOperations.Capture:
										status = VippsPaymentStatus.Captured;
										break;
									case VippsTransactionOperations.RevertCapture:
										status = VippsPaymentStatus.Captured;
										break;
									case VippsTransactionOperations.Refund:
										status = VippsPaymentStatus.Refunded;
										break;
									case VippsTransactionOperations.Void:
										status = VippsPaymentStatus.Cancelled;
										break;
									case VippsTransactionOperations.VoidStandAlone:
										status = VippsPaymentStatus.Cancelled;
										break;
									default:
										status = VippsPaymentStatus.Unknown;
										break;
								}
							}
							else
							{
								status = VippsPaymentStatus.Initiated;
							}
						}
					}
					else
					{
						Log.Warn("Payment details - error response");
					}
				}
				catch(Exception e)
				{
					Log.Warn("Payment details - unknown exception", e);
				}

				// Cancellation is checked after every attempt, so it returns whatever status was
				// last seen instead of waiting out the ten minutes.
				if(cancellationToken.IsCancellationRequested)
				{
					return status;
				}

				if(statusNotValid)
				{
                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
			} while(statusNotValid && startCheckinStatusTimestamp.AddMinutes(10) > DateTime.Now);

			return status;
		}

		/// <summary>
		/// Creates its own connector. On success, the reason becomes Canceled unless one is already
		/// recorded, so ChangeToPhoneNumber or ChangeToQrCode survive. On failure, only the dialog
		/// text changes.
		/// </summary>
		private async Task CancelPayment(string cashierTag)
		{
			var vippsConnector = new VippsConnector(BuildVippsSettings());
			var cancelPayment = await vippsConnector.CancelPayment(cashierTag);

			if(!cancelPayment.Success)
			{
				_progressDialog?.SetText(Translation.Manager.Tr("Kunde inte starta makulering"));
				_progressDialog?.ShowClose();
			}
			else
			{
				_transactionResult = new PaymentTransactionResult(_transactionResult.CancellationReason == CancelationReason.None
					                                                  ? CancelationReason.Canceled
					                                                  : _transactionResult.CancellationReason, _transactionResult.PaymentStatus);
			}
		}
        /// <summary>
        /// Case-insensitive substring test on the URL. Null or blank URLs return false, which makes
        /// the detach option available when long-living payments are enabled.
        /// </summary>
        private bool IsDeeplink(string url)
        {
            if (String.IsNullOrWhiteSpace(url))
            {
                return false;
            }
            return url.ToLower().Contains("deeplink");
        }
	}
}
