// Stands in for BarcodeLib (not served on NuGet here): only the members the receipt printing
// calls (Barcode.Encode with TYPE.CODE128). The symbol is drawn by ZXing.Net.
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace BarcodeLib
{
    public enum TYPE
    {
        CODE128
    }

    public class Barcode
    {
        /// <summary>Draws the data as a barcode image of the given size in pixels, at 96 dpi.</summary>
        public Image Encode(TYPE type, string data, int width, int height)
        {
            if (string.IsNullOrEmpty(data))
                throw new ArgumentException("No data to encode.", nameof(data));

            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Width = width, Height = height, Margin = 0, PureBarcode = true }
            };
            var image = writer.Write(data);
            // Screen resolution, as a new bitmap has on Windows (libgdiplus leaves it at 0).
            image.SetResolution(96f, 96f);
            return image;
        }
    }
}
