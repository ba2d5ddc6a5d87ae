/*
 * Code-behind for a screen that shows a QR code image with a charge-remaining caption, a message
 * and a cancel button, all taken from the BnplPaymentViewModel passed in. The view model is
 * assigned before WhenActivated, so the bindings have a source when they are created. Those
 * bindings are released when the view deactivates.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    using System;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
    using ReactiveUI;
    using ReactiveUI.Wpf;

    public partial class ChargeRemainingSoldatixBnplView
    {
        public ChargeRemainingSoldatixBnplView(BnplPaymentViewModel viewModel)
        {
            // This must run first, because it creates the named controls that the bindings below
            // refer to.
            InitializeComponent();

            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, x => x.CancelCommand, x => x.CancelButton).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.ChargeRemainingButtonText, x => x.SendButton.Content).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.PaymentStartedMessageText, x => x.MessageTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.QrCodeViewTitle, x => x.QrCodeViewTitleLabel.Content).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.CancelButtonText, x => x.CancelButton.Content).DisposeWith(disposable);
                this.WhenAnyValue(x => x.ViewModel.QrCode)
                    .Select(i => i)
                    .Subscribe(i =>
                    {
                        // A null QrCode, which SetQrCode leaves behind after bad Base64, gives a
                        // null Source and so an empty image.
                        QrCodeImage.Source = i?.ToImage();
                    });
            });
        }
    }
}
