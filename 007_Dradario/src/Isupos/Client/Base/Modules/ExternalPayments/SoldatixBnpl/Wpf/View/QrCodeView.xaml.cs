/*
 * Displays only a QR code and its title for the BNPL view model given to the constructor, with no
 * buttons. On each activation the QrCode bytes are decoded through ConvertToPngImageSource into
 * the image and the title text goes to the label. Both bindings are disposed on deactivation.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.ViewModel;
using ReactiveUI;
using System.Reactive.Disposables;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf.View;

public partial class QrCodeView : ReactiveUserControl<BnplPaymentViewModel>
{
    public QrCodeView(BnplPaymentViewModel viewModel)
    {
        InitializeComponent();
        
        this.ViewModel = viewModel;

        this.WhenActivated(disposable =>
        {
            this.OneWayBind(this.ViewModel,
                    vm => vm.QrCode,
                    v => v.ImgBarCode.Source,
                    ConvertToPngImageSource
                )
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, r =>r.QrCodeViewTitle,
                v => v.LblTitle.Content).DisposeWith(disposable);
            
        });
    }

    private ImageSource ConvertToPngImageSource(byte[] imageBytes)
    {
        // A missing or empty byte array gives a null source, leaving the image blank.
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
            // Loading eagerly at EndInit means the bitmap no longer needs the stream once the
            // using block disposes it.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = null!;
            bitmap.StreamSource = ms;
            bitmap.EndInit();
        }
        // A frozen bitmap cannot be changed afterwards and can cross threads.
        bitmap.Freeze();
        return bitmap;
    }
}
