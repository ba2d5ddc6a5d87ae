/*
 * Cancels the Vipps payment for a cashier tag while a progress dialog is shown. ExecuteAsync opens
 * the dialog and runs the cancel call on a background task. It shows the dialog modally while that
 * task runs, then awaits the task and returns the shared _transactionResult. On success the
 * result's reason becomes Canceled. On failure the dialog shows an error and a close button, and
 * the result is left unchanged.
 */
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using Dradario.Bribera.Translation;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps;


namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
    public class TerminalCancelTransaction : TerminalTransaction
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public TerminalCancelTransaction(string cashierTag) : base(cashierTag)
        {
        }

        public override async Task<PaymentTransactionResult> ExecuteAsync()
        {
            CreateProgressDialog();

            _transactionExecutionTask = Task.Run(async () =>
            {
                var cancelResponse = await new VippsConnector(BuildVippsSettings()).CancelPayment(_cashierTag);
                if (cancelResponse?.Success != true)
                {
                    _progressDialog?.SetText(Manager.Tr("Kunde inte starta makulering"));
                    _progressDialog?.ShowClose();
                }
                else
                {
                    // Takes PaymentStatus from the existing _transactionResult, so only the
                    // cancellation reason changes.
                    _transactionResult = new PaymentTransactionResult(CancelationReason.Canceled, _transactionResult.PaymentStatus);
                    _progressDialog.NiceClose();
                }
            });

            // ShowDialog blocks until the dialog closes. It is skipped when the task has already
            // finished, because NiceClose may then have run before the dialog opened.
            if (!_transactionExecutionTask.IsCompleted)
            {
                _progressDialog.ShowDialog();
            }

            // await for task to complete if progress dialog is finished earlier
            // that is - user hit close or timeout
            if (!_transactionExecutionTask.IsCompleted)
            {
                await _transactionExecutionTask;
            }

            return _transactionResult;
        }
        
        protected override void CreateProgressDialog()
        {
            base.CreateProgressDialog();
            _progressDialog.SetText(Manager.Tr("Ansluter till Vipps..."));
        }
    }
}
