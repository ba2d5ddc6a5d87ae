/*
 * Code-behind for the QR-code screen. It shows the image built from the view model's QrCode bytes,
 * a title, and two buttons: one cancels, the other switches to sending an SMS. Each button runs
 * the callback the BnplPaymentViewModel was built with. Bindings are set up on activation and
 * disposed on deactivation, and the image follows every change of QrCode.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View
{
    using System;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
    using ReactiveUI;
    using ReactiveUI.Wpf;

    public partial class QrCodeSoldatixBnplView
    {
        public QrCodeSoldatixBnplView(BnplPaymentViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SendSmsInsteadCommand, v => v.SendSmsInsteadButton)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.QrCodeViewTitle, x => x.QrCodeViewTitleLabel.Content)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.CancelButtonText, x => x.CancelButton.Content)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.SendSmsInsteadButtonText, x => x.SendSmsInsteadButton.Content)
                    .DisposeWith(disposable);
                // WhenAnyValue emits the current QrCode at once and then each new array. The image
                // therefore appears even when SetQrCode ran before the view was activated.
                this.WhenAnyValue(x => x.ViewModel.QrCode)
                    .Select(i => i)
                    .Subscribe(i =>
                    {
                        QrCodeImage.Source = i?.ToImage();
                    });
            });
        }
    }
}
