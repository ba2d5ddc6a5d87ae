using System.Drawing;

namespace Dradario.Isupos.Client.CashierUI.Properties
{
    /// <summary>
    /// Designer resources of the cashier screens. The button background image is not in the
    /// repository, so a blank placeholder of the same role stands in for it.
    /// </summary>
    internal class Resources
    {
        private static Bitmap _bg;

        /// <summary>Button background (blank placeholder).</summary>
        internal static Bitmap bg
        {
            get
            {
                if (_bg == null)
                {
                    _bg = new Bitmap(1, 1);
                    _bg.SetPixel(0, 0, Color.Transparent);
                }
                return _bg;
            }
        }
    }
}
