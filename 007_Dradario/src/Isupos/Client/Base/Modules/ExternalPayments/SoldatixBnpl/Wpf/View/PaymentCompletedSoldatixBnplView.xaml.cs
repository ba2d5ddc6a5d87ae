/*
 * Code-behind for the screen shown after a buy-now-pay-later payment that leaves an amount still
 * to charge. It shows a header, the remaining amount with its currency, and a cancel button that
 * runs the view model's cancel command. Every binding comes from the BnplPaymentViewModel given to
 * the constructor and is torn down when the view deactivates.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    using System.Reactive.Disposables;
    using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
    using ReactiveUI;
    using ReactiveUI.Wpf;

    public partial class PaymentCompletedSoldatixBnplView
    {
        public PaymentCompletedSoldatixBnplView(BnplPaymentViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, x => x.CancelCommand, x => x.CancelButton).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.PaymentStartedMessageText, x => x.MessageTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.CancelButtonText, x => x.CancelButton.Content).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.PaymentCompletedWithRemainingText, x => x.HeaderTextLabel.Content).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.LeftToChargeText, x => x.AmountLeftToChargeLabel.Content).DisposeWith(disposable);
                // The selector formats each new amount with the view model's Currency, so 250m
                // shows as "250 SEK". The decimal separator follows the current culture.
                this.OneWayBind(ViewModel, x => x.AmountLeftToCharge, x => x.AmountLeftToChargeTextBox.Text, amount => $"{amount} {ViewModel.Currency}")
                    .DisposeWith(disposable);
            });
        }
    }
}
