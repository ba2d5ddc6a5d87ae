/*
 * Shared state and defaults for all sections: position, size, print flags and a zero margin.
 * Subclasses implement Prepare and Print, and MoveY shifts a section only after it is prepared.
 */
using System.Drawing;

namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public abstract class PrintSection : IPrintSection
    {
        public abstract bool Prepare(Graphics g, float x, float y, float width, float height);
        public abstract void Print(Graphics g);

        public float Width { get; protected set; }

        public float Height { get; set; }

        public float OuterHeight { get; set; }

        public bool IsPrinted { get; protected set; } = false;

        public bool IsPrepared { get; set; } = false;

        /// <summary>
        /// True when the last Prepare left content for another page; while it is true, Print leaves
        /// IsPrinted false.
        /// </summary>
        public bool NeedReprint { get; protected set; } = false;

        public bool AlwaysPrint { get; protected set; } = false;

        public float X { get; protected set; }

        public float Y { get; protected set; }

        public Spacing Margin { get; set; } = Spacing.None;

        public virtual void MoveY(float distance)
        {
            if (!IsPrepared) return;
            Y += distance;
        }

        /// <summary>
        /// Clears only the printed flag, so the section is picked up by the next Prepare;
        /// TextSection also sets NeedReprint.
        /// </summary>
        public virtual void ResetPrinted()
        {
            IsPrinted = false;
        }

        public virtual void SetAlwaysPrint()
        {
            AlwaysPrint = true;
        }
    }
}
