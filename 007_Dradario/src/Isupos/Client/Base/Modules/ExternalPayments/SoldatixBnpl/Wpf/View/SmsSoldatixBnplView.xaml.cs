/*
 * Code-behind for the phone-number screen used to send an SMS. It binds the send and cancel
 * commands, the captions and an error label to a BnplPaymentViewModel. The error label is visible
 * while SendingSmsFailed is true and hides again once PhoneNumber changes, because the view model
 * then clears the flag.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    using System.Reactive.Disposables;
    using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
    using ReactiveUI;
    using ReactiveUI.Wpf;

    public partial class SmsSoldatixBnplView
    {
        public SmsSoldatixBnplView(BnplPaymentViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // SendSmsCommand is built from a task, so it reports that it cannot execute while
                // the task runs. The button stays disabled until the task completes.
                this.BindCommand(ViewModel, vm => vm.SendSmsCommand, v => v.SendSmsButton)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.SmsInputViewTitle, x => x.SmsInputViewTitleLabel.Content)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.PhoneNumberText, x => x.PhoneNumberLabel.Content)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.SendingSmsErrorText, x => x.SendingSmsErrorLabel.Content)
                    .DisposeWith(disposable);
                // ReactiveUI converts the bool to a Visibility, so false hides the error label.
                this.OneWayBind(ViewModel, x => x.SendingSmsFailed, x => x.SendingSmsErrorLabel.Visibility)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.SendSmsButtonText, x => x.SendSmsButton.Content)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.CancelButtonText, x => x.CancelButton.Content)
                    .DisposeWith(disposable);
            });
        }
    }
}
