/*
 * Holds the state, captions and commands shared by the buy-now-pay-later screens. Each command
 * runs a callback the caller supplies: cancel, switch to SMS, send the SMS or close. QR bytes
 * arrive as Base64 through SetQrCode. The SMS error flag is cleared whenever the phone number
 * changes.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel
{
    using System;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using ReactiveUI;
    using Dradario.Bribera.Translation;

    public class BnplPaymentViewModel : ReactiveObject
    {
        private byte[] _qrCode;
        private readonly ReactiveCommand<Unit, Unit> _cancelCommand;
        private readonly ReactiveCommand<Unit, Unit> _sendSmsInsteadCommand;
        private readonly ReactiveCommand<Unit, Unit> _sendSmsCommand;
        private readonly ReactiveCommand<Unit, Unit> _closeCommand;
        private readonly ReactiveCommand<Unit, Unit> _phoneNumberChanged;
        private string _phoneNumber;
        private bool _sendingSmsFailed;
        private decimal _amountLeftToCharge;

        /// <summary>
        /// Captions are set before any view binds. The commands are created before the phone-number
        /// subscription, so the subscription's first immediate run already finds
        /// _phoneNumberChanged assigned.
        /// </summary>
        public BnplPaymentViewModel(Action cancelled, Action sendSmsInstead, Func<Task> sendSms, Action close)
        {
            QrCodeViewTitle = Manager.Tr("Skanna QR-kod för att starta fakturabetalning");
            SmsInputViewTitle = Manager.Tr("Telefonnummer för SMS");
            PhoneNumberText = Manager.Tr("Telefonnummer");
            SendingSmsErrorText = Manager.Tr("Det gick inte att skicka ett SMS till det angivna numret!");
            CancelButtonText = Manager.Tr("Avbryt");
            SendSmsButtonText = Manager.Tr("Skicka sms");
            SmsSentViewTitle = Manager.Tr("SMS skickas till kund");
            SmsSentMessageText =
                Manager.Tr("Kvittot har parkerats i väntan på att kundens faktura ska skapas hos Soldatix. Du kan se kundens kvitto och aktuell status på betalningen under parkerade kvitton.");
            CloseDialogButtonText = Manager.Tr("Stäng");
            SendSmsInsteadButtonText = Manager.Tr("Skicka sms istället");
            PaymentStartedViewText = Manager.Tr("En kund har påbörjat en betalning med Betala senare");
            PaymentStartedMessageText =
                Manager.Tr("Du kan vänta i detta läge på att kunden ska slutföra betalningen. Om du vill fortsätta använda din kassa medan du väntar kan du trycka på knappen nedan. Du kan se betalningsstatus under Parkerat kvitto.");
            CloseAndFinishLaterButtonText = Manager.Tr("Stäng och avsluta senare");
            PaymentCompletedWithRemainingText = Manager.Tr("Betalning genomförd med Betala senare");
            LeftToChargeText = Manager.Tr("Kvar att betala");
            ChargeRemainingButtonText = Manager.Tr("Betala återstående");
            
            _cancelCommand = ReactiveCommand.Create(cancelled);
            _sendSmsInsteadCommand = ReactiveCommand.Create(sendSmsInstead);
            // CreateFromTask keeps the command in its executing state until the returned task
            // finishes, so a second send cannot start meanwhile. An exception from the task
            // surfaces through the command's ThrownExceptions.
            _sendSmsCommand = ReactiveCommand.CreateFromTask(sendSms);
            _closeCommand = ReactiveCommand.Create(close);
            _phoneNumberChanged = ReactiveCommand.Create(PhoneNumberChanged);

            // WhenAnyValue fires once with the initial number, then after each change reported by
            // RaiseAndSetIfChanged. Editing the number therefore clears an earlier SMS failure,
            // while assigning the same value again does nothing.
            this.WhenAnyValue(i => i.PhoneNumber)
                .Select(_ => Unit.Default)
                .InvokeCommand(_phoneNumberChanged);
        }

        private void PhoneNumberChanged()
        {
            SendingSmsFailed = false;
        }

        /// <summary>
        /// RaiseAndSetIfChanged compares arrays by reference. Assigning a new array, or null,
        /// notifies the views, but changing bytes inside the current array does not.
        /// </summary>
        public byte[] QrCode
        {
            get => _qrCode;
            set => this.RaiseAndSetIfChanged(ref _qrCode, value);
        }

        /// <summary>
        /// Decodes Base64 into QrCode; for example "AAEC" becomes bytes 0, 1, 2. Null, empty or
        /// whitespace input returns early and keeps the current image. Malformed Base64 is caught
        /// and sets QrCode to null, which blanks the image.
        /// </summary>
        public void SetQrCode(string qrCode)
        {
            if (string.IsNullOrWhiteSpace(qrCode))
                return;
          
            try
            {
                QrCode = Convert.FromBase64String(qrCode);
            }
            catch
            {
                QrCode = null;
            }
        }

        /// <summary>
        /// These are exposed as ICommand so bindings see only Execute and CanExecute, while the
        /// typed ReactiveCommand fields stay private.
        /// </summary>
        public ICommand CancelCommand => _cancelCommand;
        public ICommand SendSmsInsteadCommand => _sendSmsInsteadCommand;
        public ICommand SendSmsCommand => _sendSmsCommand;
        public ICommand CloseCommand => _closeCommand;
        
        public string PhoneNumber
        {
            get => _phoneNumber;
            set => this.RaiseAndSetIfChanged(ref _phoneNumber, value);
        }

        public bool SendingSmsFailed
        {
            get => _sendingSmsFailed;
            set => this.RaiseAndSetIfChanged(ref _sendingSmsFailed, value);
        }
        
        public decimal AmountLeftToCharge
        {
            get => _amountLeftToCharge;
            set => this.RaiseAndSetIfChanged(ref _amountLeftToCharge, value);
        }

        /// <summary>
        /// A fixed code appended to AmountLeftToCharge for display. It does not come from any
        /// payment data.
        /// </summary>
        public string Currency => "SEK";

        /// <summary>
        /// These caption properties are plain auto-properties and raise no change notification. A
        /// value assigned after a view has bound is not shown.
        /// </summary>
        public string QrCodeViewTitle { get; set; }
        public string SmsInputViewTitle { get; set; }
        public string PhoneNumberText { get; set; }
        public string SendingSmsErrorText { get; set; }
        public string CancelButtonText { get; set; }
        public string SendSmsButtonText { get; set; }
        public string SmsSentViewTitle { get; set; }
        public string SmsSentMessageText { get; set; }
        public string CloseDialogButtonText { get; set; }
        public string SendSmsInsteadButtonText { get; set; }
        public string PaymentStartedViewText { get; set; }
        public string PaymentStartedMessageText { get; set; }
        public string CloseAndFinishLaterButtonText { get; set; }
        public string PaymentCompletedWithRemainingText { get; set; }
        public string LeftToChargeText { get; set; }
        public string ChargeRemainingButtonText { get; set; }
    }
}
