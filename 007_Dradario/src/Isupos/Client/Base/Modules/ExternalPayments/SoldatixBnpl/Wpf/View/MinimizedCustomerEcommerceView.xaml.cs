/*
 * Code-behind for a compact text-only panel that shows the payment-started heading, the message
 * and the close-and-finish-later button caption from a BnplPaymentViewModel. All three bindings
 * are one-way.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;
using ReactiveUI.Wpf;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    public partial class MinimizedCustomerEcommerceView
    {
        public MinimizedCustomerEcommerceView(BnplPaymentViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;

            // Bindings made inside WhenActivated are disposed on deactivation. Showing the view
            // again rebinds it to the same view model.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, x => x.PaymentStartedViewText, x => x.PaymentStartedViewTextLbl.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.PaymentStartedMessageText, x => x.PaymentStartedMessageTextBlock.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.CloseAndFinishLaterButtonText, x => x.CloseAndFinishLaterButton.Content)
                    .DisposeWith(disposable);
            });
        }
    }
}
