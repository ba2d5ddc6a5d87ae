/*
 * Reserves blank vertical space of a set height; Print draws nothing and only marks the section as
 * done.
 */
using System.Drawing;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public class SpaceSection : PrintSection
    {
        public float SpaceHeight { get; set; }

        public override bool Prepare(Graphics g, float x, float y, float maxWidth, float maxHeight)
        {
            bool needsMore = false;

            Width = maxWidth;
            X = x;
            Y = y;
            Height = SpaceHeight;

            // Height stays SpaceHeight even when it does not fit, and the true result tells the
            // caller to move on to another page.
            if(maxHeight < SpaceHeight)
            {
                needsMore = true;
            }

            IsPrepared = true;
            return needsMore;
        }

        public override void Print(Graphics g)
        {
            IsPrinted = true;
        }

        public static SpaceSection Space(float height)
        {
            return new SpaceSection()
            {
                SpaceHeight = height
            };
        }
    }
}
