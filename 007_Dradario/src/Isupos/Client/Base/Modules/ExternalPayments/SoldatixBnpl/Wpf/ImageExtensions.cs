using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl.Wpf
{
    /// <summary>Turns the QR code the service sends (PNG bytes) into an image the views can show.</summary>
    public static class ImageExtensions
    {
        public static ImageSource ToImage(this byte[] imageBytes)
        {
            if (imageBytes == null || imageBytes.Length == 0)
                return null;
            var bitmap = new BitmapImage();
            using (var ms = new MemoryStream(imageBytes))
            {
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = ms;
                bitmap.EndInit();
            }
            bitmap.Freeze();
            return bitmap;
        }
    }
}
