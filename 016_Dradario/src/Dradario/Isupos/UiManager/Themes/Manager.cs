using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Isupos.UiManager.Themes
{
    /// <summary>
    /// Applies the theme named by DesiredThemeName (the "SelectedThemeName" setting, "Light" by
    /// default) to controls. An unknown name gives the Light theme.
    /// </summary>
    public class Manager
    {
        private sealed class Theme
        {
            public Color Background;
            public Color Text;
            public Color ButtonBackground;
            public Color ButtonText;
        }

        private static readonly Dictionary<string, Theme> Themes = new Dictionary<string, Theme>
        {
            { "Light", new Theme { Background = Color.WhiteSmoke, Text = Color.Black, ButtonBackground = Color.Gainsboro, ButtonText = Color.Black } },
        };

        public static string DesiredThemeName { get; set; } = "Light";

        /// <summary>
        /// Sets the theme's colours on the control, and on all controls inside it when
        /// includeChildren is true. Buttons get the button colours.
        /// </summary>
        public void Decorate(Control control, bool includeChildren)
        {
            Theme theme;
            if (DesiredThemeName == null || !Themes.TryGetValue(DesiredThemeName, out theme))
                theme = Themes["Light"];

            if (control is ButtonBase)
            {
                control.BackColor = theme.ButtonBackground;
                control.ForeColor = theme.ButtonText;
            }
            else
            {
                control.BackColor = theme.Background;
                control.ForeColor = theme.Text;
            }

            if (includeChildren)
                foreach (Control child in control.Controls)
                    Decorate(child, true);
        }
    }
}
