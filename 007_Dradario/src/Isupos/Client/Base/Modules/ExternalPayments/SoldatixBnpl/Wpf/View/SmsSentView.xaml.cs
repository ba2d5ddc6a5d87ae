/*
 * Code-behind for the confirmation shown after an SMS is sent. It binds the title, the message and
 * the close button caption to a BnplPaymentViewModel, and wires the button to the close callback.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    using System.Reactive.Disposables;
    using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
    using ReactiveUI;
    using ReactiveUI.Wpf;

    public partial class SmsSentView
    {
        public SmsSentView(BnplPaymentViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // The close button executes CloseCommand, which invokes the close action passed to
                // the view model's constructor.
                this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.BtnClose)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SmsSentViewTitle, v => v.LblSmsSentTitle.Content)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SmsSentMessageText, v => v.LblSmsSentMessage.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.CloseDialogButtonText, v => v.BtnClose.Content)
                    .DisposeWith(disposable);
            });
        }
    }
}
