/*
 * Prints a bitmap scaled to fit its box, slicing it across pages when it is taller than the space
 * left. The first Prepare computes one scale factor and builds a scaled copy. Each Prepare then
 * sizes the next slice from the rows not yet drawn, and each Print copies that slice into a
 * temporary bitmap, draws it and advances printableImageY. The top margin is added only to the
 * first slice and the bottom margin only to the last. After the last slice is drawn, the section
 * disposes both the source image and its scaled copy.
 */
using System.Drawing;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public class ImageSection : PrintSection
    {
        public ImageSection()
        {
        }

        private Image scaledImage;
        private int scaledImageWidthPixels;
        private int scaledImageHeightPixels;
        private int printableHeightPixels;
        /// <summary>
        /// Pixel row of the scaled image where the next slice starts. It is reset on the first
        /// preparation and advanced by each Print.
        /// </summary>
        private int printableImageY;

        public Align Align { get; set; }

        public VerticalAlign VAlign { get; set; }

        public Image Image { get; set; }

        public float? ImageMaxHeight { get; set; }

        public float? ImageMaxWidth { get; set; }

        public float InnerX
        {
            get;
            private set;
        }

        public float InnerY
        {
            get;
            private set;
        }

        public float InnerWidth
        {
            get;
            private set;
        }

        public float InnerHeight
        {
            get;
            private set;
        }

        public float InnerMaxHeight
        {
            get;
            private set;
        }
        public float OriginalImageWidth
        {
            get;
            private set;
        }

        public float OriginalImageHeight
        {
            get;
            private set;
        }

        public float ImageScaleFactor
        {
            get;
            private set;
        }

        private RectangleF area;
        private RectangleF orgImgArea;

        private int PrintCount
        {
            get;
            set;
        }

        public override void MoveY(float distance)
        {
            if (!IsPrepared) return;
            Y += distance;
            InnerY += distance;
            area.Y += distance;
        }

        public override bool Prepare(Graphics g, float x, float y, float maxWidth, float maxHeight)
        {
            if (IsPrinted && !NeedReprint)
                return false;

            ApplyMargin(x, y, maxWidth, maxHeight);

            // Each cap is the smaller of the optional limit and the available inner space.
            float imgMaxWidth = ImageMaxWidth != null && ImageMaxWidth < InnerWidth ?
                ImageMaxWidth.Value : InnerWidth;

            float imgMaxHeight = ImageMaxHeight != null && ImageMaxHeight < InnerMaxHeight ?
                ImageMaxHeight.Value : InnerMaxHeight;


            if (!NeedReprint)
            {
                // Pixels divided by dpi, times 100, gives hundredths of an inch, so an image 600
                // pixels wide at 300 dpi is 200 wide.
                OriginalImageWidth = Image.Width / Image.HorizontalResolution * 100;
                OriginalImageHeight = Image.Height / Image.VerticalResolution * 100;
                float wScaleFactor = imgMaxWidth / OriginalImageWidth;
                float hScaleFactor = imgMaxHeight / OriginalImageHeight;

                // Taking the smaller ratio keeps the aspect ratio. With an original size of
                // 200x100, an InnerWidth of 180 and 500 of height, the ratios are 0.9 and 5, so
                // 0.9 wins and the image prints at 180x90.
                ImageScaleFactor = wScaleFactor < hScaleFactor ? wScaleFactor : hScaleFactor;

                float fitWidth = OriginalImageWidth * ImageScaleFactor;
                if (fitWidth < imgMaxWidth)
                {
                    imgMaxWidth = fitWidth;
                }

                // The same factor scales the pixel size, so the 600x300-pixel image in the example
                // becomes a 540x270 bitmap.
                scaledImageWidthPixels = (int)(Image.Width * ImageScaleFactor);
                scaledImageHeightPixels = (int)(Image.Height * ImageScaleFactor);
                scaledImage = new Bitmap((Image)Image, scaledImageWidthPixels, scaledImageHeightPixels);

                printableImageY = 0;
            }

            // An offset is needed only when the fitted image is narrower than the inner width;
            // left alignment keeps it at 0.
            float printSectionX = 0;
            if (imgMaxWidth < InnerWidth)
            {
                if (Align == Align.Center)
                {
                    printSectionX = (InnerWidth - imgMaxWidth) / 2;
                }
                else if (Align == Align.Right)
                {
                    printSectionX = InnerWidth - imgMaxWidth;
                }
            }

            //Whole image height in points
            InnerHeight = OriginalImageHeight * ImageScaleFactor - printableImageY;
            orgImgArea = new RectangleF(InnerX, InnerY, InnerWidth, InnerHeight);
            // A slice taller than the space left is cut to InnerMaxHeight, and the rest waits for
            // the next page.
            if (InnerHeight > InnerMaxHeight)
            {
                InnerHeight = InnerMaxHeight;
                NeedReprint = true;
            }
            else
            {
                NeedReprint = false;
            }
            area = new RectangleF(InnerX + printSectionX, InnerY, imgMaxWidth, InnerHeight);

            //Part of image height in pixels that is printed
            printableHeightPixels = (int)((area.Height / 100) * Image.VerticalResolution);

            //Set section height
            if (NeedReprint && PrintCount == 0)
            {
                // First slice of a split image: only the top margin counts, because the bottom
                // margin belongs to the last slice.
                Height = InnerHeight + Margin.Top;
            }
            else if (NeedReprint && PrintCount > 0)
            {
                // Middle slice: neither margin is added.
                Height = InnerHeight;
            }
            else if (!NeedReprint && PrintCount > 0)
            {
                // Last slice after earlier ones: only the bottom margin is added.
                Height = InnerHeight + Margin.Bottom;
            }
            else
            {
                Height = InnerHeight + Margin.Top + Margin.Bottom;
            }

            IsPrepared = true;
            return NeedReprint;
        }

        public override void Print(Graphics g)
        {
            if (IsPrepared && !IsPrinted)
            {
                using (var bmp = new Bitmap(scaledImageWidthPixels, printableHeightPixels))
                using (var sg = Graphics.FromImage(bmp))
                {
                    // Drawing the scaled image shifted up by printableImageY puts the first
                    // undrawn row at the top of the slice bitmap. Rows below the slice height fall
                    // outside the bitmap and are not drawn.
                    sg.DrawImage(scaledImage, 0, -printableImageY);
                    printableImageY += printableHeightPixels;

                    // The enclosing cell sets OuterHeight, and vertical alignment applies only
                    // when the slice is shorter than it.
                    if (area.Height < OuterHeight)
                    {
                        if (VAlign == VerticalAlign.Center)
                        {
                            area.Y += (OuterHeight - area.Height) / 2;
                        }
                        else if (VAlign == VerticalAlign.Bottom)
                        {
                            area.Y += OuterHeight - area.Height;
                        }
                    }


                    g.DrawImage((Image)bmp, area);
                }
                // After the final slice the source and scaled images are disposed, so the Image
                // given to this section cannot be used again. AlwaysPrint sections keep them.
                if (!NeedReprint && !AlwaysPrint)
                {
                    IsPrinted = true;
                    Image.Dispose();
                    scaledImage.Dispose();
                }
                PrintCount++;
            }
        }



        protected void ApplyMargin(float x, float y, float maxWidth, float maxHeight)
        {
            X = x;
            Y = y;

            Width = maxWidth;
            Height = Margin.Top + Margin.Bottom;

            InnerX = x + Margin.Left;
            // The top margin is applied only before the first slice.
            InnerY = y + (PrintCount == 0 ? Margin.Top : 0);
            InnerWidth = maxWidth - Margin.Left - Margin.Right;
            InnerHeight = 0;
            InnerMaxHeight = maxHeight - Margin.Top - Margin.Bottom;
        }
    }

}
