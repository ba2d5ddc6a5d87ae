/*
 * Backs a form that follows a transaction through messages on a TinyMessenger hub. The constructor
 * subscribes to display-text, completion and failure messages and keeps the tokens so that Dispose
 * can unsubscribe. Display text flows into DisplayText, completion closes the view, and failures
 * show an error dialog only while the view is loaded. StartTransaction fills in the type, amount
 * and display texts, and CancelTransaction publishes a cancel message back onto the hub. After
 * Dispose, every public method except Dispose throws ObjectDisposedException.
 */
using System;
using System.Windows.Forms;
using Dradario.Bribera.PaypointIntegration.Log;
using Dradario.Bribera.PaypointIntegration.Messages;
using TinyMessenger;

namespace Dradario.Bribera.PaypointIntegration.ViewModels
{
    internal class TransactionViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Shown in DisplayText until a display message replaces it; Reconcilliation starts with
        /// SelectAccountString instead.
        /// </summary>
        private const string PleaseWaitString = "Var god vänta...";
        private const string SelectAccountString = "Välj konto";
        private readonly ITinyMessengerHub _hub;
        /// <summary>
        /// Set at the end of Load and cleared in FormClosed; failure dialogs are suppressed while
        /// it is false.
        /// </summary>
        private bool _isVisible;
        private bool _disposed;

        public const string AmountTextPropName = "AmountText";
        private string _amountText;

        public const string DisplayTextPropName = "DisplayText";
        private string _displayText;

        public const string TitlePropName = "Title";
        private string _title;

        public const string TransactionTypePropName = "TransactionType";
        private string _transactionType;

        /// <summary>
        /// These tokens are kept only so that Dispose can unsubscribe the three handlers.
        /// </summary>
        private TinyMessageSubscriptionToken _displayTextToken;
        private TinyMessageSubscriptionToken _transactionCompleteToken;
        private TinyMessageSubscriptionToken _transactionFailedToken;

