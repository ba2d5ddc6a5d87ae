/*
 * Shows a QR code built from the view model's byte array, together with cancel and send-SMS
 * buttons whose commands and captions come from the same view model. On each activation the
 * constructor's view model is wired through one-way and command bindings, which are disposed when
 * the view deactivates. The QR bytes pass through a converter that decodes them into a frozen
 * bitmap.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows.Controls;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View;

/// <summary>
/// Captive-safe button press actions reside in the BnplPaymentViewModel.
/// </summary>
public partial class QrCodeShownView : ReactiveUserControl<BnplPaymentViewModel>
{
    public QrCodeShownView(BnplPaymentViewModel viewModel)
    {
        InitializeComponent();
        
        this.ViewModel = viewModel;

        this.WhenActivated(disposable =>
        {
            // Each change of QrCode runs through ConvertToPngImageSource before it reaches the
            // image control.
            this.OneWayBind(this.ViewModel,
                    vm => vm.QrCode,
                    v => v.ImgBarCode.Source,
                    ConvertToPngImageSource
                )
                .DisposeWith(disposable);
            
            this.BindCommand(ViewModel,
                vm => vm.CancelCommand,
                v => v.BtnCancel
            ).DisposeWith(disposable);
            this.BindCommand(ViewModel,
                vm => vm.SendSmsInsteadCommand,
                v => v.BtnSendSms
            ).DisposeWith(disposable);

            this.OneWayBind(ViewModel, r =>r.QrCodeViewTitle,
                v => v.LblTest.Content).DisposeWith(disposable);
            
            this.OneWayBind(ViewModel, vm => vm.CancelButtonText, 
                v => v.BtnCancel.Content).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.SendSmsInsteadButtonText, 
                v => v.BtnSendSms.Content).DisposeWith(disposable);
        });
    }
    
    private ImageSource ConvertToPngImageSource(byte[] imageBytes)
    {
        // Null or zero-length input gives no image source, so the image shows nothing instead of
        // attempting a decode.
        if (imageBytes == null || imageBytes.Length == 0)
        {
            return null;
        }
        
        var bitmap = new BitmapImage();   
        using(var ms = new MemoryStream(imageBytes))
        {
            ms.Position = 0;
            bitmap.BeginInit();
            bitmap.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
            // OnLoad decodes the whole image during EndInit, which is what allows the stream to be
            // disposed when the using block ends.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = null!;
            bitmap.StreamSource = ms;
            bitmap.EndInit();
        }
        // Freezing makes the bitmap read-only, so it can be used from threads other than the one
        // that created it.
        bitmap.Freeze();
        return bitmap;
    }
}
