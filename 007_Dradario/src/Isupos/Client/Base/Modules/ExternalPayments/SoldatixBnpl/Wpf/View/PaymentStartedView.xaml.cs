/*
 * Code-behind for the waiting screen shown once a customer has started paying. It binds the
 * heading, the explanatory message and the cancel button with its caption to a
 * BnplPaymentViewModel, inside WhenActivated.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    using System.Reactive.Disposables;
    using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
    using ReactiveUI;
    using ReactiveUI.Wpf;

    public partial class PaymentStartedView
    {
        public PaymentStartedView(BnplPaymentViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // Clicking cancel runs the cancelled callback that the view model was constructed
                // with.
                this.BindCommand(ViewModel, x => x.CancelCommand, x => x.CancelButton).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.PaymentStartedViewText, x => x.PaymentStartedViewTextLbl.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.PaymentStartedMessageText, x => x.PaymentStartedMessageTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.CancelButtonText, x => x.CancelButton.Content).DisposeWith(disposable);
            });
        }
    }
}