        /// <summary>
        /// Each text property raises a change notification, marshalled through View, only when its
        /// value actually changes.
        /// </summary>
        public string AmountText
        {
            get { return _amountText; }
            set
            {
                if (value == _amountText)
                    return;
                _amountText = value;
                OnPropertyChanged(AmountTextPropName);
            }
        }

        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                if (value == _displayText)
                    return;
                _displayText = value;
                OnPropertyChanged(DisplayTextPropName);
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (value == _title)
                    return;
                _title = value;
                OnPropertyChanged(TitlePropName);
            }
        }

        public string TransactionType
        {
            get { return _transactionType; }
            set
            {
                if (value == _transactionType)
                    return;
                _transactionType = value;
                OnPropertyChanged(TransactionTypePropName);
            }
        }

        /// <summary>
        /// AmountText, DisplayText and TransactionType are raised again after base.Load has set
        /// View, so a view bound just now picks up values that were set earlier, when their setters
        /// saw no change to report. _isVisible is set last, so failure messages that arrive during
        /// loading are still ignored.
        /// </summary>
        public override void Load(Form view)
        {
            CheckDisposed();
            base.Load(view);
            Title = "Verifone Kortterminal";
            OnPropertyChanged(AmountTextPropName);
            OnPropertyChanged(DisplayTextPropName);
            OnPropertyChanged(TransactionTypePropName);
            _isVisible = true;
        }

        /// <summary>
        /// The subscriptions last until Dispose. A completion message closes the view even when it
        /// is not loaded, since only the failure handler checks _isVisible.
        /// </summary>
        public TransactionViewModel(LoggerFactory<TransactionViewModel> loggerFactory, ITinyMessengerHub hub) : base(loggerFactory.Get())
        {
            _hub = hub;
            _displayTextToken = _hub.Subscribe<DisplayTextMessage>(
                m => DisplayTextHandler(m.Message));
            _transactionCompleteToken = _hub.Subscribe<TransactionCompleteMessage>(
                m => TransactionCompleteHandler());
            _transactionFailedToken = _hub.Subscribe<TransactionFailedMessage>(
                m => TransactionFailedHandler(m));
        }

        /// <summary>
        /// A null or empty message becomes "Avbrutet", and the title appends " ej genomfört" to the
        /// current TransactionType, giving for example "Kortköp ej genomfört" after a Purchase.
        /// </summary>
        private void TransactionFailedHandler(TransactionFailedMessage transactionFailedMessage)
        {
            if (!_isVisible)
                return;
            _log.Debug("Showing transaction failed dialog");
            OnShowDialog(new ShowDialogEventArgs(ShowDialogEventArgs.IconTypes.Error,
                string.IsNullOrEmpty(transactionFailedMessage.Message) ? "Avbrutet" : transactionFailedMessage.Message,
                TransactionType + " ej genomfört",
                ShowDialogEventArgs.Buttons.Ok));
        }

        private void TransactionCompleteHandler()
        {
            OnClose();
        }

        private void DisplayTextHandler(string message)
        {
            DisplayText = message;
        }

        /// <summary>
        /// Any dialog result simply closes the view; the value is not inspected.
        /// </summary>
        public void SetDialogResult(DialogResult res)
        {
            CheckDisposed();
            OnClose();
        }

        /// <summary>
        /// Only publishes the request on the hub; nothing here changes state or closes the view.
        /// </summary>
        public void CancelTransaction()
        {
            CheckDisposed();
            _hub.Publish(new CancelTransactionMessage(this));
        }

        public override void FormClosed()
        {
            CheckDisposed();
            _isVisible = false;
            base.FormClosed();
        }

        /// <summary>
        /// Resets DisplayText to the wait text and clears AmountText, then sets the type label.
        /// Only ReturnOfGoods, Purchase, Cashback and Reversal show an amount, formatted as
        /// currency in the current culture, and cashbackAmount is used only for Cashback.
        /// </summary>
        public void StartTransaction(TransactionTypes transactionType, string account, decimal amount, decimal cashbackAmount)
        {
            CheckDisposed();
            DisplayText = PleaseWaitString;
            AmountText = string.Empty;

            switch (transactionType)
            {
                case TransactionTypes.ReturnOfGoods:
                    TransactionType = "Återköp";
                    AmountText = string.Format("Belopp: {0:C}", amount);
                    break;
                case TransactionTypes.CopyOfLastReceipt:
                    TransactionType = "Hämtar senaste kvitto";
                    break;
                case TransactionTypes.CopyOfLastReconcilliation:
                    TransactionType = "Hämtar senaste dagsavslut";
                    break;
                case TransactionTypes.PrintStoredOfflineTransactions:
                    TransactionType = "Hämtar lagrade transaktioner";
                    break;
                case TransactionTypes.Purchase:
                    TransactionType = "Kortköp";
                    AmountText = string.Format("Att betala: {0:C}", amount);
                    break;
                case TransactionTypes.Cashback:
                    TransactionType = "Kortköp med uttag";
                    AmountText = string.Format("Att betala: {0:C}  Uttag: {1:C}", amount, cashbackAmount);
                    break;
                case TransactionTypes.PrintTurnoverReport:
                    TransactionType = "Skriv ut omsättningsrapport";
                    break;
                case TransactionTypes.Reconcilliation:
                    TransactionType = "Dagsavslut";
                    // Reconcilliation replaces the wait text with the account prompt.
                    DisplayText = SelectAccountString;
                    break;
                case TransactionTypes.Reversal:
                    TransactionType = "Makulering";
                    AmountText = string.Format("Belopp: {0:C}", amount);
                    break;
                case TransactionTypes.SendOfflineTransactions:
                    TransactionType = "Skickar offlinetransaktioner";
                    break;
                case TransactionTypes.TestCommunication:
                    TransactionType = "Kommunikationstest / Skriv ut lagrade rapporter";
                    break;
                // An unknown type shows its enum name and a not-implemented text in place of the
                // amount, then logs an error; nothing is thrown.
                default:
                    TransactionType = transactionType.ToString();
                    AmountText = "Transaktionstypen ej implementerad";
                    _log.ErrorFormat("Unrecognised transation type {0}", transactionType);
                    break;
            }
        }

        private void CheckDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        /// <summary>
        /// Runs at most once. Unsubscription failures are swallowed and the instance is marked
        /// disposed regardless. The disposing flag is not consulted, so the finalizer path
        /// unsubscribes as well.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            try
            {
                if (_hub != null)
                {
                    _hub.Unsubscribe<DisplayTextMessage>(_displayTextToken);
                    _hub.Unsubscribe<TransactionCompleteMessage>(_transactionCompleteToken);
                    _hub.Unsubscribe<TransactionFailedMessage>(_transactionFailedToken);
                }
            }
            catch (Exception) { }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~TransactionViewModel()
        {
            Dispose(false);
        }
    }
}
