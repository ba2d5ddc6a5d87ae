/*
 * Displays the payment-started screen for the BNPL view model passed to the constructor. It binds
 * the view model's close command to the close button, and its title, message and close-button
 * texts to the matching controls.
 */
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows.Controls;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View;

/// <summary>
/// Captive-safe button press actions reside in the BnplPaymentViewModel.
/// </summary>
public partial class PaymentStartedView : ReactiveUserControl<BnplPaymentViewModel>
{
    public PaymentStartedView(BnplPaymentViewModel viewModel)
    {
        InitializeComponent();
        
        // Assigned before WhenActivated so the bindings below have a view model to read from when
        // activation runs.
        this.ViewModel = viewModel;

        // Bindings are made on each activation and released on deactivation through the
        // disposable.
        this.WhenActivated(disposable =>
        {
            this.BindCommand(ViewModel,
                vm => vm.CloseCommand,
                v => v.BtnClose
            ).DisposeWith(disposable);

            this.OneWayBind(ViewModel, r => r.PaymentStartedViewText,
                v => v.LblTitle.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, r => r.PaymentStartedMessageText,
                v => v.LblMessage.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.CloseAndFinishLaterButtonText, 
                v => v.BtnClose.Content).DisposeWith(disposable);
        });
    }
}
