/*
 * Contract for two-phase layout. Prepare positions a section in an offered box and returns true
 * when content remains for another page, and Print then draws that layout.
 */
using System.Drawing;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public interface IPrintSection
    {
        float Width { get; }

        float Height { get; }
       
        float OuterHeight { get; set; }

        float X { get; }

        float Y { get; }

        Spacing Margin { get; set; }

        void MoveY(float distance);

        void SetAlwaysPrint();

        bool IsPrinted { get; }

        bool IsPrepared { get; set; }

        bool AlwaysPrint { get; }

        bool Prepare(Graphics g, float x, float y, float maxWidth, float maxHeight);
        void Print(Graphics g);
    }
}
